/*
 * Holds the three save objects as static properties. SerializeHandler.GetFile loads them when the
 * class is first used, each under a one-letter file key. The OnSava methods write the current
 * object back under the same key, so changes to Data, AchievementData or CollectionData are stored
 * only after the matching call.
 */
using UnityEngine;
public class GameData
{
    private static readonly string playerFile;
    private static readonly string achievementFile;
    private static readonly string collectionFile;
    static GameData()
    {
        playerFile = "p";
        achievementFile = "a";
        collectionFile = "c";
        Data = SerializeHandler.GetFile<PlayerData>(playerFile);
        AchievementData = SerializeHandler.GetFile<AchievementData>(achievementFile);
        CollectionData = SerializeHandler.GetFile<CollectionData>(collectionFile);
    }

    public GameData() { }

    public static PlayerData Data { get; private set; }
    public static AchievementData AchievementData { get; private set; }

    public static CollectionData CollectionData { get; private set; }

    public static void OnSavaPlayerData()
    {
        SerializeHandler.SerializeToBinary(Data, playerFile);
    }

    public static void OnSavaAchievementData()
    {
        SerializeHandler.SerializeToBinary(AchievementData, achievementFile);
    }

    public static void OnSavaCollectionData()
    {
        SerializeHandler.SerializeToBinary(CollectionData, collectionFile);
    }
}
