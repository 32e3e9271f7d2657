namespace RoomUnit {
	/// <summary>
	/// 橘猫动作结束回调
	/// </summary>
	public delegate void CatHandler();
}
