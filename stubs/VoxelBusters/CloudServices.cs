// Stand-in for the VoxelBusters Cross Platform Native Plugins (CloudServices): a local key-value store
// kept in Cloud/cloud_kv.json in Application.persistentDataPath (read lazily; a moved persistentDataPath
// moves the file too; a folder of its own, as the game deletes the files at the top of its save folder
// on a new game). There is no other device, so nothing changes the values from outside; a
// synchronisation fails only when the file cannot be written.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
    public enum eCloudDataStoreValueChangeReason
    {
        Server,
        InitialSync,
        QuotaViolation,
        AccountChanged
    }

    public class CloudServices
    {
        public delegate void KeyValueStoreDidSynchronise(bool _success);
        public delegate void KeyValueStoreDidChangeExternally(eCloudDataStoreValueChangeReason _reason, string[] _changedKeys);

        public static event KeyValueStoreDidSynchronise KeyValueStoreDidSynchroniseEvent;
        public static event KeyValueStoreDidChangeExternally KeyValueStoreDidChangeExternallyEvent;

        private Dictionary<string, string> values;
        private string loadedPath;

        private string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "Cloud", "cloud_kv.json"); }
        }

        private Dictionary<string, string> Values
        {
            get
            {
                Load();
                return values;
            }
        }

        public void Initialise()
        {
            Load();
        }

        // Writes the store to its file and reports the result at once (false: the file could not
        // be written, the store is unreachable).
        public void Synchronise()
        {
            bool success = true;
            try
            {
                Save();
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                success = false;
            }
            if (KeyValueStoreDidSynchroniseEvent != null) KeyValueStoreDidSynchroniseEvent(success);
        }

        public string GetString(string _key)
        {
            string value;
            return Values.TryGetValue(_key, out value) ? value : null;
        }

        public long GetLong(string _key)
        {
            return (long)GetNumber(_key);
        }

        public bool GetBool(string _key)
        {
            bool flag;
            string value = GetString(_key);
            if (bool.TryParse(value, out flag)) return flag;
            return GetNumber(_key) != 0;
        }

        public void SetString(string _key, string _value)
        {
            Set(_key, _value);
        }

        public void SetLong(string _key, long _value)
        {
            Set(_key, _value.ToString(CultureInfo.InvariantCulture));
        }

        public void SetDouble(string _key, double _value)
        {
            Set(_key, _value.ToString("R", CultureInfo.InvariantCulture));
        }

        private double GetNumber(string _key)
        {
            double number;
            return double.TryParse(GetString(_key), NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? number : 0;
        }

        private void Set(string _key, string _value)
        {
            Values[_key] = _value;
            Save();
        }

        // Reads the file on first use, and again whenever persistentDataPath has moved.
        private void Load()
        {
            string path = FilePath;
            if (values == null || loadedPath != path)
            {
                values = File.Exists(path)
                    ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path))
                    : new Dictionary<string, string>();
                loadedPath = path;
            }
        }

        private void Save()
        {
            Dictionary<string, string> current = Values;
            Directory.CreateDirectory(Path.GetDirectoryName(loadedPath));
            File.WriteAllText(loadedPath, JsonSerializer.Serialize(current));
        }
    }
}
