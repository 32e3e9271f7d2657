/*
 * String keys shared by EventManager dispatchers and listeners. Each key is only a name; the
 * payload type is settled by the code that dispatches and listens on it.
 */
namespace RoomUnit {
    /// <summary>
    /// 事件名称
    /// </summary>
    public sealed class UnitEventName {

        public const string LOADSCENE = "loadScene";     // 加载场景

        public const string BEGIN = "begin";          // 剧情结束
        public const string TUTORIAL = "tutorial";        // 教程
        public const string SHOW_ROLE = "showRole";       // 角色出现在房间

        public const string CATTUTORIAL = "catTutorial";    // 猫咪教程
        public const string OPENPANEL = "openPanel";      // 打开面板

        /// <summary>
        /// Payload is UnitEventClass&lt;int&gt;, which UnitManager passes to Season.OnSeason.
        /// </summary>
        public const string SEASON = "season";         // 季节
        public const string ROLESEASON = "roleSeason";      // 角色切换服装
        public const string COQUETRYUIOPEN = "coquetryUIOpen";   // 开启猫咪撒娇
        public const string COQUETRYCLOSE = "coquetryClose";    // 关闭猫咪撒娇

        public const string FIRSTTOUCHCAT = "firstTouch";     // 第一次摸喵
        public const string ROLEREAD = "roleRead";        // 角色阅读
        public const string COIN = "coin";           // 金币值
        public const string ADDPHYSICALPOWER = "addPhysicalPower"; // 增加体力
        public const string SHOW_CAT_FORTUNE = "showCatFortune"; // 猫咪运势

        public const string ADD_REDIO_SOURCE = "addRedioSource"; // 增加收音机频道

        public const string PLAYACHIEVEMENT = "playAchievement";  // 成就Unit
        public const string CLOSEACHIEVEMENT = "closeAchievement"; // 关闭成就Unit

        public const string UITOUCHOFF = "UITouchOff";      // 打开关闭UI触摸
        /// <summary>
        /// Same literal RoleUnit dispatches with an Action&lt;bool&gt; payload, so the two must
        /// change together.
        /// </summary>
        public const string ROLESWITCHACTION = "switchAction";   // 切换视角动作
        public const string STORYCORRELATION = "correlation";    // 二分支保存
        public const string GAMESTARTROLETOOUT = "roleToOut";     // 剧情开始角色OUT
        public const string NETWORKBREACK = "networkBreck";     // 网络中断
    }
}
