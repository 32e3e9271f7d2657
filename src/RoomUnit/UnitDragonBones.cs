/*
 * Base for components with a DragonBones armature. It holds the data asset and the armature, and
 * BuildDragonBone returns null when no data is assigned, otherwise passing the build to DBHelper.
 */
using DragonBones;
using UnityEngine;

namespace RoomUnit
{

	public class UnitDragonBones : UnitComponent
	{
		/// <summary>
		/// 龙骨数据
		/// </summary>
		public UnityDragonBonesData dragonBoneData;

		/// <summary>
		/// 动画
		/// </summary>
		protected UnityArmatureComponent armature;

		protected virtual void OnDBAnimationEvent(string type, EventObject eventObject) { }

		protected UnityArmatureComponent BuildDragonBone(string armatureName, GameObject gameObject = null, bool isUGUI = false)
		{
			if (dragonBoneData == null)
			{
				return null;
			}

			return DBHelper.BuildDragonBone(dragonBoneData, armatureName, gameObject, isUGUI);
		}
	}
}
