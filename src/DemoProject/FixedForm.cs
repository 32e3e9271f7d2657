/*
 * Runs the fixed home panel that keeps stamina (index 1 of the parameter arrays), plot progress
 * (index 2) and coins through a Money instance, all saved in PlayerPrefs. Awake sets the form type
 * and registers the message and event handlers. Start loads stored values, credits stamina for
 * time spent away since playerData.outTime, and sets up the daily-share prompt. Update adds
 * stamina once a minute and counts the prompt down. Page turns spend stamina and advance plot; a
 * full plot lights a slot object that goes onto a stack, and PlotSlot later pops it to open the
 * story window. Flush redraws text and sliders after each value change and raises the half-stamina
 * and sleep events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using BRARILIO;
using DragonBones;

namespace DemoProject
{
    /// <summary>
    /// 固定窗体 (与主题无关)
    /// </summary>
    public class FixedForm : BaseUIForm
    {

        #region 字段 Fields

        /// <summary>
        /// 体力值文本
        /// </summary>
        public Text pPText;

        /// <summary>
        /// 体力滑动条
        /// </summary>
        public Slider pPSlider;

        /// <summary>
        /// 剧情滑动条
        /// </summary>
        public Slider plotSlider;

        /// <summary>
        /// 扩展体力值恢复时间的道具使用标识（默认false）
        /// </summary>
        private bool doubleReplyBool = false;

        /// <summary>
        /// 当前绝对时间（游戏进入后台或退出）
        /// </summary>
        public TimeSpan ts;

        /// <summary>
        /// 上一次体力自然恢复时间
        /// </summary>
        private long last_time;

        /// <summary>
        /// 可叠加属性(金币,体力,剧情)的存储键
        /// </summary>
        private string[] parameterNAME = new string[] { "Money", "PhysicalPower", "Plot" };

        /// <summary>
        /// 每个属性的初始值
        /// </summary>
        private float[] parameterMIN = new float[] { 0f, 50f, 0f };

        /// <summary>
        /// 可提升属性(体力的最大值，剧情的最大值)的存储键
        /// </summary>
        private string[] parameterMaxNAME = new string[] { "MoneyMax", "PhysicalPowerMax", "PlotMax" };

        /// <summary>
        /// 每个可提升属性(体力的最大值，剧情的最大值)的起始值
        /// </summary>
        private float[] parameterMaxNameMIN = new float[] { 0f, 50f, 10f };

        /// <summary>
        /// 可提升属性的最大限定值
        /// </summary>
        private float[] parameterMAX = new float[] { 99999f, 200f, 100f };

        /// <summary>
        /// 数值堆叠
        /// </summary>
        private float[] _parameter = new float[3];

        /// <summary>
        /// 可提升属性
        /// </summary>
        private float[] parameterAtPresentMAX = new float[3];

        /// <summary>
        /// 绿色小人是否开启
        /// </summary>
        public GameObject[] plotSlotObjects;

        /// <summary>
        /// 已入栈的条目数
        /// </summary>
        private int _SetPlotSlotObjects = 0;

        /// <summary>
        /// 绿色小人是否开启
        /// </summary>
        private Stack<GameObject> stPlotSlot = new Stack<GameObject>();

        /// <summary>
        /// 主页金钱系统
        /// </summary>
        Money money = new Money();

        /// <summary>
        /// 是否与角色谈话
        /// </summary>
        private bool isRoleRead = false;

        /// <summary>
        /// 记录读取了十次章节
        /// </summary>
        private int number = 0;

        /// <summary>
        /// 雪乃是否卖萌
        /// </summary>
        private bool isOpenCatCoquetry = false;

        /// <summary>
        /// 雪乃是否体力不支
        /// </summary>
        private bool isRoleSleep = false;

        /// <summary>
        /// 主页数据
        /// </summary>
        private PlayerData playerData;

        /// <summary>
        /// UI是否禁止点击
        /// </summary>
        private bool _uiTouchOff = false;

        /// <summary>
        /// 日常分享
        /// </summary>
        private string dailyShare;

        /// <summary>
        /// 持续体力恢复提示框
        /// </summary>
        public GameObject dailyShareObj;

        /// <summary>
        /// 日常分享是否展示
        /// </summary>
        private bool isDailyShare;

        /// <summary>
        /// 日常分享骨骼动画
        /// </summary>
        public UnityArmatureComponent dailyDB;

        /// <summary>
        /// 持续体力恢复提示框 隐藏时间
        /// </summary>
        private float dailyShareTime = 0f;

        /// <summary>
        /// 翻范范点击（超过持续体力恢复提示框 隐藏时间之后重新显示）
        /// </summary>
        public GameObject dailyShareButton;

        /// <summary>
        /// 剧情满时显示的小人
        /// </summary>
        public GameObject fanfanrunner;

        /// <summary>
        /// 提示体力不足只出现一次
        /// </summary>
        private bool isHintFirst = true;

        /// <summary>
        /// 阅读页数
        /// </summary>
        private int numberOfTotalPages = 0;

        #endregion

        #region 生命周期方法 Life_Cycle_Methods

        #region 生命周期方法 Initialization_And_length

        private void Awake()
        {
            // These three settings are written in Awake, before Start and before any handler runs,
            // so the form type is set from the first frame.
            CurrentUIType.UIForms_Type = UIFormType.Fixed;
            CurrentUIType.UIForms_ShowMode = UIFormShowMode.ReverseChange;
            CurrentUIType.UIForm_LucencyType = UIFormLucenyType.Lucency;

            // playerData supplies outTime, which Start uses to work out how long the game was
            // away.
            playerData = GameData.Data;

            //读取阅读页数记录
            if (PlayerPrefs.HasKey("NumberOfTotalPages"))
            {
                // The total page count survives restarts; a missing key is created at 0 so that
                // later SetInt calls always have a value to build on.
                numberOfTotalPages = PlayerPrefs.GetInt("NumberOfTotalPages");
            }
            else
            {
                PlayerPrefs.SetInt("NumberOfTotalPages", 0);
                numberOfTotalPages = PlayerPrefs.GetInt("NumberOfTotalPages");
            }

            #region RigisterButtonObjectEvent
            // Tapping the stamina button opens PropertiesWindow and plays the shared UI click
            // sound.
            RigisterButtonObjectEvent("btnPhysicalPower", delegate (GameObject p)
            {
                OpenUIForm("PropertiesWindow");
                UnitySingleton<AudioManager>.Instance.PlayEffectAudio("主页所有UI点击声");
            });
            #endregion

            //加体力（商店）
            ReceiveMessage("PhysicalPower", delegate (KeyValuesUpdate p)
            {
                // The shop sends a string array whose element 1 is the amount; float.Parse throws
                // on text that is not a number, and IncreaseStrength caps the total at twice the
                // current maximum.
                string[] values = p.Values as string[];
                IncreaseStrength(float.Parse(values[1]));
            });

            //翻页条件判断
            ReceiveMessage("FlipConditions_1", delegate (KeyValuesUpdate p)
            {
                // A turn is allowed with stamina left or while isRoleRead is false; stamina is
                // only spent in FlipConditions_3 when isRoleRead is true, so turns outside a
                // conversation are free.
                if (_parameter[1] > 0 || !isRoleRead)
                {
                    SendMessage("FlipConditions_2", "FLIP_CONDITIONS_2", (string[])p.Values);
                    UnitySingleton<AudioManager>.Instance.PlayEffectAudio("信纸翻页");
                }
                else
                {
                    OpenUIForm("HintWindow");
                    SendMessage("hint", "HINT", "体力不足,是否使用道具。");
                }
            });


            //日常分享
            ReceiveMessage("Dailyshare", delegate (KeyValuesUpdate p)
            {
                // dailyShare "1" means today's bonus was already claimed, so repeated Dailyshare
                // messages grant nothing more.
                if (dailyShare == "1")
                {
                    return;
                }

                //进度变化
                IncreaseStrength(30);
                dailyShare = "1";
                // The record is year, month and day joined without zero padding, then "_" and the
                // flag; Start splits it on "_" to compare the day and read the flag.
                PlayerPrefs.SetString("YearMonthDay", System.DateTime.Now.Year.ToString() + System.DateTime.Now.Month.ToString() + System.DateTime.Now.Day.ToString() + "_" + dailyShare);
                // The "end" animation plays once, and both objects are also hidden right away;
                // DBAnimationEvent hides them again when "end" completes.
                dailyDB.animation.Play("end", 1);

                dailyShareObj.SetActive(false);
                dailyDB.gameObject.SetActive(false);
                isDailyShare = false;
            });


            //翻页（范范或者角色）
            ReceiveMessage("FlipConditions_3", delegate (KeyValuesUpdate p)
            {
                if (_parameter[1] <= 0)
                {
                    // With no stamina, the page data is replaced by {"0","0"} before being
                    // forwarded.
                    SendMessage("FlipConditions_4", "FLIP_CONDITIONS_4", new string[] { "0", "0" });
                    // The hint window opens only once per run of empty turns, because isHintFirst
                    // is set back to true only by a turn made with stamina; the hint text is sent
                    // every time.
                    if (isHintFirst)
                    {
                        OpenUIForm("HintWindow");
                        isHintFirst = false;
                    }
                    SendMessage("hint", "HINT", "体力不足,是否使用道具。");

                    // The share prompt appears only while today's bonus is unclaimed, with the
                    // button the countdown hid. The 20-second countdown starts only when idle, so
                    // repeated empty turns do not extend it.
                    if (dailyShare == "0")
                    {
                        dailyShareObj.SetActive(true);
                        dailyDB.gameObject.SetActive(true);
                        dailyShareButton.SetActive(true);
                        dailyDB.animation.Play("start", 1);
                        if (dailyShareTime == 0)
                        {
                            dailyShareTime = 20;
                        }

                    }
                }
                else if (_parameter[1] > 0)
                {
                    UnitySingleton<AudioManager>.Instance.PlayEffectAudio("信纸翻页");
                    // A turn with stamina re-arms the one-time hint for the next time stamina runs
                    // out.
                    isHintFirst = true;
                    string[] pageData = (string[])p.Values;
                    // A page value of "5" is not forwarded, and a value of "0" is forwarded but
                    // changes no counters.
                    if (pageData[1] != "5")
                    {
                        SendMessage("FlipConditions_4", "FLIP_CONDITIONS_4", pageData);
                    }
                    if (pageData[1] == "0")
                    {
                        return;
                    }

                    // Stamina, the saved page count and the chapter counter change only while
                    // isRoleRead is true.
                    if (isRoleRead)
                    {
                        _parameter[1] -= 1;
                        numberOfTotalPages++;
                        PlayerPrefs.SetInt("NumberOfTotalPages", numberOfTotalPages);
                        number++;//记录读取章节次数
                        // Every tenth counted page pays 10 coins with the coin effect and
                        // broadcasts the new balance; number is not saved, so the count starts
                        // from 0 on each launch.
                        if (number >= 10)
                        {
                            number = 0;
                            money.Earning(10, true);
                            SendMessage("GameStoreMoney", "GAME_STORE_MONEY", money.Balance.ToString());
                        }
                        // Stamina is saved here directly; the display is redrawn by the Flush
                        // calls inside PlotConsume on the paths that reach them.
                        PlayerPrefs.SetFloat(parameterNAME[1], _parameter[1]);
                        PlotConsume();
                    }
                }
            });

            #region EventManager
            //角色是否已谈话
            Singleton<EventManager>.Instance.AddEventListener("roleRead", delegate (string name, object obj)
            {
                // The event payload is cast to a bool wrapper, and its Value replaces isRoleRead.
                isRoleRead = (obj as RoomUnit.UnitEventClass<bool>).Value;
            });

            //增加金币
            Singleton<EventManager>.Instance.AddEventListener("coin", delegate (string name, object obj)
            {
                // Each coin event adds one coin with the particle effect and broadcasts the
                // balance to listeners.
                money.Earning(1, true);
                SendMessage("GameStoreMoney", "GAME_STORE_MONEY", money.Balance.ToString());
            });

            Singleton<EventManager>.Instance.AddEventListener("UITouchOff", delegate (string name, object obj)
            {
                // While _uiTouchOff is true, PlotSlot returns without opening the story.
                _uiTouchOff = (obj as RoomUnit.UnitEventClass<bool>).Value;
            });

            Singleton<EventManager>.Instance.AddEventListener("switchAction", delegate (string name, object obj)
            {
                (obj as RoomUnit.UnitEventClass<Action<bool>>).Value((_parameter[1] > (parameterAtPresentMAX[1] / 2)));
            });
            #endregion

            #region MessageCenter
            //金币兑换
            ReceiveMessage("GameStoreMoney_1", delegate (KeyValuesUpdate p)
            {
                // CanAfford only checks the balance and PayIn does the deduction. The reply "1"
                // goes out before the balance drops, and the new balance follows.
                string value = p.Values as string;
                float moneyValue = float.Parse(value);

                if (money.CanAfford(moneyValue))
                {
                    SendMessage("GameStoreMoney_2", "GAME_STORE_MONEY_2", "1");
                    money.PayIn(moneyValue);
                    SendMessage("GameStoreMoney", "GAME_STORE_MONEY", money.Balance.ToString());
                }
                else
                {
                    SendMessage("GameStoreMoney_2", "GAME_STORE_MONEY_2", "0");
                }
            });

            //刷新界面金额(商店与fixdedform)
            ReceiveMessage("UpdateMoney", delegate (KeyValuesUpdate p)
            {
                // Re-sends the current balance so the shop and this panel show the same amount.
                SendMessage("GameStoreMoney", "GAME_STORE_MONEY", money.Balance.ToString());
            }); 

            //充体力是否扩展时长
            ReceiveMessage("doubleReply", delegate (KeyValuesUpdate p)
            {
                // "0" turns doubled refill on and "1" turns it off; the stored string is read back
                // in Start, and any other value is ignored.
                if (p.Values as string == "0")//展示扩展时长
                {
                    doubleReplyBool = true;
                    PlayerPrefs.SetString("DOUBLEREPLYBOOL", "0");
                }
                else if (p.Values as string == "1")//不展示扩展时长
                {
                    doubleReplyBool = false;
                    PlayerPrefs.SetString("DOUBLEREPLYBOOL", "1");
                }
            });

            //法成度奖励金币
            ReceiveMessage("AccomplishmentMoney", delegate (KeyValuesUpdate p)
            {
                // Achievement coins are added without the particle effect (isPlay false), then the
                // balance is broadcast.
                money.Earning(float.Parse(p.Values as string), false);
                SendMessage("GameStoreMoney", "GAME_STORE_MONEY", money.Balance.ToString());
            });

            //剧情完成度
            ReceiveMessage("PlotMoney", delegate (KeyValuesUpdate p)
            {
                // Plot coins play the effect but are not broadcast here; PlotSlot_2 then lowers
                // the stored slot count and raises the maxima.
                money.Earning(float.Parse(p.Values as string), true);
                PlotSlot_2();
            });

            //打开剧情
            ReceiveMessage("LookPlot", delegate (KeyValuesUpdate p)
            {
                PlotSlot();
            });

            //打开剧情优惠劵
            ReceiveMessage("LookPlot_2", delegate (KeyValuesUpdate p)
            {
                PlotSlot_2();
            });

            //读取属性窗口的体力数值
            ReceiveMessage("PropertiesWindowPhysicalPower", delegate (KeyValuesUpdate p)
            {
                // The reply is "current_max", e.g. stamina 37 with maximum 50 gives "37_50".
                SendMessage("PropertiesWindowPhysicalPower2", "PROPERTIESWINDOWPHYSICALPOWER2", _parameter[1].ToString() + "_" + parameterAtPresentMAX[1]);
            });
            #endregion
        }

        private void Start()
        {
            // Completion events of the share animation reach DBAnimationEvent, which hides the
            // prompt after "end".
            dailyDB.AddDBEventListener(EventObject.COMPLETE, DBAnimationEvent);
            // GetParameter must run first, because the away-time refill below reads stamina and
            // its maximum from the arrays it fills.
            GetParameter();

            #region 体力计算
            if (playerData.outTime != 0)
            {
                // Elapsed time is now minus outTime in ticks, with minutes floored, e.g. 150
                // seconds away credits 2 minutes; an outTime of 0 skips the refill.
                ts = new System.TimeSpan(System.DateTime.Now.Ticks - playerData.outTime);
                float minutes = (float)Math.Floor(ts.TotalMinutes);

                //是否增加充体力的时长
                if (PlayerPrefs.HasKey("DOUBLEREPLYBOOL"))
                {
                    if (PlayerPrefs.GetString("DOUBLEREPLYBOOL") == "0")
                    {
                        doubleReplyBool = true;
                    }
                    else
                    {
                        doubleReplyBool = false;
                    }
                }
                else
                {
                    PlayerPrefs.SetString("DOUBLEREPLYBOOL", "1");
                    doubleReplyBool = false;
                }

                if (doubleReplyBool)
                {
                    // With doubled refill, stamina rises 2 per minute while the result stays below
                    // the maximum, and is otherwise set to the maximum; bonus stamina above it is
                    // kept.
                    if (_parameter[1] + minutes * 2 < parameterAtPresentMAX[1])
                    {
                        _parameter[1] = _parameter[1] + minutes * 2;
                        // roleToOut is dispatched only when doubled refill leaves stamina below
                        // the maximum.
                        Singleton<EventManager>.Instance.DispatchEvent("roleToOut", null);
                    }
                    else if (_parameter[1] < parameterAtPresentMAX[1])
                    {
                        _parameter[1] = parameterAtPresentMAX[1];
                    }
                    // The role stays home at the maximum, so doubled refill ends, as the per-minute
                    // refill ends it.
                    if (_parameter[1] >= parameterAtPresentMAX[1])
                    {
                        doubleReplyBool = false;
                        PlayerPrefs.SetString("DOUBLEREPLYBOOL", "1");
                    }
                }
                else
                {
                    if (_parameter[1] < parameterAtPresentMAX[1])
                    {
                        // Normal refill adds 1 per minute, clamped to the maximum, e.g. maximum 50
                        // and stamina 45 become 48 after 3 minutes and 50 after 8; stamina already
                        // at or above the maximum is left as it is.
                        if (_parameter[1] + minutes > parameterAtPresentMAX[1])
                        {
                            _parameter[1] = parameterAtPresentMAX[1];
                        }
                        else
                        {
                            _parameter[1] = _parameter[1] + minutes;
                        }
                    }
                }
            }
            // The result is saved and drawn, and last_time starts here, so Update's first
            // one-minute step counts from startup.
            PlayerPrefs.SetFloat(parameterNAME[1], _parameter[1]);
            Flush();
            last_time = System.DateTime.Now.Ticks;
            #endregion

            #region 监听器
            // Each addPhysicalPower event adds one stamina through OnEvent.
            Singleton<EventManager>.Instance.AddEventListener("addPhysicalPower", OnEvent);//推送系统
            #endregion

            #region 初始化金币
            // InitializeMoney finds its text and anchor by scene path, so this panel must already
            // be in the hierarchy under that path when Start runs.
            money.InitializeMoney();
            #endregion

            //日常分享
            dailyShareObj.SetActive(false);

            // A missing record is created for today with the flag "0", meaning unclaimed.
            if (PlayerPrefs.HasKey("YearMonthDay"))
            {

            }
            else
            {
                PlayerPrefs.SetString("YearMonthDay", System.DateTime.Now.Year.ToString() + System.DateTime.Now.Month.ToString() + System.DateTime.Now.Day.ToString() + "_0");
            }

            // Splitting on "_" gives the stored day at index 0 and the claim flag at index 1.
            string[] YearMonthDay = PlayerPrefs.GetString("YearMonthDay").Split('_');
            string Time = System.DateTime.Now.Year.ToString() + System.DateTime.Now.Month.ToString() + System.DateTime.Now.Day.ToString();

            //判断是否是当天
            dailyShare = YearMonthDay[1];
            // A new day resets only a claimed flag; an old unclaimed record keeps "0" and is
            // rewritten with today's date when the bonus is claimed.
            if (YearMonthDay[0] != Time && dailyShare == "1")
            {
                PlayerPrefs.SetString("YearMonthDay", System.DateTime.Now.Year.ToString() + System.DateTime.Now.Month.ToString() + System.DateTime.Now.Day.ToString() + "_0");
                dailyShare = "0";
            }
            // At startup, the prompt shows only when stamina is exactly 0 and today's bonus is
            // unclaimed, with its 20-second countdown.
            if (_parameter[1] == 0 && dailyShare == "0")
            {
                dailyShareObj.SetActive(true);
                dailyDB.gameObject.SetActive(true);
                dailyDB.animation.Play("start", 1);
                isDailyShare = true;
                dailyShareTime = 20;
            }

            // Pressing plays the touch animation; releasing shares and restarts the 20-second
            // countdown.
            EventTriggerListener.Get(dailyShareButton).onDown = DailyShare;
            EventTriggerListener.Get(dailyShareButton).onUp = DailyShareRelease;

            //适配
            if (StartProject.iPhoneX)
            {
                RectTransform canvasrectTransform = base.gameObject.GetComponent<RectTransform>();

                canvasrectTransform = base.gameObject.transform as RectTransform;

                // On iPhoneX the panel's rect gets an 80-unit height and is moved 80 units down.
                canvasrectTransform.sizeDelta = new Vector2(0, 80);
                canvasrectTransform.anchoredPosition = new Vector2(0, -80);
            }
        }

        private void Update()
        {
            // The stamina refill check runs every frame before the prompt countdown.
            UpdatePhysicalPower();

            if (dailyShareObj.activeSelf)
            {
                // dailyShareTime counts down in seconds. At zero it hides the animation and
                // dailyShareButton but leaves dailyShareObj active.
                if (dailyShareTime > 0)
                {
                    dailyShareTime -= UnityEngine.Time.deltaTime;
                }
                else
                {

                    dailyDB.gameObject.SetActive(false);
                    dailyShareButton.gameObject.SetActive(false);
                    dailyShareTime = 0;
                }
            }
        }
        #endregion

        #region 逻辑方法 Logic_Methods

        /// <summary>
        /// 获取数据
        /// </summary>
        private void GetParameter()
        {
            //向字典填充可叠加属性
            for (int i = 0; i < parameterNAME.Length; i++)
            {
                // Index 0 (money) is skipped here; Money loads and saves its own balance under the
                // same "Money" key.
                if (i == 0)
                {
                    continue;
                }

                // A missing key is stored with its parameterMIN default, so new players start with
                // stamina 50 and plot 0.
                if (PlayerPrefs.HasKey(parameterNAME[i]))
                {
                    _parameter[i] = PlayerPrefs.GetFloat(parameterNAME[i]);
                }
                else
                {
                    PlayerPrefs.SetFloat(parameterNAME[i], parameterMIN[i]);
                    _parameter[i] = PlayerPrefs.GetFloat(parameterNAME[i]);
                }
            }

            //向字典填充可提升属性最大值
            for (int i = 0; i < parameterMaxNAME.Length; i++)
            {
                // Missing maxima get their parameterMaxNameMIN defaults, i.e. stamina maximum 50
                // and plot maximum 10.
                if (PlayerPrefs.HasKey(parameterMaxNAME[i]))
                {
                    parameterAtPresentMAX[i] = PlayerPrefs.GetFloat(parameterMaxNAME[i]);
                }
                else
                {
                    PlayerPrefs.SetFloat(parameterMaxNAME[i], parameterMaxNameMIN[i]);
                    parameterAtPresentMAX[i] = PlayerPrefs.GetFloat(parameterMaxNAME[i]);
                }
            }

            //页面还原
            if (PlayerPrefs.HasKey("SetPlotSlotObjects"))
            {
                // SetPlotSlotObjects holds how many slot objects are lit; a new save starts at -1,
                // which lights none.
                _SetPlotSlotObjects = PlayerPrefs.GetInt("SetPlotSlotObjects");
            }
            else
            {
                PlayerPrefs.SetInt("SetPlotSlotObjects", -1);
                _SetPlotSlotObjects = PlayerPrefs.GetInt("SetPlotSlotObjects");
            }


            //剧情教程
            if (PlayerPrefs.GetInt("SetPlotSlotObjects") >= 1 && !PlayerPrefs.HasKey("Tutorial_5"))
            {
                OpenUIForm("BeginnerGuidance_Plot");
                PlayerPrefs.SetString("Tutorial_5", "1");
            }

            //剧情小人
            if (PlayerPrefs.GetInt("SetPlotSlotObjects") == 2)
            {
                // A stored count of 2 shows fanfanrunner and fills the plot slider.
                fanfanrunner.SetActive(true);
                plotSlider.value = plotSlider.maxValue;
            }

            if (_SetPlotSlotObjects >= 0)
            {
                // The first N slot objects are lit in array order and pushed, so the highest index
                // ends on top of the stack, as PlotSlot expects; a count above the array length
                // throws.
                for (int i = 0; i < _SetPlotSlotObjects; i++)
                {
                    plotSlotObjects[i].SetActive(true);
                    stPlotSlot.Push(plotSlotObjects[i]);
                }
            }
        }

        /// <summary>
        /// 固定表刷新
        /// </summary>
        private void Flush()
        {
            // The label reads "current/max", e.g. "37/50".
            pPText.text = _parameter[1] + "/" + parameterAtPresentMAX[1];
            // Maxima are set before values because a Slider clamps its value to its range, and a
            // value above the old maximum would otherwise be cut.
            pPSlider.maxValue = parameterAtPresentMAX[1];
            plotSlider.maxValue = parameterAtPresentMAX[2];

            pPSlider.value = _parameter[1];
            plotSlider.value = _parameter[2];
            // Each redraw also re-checks the half-stamina and sleep states.
            CheckPhysicalPower();
        }

        /// <summary>
        /// 体力一半时角色卖萌
        /// </summary>
        private void CheckPhysicalPower()
        {
            // isOpen is true below half the maximum, and the event fires only when the state
            // changes, e.g. with maximum 50, dropping from 25 to 24 fires it once.
            bool isOpen = _parameter[1] < (parameterAtPresentMAX[1] / 2);

            if (isOpen != isOpenCatCoquetry)
            {
                Singleton<EventManager>.Instance.DispatchEvent("qiufuck", unitEvent.SetValue(isOpen));
                isOpenCatCoquetry = isOpen;
            }

            //当体力归零的时候，通知角色睡觉
            if (_parameter[1] == 0)
            {
                if (isRoleSleep == false)
                {
                    isRoleSleep = true;
                    Singleton<EventManager>.Instance.DispatchEvent("sleep", unitEvent.SetValue(true));
                }
            }
            else if (isRoleSleep == true)
            {
                isRoleSleep = false;
                Singleton<EventManager>.Instance.DispatchEvent("sleep", unitEvent.SetValue(false));
            }
        }

        /// <summary>
        /// 事件系统回调
        /// </summary>
        private void OnEvent(string name, object obj)
        {
            // Adds one stamina, capped at twice the current maximum, e.g. with maximum 50 a
            // stamina of 100 stays 100.
            if (_parameter[1] + 1 <= parameterAtPresentMAX[1] * 2)
            {
                _parameter[1] += 1;
            }
            else
            {
                _parameter[1] = parameterAtPresentMAX[1] * 2;
            }
            Flush();
            PlayerPrefs.SetFloat(parameterNAME[1], _parameter[1]);
        }

        /// <summary>
        /// PlayerPrefs一分钟保存一次
        /// </summary>
        private void UpdatePhysicalPower()
        {
            // Timed refill stops at the maximum; stamina above it from items or bonuses is left
            // untouched.
            if (_parameter[1] >= parameterAtPresentMAX[1])
            {
                return;
            }

            // A step happens once the span from GameTimer.Timer reaches a minute, however long
            // the gap between frames. last_time is then reset so the next step counts from now.
            TimeSpan ts1 = GameTimer.Timer(ts, last_time);

            if (ts1.TotalMinutes < 1)
            {
                return;
            }

            last_time = System.DateTime.Now.Ticks;

            // Each step adds 2 with doubled refill or 1 otherwise, and IncreaseStrength may carry
            // it past the maximum, e.g. 49 + 2 gives 51.
            if (doubleReplyBool)
            {
                IncreaseStrength(2.0f);
            }
            else
            {
                IncreaseStrength(1.0f);
            }

            if (_parameter[1] >= parameterAtPresentMAX[1])
            {
                // Only the in-memory flag is cleared here; the stored DOUBLEREPLYBOOL value is
                // left as it is.
                doubleReplyBool = false;
            }
        }

        /// <summary>
        /// 剧情消耗
        /// </summary>
        private void PlotConsume()
        {
            // At or above the plot maximum, plot resets to 0 unless fanfanrunner is showing, in
            // which case it stays full.
            if (_parameter[2] >= parameterAtPresentMAX[2])
            {
                if (fanfanrunner.activeInHierarchy == false)
                {
                    _parameter[2] = 0;
                }
                Flush();
            }
            else
            {
                // Below the maximum, plot grows by one only while the recorded lit count is under
                // the number of slot objects.
                if (PlayerPrefs.GetInt("SetPlotSlotObjects") < plotSlotObjects.Length)
                {
                    _parameter[2] += 1;
                    Flush();
                    PlayerPrefs.SetFloat(parameterNAME[2], _parameter[2]);
                    // Reaching the maximum lights the first inactive slot, pushes it and records
                    // i+1 as the lit count, e.g. with a maximum of 10, the tenth counted page
                    // lights the next slot; lighting the last slot also shows fanfanrunner.
                    if (_parameter[2] >= parameterAtPresentMAX[2])
                    {
                        for (int i = 0; i < plotSlotObjects.Length; i++)
                        {
                            if (plotSlotObjects[i].activeInHierarchy == false)
                            {
                                plotSlotObjects[i].SetActive(true);
                                stPlotSlot.Push(plotSlotObjects[i]);
                                if (i == plotSlotObjects.Length - 1)
                                {
                                    if (plotSlotObjects[i].activeInHierarchy)
                                    {
                                        fanfanrunner.SetActive(true);
                                    }
                                }
                                PlayerPrefs.SetInt("SetPlotSlotObjects", i + 1);
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 用户点击运行
        /// </summary>
        public void PlotSlot()
        {
            // The click sound plays even when touch is switched off.
            UnitySingleton<AudioManager>.Instance.PlayEffectAudio("主页所有UI点击声");

            if (_uiTouchOff)
            {
                return;
            }

            // A full plot is reset to 0 on tap; the display is redrawn on the next Flush.
            if (_parameter[2] == parameterAtPresentMAX[2])
            {
                _parameter[2] = 0;
            }

            // The stack top gives the slot to hide: its name is split on "_" and the second part
            // is a 1-based index, so a name ending "_2" hides plotSlotObjects[1]; the stored lit
            // count is lowered later by PlotSlot_2.
            if (plotSlotObjects[0].activeInHierarchy)
            {
                GameObject ob = stPlotSlot.Peek();
                string[] name = ob.name.Split('_');
                plotSlotObjects[(int.Parse(name[1]) - 1)].SetActive(false);
                fanfanrunner.SetActive(false);
                stPlotSlot.Pop();
                UIManager.GetInstance().ShowUIForms("StoryWindow");
                SendMessage("story", null, null);

            }

        }


        /// <summary>
        /// 剧情增加（打开剧情优惠劵）
        /// </summary>
        public void PlotSlot_2()
        {
            // Lowers the stored lit count by one and hides fanfanrunner, then PlotEmpty raises the
            // maxima.
            PlayerPrefs.SetInt("SetPlotSlotObjects", PlayerPrefs.GetInt("SetPlotSlotObjects") - 1);
            if (fanfanrunner.activeInHierarchy == true)
            {
                fanfanrunner.SetActive(false);
            }
            PlotEmpty();
        }

        /// <summary>
        /// 剧情增加退出
        /// </summary>
        private void PlotEmpty()
        {
            // A full plot is reset to 0 before the maxima grow.
            if (_parameter[2] == parameterAtPresentMAX[2])
            {
                _parameter[2] = 0;
            }

            if (parameterAtPresentMAX[2] < parameterMAX[2])
            {
                // The plot maximum grows from 10 to 30 the first time and then by 1 per call, up
                // to 100.
                if (parameterAtPresentMAX[2] == 10)
                {
                    parameterAtPresentMAX[2] = parameterAtPresentMAX[2] + 20;
                }
                else
                {
                    parameterAtPresentMAX[2] = parameterAtPresentMAX[2] + 1;
                }
            }
            // The stamina maximum grows by 2 each call, for example 50 to 52, up to the 200 cap.
            parameterAtPresentMAX[1] = Math.Min(parameterAtPresentMAX[1] + 2, parameterMAX[1]);
            // The stamina maximum is saved and drawn before the plot values are saved.
            PlayerPrefs.SetFloat(parameterMaxNAME[1], parameterAtPresentMAX[1]);
            Flush();
            PlayerPrefs.SetFloat(parameterNAME[2], _parameter[2]);
            PlayerPrefs.SetFloat(parameterMaxNAME[2], parameterAtPresentMAX[2]);
        }

        /// <summary>
        /// 提高体力上线
        /// </summary>
        public void UpPhysicalPower()
        {
            OpenUIForm("PropertiesWindow");
        }


        /// <summary>
        /// 舞台
        /// </summary>
        public void TextStage()
        {
            OpenUIForm("Proscenium");
        }

        /// <summary>
        /// 日常分享
        /// </summary>
        public void DailyShare(GameObject gameObject)
        {
            // Pressing calls DispatchEvent with false, and releasing calls it with true after the
            // share.
            DispatchEvent(false);
            dailyDB.animation.Play("touch", 1);
        }

        public void DailyShareRelease(GameObject gameObject)
        {
            // Releasing restarts the 20-second countdown and shares to WeChatMoments; the
            // 30-stamina bonus comes only when the Dailyshare message arrives.
            dailyShareTime = 20;
            UnitySingleton<MobShare>.Instance.Share("WeChatMoments");
            DispatchEvent(true);
        }


        /// <summary>
        /// 体力增加
        /// </summary>
        private void IncreaseStrength(float Value)
        {
            // Stamina is capped at twice the current maximum, e.g. maximum 50, stamina 90 plus 30
            // gives 100.
            if (_parameter[1] + Value <= parameterAtPresentMAX[1] * 2)
            {
                _parameter[1] += Value;
                
            }
            else
            {
                _parameter[1] = parameterAtPresentMAX[1] * 2;
                
            }
            Flush();
            PlayerPrefs.SetFloat(parameterNAME[1], _parameter[1]);
        }
        #endregion

        #endregion


        private void DBAnimationEvent(string type, EventObject eventObject)
        {

            // Only the completion of "end" hides the prompt; completions of "start" and "touch"
            // are ignored.
            if (eventObject.armature.animation.lastAnimationName == "end")
            {
                dailyDB.gameObject.SetActive(false);
                dailyShareObj.SetActive(false);
            }
        }
    }
}
