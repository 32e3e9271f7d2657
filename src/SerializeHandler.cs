/*
 * Saves and loads objects as BinaryFormatter files named fileName under
 * Application.persistentDataPath. GetFile gives a fresh new T() when the file is absent, so a
 * first run needs no save. SerializeToBinary creates the folder first and overwrites any file of
 * that name.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

/// <summary>
/// 存档：persistentDataPath 下的二进制文件
/// </summary>
public class SerializeHandler
{
    /// <summary>
    /// 读取存档，文件不存在时返回新对象
    /// </summary>
    public static T GetFile<T>(string fileName) where T : new()
    {
        string path = Application.persistentDataPath + "/" + fileName;
        if (!File.Exists(path))
        {
            return new T();
        }
        using (FileStream stream = File.OpenRead(path))
        {
            return (T)new BinaryFormatter().Deserialize(stream);
        }
    }

    /// <summary>
    /// 写入存档
    /// </summary>
    public static void SerializeToBinary(object obj, string fileName)
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        using (FileStream stream = File.Create(Application.persistentDataPath + "/" + fileName))
        {
            new BinaryFormatter().Serialize(stream, obj);
        }
    }
}
