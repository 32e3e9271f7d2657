/*
 * RayProcess link whose mask covers only the layer named Biology.
 */
using UnityEngine;

namespace RoomUnit {
    /// <summary>
    /// 检测UnitLayer
    /// </summary>
    public sealed class UnitLayer : RayProcess {
        public UnitLayer() {
            layerMask = 1 << LayerMask.NameToLayer("Biology");
        }
    }
}
