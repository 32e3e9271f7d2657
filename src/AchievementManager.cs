/*
 * Keeps a list of achievement names, each stored at most once, in the save object that GameData
 * loads, and writes that object back after each new entry. AchievementConst holds the name
 * strings. AchievementHelper reads GameData.AchievementData once in its static constructor and
 * works on that object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class AchievementConst
{
    public const string CAT1 = "撸猫大师";
    public const string CAT2 = "黄金手指";
    public const string READTHELETTER1 = "你是职业邮差！";
    public const string READTHELETTER2 = "令制作组感动！";
    public const string READTHELETTER3 = "谢谢你！忠实玩家！";
    public const string STORY1 = "婚姻不止恋爱的酸臭2";
    public const string STORY2 = "刺往往长在自己拔不掉的位置2";
    public const string STORY3 = "偷窃更需要好运气";
    public const string STORY4 = "黑天鹅之死";
}
public class AchievementHelper
{
    private static AchievementData achievementData;

    /// <summary>
    /// Touching AchievementHelper first runs GameData's static constructor, which loads the save
    /// files.
    /// </summary>
    static AchievementHelper()
    {
        achievementData = GameData.AchievementData;
    }

    public static List<AchievementInfo> AchievementInfos
    {
        get
        {
            return achievementData.achievements;
        }
    }

    public static bool Add(string name,AchievementStage achievementStage = AchievementStage.Achieve)
    {
        if (!CanAdd(name))
        {
            return false;
        }
        achievementData.achievements.Add(new AchievementInfo() { name = name,achievementStage = achievementStage });
        // The whole achievement data is saved on every successful add; a refused name returns
        // false without writing.
        GameData.OnSavaAchievementData();
        return true;
    }

    public static bool CanAdd(string name)
    {
        // With no loaded data or list, every name is refused, so Add stores nothing.
        if (achievementData == null || achievementData.achievements == null)
            return false;
        if (achievementData.achievements.Count == 0)
            return true;
        
        foreach (var a in achievementData.achievements)
        {
            // The comparison is exact and case-sensitive, so a name that differs only in case or
            // spacing counts as new.
            if (a.name.Equals(name))
                return false;
        }

        return true;
    }
}
