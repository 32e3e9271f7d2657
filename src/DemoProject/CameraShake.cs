/*
 * Holds one static flag that StageManager turns on when it initializes the stage.
 */
using UnityEngine;

namespace DemoProject
{
    /// <summary>
    /// 摄像机晃动开关
    /// </summary>
    public class CameraShake : MonoBehaviour
    {
        public static bool CameraShakeBool;
    }
}
