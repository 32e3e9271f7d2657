namespace DemoProject
{
    /// <summary>
    /// 剧情结束时对剧情对象的处理
    /// </summary>
    public delegate void StoryFinishHandler();
}
