/*
 * A tappable frame that opens the accomplishment panel when a press on it is released; Init keeps
 * its first child after the shared unit setup.
 */
using DragonBones;
using UnityEngine;

namespace RoomUnit
{
    /// <summary>
    /// 成就边框单位
    /// </summary>
    public class AchievementFrame : UnitComponent
    {
        GameObject _boxObj;

        public override void Init(UnitManager manager)
        {
            base.Init(manager);
            _boxObj = transform.GetChild(0).gameObject;
        }

        public override void MouseDown()
        {
            base.MouseDown();
        }

        public override void MouseUp()
        {
            base.MouseUp();
            Singleton<UnitUIManager>.Instance.ShowUIForms("AccomplishmentPanel");
        }
    }
}
