namespace RoomUnit {
	/// <summary>
	/// 每帧更新的单位
	/// </summary>
	public interface IUnitAction {

		void UnitUpdate();
	}
}
