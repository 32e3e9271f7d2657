namespace RoomUnit {
	/// <summary>
	/// 藏品：图名与柜子节点（从 1 开始）
	/// </summary>
	public class CollectionProp {

		public string spriteName;

		public int nodeIndex;
	}
}
