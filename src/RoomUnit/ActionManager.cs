/*
 * Coordinates the cat and role animations in the room. AddActionObj fetches the unit components
 * that every event handler and UnitUpdate use, so GameManager calls it before RegisterEvent. The
 * event handlers move the role in and out, open the door and track UI flags. UnitUpdate schedules
 * the cat's coquetry animation: a random first trigger, then one after 300 seconds, then one every
 * 900 seconds. isAnimation is cleared while a coquetry plays and restored by CoquetryCallback,
 * which pauses that schedule.
 */
using DragonBones;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace RoomUnit
{
    /// <summary>
    /// 动画管理
    /// </summary>
    public sealed class ActionManager : IUnitAction, IUnitRegisterEvent
    {
        public CatIdle catIdle;
        public CatWork catWork;
        public CatCoquetry catCoquetry;
        public RoleUnit roleUnit;

        /// <summary>
        /// Seconds of active time before the first timed coquetry and between later ones.
        /// </summary>
        private float mTime = 300;
        private float hTime = 900;

        bool isTutorial;
        bool isAnimation;
        bool isCatCoquetry;
        bool isUIOpen;
        bool isRandom;
        bool isMAnimation;
        float randomValue;
        float time;

        private GameManager _gameManager;

        public ActionManager(GameManager gameManager)
        {
            _gameManager = gameManager;
        }

        public void AddActionObj(Transform transform)
        {
            catIdle = _gameManager.UnitManager.GetUnitComponents<CatIdle>();
            catWork = _gameManager.UnitManager.GetUnitComponents<CatWork>();
            catCoquetry = _gameManager.UnitManager.GetUnitComponents<CatCoquetry>();
            roleUnit = _gameManager.UnitManager.GetUnitComponents<RoleUnit>();
            // The tutorial counts as pending until the "catTutorial" event stores the FTC key.
            isTutorial = !PlayerPrefs.HasKey("FTC");
            isAnimation = false;
            isRandom = false;
            isCatCoquetry = false;
        }

        public void RegisterEvent()
        {
            Singleton<EventManager>.Instance.AddEventListener("roleSeason", (name, obj) =>
            {
                // Event payloads are cast to UnitEventClass of the expected type, and a payload of
                // another type makes the cast throw.
                roleUnit.SeasonEnable(((UnitEventClass<int>)obj).Value);
            });
            Singleton<EventManager>.Instance.AddEventListener("sleep", (name, obj) =>
            {
                if (((UnitEventClass<bool>)obj).Value)
                {
                    roleUnit.RoleSleep();
                }
                else
                {
                    roleUnit.RoleSober();
                }
            });
            Singleton<EventManager>.Instance.AddEventListener("catTutorial", (name, obj) =>
            {
                isTutorial = false;
                PlayerPrefs.SetString("FTC", string.Empty);
            });
            Singleton<EventManager>.Instance.AddEventListener("qiufuck", (name, obj) =>
            {
                isCatCoquetry = ((UnitEventClass<bool>)obj).Value;
            });
            Singleton<EventManager>.Instance.AddEventListener("RadioUnit", (name, obj) =>
            {
                if (((UnitEventClass<bool>)obj).Value)
                {
                    roleUnit.PlayAnimation("skr", -1);
                }
                else
                {
                    roleUnit.GotoAndPlayByTime("gay");
                }
            });
            Singleton<EventManager>.Instance.AddEventListener("open", (name, obj) =>
            {
                _gameManager.UnitManager.GetUnitComponents<DoorUnit>().PlayAnimation("open", 1);
                Debug.Log("*-*-*-*-*-*-*-*-*-*");
                Debug.Log(((UnitEventClass<bool>)obj).Value);
                Debug.Log("*-*-*-*-*-*-*-*-*-*");
                if (!((UnitEventClass<bool>)obj).Value)
                {
                    catIdle.PlayDBAnimation("boom", 1);
                }
                else
                {
                    catWork.PlayDBAnimation("jump", 1);
                }
            });
            Singleton<EventManager>.Instance.AddEventListener("DoorUnit", (name, obj) =>
            {
                // A door tap toggles the role, and when the role leaves, the cat switches to work.
                if (roleUnit.IsShown)
                {
                    roleUnit.HideUnit();
                    SwitchWork();
                }
                else
                {
                    roleUnit.ShowUnit();
                }
                // Keeps the workbench's flag in step with whether the role is now shown.
                _gameManager.UnitManager.GetUnitComponents<WorkbenchUnit>().unitEvent.SetValue(roleUnit.IsShown);
            });
            Singleton<EventManager>.Instance.AddEventListener("coquetryClose", (name, obj) =>
            {
                isUIOpen = ((UnitEventClass<bool>)obj).Value;
                if (isUIOpen)
                {
                    // Opening the UI interrupts a running coquetry and brings the idle cat back.
                    if (catCoquetry.IsPlay)
                    {
                        catCoquetry.OpenUIStopAnimation();
                        catIdle.ShowUnit();
                    }
                }
            });
            Singleton<EventManager>.Instance.AddEventListener("coquetryUIOpen", (name, obj) =>
            {
                isUIOpen = ((UnitEventClass<bool>)obj).Value;
            });
            Singleton<EventManager>.Instance.AddEventListener("firstTouch", (name, obj) =>
            {
                catCoquetry.PlayDBAnimation("qiufuck", 1);
                // Calls MouseUp directly, as if the player had released a tap on the cat.
                catCoquetry.MouseUp();
            });
            Singleton<EventManager>.Instance.AddEventListener("roleToOut", (name, obj) =>
            {
                _gameManager.UnitManager.GetUnitComponents<WorkbenchUnit>().unitEvent.SetValue(false);
                _gameManager.UnitManager.GetUnitComponents<DoorUnit>().GameStartRoleToOut();
            });
        }

        public void UnitUpdate()
        {
            // Nothing runs until RoleOpenCatCoquetry sets isAnimation, and it stays false while a
            // coquetry plays, so the timer also stops then.
            if (!isAnimation)
                return;

            if (!isRandom)
            {
                if (roleUnit.State == RoleState.Room && isCatCoquetry && !isUIOpen)
                {
                    randomValue = UnityEngine.Random.value;
                    // Random.value lies in 0 to 1, so this window of width 0.1 fires on about one
                    // frame in ten while the conditions hold.
                    if (randomValue > 0.5f && randomValue < 0.6f)
                    {
                        CoquetryInit(CoquetryCallback);
                        isRandom = true;
                    }
                }
            }
            else
            {
                // Time counts every active frame, even while the role, flag or UI conditions do
                // not hold.
                time += Time.deltaTime;
                if (roleUnit.State == RoleState.Room && isCatCoquetry && !isUIOpen)
                {
                    if (!isMAnimation)
                    {
                        if (time > mTime)
                        {
                            // isMAnimation is set only when this first timed coquetry finishes.
                            // Example: time resets to 0 here, and once the callback runs, the next
                            // coquetry waits until time passes 900 seconds.
                            CoquetryInit(() =>
                            {
                                isMAnimation = true;
                                CoquetryCallback();
                            });
                            time = 0;
                        }
                    }
                    else
                    {
                        if (time > hTime)
                        {
                            CoquetryInit(CoquetryCallback);
                            time = 0;
                        }
                    }
                }
            }
        }

        public void RoleOpenCatCoquetry()
        {
            isAnimation = true;
        }

        void SwitchIdle()
        {
            if (catWork.IsShown)
            {
                catWork.HideUnit();
            }
            if (catCoquetry.IsShown)
            {
                catCoquetry.HideUnit();
            }
            catIdle.SwitchIdle();
        }

        public void SwitchWork()
        {
            if (catCoquetry.IsPlay)
            {
                catCoquetry.OpenUIStopAnimation();
            }
            catIdle.HideUnit();
            catIdle.HideCatSleep();
            // SwitchIdle is the handler given to the working cat, so the return to idle goes
            // through it.
            catWork.Work(SwitchIdle);
        }

        public void Coquetry()
        {
            CoquetryInit(CoquetryCallback);
        }

        void CoquetryInit(CatHandler handler)
        {
            isAnimation = false;
            // isAnimation is cleared first so UnitUpdate starts no other coquetry while this one
            // plays.
            catIdle.HideUnit();
            catIdle.HideCatSleep();
            catCoquetry.ShowUnit();
            catCoquetry.PlayAnimation("qiufuck", handler);
            // During the tutorial, the guidance panel opens and the coquetry animation is reset.
            if (isTutorial)
            {
                Singleton<UnitUIManager>.Instance.ShowUIForms("BeginnerGuidance_Cat");
                catCoquetry.ResetAniamtion();
            }
        }

        void CoquetryCallback()
        {
            // Reverses CoquetryInit and lets the schedule run again.
            catCoquetry.HideUnit();
            catIdle.ShowUnit();
            isAnimation = true;
        }
    }

    /// <summary>
    /// 骨架动画名称
    /// </summary>
    public sealed class ArmatureName
    {
        public const string DOOR = "Door";

        public const string CAT = "Cat";

        public const string CATWORK = "CatWork";

        public const string CATCOQUETRY = "CatCoquetry";

        public const string CATFORTUNE = "CatFortune";

        public const string PLAYER = "Player";

        public const string CATHEAD = "CatHead";

        public const string RADIO = "Radio";

        /// <summary>
        /// GameManager compares touched names with this value while cat-only touch is on; Unity
        /// appends (Clone) to the names of instantiated copies.
        /// </summary>
        public const string CATCOQUETRYCLONE = "CatCoquetry(Clone)";
    }
}
