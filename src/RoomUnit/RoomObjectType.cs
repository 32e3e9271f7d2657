namespace RoomUnit {

	/// <summary>
	/// 场景中物体的类型
	/// </summary>
	public class RoomObjectType {

		/// <summary>
		/// 藏品
		/// </summary>
		public const string COLLECTION = "CollectionUnit";

		/// <summary>
		/// 日历
		/// </summary>
		public const string CALENDARY = "CalendaryUnit";

		/// <summary>
		/// 工作台
		/// </summary>
		public const string WORKBENCH = "WorkbenchUnit";

		/// <summary>
		/// 成就
		/// </summary>
		public const string ACHIEVEMENT = "AchievementUnit";

		/// <summary>
		/// 收音机
		/// </summary>
		public const string RADIO = "RadioUnit";

		/// <summary>
		/// 门
		/// </summary>
		public const string DOOR = "DoorUnit";

		/// <summary>
		/// 礼物
		/// </summary>
		public const string GIFT = "GiftUnit";
	}
}
