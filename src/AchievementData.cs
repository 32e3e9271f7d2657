using System.Collections.Generic;
using UnityEngine;
public enum AchievementStage
{
    Achieve,
    Accomplish,
}
[System.Serializable]
public sealed class AchievementInfo
{
    public string name;
    public AchievementStage achievementStage;
}
[System.Serializable]
public class AchievementData : BaseData
{

    /// <summary>
    /// Add only appends a name that CanAdd reports as not yet stored.
    /// </summary>
    public List<AchievementInfo> achievements = new List<AchievementInfo>();
}
