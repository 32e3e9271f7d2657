/*
 * Runs an in-game shop form with two shelves: one of one-time items and one of stackable food,
 * shown on two panels that slide sideways. A mouse drag past a threshold, or the BtnPlay and
 * BtnFood buttons, moves _currentShelfCount between 1 and 2. The same step sets the slide flags
 * that Update animates and refills the incoming panel through FillShowcase_1 or FillShowcase_2.
 * OnBuy opens a dialog for a 1-based slot index, and btnBuy or btnInquiry then sends a price on
 * GameStoreMoney_1. The GameStoreMoney_2 reply registered in Awake either grants the item and
 * records it in PlayerPrefs or shows a not-enough-coins text. Ownership and food counts live in
 * PlayerPrefs as strings keyed by item name, which Start seeds before the first fill.
 */
using System.Collections.Generic;
using UnityEngine;
using RoomUnit;
using UnityEngine.UI;

namespace DemoProject
{
    /// <summary>
    /// 商店。
    /// 
    /// 2018年6月4日
    /// </summary>
    public class GameStore : BRARILIO.BaseUIForm
    {
        #region 商店引导，滑动。（只是在商种类城）
        private float fingerBeginX;        //开始触摸的X坐标
        private float fingerBeginY;       //开始触摸的Y坐标
        private float fingerCurrentX;      //随着手的移动，实时的X坐标
        private float fingerCurrentY;     //随着手的移动，实时的Y坐标
        /// <summary>
        /// Recomputed every frame while the press is in TOUCH state; toAddFingerAction then zeroes
        /// the smaller axis, so only a mainly horizontal drag changes the shelf.
        /// </summary>
        private float fingerSegmentX;     //两者相减的差,正数表示往左移，
        private float fingerSegmentY;     //两者相减的差,正数表示往上移，
        /// <summary>
        /// Drag length in pixels that a press must exceed to count as a swipe; Start recomputes it.
        /// Example: a 1080-wide screen gives 54, so a drag of (60, 0) fires (3600 &gt; 2916) but
        /// (30, 40) does not (2500).
        /// </summary>
        private float fingerActionSensitivity = Screen.width * 0.05f; //判断添加星星事件的灵敏度。
        /// <summary>
        /// Goes NULL to TOUCH on mouse down, TOUCH to ADD once a swipe fires, and back to NULL on
        /// mouse up, so one press changes the shelf at most once.
        /// </summary>
        private int fingerTouchState;
        private int FINGER_STATE_NULL = 0;    //状态  没有触摸？      防止多次滑动，输入盲区？
        private int FINGER_STATE_TOUCH = 1;     //状态  触击
        private int FINGER_STATE_ADD = 2;       //状态  生成？          已经满足条件？
        #endregion

        #region 道具数据
        /// <summary>
        /// Shelf 1 names in slot order; each name is also the PlayerPrefs key for ownership ("0"
        /// not owned, "1" owned) and the key into _showcase_1 for its price.
        /// </summary>
        private string[] _showcase_1_CommodityName = new string[] { "小爸王", "龙珠", "磁带周杰伦", "擎天柱", "PS", "精灵球", "磁带迈克杰克逊", "招财猫" };
        /// <summary>
        /// Prices kept as strings; they are shown as they are and sent as they are to
        /// GameStoreMoney_1.
        /// </summary>
        private Dictionary<string, string> _showcase_1 = new Dictionary<string, string>() { { "小爸王", "500" }, { "龙珠", "250" }, { "磁带周杰伦", "500" }, { "擎天柱", "1000" }, { "PS", "800" }, { "精灵球", "300" }, { "磁带迈克杰克逊", "500" }, { "招财猫", "300" } };

        /// <summary>
        /// Shelf 2 names; each is also the PlayerPrefs key holding the owned count as a number
        /// string, which btnInquiry keeps at 99 or below.
        /// </summary>
        private string[] _showcase_2_CommodityName = new string[] { "嗨乐", "刘师傅泡面", "土县小吃", "抗饿天使牌至尊饼干" };
        /// <summary>
        /// Unit prices; btnInquiry parses them and multiplies by the chosen quantity.
        /// </summary>
        private Dictionary<string, string> _showcase_2 = new Dictionary<string, string>() { { "嗨乐", "50" }, { "刘师傅泡面", "100" }, { "土县小吃", "140" }, { "抗饿天使牌至尊饼干", "180" } };


        /// <summary>
        /// 道具购物动画动作机
        /// </summary>
        public Animator animBack;

        /// <summary>
        /// 道具1组物品
        /// </summary>
        public GameObject[] _showcase_1_Objects;
        /// <summary>
        /// Slot arrays of the left panel; FillShowcase_1 writes either shelf into them, so they
        /// need at least eight slots, the size of shelf 1.
        /// </summary>
        public GameObject[] _showcase_1_HasBeenSoldOut;
        public Image[] _showcase_1_Image;
        public Text[] _showcase_1_Text;
        /// <summary>
        /// Sprites of shelf 1 in name order; both panels and the purchase dialogs take them by the
        /// same index.
        /// </summary>
        public Sprite[] commodity_1_Image;

        public Sprite[] commodity_2_Image;

        /// <summary>
        /// 道具2组物品
        /// </summary>
        public GameObject[] _showcase_2_Objects;
        /// <summary>
        /// Slot arrays of the right panel, filled by FillShowcase_2 in the same layout as the left
        /// panel.
        /// </summary>
        public GameObject[] _showcase_2_HasBeenSoldOut;
        public Image[] _showcase_2_Image;
        public Text[] _showcase_2_Text;


        /// <summary>
        /// 本地道具组数
        /// </summary>
        private int _currentShelfCount = 1; //当前显示的道具架(从中间向左，要将左边的道具架编号为第1 组，右边的道具架编号为第二组)   零表示还没有进行滑动判断？，大于0表示左边（正确判定从1开始）
        /// <summary>
        /// Exclusive upper bound for _currentShelfCount; reaching it counts as out of range.
        /// </summary>
        private const int NumberShelves = 3;
        #endregion

        #region 商品购买
        /// <summary>
        /// 1-based slot index chosen in OnBuy; every use subtracts 1, so OnBuy must run before
        /// btnBuy, btnInquiry or the purchase reply.
        /// </summary>
        private int whichCommodity = 0;
        /// <summary>
        /// Direction used by toAddFingerAction2: true goes toward shelf 1, like a rightward drag,
        /// and false toward shelf 2.
        /// </summary>
        private bool foodOrPlayBool = true;
        private float purchaseQuantity = 0;

        /// <summary>
        /// One tag per shelf, indexed by _currentShelfCount - 1; alpha 1 marks the current shelf
        /// and alpha 0 the others.
        /// </summary>
        public Image[] shelfTags;

        /// <summary>
        /// Dialog backdrop; while it is active, drags and the shelf buttons are ignored, so
        /// _currentShelfCount stays fixed during a purchase.
        /// </summary>
        public GameObject MallTips;

        /// <summary>
        /// 购买
        /// </summary>
        public GameObject Buy;
        public Text acquireDescribeText;
        public Image buyShowImage;
        public Text buyText;

        /// <summary>
        /// 询问购买
        /// </summary>
        public GameObject Inquiry;
        public InputField inquiryInputField;
        public Text functionalDescriptionText;
        public Text inquiryHintText;
        public Text inquiryNumber;
        /// <summary>
        /// Food quantity chosen in the Inquiry dialog; OnBuy resets it to 1, and Subtract and
        /// Augment keep it within 1..99.
        /// </summary>
        public int number;

        /// <summary>
        /// 恭喜获得
        /// </summary>
        public GameObject Acquire;
        public Image acquireShowImage;
        public Text acquireCongratulationText;
        /// <summary>
        /// Set by BtnPlay and BtnFood so that toAddFingerAction2 replaces the drag vector with a
        /// fixed direction once, then clears it.
        /// </summary>
        private bool foodOrButtonBool_1 = false;
        /// <summary>
        /// Set by the GameStoreFood message and consumed by the next Update, which calls BtnFood.
        /// </summary>
        private bool foodOrButtonBool_2 = false;

        #endregion

        #region 道具的移动属性相关
        public RectTransform rectShowcase_1;
        public RectTransform rectShowcase_2;

        /// <summary>
        /// Each _C flag slides its panel off-screen and refills it on arrival; each _J flag slides
        /// it back to 0. For the left panel the two are never both set, because a shelf change
        /// toward one is refused while the other runs.
        /// </summary>
        private bool showcase_1_Bool_C = false; // 左边的道具栏生成的bool
        private bool showcase_1_Bool_J = false; //左边的道具栏 退出的bool
        private bool showcase_2_Bool_C = false;
        private bool showcase_2_Bool_J = false;

        /// <summary>
        /// Mirrors the panel's anchoredPosition.x; Update moves it and writes it back, between 0
        /// and -1080 for the left panel and between 0 and 1080 for the right.
        /// </summary>
        private float _showcaseValue_1;   //左边道具移动的位置属性
        private float _showcaseValue_2;   //右边道具移动的位置属性
        #endregion

        #region 金钱数量
        public Text moneyText;
        #endregion




        /// <summary>
        /// Registers the message handlers before sending UpdateMoney, so the GameStoreMoney reply
        /// is handled whenever it arrives.
        /// </summary>
        void Awake()
        {
            CurrentUIType.UIForms_Type = BRARILIO.UIFormType.Fixed;
            CurrentUIType.UIForms_ShowMode = BRARILIO.UIFormShowMode.ReverseChange;
            CurrentUIType.UIForm_LucencyType = BRARILIO.UIFormLucenyType.Lucency;

            #region 限费
            // Reply to a GameStoreMoney_1 request: "1" means success, and any other value grants
            // nothing and shows a not-enough-coins text in the open dialog. Shelf and item come
            // from _currentShelfCount and whichCommodity as they are now; MallTips keeps them
            // unchanged while a dialog is open.
            ReceiveMessage("GameStoreMoney_2", (p) =>
             {
                 string receive = p.Values as string;
                 if (receive == "1")
                 {
                     switch (_currentShelfCount)
                     {
                         #region 道具栏 1
                         case 1:
                             // Turning MallTips off and on again runs its components' OnDisable
                             // and OnEnable before the result panel replaces the dialog.
                             MallTips.SetActive(false);
                             MallTips.SetActive(true);
                             Buy.SetActive(false);
                             Acquire.SetActive(true);
                             acquireShowImage.sprite = commodity_1_Image[whichCommodity - 1];
                             acquireCongratulationText.text = "恭喜获得：" + _showcase_1_CommodityName[whichCommodity - 1];
                             // Each shelf 1 purchase sends a PhysicalPower message with the
                             // arguments "tili" and "5".
                             SendMessage("PhysicalPower", "tili", new string[] { "tili", "5" });
                             _showcase_1_HasBeenSoldOut[whichCommodity - 1].SetActive(true);
                             // Marks the item owned; FillShowcase and btnBuy later read this "1"
                             // to show the sold-out marker and refuse a second purchase.
                             PlayerPrefs.SetString(_showcase_1_CommodityName[whichCommodity - 1], "1");
                             // Only the two tape items and the cat item raise an extra event; the
                             // tape event carries the item name.
                             switch (_showcase_1_CommodityName[whichCommodity - 1])
                             {
                                 case "磁带周杰伦":
                                 case "磁带迈克杰克逊":
                                     //播放音乐
                                     Singleton<EventManager>.Instance.DispatchEvent("addRedioSource", new UnitEventClass<string>().SetValue(_showcase_1_CommodityName[whichCommodity - 1]));
                                     break;
                                 case "招财猫":
                                     //招财猫动画
                                     Singleton<EventManager>.Instance.DispatchEvent("showCatFortune", null);
                                     break;
                                 default:
                                     break;
                             }
                             break;
                         #endregion

                         #region 道具栏2
                         case 2:
                             MallTips.SetActive(false);
                             MallTips.SetActive(true);
                             Inquiry.SetActive(false);
                             Acquire.SetActive(true);
                             acquireShowImage.sprite = commodity_2_Image[whichCommodity - 1];
                             acquireCongratulationText.text = "恭喜获得：" + _showcase_2_CommodityName[whichCommodity - 1] + " X：" + number;
                             // Adds the quantity to the stored count: with "3" stored and number
                             // 2, "5" is saved. The parse relies on Start having seeded the key.
                             PlayerPrefs.SetString(_showcase_2_CommodityName[whichCommodity - 1], (float.Parse(PlayerPrefs.GetString(_showcase_2_CommodityName[whichCommodity - 1])) + number).ToString());
                             break;
                             #endregion
                     }
                 }
                 else
                 {
                     // A failed reply changes only the prompt text; the dialog stays open.
                     switch (_currentShelfCount)
                     {
                         case 1:
                             buyText.text = "金币不够!";
                             break;
                         case 2:
                             inquiryHintText.text = "金币不够!";
                             break;
                     }
                 }

             });
            // Shows the coin total sent back for the UpdateMoney request below.
            ReceiveMessage("GameStoreMoney", (p) =>
            {
                string receive = p.Values as string;
                moneyText.text = receive;
            });
            //获取金钱
            SendMessage("UpdateMoney", "UPDATE_MONEY", "");

            //人物饥饿度商店开启
            ReceiveMessage("GameStoreFood", (p) =>
            {
                // The shelf switch is put off to Update, which calls BtnFood on the next frame.
                foodOrButtonBool_2 = true;          //饥饿度UI关闭
            });
            #endregion
        }


        private void Start()
        {
            #region 判断初始状态，赋值
            // Recomputed here from the current screen width at 5%, e.g. 54 pixels on a 1080-wide
            // screen.
            fingerActionSensitivity = Screen.width * 0.05f;
            fingerBeginX = 0f;    //开始触摸的X坐标
            fingerBeginY = 0f;    //开始触摸的Y坐标
            fingerCurrentX = 0f; //随着手的移动，实时的X坐标
            fingerCurrentY = 0f;  //随着手的移动，实时的Y坐标
            fingerSegmentX = 0f;    //X坐标相差的模
            fingerSegmentY = 0f;    //Y坐标相差的模
            fingerTouchState = FINGER_STATE_NULL;
            // Seeds "0" for any name that was never saved, so later string checks and parses find
            // a value. This must run before FillShowcase_1, which reads these keys.
            for (int i = 0; i < _showcase_1_CommodityName.Length; i++)
            {
                if (!PlayerPrefs.HasKey(_showcase_1_CommodityName[i]))
                {
                    PlayerPrefs.SetString(_showcase_1_CommodityName[i], "0");
                }
            }
            for (int i = 0; i < _showcase_2_CommodityName.Length; i++)
            {
                if (!PlayerPrefs.HasKey(_showcase_2_CommodityName[i]))
                {
                    PlayerPrefs.SetString(_showcase_2_CommodityName[i], "0");
                }
            }
            #endregion

            // Fills the left panel with shelf 1, the starting shelf, only after every PlayerPrefs
            // key exists.
            FillShowcase_1();

            Buy.SetActive(false);
            Inquiry.SetActive(false);
            Acquire.SetActive(false);
            MallTips.SetActive(false);
            rectShowcase_1 = rectShowcase_1.transform as RectTransform;
            rectShowcase_2 = rectShowcase_2.transform as RectTransform;
            // Caches the starting x of both panels; the slide code moves these values toward 0 or
            // ±1080.
            _showcaseValue_1 = rectShowcase_1.anchoredPosition.x;
            _showcaseValue_2 = rectShowcase_2.anchoredPosition.x;

            if (StartProject.iPhoneX)
            {
                RectTransform rect = gameObject.GetComponent<RectTransform>();
                rect = rect.transform as RectTransform;
                // Shrinks the form's height by 80 units and moves it 40 down. With stretched
                // anchors and a centred pivot, the bottom edge stays put and the top edge drops by
                // 80.
                rect.sizeDelta = new Vector2(0, -80);
                rect.anchoredPosition = new Vector2(0, -40);
            }
        }

        #region 道具图片更新
        /// <summary>
        /// Writes the current shelf's prices, sprites and sold-out state into the left panel's
        /// slots, then hides slots past that shelf's item count. On shelf 2, for example, slots 0–3
        /// show the four foods and slots 4 onward are hidden. Food slots never show the sold-out
        /// marker.
        /// </summary>
        private void FillShowcase_1()
        {
            switch (_currentShelfCount)
            {
                #region 商品种类 1
                case 1:
                    for (int i = 0; i < _showcase_1.Count; i++)
                    {
                        _showcase_1_Text[i].text = _showcase_1[_showcase_1_CommodityName[i]];
                        _showcase_1_Image[i].sprite = commodity_1_Image[i];
                        // Any saved value other than "0" counts as owned.
                        if (PlayerPrefs.GetString(_showcase_1_CommodityName[i]) == "0")
                        {
                            _showcase_1_HasBeenSoldOut[i].SetActive(false);
                        }
                        else
                        {
                            _showcase_1_HasBeenSoldOut[i].SetActive(true);
                        }
                        _showcase_1_Objects[i].SetActive(true);
                    }
                    // Deactivates only slots that are still active and leaves inactive ones as
                    // they are.
                    for (int i = _showcase_1.Count; i < _showcase_1_Objects.Length; i++)
                    {
                        if (_showcase_1_Objects[i].activeInHierarchy)
                        {
                            _showcase_1_Objects[i].SetActive(false);
                        }
                    }
                    break;
                #endregion

                #region 商品种类 2
                case 2:
                    for (int i = 0; i < _showcase_2.Count; i++)
                    {
                        _showcase_1_Text[i].text = _showcase_2[_showcase_2_CommodityName[i]];
                        _showcase_1_Image[i].sprite = commodity_2_Image[i];
                        _showcase_1_HasBeenSoldOut[i].SetActive(false);
                        _showcase_1_Objects[i].SetActive(true);
                    }
                    for (int i = _showcase_2.Count; i < _showcase_2_Objects.Length; i++)
                    {
                        if (_showcase_1_Objects[i].activeInHierarchy)
                        {
                            _showcase_1_Objects[i].SetActive(false);
                        }
                    }
                    break;
                    #endregion
            }
        }

        /// <summary>
        /// Same filling as FillShowcase_1, but for the right panel; called as that panel is about
        /// to slide in or has just slid out.
        /// </summary>
        private void FillShowcase_2()
        {
            switch (_currentShelfCount)
            {
                #region 商品种类 1
                case 1:
                    for (int i = 0; i < _showcase_1.Count; i++)
                    {
                        _showcase_2_Text[i].text = _showcase_1[_showcase_1_CommodityName[i]];
                        _showcase_2_Image[i].sprite = commodity_1_Image[i];
                        if (PlayerPrefs.GetString(_showcase_1_CommodityName[i]) == "0")
                        {
                            _showcase_2_HasBeenSoldOut[i].SetActive(false);
                        }
                        else
                        {
                            _showcase_2_HasBeenSoldOut[i].SetActive(true);
                        }
                        _showcase_2_Objects[i].SetActive(true);
                    }
                    for (int i = _showcase_1.Count; i < _showcase_1_Objects.Length; i++)
                    {
                        if (_showcase_2_Objects[i].activeInHierarchy)
                        {
                            _showcase_2_Objects[i].SetActive(false);
                        }
                    }
                    break;
                #endregion

                #region 商品种类 2
                case 2:
                    for (int i = 0; i < _showcase_2.Count; i++)
                    {
                        _showcase_2_Text[i].text = _showcase_2[_showcase_2_CommodityName[i]];
                        _showcase_2_Image[i].sprite = commodity_2_Image[i];
                        _showcase_2_HasBeenSoldOut[i].SetActive(false);
                        _showcase_2_Objects[i].SetActive(true);
                    }
                    for (int i = _showcase_2.Count; i < _showcase_2_Objects.Length; i++)
                    {
                        if (_showcase_2_Objects[i].activeInHierarchy)
                        {
                            _showcase_2_Objects[i].SetActive(false);
                        }
                    }
                    break;
                    #endregion
            }
        }
        #endregion

        /// <summary>
        /// Each frame it handles a pending food-shelf request, tracks the mouse press for swipes,
        /// and advances any running panel slides.
        /// </summary>
        void Update()
        {
            if (foodOrButtonBool_2)
            {
                BtnFood();
                foodOrButtonBool_2 = false;
            }
            #region 手脱离屏幕时，直接供给状态。
            // A new press is accepted only from NULL; after a swipe fires, the state stays ADD
            // until release, so dragging further does nothing.
            if (Input.GetKeyDown(KeyCode.Mouse0) && fingerTouchState == FINGER_STATE_NULL)
            {
                fingerTouchState = FINGER_STATE_TOUCH;
                fingerBeginX = Input.mousePosition.x;
                fingerBeginY = Input.mousePosition.y;
            }
            #endregion

            #region
            if (fingerTouchState == FINGER_STATE_TOUCH)
            {
                fingerCurrentX = Input.mousePosition.x;
                fingerCurrentY = Input.mousePosition.y;

                fingerSegmentX = fingerCurrentX - fingerBeginX;
                fingerSegmentY = fingerCurrentY - fingerBeginY;
            }
            #endregion
            if (fingerTouchState == FINGER_STATE_TOUCH)
            {
                // Compares squared lengths, so no square root is needed.
                float SegmentXY = fingerSegmentX * fingerSegmentX + fingerSegmentY * fingerSegmentY;

                if (SegmentXY > fingerActionSensitivity * fingerActionSensitivity)
                {

                    toAddFingerAction();
                }
            }
            // Release always returns the state to NULL, also when no swipe fired.
            if (Input.GetKeyUp(KeyCode.Mouse0))
            {
                fingerTouchState = FINGER_STATE_NULL;
            }

            // Left panel sliding out at 2500 units per second, about 41.7 per frame at 60 fps, so
            // 1080 takes about 0.43 s. The clamp stops it at exactly -1080; the flag clears and
            // the panel is refilled for the current shelf on the following frame.
            if (showcase_1_Bool_C)
            {
                if (_showcaseValue_1 > -1080)
                {
                    _showcaseValue_1 -= Time.deltaTime * 50 * 50;   //滑动过程，层级图标移动
                    if (_showcaseValue_1 < -1080)
                    {
                        _showcaseValue_1 = -1080;
                    }
                }
                else
                {
                    showcase_1_Bool_C = false;
                    FillShowcase_1();
                }
                rectShowcase_1.anchoredPosition = new Vector2(_showcaseValue_1, 0);
            }
            // Left panel returning to 0 at the same speed; the flag clears one frame after it
            // reaches 0.
            if (showcase_1_Bool_J)
            {
                if (_showcaseValue_1 < 0)
                {
                    _showcaseValue_1 += Time.deltaTime * 50 * 50;
                    if (_showcaseValue_1 > 0)
                    {
                        _showcaseValue_1 = 0;
                    }
                }
                else
                {
                    showcase_1_Bool_J = false;
                }
                rectShowcase_1.anchoredPosition = new Vector2(_showcaseValue_1, 0);
            }
            // Right panel sliding out to 1080; once there, it is refilled through FillShowcase_2.
            if (showcase_2_Bool_C)
            {
                if (_showcaseValue_2 < 1080)
                {
                    _showcaseValue_2 += Time.deltaTime * 50 * 50;   //滑动过程，层级图标移动
                    if (_showcaseValue_2 > 1080)
                    {
                        _showcaseValue_2 = 1080;
                    }
                }
                else
                {
                    showcase_2_Bool_C = false;
                    FillShowcase_2();
                }
                rectShowcase_2.anchoredPosition = new Vector2(_showcaseValue_2, 0);
            }
            // Right panel returning to 0; the flag clears one frame after it arrives.
            if (showcase_2_Bool_J)
            {
                if (_showcaseValue_2 > 0)
                {
                    _showcaseValue_2 -= Time.deltaTime * 50 * 50;
                    if (_showcaseValue_2 < 0)
                    {
                        _showcaseValue_2 = 0;
                    }
                }
                else
                {
                    showcase_2_Bool_J = false;
                }
                rectShowcase_2.anchoredPosition = new Vector2(_showcaseValue_2, 0);
            }
        }



        #region 按钮
        /// <summary>
        /// Switches to shelf 1 as if dragged right, through toAddFingerAction2; on shelf 1 already,
        /// the bounds check leaves everything as it is.
        /// </summary>
        public void BtnPlay()
        {
            foodOrButtonBool_1 = true;
            foodOrPlayBool = true;
            toAddFingerAction2();
            AudioManager.Instance.PlayEffectAudio("主页所有UI点击声");
        }

        /// <summary>
        /// Switches to shelf 2 as if dragged left; Update also calls it after a GameStoreFood
        /// message.
        /// </summary>
        public void BtnFood()
        {
            foodOrButtonBool_1 = true;
            foodOrPlayBool = false;
            toAddFingerAction2();
            AudioManager.Instance.PlayEffectAudio("主页所有UI点击声");
        }
        #endregion 手指以上，声音，按钮

        #region 手指左移
        /// <summary>
        /// Turns a detected drag into a shelf change. It sets ADD first so the press fires only
        /// once, keeps only the larger axis, and ignores vertical drags and drags made while a
        /// dialog is open. A rightward drag moves to the lower-numbered shelf and a leftward one to
        /// the higher.
        /// </summary>
        private void toAddFingerAction()
        {

            fingerTouchState = FINGER_STATE_ADD;

            // On a tie the X axis is zeroed, so an exact diagonal counts as vertical and changes
            // nothing.
            if (Mathf.Abs(fingerSegmentX) > Mathf.Abs(fingerSegmentY))  //如果谁大,就将小的归零
            {
                fingerSegmentY = 0;
            }
            else
            {
                fingerSegmentX = 0;
            }
            if (fingerSegmentX != 0 && fingerSegmentY == 0)
            {
                if (!MallTips.activeSelf)
                {
                    if (fingerSegmentX > 0)                          //向右滑动，往左移动  道具组  1,2对调
                    {
                        // Hides the current tag before changing shelf; if the change is refused,
                        // the same tag is made visible again.
                        shelfTags[_currentShelfCount - 1].color = new Color(1, 1, 1, 0);
                        _currentShelfCount--;
                        // Refused at shelf 1 (the count would be 0) or while the left panel is
                        // still sliding out, which keeps count and panels in step.
                        if (_currentShelfCount == 0 || showcase_1_Bool_C) //防止移动过程中经过两次属性添加
                        {
                            _currentShelfCount++;
                            shelfTags[_currentShelfCount - 1].color = new Color(1, 1, 1, 1);
                            return;
                        }
                        else
                        {
                            shelfTags[_currentShelfCount - 1].color = new Color(1, 1, 1, 1);
                            // Brings the left panel back to 0 and sends the right one to 1080; the
                            // left panel is refilled first, so it shows the new shelf as it
                            // returns.
                            showcase_1_Bool_J = true;
                            showcase_2_Bool_C = true;
                            FillShowcase_1();
                        }
                    }
                    else
                    {                       //向左滑动，往右移动  1，2对调
                        shelfTags[_currentShelfCount - 1].color = new Color(1, 1, 1, 0);
                        _currentShelfCount++;
                        // Refused at the last shelf (the count reaches NumberShelves) or while the
                        // left panel is still returning.
                        if (_currentShelfCount == NumberShelves || showcase_1_Bool_J)
                        {
                            _currentShelfCount--;
                            shelfTags[_currentShelfCount - 1].color = new Color(1, 1, 1, 1);
                            return;
                        }
                        else
                        {
                            shelfTags[_currentShelfCount - 1].color = new Color(1, 1, 1, 1);
                            // Sends the left panel to -1080 and brings in the right one, refilled
                            // for the new shelf.
                            showcase_1_Bool_C = true;
                            showcase_2_Bool_J = true;
                            FillShowcase_2();
                        }
                    }
                    // Cleared on every accepted shelf change; Showcase.animTrue sets it back to
                    // true.
                    Showcase.animBool = false;
                }
            }
        }
        #endregion

        #region 手指左移
        /// <summary>
        /// Same shelf change as toAddFingerAction, but when called from BtnPlay or BtnFood it
        /// replaces the drag vector with +1 or -1 on X, so the button sets the direction. After an
        /// accepted change it also returns the touch state to NULL.
        /// </summary>
        private void toAddFingerAction2()
        {

            fingerTouchState = FINGER_STATE_ADD;

            if (Mathf.Abs(fingerSegmentX) > Mathf.Abs(fingerSegmentY))  //如果谁大,就将小的归零
            {
                fingerSegmentY = 0;
            }
            else
            {
                fingerSegmentX = 0;
            }

            // Only the button path overrides the vector, and the flag is used up here.
            if (foodOrButtonBool_1)
            {
                if (foodOrPlayBool)
                {
                    fingerSegmentY = 0;
                    fingerSegmentX = 1;
                }
                else
                {
                    fingerSegmentY = 0;
                    fingerSegmentX = -1;
                }

                foodOrButtonBool_1 = false;
            }

            if (fingerSegmentX != 0 && fingerSegmentY == 0)
            {
                if (!MallTips.activeSelf)
                {
                    if (fingerSegmentX > 0)                          //向右滑动，往左移动  道具组  1,2对调
                    {
                        shelfTags[_currentShelfCount - 1].color = new Color(1, 1, 1, 0);
                        _currentShelfCount--;
                        if (_currentShelfCount == 0 || showcase_1_Bool_C) //防止移动过程中经过两次属性添加
                        {
                            _currentShelfCount++;
                            shelfTags[_currentShelfCount - 1].color = new Color(1, 1, 1, 1);
                            return;
                        }
                        else
                        {
                            shelfTags[_currentShelfCount - 1].color = new Color(1, 1, 1, 1);
                            showcase_1_Bool_J = true;
                            showcase_2_Bool_C = true;
                            FillShowcase_1();
                        }
                    }
                    else
                    {                       //向左滑动，往右移动  1，2对调
                        shelfTags[_currentShelfCount - 1].color = new Color(1, 1, 1, 0);
                        _currentShelfCount++;
                        if (_currentShelfCount == NumberShelves || showcase_1_Bool_J)
                        {
                            _currentShelfCount--;
                            shelfTags[_currentShelfCount - 1].color = new Color(1, 1, 1, 1);
                            return;
                        }
                        else
                        {
                            shelfTags[_currentShelfCount - 1].color = new Color(1, 1, 1, 1);
                            showcase_1_Bool_C = true;
                            showcase_2_Bool_J = true;
                            FillShowcase_2();
                        }
                    }
                    Showcase.animBool = false;
                    // After an accepted button change, the next press can start a swipe without a
                    // release first; a refused change returns early and keeps ADD until release.
                    fingerTouchState = FINGER_STATE_NULL;
                }
            }
        }
        #endregion

        #region Buy处理
        /// <summary>
        /// Opens the purchase dialog for the 1-based slot i on the current shelf. Shelf 1 gets the
        /// Buy panel with name, sprite and price; shelf 2 gets the Inquiry panel with the quantity
        /// reset to 1, a stamina line and the unit price. MallTips stays active until a close
        /// method runs, which blocks shelf changes meanwhile.
        /// </summary>
        public void OnBuy(int i)
        {

            MallTips.SetActive(true);
            animBack.Play("BackGround_Start", 0, 0);
            whichCommodity = i;
            AudioManager.Instance.PlayEffectAudio("主页所有UI点击声");
            switch (_currentShelfCount)
            {
                case 1:
                    Buy.SetActive(true);
                    // Slots 2 and 6 (the tapes) add a radio note and slot 7 (the cat) a fortune
                    // note; other slots show only the name.
                    switch (whichCommodity - 1)
                    {
                        case 0:
                            acquireDescribeText.text = _showcase_1_CommodityName[whichCommodity - 1];
                            break;
                        case 1:
                            acquireDescribeText.text = _showcase_1_CommodityName[whichCommodity - 1];
                            break;
                        case 2:
                            acquireDescribeText.text = _showcase_1_CommodityName[whichCommodity - 1] + "：购买后可在收音机里收听";
                            break;
                        case 3:
                            acquireDescribeText.text = _showcase_1_CommodityName[whichCommodity - 1];
                            break;
                        case 4:
                            acquireDescribeText.text = _showcase_1_CommodityName[whichCommodity - 1];
                            break;
                        case 5:
                            acquireDescribeText.text = _showcase_1_CommodityName[whichCommodity - 1];
                            break;
                        case 6:
                            acquireDescribeText.text = _showcase_1_CommodityName[whichCommodity - 1] + "：购买后可在收音机里收听";
                            break;
                        case 7:
                            acquireDescribeText.text = _showcase_1_CommodityName[whichCommodity - 1] + "：一定时间会为你带来财富";
                            break;
                    }
                    buyShowImage.sprite = commodity_1_Image[whichCommodity - 1];
                    buyText.text = "是否花费 " + _showcase_1[_showcase_1_CommodityName[whichCommodity - 1]] + " 购买？";
                    break;
                case 2:
                    Inquiry.SetActive(true);
                    number = 1;
                    inquiryNumber.text = number.ToString();
                    string description = string.Empty;
                    // The stamina bonus grows by ten per slot, from +10 at slot 0 to +40 at slot
                    // 3; any other slot gets no suffix.
                    switch (whichCommodity - 1)
                    {
                        case 0:
                            description = "：体力+10";
                            break;
                        case 1:
                            description = "：体力+20";
                            break;
                        case 2:
                            description = "：体力+30";
                            break;
                        case 3:
                            description = "：体力+40";
                            break;
                    }
                    functionalDescriptionText.text = _showcase_2_CommodityName[whichCommodity - 1] + description;
                    inquiryHintText.text = _showcase_2_CommodityName[whichCommodity - 1] + " 单件价格：" + _showcase_2[_showcase_2_CommodityName[whichCommodity - 1]];
                    break;
            }
        }

        /// <summary>
        /// Confirms a shelf 1 purchase: if the item is not owned, it sends the price on
        /// GameStoreMoney_1 and the result arrives through the GameStoreMoney_2 reply; otherwise it
        /// shows an already-owned text. On shelf 2 it does nothing, since food goes through
        /// btnInquiry.
        /// </summary>
        public void btnBuy()
        {
            AudioManager.Instance.PlayEffectAudio("主页所有UI点击声");
            switch (_currentShelfCount)
            {
                case 1:
                    if (PlayerPrefs.GetString(_showcase_1_CommodityName[whichCommodity - 1]) == "0")
                    {
                        SendMessage("GameStoreMoney_1", "GAME_STORE_MONEY_1", _showcase_1[_showcase_1_CommodityName[whichCommodity - 1]]);

                        animBack.Play("BackGround_Start", 0, 0);
                    }
                    else
                    {
                        buyText.text = "已拥有，无法再次购买！";
                        animBack.Play("BackGround_1", 0, 0);
                    }
                    break;
                case 2:
                    break;

            }
        }


        /// <summary>
        /// Lowers the quantity with a floor of 1: 3 becomes 2, while 2 or 1 becomes 1.
        /// </summary>
        public void Subtract()
        {
            if (number - 1 > 1)
            {
                number = number - 1;
            }
            else
            {
                number = 1;
            }
            inquiryNumber.text = number.ToString();
        }

        /// <summary>
        /// Raises the quantity up to 99; at 99 it stays 99.
        /// </summary>
        public void Augment()
        {
            if (number + 1 <= 99)
            {
                number = number + 1;
            }
            inquiryNumber.text = number.ToString();
        }

        /// <summary>
        /// Confirms a food purchase on shelf 2 by sending unit price × quantity, e.g. "100" × 3
        /// sends "300". If the stored count plus the quantity would exceed 99, no request is sent
        /// and the dialog is left unchanged.
        /// </summary>
        public void btnInquiry()
        {
            AudioManager.Instance.PlayEffectAudio("主页所有UI点击声");
            switch (_currentShelfCount)
            {
                case 2:
                    float ownedCount = float.Parse(PlayerPrefs.GetString(_showcase_2_CommodityName[whichCommodity - 1]));
                    if (ownedCount + number <= 99)
                    {
                        SendMessage("GameStoreMoney_1", "GAME_STORE_MONEY_1", (float.Parse(_showcase_2[_showcase_2_CommodityName[whichCommodity - 1]]) * number).ToString());
                        animBack.Play("BackGround_Start", 0, 0);
                    }
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Each close method hides its own panel and MallTips, which allows shelf changes again.
        /// </summary>
        public void BuyClose()
        {
            Buy.SetActive(false);
            MallTips.SetActive(false);
            AudioManager.Instance.PlayEffectAudio("主页所有UI点击声");
        }
        public void InquiryClose()
        {
            Inquiry.SetActive(false);
            MallTips.SetActive(false);
            AudioManager.Instance.PlayEffectAudio("主页所有UI点击声");
        }
        public void AcquireClose()
        {
            Acquire.SetActive(false);
            MallTips.SetActive(false);
            AudioManager.Instance.PlayEffectAudio("主页所有UI点击声");
        }

        /// <summary>
        /// Paired with Close: showing sends DispatchEvent(false) and coquetryUIOpen true, and
        /// closing sends DispatchEvent(true) and, outside the tutorial case, coquetryUIOpen false.
        /// </summary>
        public override void Display()
        {
            base.Display();

            DispatchEvent(false);
            Singleton<EventManager>.Instance.DispatchEvent("coquetryUIOpen", unitEvent.SetValue(true));
        }

        public override void Hiding()
        {
            base.Hiding();
        }

        public void Close()
        {
            CloseUIForm();
            AudioManager.Instance.PlayEffectAudio("主页所有UI点击声");
            DispatchEvent(true);

            // One-time guide: Tutorial_5 is written right after the guide opens, so later closes
            // take the else branch. In the guide branch, coquetryUIOpen false is not dispatched.
            if (!PlayerPrefs.HasKey("Tutorial_5") && PlayerPrefs.GetInt("SetPlotSlotObjects") >= 1)
            {
                OpenUIForm("BeginnerGuidance_Plot");
                PlayerPrefs.SetString("Tutorial_5", "1");
            }
            else
            {
                Singleton<EventManager>.Instance.DispatchEvent("coquetryUIOpen", unitEvent.SetValue(false));
            }
        }
    }
}
