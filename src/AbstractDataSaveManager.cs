/*
 * Saves a subclass instance by binary-serializing the whole object into a per-type .dat file in
 * the save directory, then copying that file's bytes as Base64 into PlayerPrefs. Save and
 * GetSaveString write the file, and Load reads it back. All three get their formatter from
 * ConstructBinaryFormatter, so Vector2 and Vector3 are handled the same way in both directions.
 * Load copies matching public fields into the live instance instead of replacing it. Load,
 * CopyToBuf and Buf2BufObject all match fields by name, type and const-ness, so a renamed or
 * retyped field is skipped and keeps its current value. The static persistentDataPath can redirect
 * the save directory before any file name is built.
 */
using UnityEngine;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

/// <summary>
/// BinaryFormatter needs this attribute on every class in the serialized hierarchy, so each
/// subclass must carry it too or Serialize throws.
/// </summary>
[System.Serializable]
public abstract class AbstractDataSaveManager
{
    /// <summary>
    /// Every subclass writes to this one key, so after several Save calls the key holds the Base64
    /// of whichever object saved last.
    /// </summary>
    public const string PREFSKEY_GAMEDATA = "PREFSKEY_GAMEDATA_1";
    public const string PREFSKEY_GAME_VERSION = "PREFSKEY_GAME_VERSION";

    /// <summary>
    /// Part of the file name, so changing it makes Load look for a different file and leave fields
    /// untouched when that file does not exist.
    /// </summary>
    public const string GAME_VERSION = "_0001";
    public const string DATA_FILETYPE = ".dat";

    /// <summary>
    /// Left empty or null to use Application.persistentDataPath; set it before saving or loading to
    /// redirect every file.
    /// </summary>
    public static string persistentDataPath = string.Empty;

    public abstract string DataFileName();

    /// <summary>
    /// Falls back to Unity's persistent data path when the override is null or empty.
    /// </summary>
    public static string GetSaveDirectory()
    {
        string saveDirectory = persistentDataPath;
        if (StrIsNull(saveDirectory))
        {
            saveDirectory = Application.persistentDataPath;
        }

        return saveDirectory;
    }

    public static bool StrIsNull(string _value)
    {
        return (_value == string.Empty) || (_value == null);
    }

    /// <summary>
    /// The name is built from the runtime subclass name, not the base class; for a subclass
    /// PlayerData in directory /d it gives /d/PlayerData__0001.dat, with two underscores because
    /// GAME_VERSION starts with one.
    /// </summary>
    public string FullDataFileName()
    {
        return GetSaveDirectory() + "/" + GetType().Name + "_" + GAME_VERSION + DATA_FILETYPE;
    }

    /// <summary>
    /// Matches on const-ness, name and field type together, so a field with the same name but a
    /// different type counts as absent; only public fields are seen, because GetFields() without
    /// flags returns public ones.
    /// </summary>
    protected bool ThisHasField(FieldInfo _fi)
    {
        bool result = false;
        FieldInfo[] myFields = GetType().GetFields();
        for (int i = 0; i < myFields.Length; i++)
        {
            FieldInfo curFi = myFields[i];
            if ((curFi.IsLiteral == _fi.IsLiteral) && (curFi.Name == _fi.Name) && (curFi.FieldType == _fi.FieldType))
            {
                result = true;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Registers surrogates so Vector2 and Vector3 values are written and read by
    /// SerializationExtendsVector2/3 for every streaming context.
    /// </summary>
    public static BinaryFormatter ConstructBinaryFormatter()
    {
        BinaryFormatter bf = new BinaryFormatter();
        
        SurrogateSelector surrogateSelector = new SurrogateSelector();

        //Assign the Vector2 surrogate.
        SerializationExtendsVector2 v2 = new SerializationExtendsVector2();
        surrogateSelector.AddSurrogate(typeof(Vector2), new StreamingContext(StreamingContextStates.All), v2);

        //Assign the Vector3 surrogate.
        SerializationExtendsVector3 v3 = new SerializationExtendsVector3();
        surrogateSelector.AddSurrogate(typeof(Vector3), new StreamingContext(StreamingContextStates.All), v3);

        //Finally register the Surrogate.
        bf.SurrogateSelector = surrogateSelector;        
        return bf;
    }

    public virtual void Save()
    {
        BinaryFormatter bf = ConstructBinaryFormatter();
        string fullDataFileName = FullDataFileName();
        // The stream must be closed before SaveToPrefsFromFile reads the file back, which is why
        // Close runs before the prefs copy.
        FileStream file = File.Open(fullDataFileName, FileMode.OpenOrCreate, FileAccess.Write);
        bf.Serialize(file, this);
        file.Close();

        SaveToPrefsFromFile(fullDataFileName);        
    }

    /// <summary>
    /// Any read or encoding failure is only logged, and the PlayerPrefs value keeps its previous
    /// contents.
    /// </summary>
    public void SaveToPrefsFromFile(string _fileName)
    {
        byte[] binArr;

        try
        {
            binArr = File.ReadAllBytes(_fileName);
            string strFromBin = System.Convert.ToBase64String(binArr);

            PlayerPrefs.SetString(PREFSKEY_GAMEDATA, strFromBin);
        }
        catch (System.Exception ex)
        {
            Debug.LogError(string.Format("SaveToPrefsFromFile() {0}", ex.Message));
        }
    }

    /// <summary>
    /// A missing file leaves every field as it is. Otherwise the deserialized object is used only
    /// as a source: each non-const public field that this instance also has, with the same type, is
    /// copied across. Fields added since the file was written keep their current values. Any
    /// exception shows a translated dialog instead of propagating.
    /// </summary>
    public virtual void Load()
    {
        string fullDataFileName = FullDataFileName();
        if (File.Exists(fullDataFileName))
        {
            try
            {
                BinaryFormatter bf = ConstructBinaryFormatter();
                FileStream file = File.Open(fullDataFileName, FileMode.Open);
                object tempSaveObj = bf.Deserialize(file);
                if (tempSaveObj != null)
                {
                    FieldInfo[] objectFields = tempSaveObj.GetType().GetFields();
                    for (int ai = 0; ai < objectFields.Length; ai++)
                    {
                        FieldInfo curFi = objectFields[ai];
                        // Const fields are skipped because FieldInfo.SetValue cannot assign a
                        // literal.
                        if (!curFi.IsLiteral)
                        {
                            if (ThisHasField(curFi))
                            {
                                curFi.SetValue(this, curFi.GetValue(tempSaveObj));
                            }
                        }
                    }
                }
                file.Close();
            }
            catch
            {
                InfoActionDialogController.Instance().ShowDialog(LangManager.Translate("LBLY0287"));
            }
        }
    }

    /// <summary>
    /// Refreshes this instance from disk first, so _objectTo receives the saved values rather than
    /// whatever was in memory.
    /// </summary>
    public void CopyToBuf(object _objectTo)
    {
        Load();
        Buf2BufObject(this, _objectTo);
    }

    /// <summary>
    /// Same matching rule as ThisHasField, applied to an arbitrary object's public fields.
    /// </summary>
    public static bool ObjectHasField(FieldInfo _fi, object _object)
    {
        bool result = false;
        FieldInfo[] myFields = _object.GetType().GetFields();
        for (int i = 0; i < myFields.Length; i++)
        {
            FieldInfo curFi = myFields[i];
            if ((curFi.IsLiteral == _fi.IsLiteral) && (curFi.Name == _fi.Name) && (curFi.FieldType == _fi.FieldType))
            {
                result = true;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Returns the matching field of _object, or null when none has the same name, type and
    /// const-ness.
    /// </summary>
    public static FieldInfo FindObjectFieldByName(FieldInfo _fi, object _object)
    {
        FieldInfo result = null;
        FieldInfo[] myFields = _object.GetType().GetFields();
        for (int i = 0; i < myFields.Length; i++)
        {
            FieldInfo curFi = myFields[i];
            if ((curFi.IsLiteral == _fi.IsLiteral) && (curFi.Name == _fi.Name) && (curFi.FieldType == _fi.FieldType))
            {
                result = curFi;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Copies field by field over the destination's non-const public fields, taking each value from
    /// the source field that matches. A reference-type field ends up pointing at the same object as
    /// in the source. When either argument is null, nothing happens.
    /// </summary>
    public static void Buf2BufObject(object _objectFrom, object _objectTo)
    {
        if ((_objectFrom != null) && (_objectTo != null))
        {
            FieldInfo[] objectToFields = _objectTo.GetType().GetFields();
            for (int ai = 0; ai < objectToFields.Length; ai++)
            {
                FieldInfo curFi = objectToFields[ai];
                if (!curFi.IsLiteral)
                {
                    FieldInfo curOtherFi = FindObjectFieldByName(curFi, _objectFrom);
                    if (curOtherFi != null)
                    {
                        curFi.SetValue(_objectTo, curOtherFi.GetValue(_objectFrom));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Writes the same file Save writes, but returns the Base64 text instead of storing it in
    /// PlayerPrefs; on any exception the error is logged and an empty string is returned.
    /// </summary>
    public virtual string GetSaveString()
    {
        string result = string.Empty;

        byte[] binArr;

        try
        {
            string fullDataFileName = FullDataFileName();
            BinaryFormatter bf = ConstructBinaryFormatter();
            FileStream file = File.Open(fullDataFileName, FileMode.OpenOrCreate, FileAccess.Write);
            bf.Serialize(file, this);
            file.Close();

            binArr = File.ReadAllBytes(fullDataFileName);
            result = System.Convert.ToBase64String(binArr);
        }
        catch (System.Exception ex)
        {
            Debug.LogError(string.Format("SaveToPrefsFromFile() {0}", ex.Message));
        }

        return result;
    }
}
