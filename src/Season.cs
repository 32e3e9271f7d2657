using RoomUnit;

/// <summary>
/// 季节：0 春 1 夏 2 秋 3 冬
/// </summary>
public class Season : UnitComponent
{
    public static int season;

    public static bool colliderBool;

    private UnitEventClass<int> unitEvent = new UnitEventClass<int>();

    public void OnSeason(int value)
    {
        season = value;
        // 角色切换服装
        Singleton<EventManager>.Instance.DispatchEvent("roleSeason", unitEvent.SetValue(value));
    }
}
