/*
 * Boots the room scene and routes touches to its units. Awake starts SceneManager loading and
 * waits for its "loadScene" event. LoadSceneFinish then builds UnitManager and ActionManager,
 * registers their events and collects every IUnitAction. Once loading is done, "begin" has arrived
 * and the tutorial flag is off, Update ticks those actions and turns a press and its release into
 * MouseDown and MouseUp calls by raycast name. Quitting saves the leave time and closes the
 * network.
 */
using RoomUnit;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Collections.Generic;
using Server;

namespace RoomUnit
{
    public class GameManager : MonoBehaviour
    {
        public bool IsTutorial { get; private set; }
        public bool IsBegin { get; private set; }

        public UnitManager UnitManager { get; private set; }
        public ActionManager ActionManager { get; private set; }

        private List<IUnitAction> unitActions = new List<IUnitAction>();

        private bool isPanel;
        private bool isCatTouch;
        private string touchObjName;

        private Vector2 rayPos;
        private RaycastHit2D hit;

        private RayRequest rayRequest;
        private AchievementLayer achievementLayer;
        private UnitLayer unitLayer;
        private DecorateLayer decorateLayer;

        private PlayerData playerData;

        private bool isLoadFinish;

        private readonly float width = 1080;
        private readonly float height = 1920;

        private void Awake()
        {
            Singleton<EventManager>.Instance.AddEventListener("loadScene", LoadSceneFinish);
            InitRayRequset();
            SceneManager.Instance.Init();
            UnitySingleton<MobShare>.Instance.Init();
            playerData = GameData.Data;
        }

        private void LoadSceneFinish(string name, object obj)
        {
            // 1080 by 1920 is the reference size given to the screen adaptation.
            GameAdaptive.ScreenAdaptive(transform, width, height);

            UnitySingleton<AudioManager>.Instance.PlayBgmAudio("主页BGM", true);

            UnitManager = new UnitManager(this);
            UnitManager.AddComponentsInChildren(transform.Find("UnitManager"));

            ActionManager = new ActionManager(this);
            // UnitManager must be filled before ActionManager fetches components from it, and both
            // must exist before their events are registered.
            ActionManager.AddActionObj(transform.Find("ActionManager"));

            RegisterEvent();
            UnitManager.RegisterEvent();
            ActionManager.RegisterEvent();

            // true includes inactive children; ActionManager is not a component, so it is added by
            // hand.
            transform.GetComponentsInChildren<IUnitAction>(true, unitActions);
            unitActions.Add(ActionManager);

            SequentialManager manager = new SequentialManager();
            manager.Start();

            // Touches are allowed once loading finishes; the "openPanel" event and TouchEnable
            // switch them later.
            isPanel = true;

            Singleton<UnitUIManager>.Instance.SendMessage("LoadInterface", null, null);

            isLoadFinish = true;
        }

        private void RegisterEvent()
        {
            Singleton<EventManager>.Instance.AddEventListener("begin", (name, obj) =>
            {
                IsBegin = true;
                UnitySingleton<AudioManager>.Instance.PlayBgmAudio("BGM", true);
            });
            Singleton<EventManager>.Instance.AddEventListener("tutorial", (name, obj) => 
            {
                IsTutorial = ((UnitEventClass<bool>)obj).Value;
            });
            Singleton<EventManager>.Instance.AddEventListener("openPanel", (name, obj) =>
            {
                isPanel = ((UnitEventClass<bool>)obj).Value;
            });
        }

        private void InitRayRequset()
        {
            rayRequest = new RayRequest();
            achievementLayer = new AchievementLayer();
            unitLayer = new UnitLayer();
            decorateLayer = new DecorateLayer();

            // Chains the layers so a request given to achievementLayer can go on to unitLayer and
            // then to decorateLayer.
            achievementLayer.nextRayProcess = unitLayer;
            unitLayer.nextRayProcess = decorateLayer;
        }

        private void Update()
        {
            // Nothing runs, touches included, until loading ends and "begin" arrives, or while the
            // tutorial flag is set.
            if (!isLoadFinish || IsTutorial || !IsBegin)
                return;

            foreach (var action in unitActions)
            {
                action.UnitUpdate();
            }

            if (!isPanel)
                return;

            if (Input.GetMouseButtonDown(0))
            {
                rayRequest.RayStart();

                touchObjName = achievementLayer.ProcessRequest(rayRequest);

                if (!string.IsNullOrEmpty(touchObjName))
                {
                    // With cat-only touch on, presses on anything but the coquetry cat are
                    // dropped, so their release does nothing.
                    if (isCatTouch)
                    {
                        if (touchObjName.Equals(ArmatureName.CATCOQUETRYCLONE))
                        {
                            UnitManager.MouseDown(touchObjName);
                        }
                        else
                        {
                            touchObjName = string.Empty;
                        }
                    }
                    else
                    {
                        UnitManager.MouseDown(touchObjName);
                    }
                }
            }
            else if (Input.GetMouseButtonUp(0))
            {
                rayRequest.RayStart();

                if (string.IsNullOrEmpty(touchObjName))
                    return;

                // A release counts as a tap only when it hits the same object as the press;
                // otherwise that unit gets MouseUpFail. Example: a press on the calendar released
                // over the door gives MouseUpFail for the calendar.
                if (touchObjName.Equals(achievementLayer.ProcessRequest(rayRequest)))
                {
                    UnitManager.MouseUp(touchObjName);
                }
                else
                {
                    UnitManager.MouseUpFail(touchObjName);
                }

                touchObjName = string.Empty;
            }
        }

        public void TouchEnable(bool isEnable)
        {
            isPanel = isEnable;
        }

        public void CatTouchEnable(bool isEnable)
        {
            isCatTouch = isEnable;
        }

        private void OnApplicationQuit()
        {
            if (playerData != null)
            {
                // Stored as DateTime ticks, which are 100-nanosecond units of local time.
                playerData.outTime = DateTime.Now.Ticks;
                GameData.OnSavaPlayerData();
            }
            UnitySingleton<Network>.Instance.Close();
        }
    }
}
