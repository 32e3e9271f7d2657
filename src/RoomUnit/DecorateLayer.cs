/*
 * RayProcess link whose mask covers only the layer named Decorate.
 */
using UnityEngine;

namespace RoomUnit {
    /// <summary>
    /// 检测Decorate
    /// </summary>
    public sealed class DecorateLayer : RayProcess {
        public DecorateLayer() {
            layerMask = 1 << LayerMask.NameToLayer("Decorate");
        }
    }
}
