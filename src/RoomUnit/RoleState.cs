namespace RoomUnit {
	/// <summary>
	/// 角色状态：在房间，出门
	/// </summary>
	public enum RoleState {
		Room,
		Out
	}
}
