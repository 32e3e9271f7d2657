/*
 * Builds DragonBones armature components through the shared UnityFactory.factory and computes a UI
 * scale from the screen aspect ratio. The three BuildDragonBone overloads differ in where the data
 * comes from: an already loaded UnityDragonBonesData asset, a Resources asset under Story/DBData/,
 * or separate skeleton and atlas files under Res/DragonBones/. Each one then asks the factory to
 * build the named armature.
 */
using DragonBones;
using UnityEngine;
using UnityEngine.UI;
public abstract class DBHelper
{

    static DBHelper()
    {
        // The float cast avoids integer division, which would give 0 in portrait. The ratio is
        // read once, when the class is first used.
        CurrentScale = (float)Screen.width / Screen.height;
    }

    static string path = "Res/DragonBones/";
    static string loadPath = "Story/DBData/";

    private const float DEFAULTSCALE = 9.0f/16;

    private static float CurrentScale;

    public static float GetUIScale(float scale)
    {
        // The scale is relative to a 9:16 portrait screen. On 1080x1920 the ratio equals 0.5625
        // and the scale passes unchanged; on 1080x2160 (ratio 0.5) a scale of 1 becomes about
        // 0.889.
        return CurrentScale * (scale / DEFAULTSCALE);
    }

    /// <summary>
    /// 构建骨骼动画
    /// </summary>
    public static UnityArmatureComponent BuildDragonBone(UnityDragonBonesData dragonBoneData, string armatureName, GameObject gameObject = null, bool isUGUI = false)
    {
        if (dragonBoneData == null)
        {
            return null;
        }
        UnityFactory.factory.LoadData(dragonBoneData, false, 0.01f);
        return UnityFactory.factory.BuildArmatureComponent(armatureName, string.Empty, string.Empty, string.Empty, gameObject, isUGUI);
    }

    public static UnityArmatureComponent BuildDragonBone(string dataName, string armatureName, GameObject gameObject = null, bool isUGUI = false)
    {
        UnityDragonBonesData bonesData = (UnityDragonBonesData)Resources.Load(loadPath + dataName);
        if(bonesData == null)
        {
            return null;
        }
        UnityArmatureComponent armatureCom = BuildDragonBone(bonesData, armatureName, gameObject,isUGUI);
        if (armatureCom != null)
            armatureCom.unityData = bonesData;
        return armatureCom;
    }

    public static UnityArmatureComponent BuildDragonBone(string dragonBonesData, string textureAtlasData, string armatureName, GameObject gameObject = null, bool isUGUI = false)
    {
        UnityFactory.factory.LoadDragonBonesData(path + dragonBonesData);
        UnityFactory.factory.LoadTextureAtlasData(path + textureAtlasData);
        return UnityFactory.factory.BuildArmatureComponent(armatureName, string.Empty, string.Empty, string.Empty, gameObject, isUGUI);
    }
}
