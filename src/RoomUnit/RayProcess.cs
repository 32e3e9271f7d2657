/*
 * Chain of layer checks: each handler asks the request for a hit name under its own mask. When
 * none is found it passes the request to nextRayProcess, and returns null at the end of the chain.
 */
using UnityEngine;

namespace RoomUnit {
    /// <summary>
    /// 射线检测处理基类
    /// </summary>
    public abstract class RayProcess {

        protected LayerMask layerMask;

        public RayProcess nextRayProcess;

        /// <summary>
        /// 请求射线处理，返回GameObject的名称
        /// </summary>
        public virtual string ProcessRequest(RayRequest request) {
            string objName = request.GetHitName(layerMask);
            return !string.IsNullOrEmpty(objName) ? objName : (nextRayProcess == null ? null : nextRayProcess.ProcessRequest(request));
        }
    }
}
