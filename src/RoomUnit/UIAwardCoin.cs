/*
 * Plays a one-shot ding clip at a given UI position. At the clip's ding2 frame event it plays a
 * sound and hides itself, and SetCoin moves it, reactivates it and restarts the clip.
 */
using DragonBones;
using UnityEngine;

namespace RoomUnit {

	/// <summary>
	/// UI获得金币
	/// </summary>
	public class UIAwardCoin : UnitDragonBones {

		public bool IsActive {
			get {
				return gameObject.activeSelf;
			}
		}

		private void Start() {
			armature = GetComponent<UnityArmatureComponent>();
			armature.animation.Play("ding");

			armature.AddDBEventListener(EventObject.FRAME_EVENT, OnDBAnimationEvent);
		}

		protected override void OnDBAnimationEvent(string type, EventObject eventObject) {
			switch (eventObject.name) {
				case "ding1":
					break;
				case "ding2":
					UnitySingleton<AudioManager>.Instance.PlayEffectAudio("金币获得");
					gameObject.SetActive(false);
					break;
			}
		}

		public void SetCoin(UnityEngine.Transform pos) {
			SetPos(pos);
			gameObject.SetActive(true);
			armature.animation.Play("ding");
		}

		public void SetPos(UnityEngine.Transform pos) {
			gameObject.transform.SetParent(pos.parent);
			var localPos = pos.localPosition;
			// Placed 100 units below the target within the same parent; a target at local y 250
			// gives 150.
			localPos.y -= 100;
			gameObject.transform.localPosition = localPos;
		}
	}
}
