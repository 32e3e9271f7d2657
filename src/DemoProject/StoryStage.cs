/*
 * Runs the story stage: an intro background and border played as DragonBones animations, the role
 * armatures, and a play/pause button that fades roles out and in. Frame events from the background
 * and role animations return to AnimationEvent, which advances dialog, runs role events queued in
 * _rolesEvts, or finishes the window when the intro plays backwards. Update must be called every
 * frame to run the alpha fades flagged by _isLessenAlpha and _isAddAlpha. InitStage must run
 * before PlayBgAnimation or Finish. AddRole must run before a role is played, since GetRole
 * returns null for unknown names.
 */
using DragonBones;
using System;
using System.Collections.Generic;
using BRARILIO;
using UnityEngine;
using UnityEngine.UI;
namespace DemoProject
{
    public sealed class StoryStage
    {
        #region 字段
        StoryWindow _window;
        UnityArmatureComponent _bg;
        UnityArmatureComponent _border;

        /// <summary>
        /// 背景父容器
        /// </summary>
        GameObject _bgObj;
        /// <summary>
        /// 边框父容器
        /// </summary>
        GameObject _borderObj;

        DragonBones.AnimationState _bgState;
        DragonBones.AnimationState _borderState;

        GameObject _activeButton;
        Image _activeImage;
        Sprite[] _activeSprite;

        enum RoleState
        {
            Stay,
            Move,
            Break
        }

        class Role
        {
            public UnityArmatureComponent armature;
            public Material m;
            public RoleState state;
        }

        /// <summary>
        /// _isShowCG flips on each accepted button release. _isCGAddAlpha marks a fade-in started
        /// by the button, so the end of that fade does not close the paper.
        /// </summary>
        bool _isShowCG;
        bool _isNotDiolog;
        bool _isCGAddAlpha;
        bool _isLessenAlpha;
        bool _isAddAlpha;
        float _timer;
        bool _isBackwards;
        Dictionary<string, Role> _allRoleDict = new Dictionary<string, Role>();//所有的角色
        Color _color;
        /// <summary>
        /// Holds roles that have played an animation containing 进. These roles share the fades, and
        /// the list is cleared when the intro plays backwards.
        /// </summary>
        List<Role> _stageInRoles = new List<Role>();
        /// <summary>
        /// Set while a fade-out runs and cleared only when a fade-in completes. While it is set,
        /// frame event "4" drains queued role events instead of advancing the dialog.
        /// </summary>
        bool _isLetterBreak;
        List<StageRoleEvt> _rolesEvts = new List<StageRoleEvt>();
        #endregion

        #region 外部方法
        /// <summary>
        /// Requires a StoryStage child under the window containing an "active" button. The button
        /// starts hidden and shows the second loaded sprite.
        /// </summary>
        public StoryStage(StoryWindow window)
        {
            _window = window;
            StageTransform = _window.transform.Find("StoryStage");
            _activeButton = StageTransform.Find("active").gameObject;
            _activeImage = _activeButton.GetComponent<Image>();
            _activeSprite = new Sprite[2];
            _activeSprite[0] = StoryHelper.ResourcesLoad("Story/播放", typeof(Sprite)) as Sprite;
            _activeSprite[1] = StoryHelper.ResourcesLoad("Story/暂停", typeof(Sprite)) as Sprite;
            _activeImage.sprite = _activeSprite[1];


            // Press enlarges the button by 0.5 on each axis and release shrinks it back, so every
            // down needs a matching up to keep the scale.
            EventTriggerListener.Get(_activeButton).onDown = delegate
            {
                _activeButton.transform.localScale += new Vector3(0.5f, 0.5f, 0.5f);
            };

            EventTriggerListener.Get(_activeButton).onUp = delegate
            {
                // A release during a running fade changes only the scale. Otherwise, showing the
                // CG blocks both dialog buttons, sets animator state 1 and starts the fade-out.
                // Hiding it re-enables Next, sets state 5 and starts the fade-in.
                if (!_isLessenAlpha && !_isAddAlpha)
                {
                    _isShowCG = !_isShowCG;
                    if (_isShowCG)
                    {
                        _isCGAddAlpha = false;
                        _window.Diolog.IsQuickRaycastTarget = false;
                        _window.Diolog.IsNextRaycastTarget = false;

                        _window.Diolog.PlayDiologBox = 1;
                        _isLessenAlpha = true;


                    }
                    else
                    {
                        _isCGAddAlpha = true;
                        _window.Diolog.IsNextRaycastTarget = true;
                        _window.Diolog.PlayDiologBox = 5;
                        _isAddAlpha = true;
                    }
                    // Showing slot 0 and then swapping the slots makes the image alternate between
                    // the two sprites on each accepted release.
                    _activeImage.sprite = _activeSprite[0];
                    var a = _activeSprite[0];
                    _activeSprite[0] = _activeSprite[1];
                    _activeSprite[1] = a;
                }
                _activeButton.transform.localScale -= new Vector3(0.5f, 0.5f, 0.5f);
            };
            IsActive = false;
        }

        public UnityEngine.Transform StageTransform { get; private set; }
        #endregion

        #region 属性
        public UnityArmatureComponent Bg
        {
            get { return _bg; }
        }

        public bool IsActive
        {
            set { _activeButton.SetActive(value); }
        }

        /// <summary>
        /// 信退出舞台开启
        /// </summary>
        public bool IsPaperEnabled
        {
            set
            {
                // True clears the dialog, starts the fade-out, and plays each staying role's last
                // animation name plus "反出" without changing its state. False sets dialog state 3,
                // starts a fade-in that closes the paper at its end, and plays the first three
                // characters of each staying role's last animation plus "进". This requires that
                // name to have at least three characters.
                if (value)
                {
                    _window.ResetDiolog();
                    _isLessenAlpha = true;
                    for (int i = 0; i < _stageInRoles.Count; i++)
                    {
                        if (_stageInRoles[i].state == RoleState.Stay)
                        {
                            AlterRoleStage(_stageInRoles[i], _stageInRoles[i].armature.animation.lastAnimationName + "反出"
                                , false);
                        }
                    }
                }
                else
                {
                    _window.Diolog.PlayDiologBox = 3;
                    _isCGAddAlpha = false;
                    _isAddAlpha = true;
                    for (int i = 0; i < _stageInRoles.Count; i++)
                    {
                        if (_stageInRoles[i].state == RoleState.Stay)
                        {

                            AlterRoleStage(_stageInRoles[i], _stageInRoles[i].armature.animation.lastAnimationName
                                .Substring(0, 3) + "进", false);
                        }
                    }
                }
            }
        }
        #endregion

        #region 预设方法
        /// <summary>
        /// 初始化舞台
        /// </summary>
        public void InitStage()
        {
            // _bg is built from "出场" inside _bgObj, and _border from "黑图" inside _borderObj.
            _bgObj = CreateStageBg("出场");
            _borderObj = CreateStageBg("黑图");
            _bg = DBHelper.BuildDragonBone("出场", "出场", _bgObj, true);
            _border = DBHelper.BuildDragonBone("黑图", "黑图", _borderObj, true);
            // Both armatures are scaled through sizeScale 200x200 and UIScale, then placed 80
            // units above the window centre. Only _bg stays hidden until PlayBgAnimation, and only
            // _bg reports frame events.
            _bg.isAlterScale = true;
            _bg.sizeScale = new UnityEngine.Vector2(200, 200);
            _border.isAlterScale = true;
            _border.sizeScale = new UnityEngine.Vector2(200, 200);
            _bgObj.SetActive(false);
            _bg.transform.localScale = _bg.UIScale;
            _border.transform.localScale = _border.UIScale;
            _bgObj.transform.localPosition = new Vector3(0, 80, 0);
            _borderObj.transform.localPosition = new Vector3(0, 80, 0);
            _bg.AddDBEventListener(EventObject.FRAME_EVENT, AnimationEvent);
        }

        GameObject CreateStageBg(string bgName)
        {
            GameObject bgChild = new GameObject(bgName);
            bgChild.transform.SetParent(_window.transform, false);
            // Moves the object behind all other window children. _borderObj is created second, so
            // it ends up first and is drawn behind _bgObj.
            bgChild.transform.SetAsFirstSibling();
            return bgChild;
        }

        public void Update()
        {
            // Fade out: after each 0.04 s, alpha drops 0.2, so from 1 it reaches 0 in about five
            // steps. Fade in has no timer and gains 0.2 per frame. Both start from _stageInRoles[0],
            // or with no role on the stage from the last colour, so the fade still ends.
            if (_isLessenAlpha)
            {
                _isLetterBreak = true;
                _timer += Time.deltaTime;
                if (_timer > 0.04f)
                {
                    if (_stageInRoles.Count > 0) { _color = _stageInRoles[0].m.color; }
                    _color.a -= 0.2f;
                    _stageInRoles.ForEach(role =>
                    {
                        role.m.color = _color;
                    });
                    if (_color.a <= 0)
                    {
                        _isLessenAlpha = false;
                        // A finished fade-out opens the paper only when the CG is not being shown,
                        // so a button-started fade-out leaves it closed.
                        if (!_isShowCG)
                        {
                            _window.IsPaperEnabled = true;
                        }
                    }
                    _timer = 0;
                }
            }
            else if (_isAddAlpha)
            {
                if (_stageInRoles.Count > 0) { _color = _stageInRoles[0].m.color; }
                _color.a += 0.2f;
                _stageInRoles.ForEach(role =>
                {
                    role.m.color = _color;
                });
                if (_color.a >= 1)
                {
                    _isAddAlpha = false;
                    _isLetterBreak = false;
                    if (!_isCGAddAlpha)
                    {
                        _window.ClosePaper();
                    }
                }
            }
        }

        GameObject CreateArmatureObj(string roleName)
        {
            var armatureObj = new GameObject(roleName);
            armatureObj.transform.SetParent(StageTransform, false);
            return armatureObj;
        }

        /// <summary>
        /// The armature is parented to StageTransform, scaled by sizeScale 100x100 and anchored at
        /// y -137. It is moved to first sibling, so later roles draw behind earlier ones. The Role
        /// keeps the first atlas's UI material, which the fades recolour, and its state starts as
        /// Stay, the enum default.
        /// </summary>
        Role CreateRole(string roleName)
        {
            var armatureObj = CreateArmatureObj(roleName);
            var armature = DBHelper.BuildDragonBone(roleName, roleName, armatureObj, true);
            armature.isAlterScale = true;
            armature.sizeScale = new Vector2(100, 100);
            RectTransform rt = armatureObj.AddComponent<RectTransform>();
            rt.transform.localScale = armature.UIScale;
            rt.anchoredPosition = new Vector2(0, -137);
            rt.SetAsFirstSibling();
            armature.animation.Play("观望1", 1);
            armature.AddDBEventListener(EventObject.FRAME_EVENT, AnimationEvent);
            return new Role() { armature = armature
                , m = armature.unityData.textureAtlas[0].uiMaterial };
        }

        public void AddRole(string roleName)
        {
            // Duplicate names are ignored, so each name is built once. The new role's material
            // starts opaque white.
            if(_allRoleDict.ContainsKey(roleName))
            {
                return;
            }
            var role = CreateRole(roleName);
            role.m.color = Color.white;
            if (role != null)
                _allRoleDict.Add(roleName, role);
        }

        Role GetRole(string roleName)
        {
            Role role;
            _allRoleDict.TryGetValue(roleName, out role);
            return role;

        }

        public bool PlayRoleAnimation(string roleName, string animationName)
        {
            // An empty name returns true without playing anything. Otherwise the result is false
            // only when the animation name contains 进.
            if (string.IsNullOrEmpty(animationName))
            {
                return true;
            }
            AlterRoleStage(GetRole(roleName), animationName);
            
            return animationName.IndexOf("进") == -1;
        }

        /// <summary>
        /// A substring of the name picks the kind, checked in order: 退, then 出, then 进, then
        /// anything else. 退 plays once, starting at frame 8 when the previous animation also
        /// contained 退. 出 and 进 play once, and 进 also adds the role to _stageInRoles once. Anything
        /// else loops with playTimes -1 and marks the role Stay, while the first three mark it
        /// Move. "反出" matches 出, and isAlterState false leaves the state unchanged.
        /// </summary>
        void AlterRoleStage(Role role, string animationName, bool isAlterState = true)
        {
            if (animationName.IndexOf("退") > -1)
            {
                if (isAlterState)
                {
                    role.state = RoleState.Move;
                }
                if(role.armature.animation.lastAnimationName.IndexOf("退")>-1)
                    role.armature.animation.GotoAndPlayByFrame(animationName,8,1);
                else
                    role.armature.animation.Play(animationName, 1);
            }
            else if (animationName.IndexOf("出") > -1)
            {
                if (isAlterState)
                {
                    role.state = RoleState.Move;
                }
                role.armature.animation.Play(animationName, 1);
            }
            else if (animationName.IndexOf("进") > -1)
            {
                if (isAlterState)
                {
                    role.state = RoleState.Move;
                }
                role.armature.animation.Play(animationName, 1);

                if (!_stageInRoles.Contains(role))
                    _stageInRoles.Add(role);
            }
            else
            {
                if (isAlterState)
                {
                    role.state = RoleState.Stay;
                }

                role.armature.animation.Play(animationName, -1);
            }
        }

        public void PlayRoleEvtAnimation(string roleName, string animationName)
        {
            AlterRoleStage(GetRole(roleName), animationName);
        }

        /// <summary>
        /// Plays animationName once with timeScale -1, so it runs backwards. It also queues an
        /// event that sets the role to Stay when UseRoleEvt next runs.
        /// </summary>
        public void BeBeingCGRoleBack(string roleName,string animationName)
        {
            var role = GetRole(roleName);
            _rolesEvts.Add(() =>
            {
                role.state = RoleState.Stay;
            });
            var state=  role.armature.animation.Play(animationName,1);
            state.timeScale = -1;
        }

        public void AddRoleEvt(StageRoleEvt evt)
        {
            _rolesEvts.Add(evt);
        }

        /// <summary>
        /// Runs and removes every queued event in order, then returns whether any ran. Trace with
        /// [a, b]: i 0 runs a, removes it, steps back to -1 and returns to 0. b then runs and is
        /// removed; Count is 0, so i is not stepped back and the loop ends.
        /// </summary>
        public bool UseRoleEvt()
        {
            if (_rolesEvts.Count > 0)
            {
                for (int i = 0; i < _rolesEvts.Count; i++)
                {
                    _rolesEvts[i].Invoke();
                    _rolesEvts.RemoveAt(i);
                    if (_rolesEvts.Count > 0)
                    {
                        i--;
                    }
                }
                return true;
            }
            return false;
        }
        public void Finish()
        {
            // Only the first call reverses the intro. _isBackwards clears again only when
            // PlayBgAnimation reactivates the intro.
            if (_isBackwards)
            {
                return;
            }
            _isBackwards = true;
            PlayBgAnimation(-1);
        }

        void AnimationEvent(string type, EventObject eventObject)
        {
            switch (eventObject.name)
            {
                case "1":
                    break;
                case "2":
                    // Drops the last character of the current animation name; for example, a state
                    // named "xyz" plays "xy" on the role named after the armature.
                    string animationName = eventObject.animationState.name.Remove(eventObject.animationState.name.Length - 1);
                    AlterRoleStage(GetRole(eventObject.armature.name), animationName, true);
                    if (!_window.AlterDiologBox())
                    {
                        Debug.Log("0");
                    }
                    else
                    {
                        if (!_window.Diolog.IsDialogBoxActive)
                        {
                            _window.Diolog.IsDialogBoxActive = true;
                        }
                        _window.Diolog.PlayDiologBox = 2;
                        Debug.Log("龙骨动画回调");
                        Debug.Log("/////////////////////////");
                    }
                    break;
                case "3":
                    break;

                case "4":

                    // "4" advances to the next sentence only when no fade-out hold is active and
                    // the intro is running forward. Otherwise it drains queued role events.
                    if (!_isLetterBreak && !_isBackwards)
                    {
                        _window.NextSentence();
                    }
                    else
                    {
                        UseRoleEvt();
                    }
                    break;
                case "7":
                    UseRoleEvt();
                    break;
                case "8":
                    // "8" settles the role to Stay only when no role events are queued.
                    if (_rolesEvts.Count == 0)
                    {
                        GetRole(eventObject.armature.name).state = RoleState.Stay;
                    }
                    break;
                case "goin1":
                    // Forward, this starts the roles. Backwards, it ends the window and hides the
                    // intro.
                    if (!_isBackwards)
                    {
                        _window.RoleAction();
                    }
                    else
                    {
                        _window.Finish();
                        _bgObj.SetActive(false);
                    }
                    break;
                case "goin2":
                    // Played backwards, "goin2" sends staying roles out with the first three
                    // characters of their last animation plus "反出". Roles whose last animation
                    // contains 观望 or 出 are skipped. Every role is then dropped from _stageInRoles.
                    if (_isBackwards)
                    {
                        //清除所有正在舞台上的角色
                        for (int i = 0; i < _stageInRoles.Count; i++)
                        {

                            string animationName1 = _stageInRoles[i]
                                .armature.animation.lastAnimationName;
                            if (animationName1.IndexOf("观望") > -1 ||
                          animationName1.IndexOf("出") > -1)
                            {
                                continue;
                            }
                            AlterRoleStage(_stageInRoles[i]
                            , animationName1.Substring(0, 3) + "反出");
                        }
                        _stageInRoles.Clear();
                    }
                    break;
                case "goin3":
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// timeScale 1 plays the intro forward and -1 plays it backwards. Reactivating a hidden
        /// intro also resets _isBackwards.
        /// </summary>
        public void PlayBgAnimation(int timeScale)
        {
            if (!_bgObj.activeSelf)
            {
                _bgObj.SetActive(true);
                _isBackwards = false;
            }
            // Border and background restart "goin" once at the same timeScale so they stay in
            // step.
            _borderState = _border.animation.Play("goin", 1);
            _borderState.timeScale = timeScale;

            _bgState = _bg.animation.Play("goin", 1);
            _bgState.timeScale = timeScale;
        }
        #endregion
    }
}
