namespace RoomUnit {
	/// <summary>
	/// 可显示隐藏的单位
	/// </summary>
	public interface IUnitHandler {

		bool IsHide { get; }

		void ShowUnit();

		void HideUnit();
	}
}
