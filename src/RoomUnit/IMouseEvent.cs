namespace RoomUnit {
	/// <summary>
	/// 鼠标事件
	/// </summary>
	public interface IMouseEvent {

		void MouseDown();

		void MouseUp();
	}
}
