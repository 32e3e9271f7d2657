/*
 * Runs the character's DragonBones armature and a separate hand armature. Every clip name is a
 * season prefix joined to an action, so seasonName and actionName together decide what plays. Init
 * builds the armature, finds the hand, mailbox sprite and haqi particles among its siblings,
 * starts the gay clip and hides the object. UnitUpdate then counts time in the room to call
 * RoleOpenCatCoquetry, and in winter replays the particles. Frame events move the mailbox's
 * sorting order, count repeats and switch actions, and SeasonEnable swaps the prefix while keeping
 * the playback time.
 */
using DragonBones;
using System;
using UnityEngine;

namespace RoomUnit {
	/// <summary>
	/// 角色逻辑
	/// </summary>
	public class RoleUnit : UnitAction, IUnitAction {

		private string seasonName;
		private string actionName;
		private DragonBones.AnimationState currentState;

		public GameObject appendSprite;
		public GameObject rightHand;
		private UnityArmatureComponent handArmature;
		public UnityDragonBonesData handDragonBoneData;
		public SpriteRenderer mailbox;
		/// <summary>
		/// The frame events move the mailbox between 8 and 6, above or below the armature's sorting
		/// order of 7.
		/// </summary>
		private int mailboxLayer = 8;
		public ParticleSystem haqi;

		public RoleState State { get; private set; }
		private bool isWinter;
		private float haqiTime;

		/// <summary>
		/// Seconds in the Room state before RoleOpenCatCoquetry is called; isOpenCatCoquetry limits
		/// this to one call, since nothing here clears it.
		/// </summary>
		private float timerMax = 10.0f;
		private bool isOpenCatCoquetry;
		private float roomTimer;

		private int headCount;
		/// <summary>
		/// Number of skr2 events before going back to the gay clip.
		/// </summary>
		private int headMaxCount = 3;
		private int stampCount;
		/// <summary>
		/// Every tenth gay2 event dispatches switchAction.
		/// </summary>
		private int stampMaxCount = 10;
		/// <summary>
		/// -1 lets the first SeasonEnable call pass the repeat guard for any season.
		/// </summary>
		private int currentSeason = -1;

		public override void Init(UnitManager manager) {
			base.Init(manager);

			armature = BuildDragonBone("Player", gameObject);
			armature.sortingOrder = 7;

			// A negative x scale mirrors the armature; the hand is mirrored the same way below.
			transform.localScale = new Vector3(-1, 1, 1);
			armature.AddDBEventListener(EventObject.FRAME_EVENT, OnDBAnimationEvent);

			appendSprite = GameObject.Find("椅垫补充");
			rightHand = transform.parent.Find("Hand(Clone)").gameObject;
			mailbox = transform.parent.Find("邮筒修正(Clone)").GetComponent<SpriteRenderer>();
			haqi = transform.parent.Find("haqi(Clone)").GetComponent<ParticleSystem>();

			handArmature = rightHand.GetComponent<UnityArmatureComponent>();
			handArmature.sortingOrder = 13;
			rightHand.transform.localScale = new Vector3(-1, 1, 1);
			handArmature.AddDBEventListener(EventObject.FRAME_EVENT, OnDBHandAnimationEvent);
			rightHand.SetActive(false);

			seasonName = "xia_";
			actionName = "gay";

			// Plays xia_gay, since seasonName must already be set to form the clip name.
			PlayAnimation(actionName, -1);
			GameAdaptive.ToScreenLocal(haqi.transform);

			// Starts hidden; the SHOW_ROLE listener in UnitManager activates it.
			gameObject.SetActive(false);
		}

		public void UnitUpdate() {
			if (!isOpenCatCoquetry && State == RoleState.Room) {
				roomTimer += Time.deltaTime;
				if (roomTimer > timerMax) {
					isOpenCatCoquetry = true;
					roomTimer = 0;

					// 开启猫咪撒娇
					manager.GameManager.ActionManager.RoleOpenCatCoquetry();
				}
			}

			if (isWinter) {
				haqiTime += Time.deltaTime;
				// The particles replay every 2.7 seconds only while a skr or gay clip of the
				// current season plays; in other clips they are hidden and the timer is cleared.
				if (currentState.name == seasonName + "skr" || currentState.name == seasonName + "gay") {
					if (haqiTime > 2.7f) {
						if (!haqi.gameObject.activeSelf) {
							haqi.gameObject.SetActive(true);
						}
						haqi.Play();
						haqiTime = 0;
					}
				} else {
					if (haqi.isPlaying) {
						if (haqi.gameObject.activeSelf) {
							haqi.gameObject.SetActive(false);
						}
						haqiTime = 0;
					}
				}
			}
		}

		/// <summary>
		/// 切换服装
		/// </summary>
		public void SeasonEnable(int seasonNumber) {
			if (currentSeason == seasonNumber) {
				return;
			}

			currentSeason = seasonNumber;

			bool isShowHaqi = false;
			switch (seasonNumber) {
				case 0:
					seasonName = "chun_";
					break;
				case 1:
					seasonName = "xia_";
					break;
				case 2:
					seasonName = "qiu_";
					break;
				case 3:
					seasonName = "dong_";
					isShowHaqi = true;
					haqiTime = 0;
					break;
			}
			if (currentState != null) {
				// The action is taken from the clip name, so xia_gay gives gay and, for season 0,
				// continues as chun_gay at the same time and play count.
				actionName = currentState.name.Split('_')[1];
				GotoAndPlayByTime();
			} else {
				PlayAnimation("gay", 1);
			}
			if (rightHand.activeSelf) {
				// The hand follows the body's clip time so both stay aligned.
				handArmature.animation.GotoAndPlayByTime(seasonName + actionName, currentState.currentTime, currentState.playTimes);
			}

			// Set after the switch, so leaving season 3 stops the particle timer.
			isWinter = isShowHaqi;
		}

		/// <summary>
		/// 撸猫开始
		/// </summary>
		public void TouchCat() {
			rightHand.SetActive(true);
			handArmature.animation.Play(seasonName + "lu", 1);
			PlayAnimation("lu", 1);
			actionName = "lu";
			mailbox.sortingOrder = 6;
		}

		private bool isTouchCatLoop;

		/// <summary>
		/// 撸猫后的轮回动画
		/// </summary>
		public void TouchCatLoop() {
			// Called repeatedly. Once the lu clip is seen between 1.29 and 2.08 seconds the loop
			// is armed, and when the clip reaches 1.75 both body and hand jump back to 1.29, so
			// that stretch repeats.
			if (currentState.name == seasonName + "lu") {
				if (!isTouchCatLoop) {
					if (currentState.currentTime >= 1.29f && currentState.currentTime <= 2.08f) {
						isTouchCatLoop = true;
					}
				} else {
					if (currentState.currentTime >= 1.75f) {
						isTouchCatLoop = false;
						currentState = armature.animation.GotoAndPlayByTime(seasonName + actionName, 1.29f, 1);
						handArmature.animation.GotoAndPlayByTime(seasonName + actionName, 1.29f, 1);
					}
				}
			}
		}

		/// <summary>
		/// 撸猫时手的动画播放完毕
		/// </summary>
		private void OnDBHandAnimationEvent(string type, EventObject eventObject) {
			if (eventObject.name == "lu2") {
				rightHand.SetActive(false);
			}
		}

		protected override void OnDBAnimationEvent(string type, EventObject eventObject) {
			switch (eventObject.name) {
				case "lu2":
				case "tou2":
				case "read2":
					PlayAnimation("gay", -1);
					break;
				case "skr2":
					// Each skr2 counts one repeat; on the third the gay clip takes over and the
					// count starts again.
					mailbox.sortingOrder = mailboxLayer - 2;
					headCount++;
					if (headCount == headMaxCount) {
						PlayAnimation("gay", -1);
						headCount = 0;
					}
					break;
				case "gay3":
				case "skr3":
					mailbox.sortingOrder = mailboxLayer;
					break;
				case "gay1":
				case "skr1":
					mailbox.sortingOrder = mailboxLayer - 2;
					break;
				case "gay2":
					mailbox.sortingOrder = mailboxLayer - 2;
					stampCount++;
					if (stampCount == stampMaxCount)//每完成10次小猫就摸一次它
					{
						// The switchAction listener supplies the bool that chooses the read or the
						// tou clip, each played once.
						Singleton<EventManager>.Instance.DispatchEvent("switchAction", new UnitEventClass<Action<bool>>().SetValue((bool isRead) => {
							if (isRead) {
								PlayAnimation("read");
							} else {
								PlayAnimation("tou");
							}
						}));
						stampCount = 0;
					}
					break;
			}
		}

		/// <summary>
		/// 检测撸猫动画是否播放
		/// </summary>
		public void CheckIsTouchCat() {
			if (actionName == "lu") {
				// A lu clip that is still playing is cut short, back to gay, with the hand hidden.
				if (currentState.isPlaying) {
					PlayAnimation("gay", -1);
					rightHand.SetActive(false);
				}
			}
		}

		/// <summary>
		/// 角色睡觉
		/// </summary>
		public void RoleSleep() {
			if (actionName.Equals("sleep")) {
				return;
			}

			PlayAnimation("sleep", -1);
		}

		/// <summary>
		/// 角色清醒
		/// </summary>
		public void RoleSober() {
			if (!actionName.Equals("sleep")) {
				return;
			}
			PlayAnimation("gay", -1);
		}

		/// <summary>
		/// 播放动画
		/// </summary>
		public void PlayAnimation(string action, int playTime = 1) {
			// actionName is stored first so season swaps and the sleep guards see the current
			// action.
			actionName = action;
			currentState = armature.animation.Play(seasonName + actionName, playTime);
		}

		/// <summary>
		/// 播放动画
		/// </summary>
		public void GotoAndPlayByTime() {
			// Needs a current state, because it reuses that state's time and play count under the
			// current prefix.
			currentState = armature.animation.GotoAndPlayByTime(seasonName + actionName, currentState.currentTime, currentState.playTimes);
		}

		/// <summary>
		/// 播放动画
		/// </summary>
		public void GotoAndPlayByTime(string action) {
			actionName = action;
			currentState = armature.animation.GotoAndPlayByTime(seasonName + actionName, currentState.currentTime, currentState.playTimes);
		}

		/// <summary>
		/// 显示角色
		/// </summary>
		public override void ShowUnit() {
			base.ShowUnit();
			appendSprite.SetActive(true);
			// The Room state lets UnitUpdate run the cat timer.
			State = RoleState.Room;
		}

		/// <summary>
		/// 隐藏角色
		/// </summary>
		public override void HideUnit() {
			base.HideUnit();
			appendSprite.SetActive(false);
			State = RoleState.Out;
		}
	}
}
