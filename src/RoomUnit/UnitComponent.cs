using UnityEngine;

namespace RoomUnit
{
	/// <summary>
	/// 逻辑的子物体组件
	/// </summary>
	public abstract class UnitComponent : MonoBehaviour, IMouseEvent
	{
		/// <summary>
		/// 地面阴影
		/// </summary>
		public GameObject bottom;

		/// <summary>
		/// Set in Init, which UnitManager calls while registering each component.
		/// </summary>
		protected UnitManager manager;

		/// <summary>
		/// 初始化物体
		/// </summary>
		public virtual void Init(UnitManager manager)
		{
			this.manager = manager;
		}

		/// <summary>
		/// 鼠标按下事件
		/// </summary>
		public virtual void MouseDown()
		{
			if (bottom == null)
			{
				return;
			}

			// The ground shadow shows while pressed. A null bottom means the unit has none.
			bottom.SetActive(true);
		}

		/// <summary>
		/// 鼠标抬起事件
		/// </summary>
		public virtual void MouseUp()
		{
			// By default a successful release only hides the shadow, the same as a failed one.
			MouseUpFail();
		}

		/// <summary>
		/// 鼠标抬起后失败
		/// </summary>
		public void MouseUpFail()
		{
			if (bottom == null)
			{
				return;
			}

			if (bottom.activeSelf)
			{
				bottom.SetActive(false);
			}
		}
	}
}
