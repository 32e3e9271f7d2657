namespace RoomUnit
{
    /// <summary>
    /// 橘猫动作函数
    /// </summary>
    public class CatAction
    {
        /// <summary>
        /// 橘猫静态动作: 睡眠
        /// </summary>
        public const string SLEEP = "sleepy";
        /// <summary>
        /// 橘猫静态动作:逃跑
        /// </summary>
        public const string BOOM = "boom";
        /// <summary>
        /// 橘猫静态动作:打哈欠
        /// </summary>
        public const string YAWN = "ha";
        /// <summary>
        /// 橘猫静态动作:扭头
        /// </summary>
        public const string TORSIONHEAD = "niu";
        /// <summary>
        /// 橘猫静态动作:跳(橘猫带信跳跃进洞动作
        /// </summary>
        public const string JUMP = "jump";
        /// <summary>
        /// 橘猫静态动作:卖艺(橘猫卖艺动作)
        /// </summary>
        public const string WORK = "looksix";
        /// <summary>
        /// 橘猫动态动作:轻抚(当玩家点击小橘猫时)
        /// </summary>
        public const string COQUETRY = "qiufuck";
        /// <summary>
        /// 橘猫猫头静态动作1 
        /// </summary>
        public const string CATHEAD1 = "正常";
        /// <summary>
        /// 橘猫猫头静态动作2
        /// </summary>
        public const string CATHEAD2 = "猥琐";
        /// <summary>
        /// 橘猫猫头静态动作3
        /// </summary>
        public const string CATHEAD3 = "惊恐";
        /// <summary>
        /// 橘猫招财福
        /// </summary>
        public const string CATFORTUNE = "skrrr";
        /// <summary>
        /// 橘猫睡觉动态动作
        /// </summary>
        public const string SLEEPP = "sleepp";
    }
}
