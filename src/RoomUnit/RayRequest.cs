using UnityEngine;

namespace RoomUnit
{
    /// <summary>
    /// 射线
    /// </summary>
    public sealed class RayRequest
    {
        private Vector2 rayPos;
        private RaycastHit2D hit;

        /// <summary>
        /// Must run before GetHitName, which tests the position stored here.
        /// </summary>
        public void RayStart()
        {    
            //获取玩家点击的世界坐标
            this.rayPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        }
        /// <summary>
        /// 获取点击图层
        /// </summary>
        /// <returns></returns>
        public string GetHitName(LayerMask layerMask)
        {
            //筛选图层，只有被玩家点击的桌子和柜子显示UI
            hit = Physics2D.Raycast(rayPos, Vector2.zero, 1.0f, layerMask);
            return hit.collider != null ? hit.collider.name : string.Empty;
        }
    }
}
