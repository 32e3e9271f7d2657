using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Json 配置：ConfigInfo 为配置条目
/// </summary>
[Serializable]
public class UnityJsonConfig<T>
{
    public List<T> ConfigInfo;
}

public class UnityJsonHelper
{
    /// <summary>
    /// 从 Resources 读取 Json 配置
    /// </summary>
    public static T LoadConfig<T>(string path)
    {
        TextAsset textAsset = Resources.Load<TextAsset>(path);
        return JsonUtility.FromJson<T>(textAsset.text);
    }
}
