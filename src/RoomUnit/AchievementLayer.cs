/*
 * Link in the RayProcess chain whose mask covers only the layer named Achievement.
 */
using UnityEngine;

namespace RoomUnit {
    /// <summary>
    /// 检测Achievement
    /// </summary>
    public sealed class AchievementLayer : RayProcess {
        public AchievementLayer() {
            layerMask = 1 << LayerMask.NameToLayer("Achievement");
        }
    }
}
