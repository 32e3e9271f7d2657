/*
 * Plays a scripted dialogue scene in a pop-up form. LoadStory fetches StoryFormat lines, whose
 * first entry lists the roles and is then dropped; Update types each remaining line into the
 * dialog one character per interval. A line's begin and finish event strings go through
 * ParseStoryEvt to StoryHelper, and received messages move roles, open letters, toggle choices or
 * close the form. Update, QuickSentence, ClosePaper and several message handlers share
 * _sentenceIndex, _cursor and _sentence; each advances the index and then calls CheckPlotComplete.
 * Past the last line, NextSentence saves progress, picks the next story name and ends the stage.
 */
using System.Collections.Generic;
using System.Text;
using BRARILIO;
using UnityEngine;
using UnityEngine.UI;

namespace DemoProject
{
    /// <summary>
    /// Typing speed comes from _intervalTime. A character is appended once more than 0.01 s has
    /// built up, and at most one per Update, so at 60 fps the text grows by about 60 characters a
    /// second.
    /// </summary>
    public class StoryWindow : BaseUIForm
    {
        /// <summary>
        /// 更新间隔
        /// </summary>
        private float _intervalTime = 0.01f;
        /// <summary>
        /// 剧情开始的标志
        /// </summary>
        private bool _isBegin;

        /// <summary>
        /// Write-only switch for outside code. Update types only while it is true and the story is
        /// not complete.
        /// </summary>
        public bool IsBegin
        {
            set { _isBegin = value; }
        }

        /// <summary>
        /// 剧情完成的标志
        /// </summary>
        private bool _isComplete;
        /// <summary>
        /// 剧情持续的时间
        /// </summary>
        private float _time;
        /// <summary>
        /// 剧情索引
        /// </summary>
        private int _sentenceIndex;
        /// <summary>
        /// 一句话剧情
        /// </summary>
        private string _sentence;
        /// <summary>
        /// 光标，标记某句话打了几个字
        /// </summary>
        private int _cursor;
        /// <summary>
        /// 显示的对话框
        /// </summary>
        private StringBuilder _showStr;
        /// <summary>
        /// 剧情个体总数
        /// </summary>
        private int _sentenceSum;
        /// <summary>
        /// 上一次对话的任务
        /// </summary>
        private string _lastRole;
        /// <summary>
        /// 快速播放声明
        /// </summary>
        public bool IsQuick { get; set; }

        /// <summary>
        /// 剧情舞台
        /// </summary>
        public StoryStage Stage { get; private set; }

        /// <summary>
        /// 剧情的对话框
        /// </summary>
        public StoryDialog Diolog { get; private set; }

        /// <summary>
        /// 最后一次播放对话的方向
        /// </summary>
        private string _lastDir = string.Empty;

        /// <summary>
        /// 剧情解释器
        /// </summary>
        private List<StoryFormat> _storyFormats = new List<StoryFormat>();

        /// <summary>
        /// 剧情对象容器
        /// </summary>
        private Dictionary<string, StoryObj> storyObjs = new Dictionary<string, StoryObj>();

        /// <summary>
        /// Event strings take the form key:value, and the value is split again on '-'. For example,
        /// "a:b-c" gives key "a" and parts ["b", "c"], and the first part names the stage object.
        /// </summary>
        private readonly char _colon = ':';
        private readonly char line = '-';

        /// <summary>
        /// 是否正在选择
        /// </summary>
        private bool _isChoose;
        /// <summary>
        /// 此次剧情是否为选择剧情
        /// </summary>
        private bool _isChooseStory;

        /// <summary>
        /// 上一次剧情名称
        /// </summary>
        private string _lastStoryName;

        /// <summary>
        /// 剧情集合 (先打包当前集合)
        /// </summary>
        private int _storyCount;
        private Dictionary<string, string> _storyConfigDict;
        /// <summary>
        /// Story configs in order from LoadStoryHandler; NextSentence walks them to find the entry
        /// after the current story.
        /// </summary>
        private List<StoryConfig> _storyConfigList;

        /// <summary>
        /// 剧情处理器
        /// </summary>
        private LoadStoryHandler handler;

        /// <summary>
        /// Saved player data; its storyName and choose fields decide which story the next "story"
        /// message loads.
        /// </summary>
        private PlayerData playerData;

        /// <summary>
        /// Makes the form a transparent pop-up, builds the stage and dialog around this window,
        /// wires the dialog's two buttons to NextSentence and QuickSentence, and registers the
        /// message handlers. No story is loaded until a "story" message arrives.
        /// </summary>
        private void Awake()
        {
            CurrentUIType.UIForms_Type = UIFormType.PopUp;
            CurrentUIType.UIForms_ShowMode = UIFormShowMode.ReverseChange;
            CurrentUIType.UIForm_LucencyType = UIFormLucenyType.Lucency;

            playerData = GameData.Data;
            
            Stage = new StoryStage(this);
            Diolog = new StoryDialog(this);
            Diolog.InitDialogButton(NextSentence, QuickSentence);

            _showStr = new StringBuilder();
            handler = new LoadStoryHandler();
            _storyConfigList = handler.StoryConfigs();

            Stage.InitStage();

            // A pending choice in playerData.choose takes priority over storyName. With neither
            // set, the form closes and ComingSoonPanel opens instead.
            ReceiveMessage("story", p =>
            {
                // 如果未到选择场景但有过选择剧情需求
                if (string.IsNullOrEmpty(playerData.choose))
                {
                    // 如果没有已知剧情，则关闭窗体，否则播放此次剧情
                    if (string.IsNullOrEmpty(playerData.storyName))
                    {
                        CloseUIForm();
                        OpenUIForm("ComingSoonPanel");
                        return;
                    }

                    _isChooseStory = false;
                    LoadStory(playerData.storyName);
                }
                // 已播放选择剧中重玩(播放选择剧情)
                else
                {
                    // _isChooseStory makes NextSentence's end branch check the choice configs
                    // instead of advancing storyName.
                    LoadStory(playerData.choose);
                    _isChooseStory = true;
                    GameData.OnSavaPlayerData();
                }
                
                Stage.PlayBgAnimation(1);
            });

            // 选择剧情回调
            ReceiveMessage("StoryEventBack", p =>
            {
                // Only stores the chosen branch; it is loaded by a later "story" message.
                playerData.choose = (string)p.Values;
            });

            ReceiveRoleMessage();
        }

        /// <summary>
        /// 加载剧情
        /// </summary>
        /// <param name="storyName"></param>
        private void LoadStory(string storyName)
        {
            // Needs at least one entry. The first line's name holds role names separated by '、',
            // each added to the stage, and that line is then removed so index 0 is the first
            // spoken line. For example, two roles followed by five lines give _sentenceSum 5.
            _storyFormats = handler.LoadStory(storyName);
            var _role = _storyFormats[0].name.Split('、');
            foreach (var name in _role)
            {
                Stage.AddRole(name);
            }
            _storyFormats.RemoveAt(0);
            _sentenceSum = _storyFormats.Count;
        }

        /// <summary>
        /// 解析事件分发器
        /// </summary>
        /// <param name="evts"></param>
        private void ParseStoryEvt(string[] evts)
        {
            // A null array is skipped. The first null or empty entry ends processing of the whole
            // array, not just that entry.
            if (evts == null)
            {
                return;
            }
            string[] evt = null;
            string[] evt_value = null;
            foreach (var str in evts)
            {
                if (string.IsNullOrEmpty(str))
                {
                    return;
                }
                // Each entry must contain ':'. evt[0] is the event key and evt_value[0] is the
                // object key.
                evt = str.Split(_colon);
                evt_value = evt[1].Split(line);

                // Stage objects are reused by their first value part, so later events on the same
                // name reach the same StoryObj. A new "letter" object is stored under the fixed
                // key "letter" instead, which IsPaperEnabled and ClosePaper look up.
                StoryObj _obj = null;
                storyObjs.TryGetValue(evt_value[0], out _obj);
                if (_obj == null)
                {
                    _obj = new StoryObj();
                    if (evt[0].Equals("letter"))
                    {
                        storyObjs.TryGetValue(evt[0], out _obj);
                        if (_obj == null)
                        {
                            _obj = new StoryObj();
                            storyObjs.Add(evt[0], _obj);
                        }
                    }
                    else
                    {
                        storyObjs.Add(evt_value[0], _obj);
                    }
                }
                if (evt[0].Equals("新女主") && evt[1].Equals("吐槽1"))
                {
                    Debug.Log($"*****************???????????????");
                    Debug.Log($@"索引:{_sentenceIndex}");
                    Debug.Log($@"事件内容:{str}");
                    Debug.Log($@"*****************???????????????");
                }
                StoryHelper.Prase(evt[0], evt_value, _obj, Stage.StageTransform);
            }
        }

        /// <summary>
        /// 角色事件
        /// </summary>
        private void ReceiveRoleMessage()
        {
            // 播放角色动作 
            ReceiveMessage("StoryRole", p =>
            {
                string[] temp = (string[]) p.Values;
                Stage.PlayRoleEvtAnimation(temp[0], temp[1]);
            });

            // 播放角色回调，待演区域情景
            ReceiveMessage("StoryRoleCb", p =>
            {
                // Pauses typing and disables both dialog buttons, then queues a stage role event
                // that rechecks completion and plays the animation when the stage runs it. The
                // buttons stay off until something re-enables them, such as RoleAction or
                // StoryMurderer.
                string[] temp = (string[])p.Values;

                _isBegin = false;
                Diolog.IsNextRaycastTarget = false;
                Diolog.IsQuickRaycastTarget = false;

                Stage.AddRoleEvt(new StageRoleEvt(() =>
                {
                    CheckPlotComplete();
                    Stage.PlayRoleEvtAnimation(temp[0], temp[1]);
                }));
            });

            // 角色舞台回调
            ReceiveMessage("StoryRoleBack", p =>
            {
                string[] temp = (string[])p.Values;

                Stage.BeBeingCGRoleBack(temp[0],temp[1]);
            });

            // 播放背景动作
            ReceiveMessage("StoryBg", p =>
            {
                string[] temp = (string[])p.Values;
                Stage.Bg.animation.Play(temp[0],1);
            });

            // 开关选择标志
            ReceiveMessage("StoryChoose", p =>
            {
                // While _isChoose is true, NextSentence returns at once, so the dialog can't
                // advance during a choice; the call here advances only when the flag was just
                // cleared.
                _isChoose = (bool) p.Values;
                NextSentence();
            });

            // 打开信笺
            ReceiveMessage("StoryRead", p =>
            {
                Stage.IsPaperEnabled = true;
            });

            // 读信
            ReceiveMessage("StoryReadClose", p =>
            {
                // Uses this form's IsPaperEnabled, which hides the letter object and then clears
                // the stage flag; a "letter" object must already have been created by an event.
                IsPaperEnabled = false;
            });

            ReceiveMessage("HideDialog", p=>
            {
                Stage.IsActive = (bool) p.Values;
            });


            ReceiveMessage("StoryDetectiveEvent", p =>
            {
                CloseUIForm();
                OpenUIForm((string)p.Values);
            });

            // Moves past the current line without running its finish events, re-enables Next, and
            // advances straight away.
            ReceiveMessage("StoryMurderer", p =>
            {
                Diolog.IsNextRaycastTarget = true;

                _sentenceIndex++;
                CheckPlotComplete();

                NextSentence();
            });
        }

        /// <summary>
        /// The stage updates every frame; typing runs only while _isBegin is set and the story is
        /// not complete.
        /// </summary>
        private void Update()
        {
            Stage.Update();

            if (_isBegin && !_isComplete)
            {
                _time += Time.deltaTime;
                if (_time > _intervalTime)
                {
                    // An empty _sentence marks the start of a sentence, so begin events run once
                    // before its first character. A sentence without content ends at once, as
                    // Quick ends it.
                    if (string.IsNullOrEmpty(_sentence))
                    {
                        ParseStoryEvt(_storyFormats[_sentenceIndex].beginEvts);
                        _sentence = _storyFormats[_sentenceIndex].content;
                        if (string.IsNullOrEmpty(_sentence))
                        {
                            QuickSentence();
                            return;
                        }
                        // 设置字体颜色
                        if (!string.IsNullOrEmpty(_storyFormats[_sentenceIndex].fontColor))
                        {
                            Color _color;
                            // Accepts HTML color strings such as "#RRGGBB". Without a fontColor,
                            // the word color carries over from the previous line.
                            ColorUtility.TryParseHtmlString(_storyFormats[_sentenceIndex].fontColor, out _color);
                            Diolog.AlterWordColor = _color;
                        }

                        // A pending IsQuick is consumed once when a line starts, and the Quick
                        // button becomes clickable for that line.
                        if (IsQuick)
                        {
                            IsQuick = false;
                            Diolog.IsQuickRaycastTarget = true;
                        }
                    }

                    // Adds one character per tick. A 12-character line finishes after 12 ticks,
                    // when the finish events run and the index moves on.
                    _showStr.Append(_sentence[_cursor]);
                    Diolog.AddDialogWord = _showStr.ToString();

                    _cursor++;
                    _time = 0;

                    if (_cursor == _sentence.Length)
                    {
                        ParseStoryEvt(_storyFormats[_sentenceIndex].finishEvts);

                        // Finish events have already run with the index on the finished line. The
                        // reset and increment follow, so the next line starts with an empty
                        // _sentence and typing waits for _isBegin.
                        ResetSentenceParameter();
                        _sentenceIndex++;

                        CheckPlotComplete();

                        Diolog.IsQuickRaycastTarget = false;
                    }
                }
            }
        }

        /// <summary>
        /// 重置剧情句子参数
        /// </summary>
        private void ResetSentenceParameter()
        {
            // Clearing _sentence is what makes Update treat its next tick as a new line. Setting
            // _isBegin to false stops typing until RoleAction or IsBegin starts it again.
            _isBegin = false;
            _cursor = 0;
            _showStr.Remove(0, _showStr.Length);
            _sentence = string.Empty;
        }

        private void CheckPlotComplete()
        {
            // With 5 lines, the flag is set when the index reaches 5. Only ResetStory clears it.
            if (_sentenceIndex >= _sentenceSum)
            {
                _isComplete = true;
            }
        }

        /// <summary>
        /// 重置剧情
        /// </summary>
        private void ResetStory()
        {
            // Invokes and removes only the stage objects that have a finishHandler; objects
            // without one stay in storyObjs for the next story. Keys are collected first because
            // the dictionary can't be changed while it is being enumerated.
            List<string> removeKey = new List<string>();

            foreach (var key in storyObjs.Keys)
            {
                if(storyObjs[key].finishHandler != null)
                {
                    storyObjs[key].finishHandler.Invoke();
                    removeKey.Add(key);
                }
            }
            removeKey.ForEach(str => { 
                storyObjs.Remove(str);
            });
            removeKey.Clear();


            _storyFormats.Clear();
            ResetSentenceParameter();
            _isComplete = false;
            _sentenceIndex = 0;
        }

        /// <summary>
        /// 设置信笺
        /// </summary>
        public bool IsPaperEnabled
        {
            set
            {
                // Needs a "letter" entry whose obj is a GameObject. Hiding also clears the stage's
                // own flag; showing leaves the stage flag alone.
                var obj = storyObjs["letter"].obj as GameObject;
                obj.SetActive(value);
                if (!value)
                {
                    Stage.IsPaperEnabled = false;
                }
            }
        }

        /// <summary>
        /// 关闭信笺(事件处理--播放下一句)
        /// </summary>
        public void ClosePaper()
        {
            // Finishes the letter sentence, then runs RoleAction for the next one with the index
            // already advanced. After a last letter, Next ends the story.
            ParseStoryEvt(_storyFormats[_sentenceIndex].finishEvts);
            _sentenceIndex++;
            CheckPlotComplete();
            if (!_isComplete)
            {
                RoleAction();
            }
            else
            {
                Diolog.IsNextRaycastTarget = true;
            }
            var obj = storyObjs["letter"].obj as GameObject;
            obj.GetComponent<StoryLetter>().Regression();
        }

        /// <summary>
        /// 快速播放(事件处理--播放本句)
        /// </summary>
        public void QuickSentence()
        {
            // Shows the whole line at once. If typing hadn't begun, the content is fetched here;
            // then the finish events run and the index advances, as at the end of Update.
            Diolog.IsQuickRaycastTarget = false;
            _isBegin = false;
            if (string.IsNullOrEmpty(_sentence))
            {
                _sentence = _storyFormats[_sentenceIndex].content;
            }
            Diolog.AddDialogWord = _sentence;
            _time = 0;
            ParseStoryEvt(_storyFormats[_sentenceIndex].finishEvts);

            ResetSentenceParameter();
            _sentenceIndex++;

            CheckPlotComplete();
        }

        /// <summary>
        /// 继续播放(事件处理--播放下一句)
        /// </summary>
        public void NextSentence()
        {
            // Clears the dialog text. While lines remain, RoleAction stages the next speaker, and
            // when it returns true the dialog box state is set to 2.
            if (_isChoose)
            {
                return;
            }
            Diolog.IsNextRaycastTarget = false;
            Diolog.AddDialogWord = string.Empty;
            if (!_isComplete)
            {
                // 若不同一人物或为选项时
                if (RoleAction())
                {
                    Diolog.PlayDiologBox = 2;
                }
            }
            // 剧情完成进行剧情回调
            else
            {
                #region 完成剧情
                // 如果此次剧情有选择剧情
                if (_isChooseStory)
                {
                    // For a choice story, finds the config whose choose matches the player's
                    // choice and records an achievement under the previous main story name when
                    // that config has a finish value. The choice is then cleared.
                    foreach (var cfg in _storyConfigList)
                    {
                        if (string.IsNullOrEmpty(cfg.choose))
                        {
                            continue;
                        }
                        // 判断完成剧情
                        if (playerData.choose.Equals(cfg.choose))
                        {
                            if (!string.IsNullOrEmpty(cfg.finish))
                            {
                                AchievementHelper.Add(_lastStoryName, AchievementStage.Achieve);
                            }
                            break;
                        }
                    }

                    playerData.choose = string.Empty;
                    _isChooseStory = false;
                }
                else
                {
                    // 此次剧情名称暂定为空
                    bool isSet = false;
                    string tempStoryName = playerData.storyName;

                    // Walks the configs in order. Once the current storyName is found (recording
                    // an achievement if it has a finish value), the next entry with a non-empty
                    // name becomes the new storyName. For example, with configs A, B, C: B gives
                    // C, while C gives an empty name, which makes the next "story" message open
                    // ComingSoonPanel.
                    foreach (var cfg in _storyConfigList)
                    {
                        if (string.IsNullOrEmpty(cfg.name))
                        {
                            continue;
                        }

                        // 设置本次剧情介绍
                        if (isSet)
                        {
                            tempStoryName = cfg.name;
                            break;
                        }

                        // 查找本次剧情名称，后续将剧情介绍赋予自身
                        if (playerData.storyName == cfg.name)
                        {
                            _lastStoryName = playerData.storyName;
                            isSet = true;

                            if (!string.IsNullOrEmpty(cfg.finish))
                            {
                                AchievementHelper.Add(cfg.name, AchievementStage.Achieve);
                            }
                        }
                    }

                    // 赋予剧情名称
                    if (playerData.storyName.Equals(tempStoryName))
                    {
                        playerData.storyName = string.Empty;
                    }
                    else
                    {
                        playerData.storyName = tempStoryName;
                    }
                }
                GameData.OnSavaPlayerData();
                #endregion
                
                // Dialog buttons and box go back to their idle state before the stage finishes and
                // LookPlot_2 is sent.
                ResetDiolog();
                Stage.Finish();

                SendMessage("LookPlot_2", null, null);
            }
        }

        public void ResetDiolog()
        {
            Diolog.IsQuickRaycastTarget = false;
            Diolog.IsNextRaycastTarget = false;
            Diolog.PlayDiologBox = 1;
            Diolog.AddDialogWord = string.Empty;
        }

        /// <summary>
        /// 角色舞台分析
        /// </summary>
        /// <returns></returns>
        public bool RoleAction()
        {
            // A line without a speaker name only runs its begin events and returns false, leaving
            // _isBegin false.
            var _name = _storyFormats[_sentenceIndex].name;
            if (string.IsNullOrEmpty(_name))
            {
                ParseStoryEvt(_storyFormats[_sentenceIndex].beginEvts);
                return false;
            }
            AlterDiologBox();
            var _isCb = false;
            // An action containing "反出" runs the begin events now and clears them, so Update won't
            // run them again at the first character.
            if (_storyFormats[_sentenceIndex].action != null && _storyFormats[_sentenceIndex].action.IndexOf("反出")>-1)
            {
                _isCb = true;
                ParseStoryEvt(_storyFormats[_sentenceIndex].beginEvts);
                _storyFormats[_sentenceIndex].beginEvts = null;
            }
            var _isPlay = Stage.PlayRoleAnimation(_name, _storyFormats[_sentenceIndex].action);
            // Clearing the action means a second RoleAction on the same line won't replay the role
            // animation.
            _storyFormats[_sentenceIndex].action = null;
            // For the same speaker as the last line, typing starts now and both buttons become
            // clickable, except after "反出", where the buttons are left as they were. For a new
            // speaker, _isBegin is not set here, and the stage's play result is returned.
            if (_lastRole == _name)
            {
                _isBegin = true;
                if (_isCb)
                {
                    return false;
                }
                Diolog.IsQuickRaycastTarget = true;
                Diolog.IsNextRaycastTarget = true;
                return false;
            }
            _lastRole = _name;
            return _isPlay;
        }

        /// <summary>
        /// 改变对话框方向
        /// </summary>
        public bool AlterDiologBox()
        {
            // Flips the dialog box only when dir changes: "0" gives scale -1 and any other value
            // gives 1. Returns false once the story is past its last line.
            if (_isComplete || _sentenceIndex >= _sentenceSum)
            {
                return false;
            }
            if (!_lastDir.Equals(_storyFormats[_sentenceIndex].dir))
            {
                _lastDir = _storyFormats[_sentenceIndex].dir;
                Diolog.AlterDiologBoxScale = _lastDir.Equals("0") ? -1 : 1;
            }
            return true;
        }

        /// <summary>
        /// Closes the form, runs finish handlers through ResetStory, returns to the home BGM, stops
        /// effects, and restores dialog colors, so the next story starts with no remembered speaker
        /// or direction.
        /// </summary>
        public void Finish()
        {
            CloseUIForm();
            ResetStory();

            UnitySingleton<AudioManager>.Instance.PlayBgmAudio(AudioType.BGM, true);
            UnitySingleton<AudioManager>.Instance.StopCurrentEffect();
            
            Diolog.IsDialogBoxActive = false;
            Diolog.AlterDialogColor();
            Diolog.AlterWordColor = Color.black;
            _lastDir = string.Empty;
            _lastRole = string.Empty;
            DispatchEvent(true);
            // 日常UI打开
            Singleton<EventManager>.Instance.DispatchEvent("coquetryUIOpen", unitEvent.SetValue(false));
        }

        /// <summary>
        /// Showing the form dispatches false and sends "coquetryClose" and "correlation"; Hiding
        /// and Finish dispatch true.
        /// </summary>
        public override void Display()
        {
            base.Display();
            DispatchEvent(false);
            Singleton<EventManager>.Instance.DispatchEvent("coquetryClose", unitEvent.SetValue(true));
            Singleton<EventManager>.Instance.DispatchEvent("correlation",null);
        }

        public override void Hiding()
        {
            base.Hiding();

            DispatchEvent(true);
        }
    }
}
