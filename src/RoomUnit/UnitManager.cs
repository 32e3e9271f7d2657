/*
 * Keeps a registry of the scene's UnitComponent objects, keyed by type name, and a second map from
 * each GameObject name to that type name. AddComponentsInChildren fills both maps and calls Init
 * on each component, inactive ones included. RegisterEvent connects EventManager events to methods
 * on registered components, looked up by type when the event fires. MouseDown, MouseUp and
 * MouseUpFail turn a hit object's name into its component, doing nothing when the name is unknown.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RoomUnit {
	/// <summary>
	/// 世界管理器
	/// </summary>
	public sealed class UnitManager : IUnitRegisterEvent {

		/// <summary>
		/// Keyed by runtime type name, so there is one component per type; Dictionary.Add throws on
		/// a second component of the same type, and the name map throws on a repeated object name.
		/// </summary>
		private Dictionary<string, UnitComponent> _components = new Dictionary<string, UnitComponent>();
		private Dictionary<string, string> _componentNameMap = new Dictionary<string, string>();

		public GameManager GameManager { get; private set; }

		public UnitManager(GameManager gameManager) {
			GameManager = gameManager;
		}

		/// <summary>
		/// 注册事件
		/// </summary>
		public void RegisterEvent() {

			// Each listener finds its target by type when the event fires and casts the payload to
			// the type its dispatcher sends.
			Singleton<EventManager>.Instance.AddEventListener(UnitEventName.SHOW_ROLE, (name, obj) => {
				// 角色对象
				GetUnitComponents<RoleUnit>().gameObject.SetActive(true);
			});

			// The payload is UnitEventClass<int>, for example the saved season sent by
			// SequentialManager.
			Singleton<EventManager>.Instance.AddEventListener(UnitEventName.SEASON, (name, obj) => {
				// 季节
				GetUnitComponents<Season>().OnSeason(((UnitEventClass<int>)obj).Value);
			});

			Singleton<EventManager>.Instance.AddEventListener(RoomObjectType.CALENDARY, (name, obj) => {
				// 日历
				GetUnitComponents<CalendaryUnit>().AlterMonth(((UnitEventClass<string>)obj).Value);
			});

			Singleton<EventManager>.Instance.AddEventListener(UnitEventName.SHOW_CAT_FORTUNE, (name, obj) => {
				//猫咪运势
				GetUnitComponents<CatFortune>().ShowUnit();
			});

			Singleton<EventManager>.Instance.AddEventListener(UnitEventName.ADD_REDIO_SOURCE, (name, obj) => {
				// 收音机
				GetUnitComponents<RadioUnit>().UnlockChannel(((UnitEventClass<string>)obj).Value);
			});

			Singleton<EventManager>.Instance.AddEventListener(RoomObjectType.WORKBENCH, (name, obj) => {
				// 工作台
				GetUnitComponents<WorkbenchUnit>().OpenReadPanel();
			});

			// This payload is the CollectionProp itself, not wrapped in UnitEventClass.
			Singleton<EventManager>.Instance.AddEventListener(RoomObjectType.COLLECTION, (name, obj) => {
				//收集品
				GetUnitComponents<CollectionUnit>().ShowProp((CollectionProp)obj);
			});

			Singleton<EventManager>.Instance.AddEventListener(RoomObjectType.ACHIEVEMENT, (name, obj) => {
				// 成就
				GetUnitComponents<AchievementUnit>().ShowAchievement(((UnitEventClass<int>)obj).Value);
			});

			Singleton<EventManager>.Instance.AddEventListener(UnitEventName.PLAYACHIEVEMENT, (name, obj) => {
				// 播放成就
				GetUnitComponents<AchievementUnit>().MouseUp();
			});

			Singleton<EventManager>.Instance.AddEventListener(UnitEventName.STORYCORRELATION, (name, obj) => {
				// 剧本二次存档
				GetUnitComponents<RadioUnit>().StopAudio();
			});
		}

		private UnitComponent GetComponents(string name) {
			UnitComponent component;
			// On a miss TryGetValue leaves component null, so an unknown name returns null and the
			// mouse methods return early.
			if (!_components.TryGetValue(name, out component)) {
				return component;
			}
			return component;
		}

		public T GetUnitComponents<T>() where T: UnitComponent {
			UnitComponent component;
			// Matches only the exact type name; returns null when no component of that type was
			// registered.
			if (!_components.TryGetValue(typeof(T).Name, out component)) {
				return (T)component;
			}
			return (T)component;
		}

		/// <summary>
		/// 添加组件
		/// </summary>
		public void AddComponents() {

		}

		public void AddComponentsInChildren(Transform transform) {
			// The true argument includes inactive children, so hidden components are registered
			// too.
			UnitComponent[] unitComponents = transform.GetComponentsInChildren<UnitComponent>(true);
			foreach (UnitComponent component in unitComponents) {

				// 拥有组件的都会给予管理器
				component.Init(this);

				// Both maps are filled after Init, one keyed by type name and one by object name.
				_components.Add(component.GetType().Name, component);
				_componentNameMap.Add(component.name, component.GetType().Name);
			}
		}

		private string GetComponentName(string name) {
			string componentName = string.Empty;
			_componentNameMap.TryGetValue(name, out componentName);
			// An unknown name becomes an empty string instead of null, so GetComponents still
			// receives a usable key.
			return componentName ?? string.Empty;
		}

		public void MouseDown(string name) {
			// The object name is mapped to a type name, then to the component.
			var component = GetComponents(GetComponentName(name));
			if (component == null) {
				return;
			}
			component.MouseDown();
		}

		public void MouseUp(string name) {
			var component = GetComponents(GetComponentName(name));
			if (component == null) {
				return;
			}
			component.MouseUp();
		}

		public void MouseUpFail(string name) {
			var component = GetComponents(GetComponentName(name));
			if (component == null) {
				return;
			}
			component.MouseUpFail();
		}
	}
}
