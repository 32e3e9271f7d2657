/*
 * Forwards UI requests. ShowUIForms first sends a MenuAnim message and then asks UIManager to open
 * the named form; SendMessage wraps a name and content in KeyValuesUpdate for MessageCenter.
 */
using BRARILIO;

namespace RoomUnit {

	public class UnitUIManager : Singleton<UnitUIManager> {

		/// <summary>
		/// 打开界面
		/// </summary>
		/// <param name="uiFormName"></param>
		public void ShowUIForms(string uiFormName) {
			SendMessage("MenuAnim", "menuAnim", new string[] { "menuAnim", "0" });
			UIManager.GetInstance().ShowUIForms(uiFormName);
		}
		/// <summary>
		/// 发送消息
		/// </summary>
		/// <param name="msgName"></param>
		/// <param name="msgContent"></param>
		public void SendMessage(string msgType, string msgName, object msgContent) {
			KeyValuesUpdate kv = new KeyValuesUpdate(msgName, msgContent);
			MessageCenter.SendMessage(msgType, kv);
		}
	}
}
