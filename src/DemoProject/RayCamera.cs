/*
 * Holds two static stage flags that StageManager sets as the stage starts, ends or resets.
 */
using UnityEngine;

namespace DemoProject
{
    /// <summary>
    /// 舞台摄像机：是否拉近（显示还原按钮），场景是否停下（可切换灯光）
    /// </summary>
    public class RayCamera : MonoBehaviour
    {
        public static bool encompassmentBool;
        public static bool stopScene;
    }
}
