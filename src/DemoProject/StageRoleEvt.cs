namespace DemoProject
{
    /// <summary>
    /// 舞台角色的待演事件
    /// </summary>
    public delegate void StageRoleEvt();
}
