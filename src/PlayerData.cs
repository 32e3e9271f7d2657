/*
 * Serializable save classes derived from the empty BaseData, loaded and written by GameData.
 * PlayerData keeps counters, flags and the current story name, which starts at "1_0".
 * CollectionData has ten name slots.
 */
using UnityEngine;
[System.Serializable]
public abstract class BaseData
{

}
[System.Serializable]
public class PlayerData : BaseData
{
    public long outTime;//角色下次可操作时间--比如赛车
    public int shareTime = 0;//分享次数
    public int takeOutCount = 0;//抽猫次数

    public int storyNumber = 0;//解锁剧情的数量计数器
    public string choose;//话题选择
    public bool unlockJay = false;//解锁周杰伦
    public bool unlockMichaelJackson = false;//解锁迈克尔杰克逊
    public bool isCatFortune = false;

    public long takeOutTimer = 1;//抽猫时间

    public string storyName = "1_0";//当前剧情名称
}
[System.Serializable]
public class CollectionData : BaseData
{
    public string[] collectionPropName = new string[10];
}
