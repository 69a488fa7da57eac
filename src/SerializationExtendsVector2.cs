using System.Runtime.Serialization;
using UnityEngine;

/// <summary>
/// Lets BinaryFormatter save a Vector2 (see AbstractDataSaveManager.ConstructBinaryFormatter) by
/// writing its x and y.
/// </summary>
public class SerializationExtendsVector2 : ISerializationSurrogate
{
    public void GetObjectData(object _obj, SerializationInfo _info, StreamingContext _context)
    {
        Vector2 vector = (Vector2)_obj;
        _info.AddValue("x", vector.x);
        _info.AddValue("y", vector.y);
    }

    public object SetObjectData(object _obj, SerializationInfo _info, StreamingContext _context, ISurrogateSelector _selector)
    {
        // The struct arrives boxed, so the restored value is returned rather than changed in place
        Vector2 vector = (Vector2)_obj;
        vector.x = _info.GetSingle("x");
        vector.y = _info.GetSingle("y");
        return vector;
    }
}
