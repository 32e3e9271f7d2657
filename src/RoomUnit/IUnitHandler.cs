/*
 * Pairs a read-only shown flag with separate show and hide calls.
 */
namespace RoomUnit {
	/// <summary>
	/// 可显示隐藏的单位
	/// </summary>
	public interface IUnitHandler {

		bool IsShown { get; }

		void ShowUnit();

		void HideUnit();
	}
}
