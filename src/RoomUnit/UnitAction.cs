using DragonBones;
using UnityEngine;

namespace RoomUnit {
	/// <summary>
	/// 动作的父类
	/// </summary>
	public abstract class UnitAction : UnitDragonBones, IUnitHandler {

		/// <summary>
		/// 是否显示
		/// </summary>
		public bool IsShown {
			get {
				return gameObject.activeSelf;
			}
		}

		/// <summary>
		/// 隐藏物体
		/// </summary>
		public virtual void HideUnit() {
			// Overrides must call base, or the object is not actually hidden or shown.
			gameObject.SetActive(false);
		}

		/// <summary>
		/// 显示物体
		/// </summary>
		public virtual void ShowUnit() {
			gameObject.SetActive(true);
		}
	}
}
