/*
 * Start replays saved state: it dispatches the saved season, default 1, and the saved month
 * string, default "05", to their listeners.
 */
using UnityEngine;

namespace RoomUnit {

	public sealed class SequentialManager {

		public void Start() {

			Singleton<EventManager>.Instance.DispatchEvent(UnitEventName.SEASON, new UnitEventClass<int>().SetValue(PlayerPrefs.HasKey("Season") ? PlayerPrefs.GetInt("Season") : 1));
			Singleton<EventManager>.Instance.DispatchEvent(RoomObjectType.CALENDARY, new UnitEventClass<string>().SetValue(PlayerPrefs.HasKey("Month") ? PlayerPrefs.GetString("Month") : "05"));
		}
	}
}
