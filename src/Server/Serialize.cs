/*
 * Converts objects to and from BinaryFormatter byte arrays in memory. An object whose type is not
 * marked Serializable makes the formatter throw. BinaryToSerialize returns object, so callers must
 * cast it.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Server
{
    /// <summary>
    /// 二进制序列化
    /// </summary>
    public class Serialize
    {
        public static byte[] SerializeToBinary(object obj)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(stream, obj);
                return stream.ToArray();
            }
        }

        public static object BinaryToSerialize(byte[] bytes)
        {
            using (MemoryStream stream = new MemoryStream(bytes))
            {
                return new BinaryFormatter().Deserialize(stream);
            }
        }
    }
}
