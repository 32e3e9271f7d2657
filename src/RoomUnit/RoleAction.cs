namespace RoomUnit {

	/// <summary>
	/// 角色动作
	/// </summary>
	public class RoleAction {

	}
}
