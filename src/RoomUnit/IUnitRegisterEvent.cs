namespace RoomUnit {
	/// <summary>
	/// 注册事件
	/// </summary>
	public interface IUnitRegisterEvent {

		void RegisterEvent();
	}
}
