using System.Runtime.Serialization;
using UnityEngine;

/// <summary>
/// Lets BinaryFormatter save a Vector3 (see AbstractDataSaveManager.ConstructBinaryFormatter) by
/// writing its x, y and z.
/// </summary>
public class SerializationExtendsVector3 : ISerializationSurrogate
{
    public void GetObjectData(object _obj, SerializationInfo _info, StreamingContext _context)
    {
        Vector3 vector = (Vector3)_obj;
        _info.AddValue("x", vector.x);
        _info.AddValue("y", vector.y);
        _info.AddValue("z", vector.z);
    }

    public object SetObjectData(object _obj, SerializationInfo _info, StreamingContext _context, ISurrogateSelector _selector)
    {
        // The struct arrives boxed, so the restored value is returned rather than changed in place
        Vector3 vector = (Vector3)_obj;
        vector.x = _info.GetSingle("x");
        vector.y = _info.GetSingle("y");
        vector.z = _info.GetSingle("z");
        return vector;
    }
}
