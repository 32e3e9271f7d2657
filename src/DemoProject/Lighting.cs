using UnityEngine;

namespace DemoProject
{
    /// <summary>
    /// 舞台灯光：false 聚光灯，true 烟雾灯
    /// </summary>
    public class Lighting : MonoBehaviour
    {
        public static bool StageLightingBool;
    }
}
