/*
 * Opens the message board panel when the phone is clicked, after the base click handling.
 */
using UnityEngine;

namespace RoomUnit
{
    public class PhoneUnit : UnitComponent
    {
        public override void MouseUp()
        {
            base.MouseUp();
            Singleton<UnitUIManager>.Instance.ShowUIForms("MessageBoardPanel");
        }
    }
}
