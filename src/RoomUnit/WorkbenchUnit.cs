/*
 * On release, plays a click sound and dispatches the WORKBENCH event. UnitManager's listener then
 * calls OpenReadPanel, which dispatches ROLEREAD and opens ReadLetterWindow.
 */
using UnityEngine;

namespace RoomUnit {

	/// <summary>
	/// 工作台逻辑
	/// </summary>
	public class WorkbenchUnit : UnitComponent {

		public UnitEventClass<bool> unitEvent = new UnitEventClass<bool>();

		public override void Init(UnitManager manager) {
			base.Init(manager);
			// The ROLEREAD payload is set to true once here and reused on every dispatch.
			unitEvent.SetValue(true);
		}

		public override void MouseUp() {
			base.MouseUp();

			UnitySingleton<AudioManager>.Instance.PlayEffectAudio("柜子桌子点击声");

			// 剧情直接触发
			Singleton<EventManager>.Instance.DispatchEvent(RoomObjectType.WORKBENCH, null);
		}

		public void OpenReadPanel() {
			// 读信件
			Singleton<EventManager>.Instance.DispatchEvent(UnitEventName.ROLEREAD, unitEvent);

			Singleton<UnitUIManager>.Instance.ShowUIForms("ReadLetterWindow");
		}
	}
}
