/*
 * Forwards messages to Unity's debug log with nothing added.
 */
using UnityEngine;

namespace BRARILIO
{
    /// <summary>
    /// 日志
    /// </summary>
    public static class Log
    {
        public static void Write(string message)
        {
            Debug.Log(message);
        }
    }
}
