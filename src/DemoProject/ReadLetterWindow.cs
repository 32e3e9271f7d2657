/*
 * Shows letters page by page. Each file's pages come from "web_content" plus the file number
 * through FileHandler, and the saved file and page are restored from PlayerPrefs in Awake. Update
 * follows one press from start to release and turns it into at most one swipe. A right swipe steps
 * back directly, while a left swipe and the next-page button only send flip codes on
 * FlipConditions_1. The page moves forward only when FlipConditions_5 arrives, and each forward
 * step also records the furthest point read. Close awards page-count achievements and shows the
 * plot tutorial once; otherwise it saves the season, year and month from the furthest letter's
 * date and broadcasts them.
 */
using System.Collections.Generic;
using BRARILIO;
using UnityEngine;
using UnityEngine.UI;
using RoomUnit;

namespace DemoProject
{
    /// <summary>
    /// 读信页面
    /// </summary>
    public class ReadLetterWindow : BaseUIForm
    {
        //指纹预判灵敏度
        private float fingerActionSensitivity = Screen.width * 0.05f;
        //滑动起始坐标
        private float fingerBeginX;
        private float fingerBeginY;
        //滑动终止坐标
        private float fingerCurrentX;
        private float fingerCurrentY;
        //滑动距离
        private float fingerSegmentX;
        private float fingerSegmentY;

        //0: 手指刚点击到屏幕瞬间，到滑动判定大于阈值前的中间状态；只执行取值（手指的起始位置）；
        private int FINGER_STATE_NULL;
        //1: 手指移动大于阈值，进行取值（手指移动的位移距离）；
        private int FINGER_STATE_TOUCH = 1;
        //2: 方向确定，并执行新增功能；
        private int FINGER_STATE_ADD = 2;
        //手指状态标记
        private int fingerTouchState;


        //信件内容
        public Text LetterText;
        //信件姓名
        public Text NameText;
        //信件时间
        public Text TimeText;
        //信件id
        public Text IdText;

        //页码索引
        private int _pageNnumber;
        //最大页码
        private int _MaxPageNnumber;
        //历史页码
        private int _historyLargest_pageNnumber;
        //历史索引
        private int _historyLargest_fileNumber;
        //文件索引
        private int fileNumber = 1;

        //文档翻页时间
        private float nextPageTime = 1f;
        //文本读取
        private List<ExcelConfig> contents;
        //按钮
        public Button nextPageButton;
        //按钮Bool
        private bool nextPageBool;
        //动画调用页面
        string[] strarray = new string[2] { "FlipAnimation", "0" };
        //新手引导
        public GameObject BeginnerGuidancePanel_3;
        //手指动画
        public GameObject Finger;
        //信纸背景数组
        public Sprite[] writingPaper;
        //信纸图像数组
        public Image[] writingObj;
        //打开页面bool
        private bool writingPaperBool;
        //分享面板
        public GameObject WeChatMoments;
        /// <summary>
        /// OnButtonUP passes the name of the share object that was released to MobShare as the
        /// platform.
        /// </summary>
        public GameObject WeChat;
        public GameObject Microblog;
        //文件调用转义字典
        static private Dictionary<string, int> cu;

        private void Awake()
        {
            CurrentUIType.UIForms_Type = UIFormType.PopUp;
            CurrentUIType.UIForms_ShowMode = UIFormShowMode.ReverseChange;
            CurrentUIType.UIForm_LucencyType = UIFormLucenyType.Lucency;
            // Loading happens in Awake, before the handlers are registered, so contents and the
            // first page are ready before any flip message arrives.
            PlayerPrefsReadLetter();
            // Relays FlipConditions_2 to FlipAnimation as FlipConditions_4. It keeps the animation
            // index in the second element and replaces the first with the new key.
            ReceiveMessage("FlipConditions_2", p =>
             {
                 string[] values = (string[])p.Values;
                 strarray = new string[2] { "FLIP_CONDITIONS_4", values[1] };
                 SendMessage("FlipConditions_4", "FLIP_CONDITIONS_4", strarray);
             });
            //继续播放
            ReceiveMessage("FlipConditions_5", p =>
            {
                // Pages advance up to _MaxPageNnumber - 1. Past the last page, the next numbered
                // file is loaded and reading starts at its page 0. For example, page 9 of a
                // 10-page file 2 moves to page 0 of file 3. If that file does not load, fileNumber
                // and contents are restored, the end notice is shown, and nothing is saved.
                if (_pageNnumber < _MaxPageNnumber - 1)
                {
                    _pageNnumber++;
                }
                else
                {
                    fileNumber++;
                    contents = FileHandler.OnReadResExcel("web_content" + fileNumber.ToString());
                    if (contents == null) { LetterText.text = "您已看完目前版本的全部信件，敬请期待后续！"; fileNumber--; contents = FileHandler.OnReadResExcel("web_content" + fileNumber.ToString()); return; }
                    else { _MaxPageNnumber = contents.Count; _pageNnumber = 0; }
                }
                // The position is saved only after a successful move. HistoryLargest then raises
                // and saves the furthest point.
                PlayerPrefs.SetInt("_PageNnumber", _pageNnumber);
                PlayerPrefs.SetInt("FileNumber", fileNumber);
                HistoryLargest();
                OnContent(_pageNnumber);
            });
            // Until the Tutorial_2 key exists, the guide panel and finger hint are shown and
            // Update ignores swipes.
            if (!PlayerPrefs.HasKey("Tutorial_2")) { BeginnerGuidancePanel_3.SetActive(true); Finger.SetActive(true); }
        }
        /// <summary>
        /// 历史最大值
        /// </summary>
        private void HistoryLargest()
        {
            // The file is compared first, then the page. File 3 page 0 beats file 2 page 9, while
            // within the same file only a higher page counts. The record only ever rises, and both
            // values are written on every call even when unchanged.
            if (fileNumber > _historyLargest_fileNumber)
            {
                _historyLargest_fileNumber = fileNumber;
                _historyLargest_pageNnumber = _pageNnumber;
            }
            else if (fileNumber == _historyLargest_fileNumber && _pageNnumber > _historyLargest_pageNnumber)
            {
                _historyLargest_pageNnumber = _pageNnumber;
            }
            PlayerPrefs.SetInt("_HistoryLargest_pageNnumber", _historyLargest_pageNnumber);
            PlayerPrefs.SetInt("_HistoryLargest_fileNumber", _historyLargest_fileNumber);
        }
        // Start is called before the first frame update
        void Start()
        {
            // The swipe threshold is 5% of the screen width, for example 54 pixels on a screen
            // 1080 wide.
            fingerActionSensitivity = Screen.width * 0.05f;

            fingerBeginX = 0;
            fingerBeginY = 0;

            fingerCurrentX = 0;
            fingerCurrentY = 0;

            fingerSegmentX = 0;
            fingerSegmentY = 0;

            fingerTouchState = FINGER_STATE_NULL;
            // The next-page button and the three share buttons share the same down and up
            // handlers, which tell them apart by GameObject.
            EventTriggerListener.Get(nextPageButton.gameObject).onDown = OnButtonDown;
            EventTriggerListener.Get(nextPageButton.gameObject).onUp = OnButtonUP;
            //微信朋友圈
            EventTriggerListener.Get(WeChatMoments.gameObject).onDown = OnButtonDown;
            EventTriggerListener.Get(WeChatMoments.gameObject).onUp = OnButtonUP;
            //微信
            EventTriggerListener.Get(WeChat.gameObject).onDown = OnButtonDown;
            EventTriggerListener.Get(WeChat.gameObject).onUp = OnButtonUP;
            //微博
            EventTriggerListener.Get(Microblog.gameObject).onDown = OnButtonDown;
            EventTriggerListener.Get(Microblog.gameObject).onUp =OnButtonUP;
        }

        // Update is called once per frame
        void Update()
        {
            //若触摸到了屏幕，并且尚未执行task；
            if ( Input.GetKeyDown( KeyCode.Mouse0 ) && fingerTouchState == FINGER_STATE_NULL)
            {
                //更新状态
                fingerTouchState = FINGER_STATE_TOUCH;

                //获取触摸点的起始坐标；
                fingerBeginX = Input.mousePosition.x;
                fingerBeginY = Input.mousePosition.y;

            }

            //若获取到触摸点坐标；
            if( fingerTouchState == FINGER_STATE_TOUCH )
            {
                //获取触摸点的中间状态下的坐标；
                fingerCurrentX = Input.mousePosition.x;
                fingerCurrentY = Input.mousePosition.y;

                //计算触摸点，移动距离；
                fingerSegmentX = fingerCurrentX - fingerBeginX;
                // The offset is measured from the press point on every frame while in TOUCH.
                // Squared length is compared with the squared threshold: with a threshold of 54, a
                // move of (40, 40) gives 3200 > 2916 and counts, even though neither axis reaches
                // 54.
                fingerSegmentY = fingerCurrentY - fingerBeginY;

            }

            //若手指状态为“触摸”；
            if( fingerTouchState == FINGER_STATE_TOUCH )
            {
                //计算移动距离的平方
                float sqrDistance = fingerSegmentX * fingerSegmentX + fingerSegmentY * fingerSegmentY;

                //若移动距离大于阈值；
                if ( sqrDistance > (fingerActionSensitivity * fingerActionSensitivity))
                {
                    // Before the tutorial key exists, a long drag stays in TOUCH and is measured
                    // again each frame until release, with no action.
                    if (PlayerPrefs.HasKey("Tutorial_2")) {
                        //改变状态并预判滑动方向
                        toAddFingerAction();
                    }
                }
            }

            //若手指松开触摸屏，还原状态；
            if (Input.GetKeyUp(KeyCode.Mouse0))
            {
                // Release resets the state from either TOUCH or ADD, so one press triggers
                // toAddFingerAction at most once.
                fingerTouchState = FINGER_STATE_NULL;
            }
            //播放状态更新
            if (nextPageBool)
            {
                // Holding the next-page button counts nextPageTime down from 1 second and then
                // sends flip code 3 once. OnButtonUP restores the timer to 1.
                if (nextPageTime > 0) { nextPageTime -= Time.deltaTime; }
                else { Send("3"); nextPageBool = false; }
            }
        }
        /// <summary>
        /// 用户滑动预判
        /// </summary>
        void toAddFingerAction()
        {
            //更新状态；
            fingerTouchState = FINGER_STATE_ADD;

            //判断方向一致性
            if (Mathf.Abs(fingerSegmentX) > Mathf.Abs(fingerSegmentY))
            {
                // The smaller axis is zeroed so the larger one decides the direction. On a tie X
                // is zeroed, the swipe counts as vertical, and nothing happens.
                fingerSegmentY = 0;
            }
            else
            {
                fingerSegmentX = 0;
            }

            //横向滑动；
            if (fingerSegmentX != 0 && fingerSegmentY == 0)
            {
                //向右滑动，返回上一页
                if (fingerSegmentX > 0)
                {
                    Debug.Log("right");
                    // A right swipe steps back one page. At page 0 it moves instead to the last
                    // page of the previous file. If that file does not load, fileNumber and
                    // contents revert and nothing is saved.
                    if (_pageNnumber > 0)
                    {
                        _pageNnumber--;
                    }
                    else
                    {
                        fileNumber--;
                        contents = FileHandler.OnReadResExcel("web_content" + fileNumber.ToString());
                        if (contents != null) { _MaxPageNnumber = contents.Count; _pageNnumber = _MaxPageNnumber - 1; }
                        else { fileNumber++; contents = FileHandler.OnReadResExcel("web_content" + fileNumber.ToString()); return; }
                    }
                    // Unlike the forward path, stepping back does not call HistoryLargest.
                    PlayerPrefs.SetInt("_PageNnumber", _pageNnumber);
                    PlayerPrefs.SetInt("FileNumber", fileNumber);
                    OnContent(_pageNnumber);
                }
                else
                {
                    // A left swipe only sends flip code "1"; the page moves forward only in the
                    // FlipConditions_5 handler.
                    Send("1");
                }
            }

        }
        /// <summary>
        /// 信件页面
        /// </summary>
        /// <param name="value">索引值</param>
        private void OnContent(int value)
        {
            // Indexes contents directly, so value must be below contents.Count.
            LetterText.text = contents[value].content.ToString();
            NameText.text = contents[value].name.ToString();
            TimeText.text = contents[value].timer.ToString();
        }
        /// <summary>
        /// 按钮点击
        /// </summary>
        /// <param name="go"></param>
        private void OnButtonDown(GameObject go)
        {
            // Only the next-page button reacts on press, and the share buttons act on release.
            // While Tutorial_2 is unset, the press also swaps the guide and finger for
            // BeginnerGuidancePanel_4.
            if (go == nextPageButton.gameObject) {
                UnitySingleton<AudioManager>.Instance.PlayEffectAudio("主页所有UI点击声");
                if (!PlayerPrefs.HasKey("Tutorial_2"))
                { BeginnerGuidancePanel_3.SetActive(false); Finger.SetActive(false); OpenUIForm("BeginnerGuidancePanel_4"); }
                // A press starts the hold timer in Update and sends flip code 2.
                nextPageBool = true; Send("2"); }
        }
        /// <summary>
        /// 按钮点击还原
        /// </summary>
        /// <param name="go"></param>
        private void OnButtonUP(GameObject go)
        {
            if (go == nextPageButton.gameObject)
            {
                // Release sends FlipConditions_3 with "0","0" and resets the hold timer, so the
                // next press waits a full second again.
                SendMessage("FlipConditions_3", "FLIP_CONDITIONS_3", new string[2] { "0", "0" });
                nextPageBool = false;
                nextPageTime = 1f;
            }
            // go is compared with each share object itself. A share object with an empty name is
            // skipped.
            if (go == WeChatMoments || go == WeChat || go == Microblog) {
                if (string.IsNullOrEmpty(go.name)) { return; }
                UnitySingleton<MobShare>.Instance.Share(go.name);
            }
        }
        /// <summary>
        /// 拼接翻页字符
        /// </summary>
        /// <param name="value">拼接内容</param>
        private void Send(string value)
        {
            // Codes sent: 1 for a left swipe, 2 for a button press and 3 after a one-second hold.
            // The first element of the array is the message key.
            strarray = new string[2] { "FLIP_CONDITIONS_1", value };
            SendMessage("FlipConditions_1", "FLIP_CONDITIONS_1", strarray);
        }
        /// <summary>
        /// 关闭
        /// </summary>
        public void Close()
        {
            // The release on the close button is not seen by Update once the window is hidden, so
            // the touch ends here; else the next opening reads the finger's new place as a swipe.
            fingerTouchState = FINGER_STATE_NULL;
            CloseUIForm();
            // Pairs with DispatchEvent(false) in Display and Redisplay.
            DispatchEvent(true);
            int totalPages = PlayerPrefs.GetInt("NumberOfTotalPages");
            // Only the highest tier reached is added on each close: 1000 or more, 500 to 999, or
            // 100 to 499. Below 100 nothing is added.
            if (totalPages >= 100)
            {
                if (totalPages >= 500)
                {
                    if (totalPages >= 1000)
                    {
                        AchievementHelper.Add("谢谢你！忠实玩家！", AchievementStage.Achieve);
                    }
                    else
                    {
                        AchievementHelper.Add("令制作组感动！", AchievementStage.Achieve);
                    }
                }
                else
                {
                    AchievementHelper.Add("你是职业邮差！", AchievementStage.Achieve);
                }
            }
            // The plot tutorial opens once, when at least one plot slot is saved and PhysicalPower
            // is not negative. Tutorial_5 is then set, and on that close the season is not
            // updated.
            if (PlayerPrefs.GetInt("SetPlotSlotObjects") >= 1 && PlayerPrefs.GetFloat("PhysicalPower") >= 0 && !PlayerPrefs.HasKey("Tutorial_5"))
            {
                OpenUIForm("BeginnerGuidance_Plot");
                PlayerPrefs.SetString("Tutorial_5", "1");
            }
            else
            {
                // The season comes from the furthest page read, so that page's file is loaded, into
                // a list of its own, when it differs from the current one. A furthest file of 0
                // means nothing was turned yet, so the current file's first page stands for it.
                List<ExcelConfig> furthest = contents;
                if (fileNumber != _historyLargest_fileNumber && _historyLargest_fileNumber != 0) { furthest = FileHandler.OnReadResExcel("web_content" + _historyLargest_fileNumber.ToString()); }
                // timer is split on '-'; part 0 is saved as the year and part 1 is the month
                // string. A month part of "08" gives season 2: "02" to "04" give 0, "05" to "07"
                // give 1, "08" to "10" give 2, and "11", "12" and "01" give 3. Any other string
                // leaves season at 0.
                string time = furthest[_historyLargest_pageNnumber].timer.Split('-')[1];
                int season = 0;
                switch (time)
                {
                    case "02":
                    case "03":
                    case "04":
                        season = 0;
                        break;
                    case "05":
                    case "06":
                    case "07":
                        season = 1;
                        break;
                    case "08":
                    case "09":
                    case "10":
                        season = 2;
                        break;
                    case "11":
                    case "12":
                    case "01":
                        season = 3;
                        break;
                }
                //保存季节
                PlayerPrefs.SetInt("Season", season);
                //保存年月
                PlayerPrefs.SetString("Year", furthest[_historyLargest_pageNnumber].timer.Split('-')[0]);
                PlayerPrefs.SetString("Month", time);
                //发送季节
                Singleton<EventManager>.Instance.DispatchEvent("season", new UnitEventClass<int>().SetValue(season));
                // The season and the month string go out as events. coquetryClose false undoes the
                // true sent in Display.
                Singleton<EventManager>.Instance.DispatchEvent("CalendaryUnit", new UnitEventClass<string>().SetValue(time));
                Singleton<EventManager>.Instance.DispatchEvent("coquetryClose", unitEvent.SetValue(false));
            }
        }
        /// <summary>
        /// 从本地缓存数据
        /// </summary>
        private void PlayerPrefsReadLetter()
        {
            // Missing keys are first written with defaults (file 1, page 0, furthest file 0 and
            // page 0) and then read back, so the stored values always exist afterwards.
            if (PlayerPrefs.HasKey("FileNumber"))
            {
                fileNumber = PlayerPrefs.GetInt("FileNumber");
            }
            else
            {
                PlayerPrefs.SetInt("FileNumber", 1);
                fileNumber = PlayerPrefs.GetInt("FileNumber");
            }
            // The saved page is used as stored, so it must be below this file's page count for
            // OnContent.
            contents = FileHandler.OnReadResExcel("web_content" + fileNumber.ToString());
            _MaxPageNnumber = contents.Count;
            if (PlayerPrefs.HasKey("_PageNnumber"))
            {
                _pageNnumber = PlayerPrefs.GetInt("_PageNnumber");
            }
            else
            {
                PlayerPrefs.SetInt("_PageNnumber", 0);
                _pageNnumber = PlayerPrefs.GetInt("_PageNnumber");
            }
            if (PlayerPrefs.HasKey("_HistoryLargest_pageNnumber"))
            {
                _historyLargest_pageNnumber = PlayerPrefs.GetInt("_HistoryLargest_pageNnumber");
            }
            else
            {
                PlayerPrefs.SetInt("_HistoryLargest_pageNnumber", 0);
                _historyLargest_pageNnumber = PlayerPrefs.GetInt("_HistoryLargest_pageNnumber");
            }
            if (PlayerPrefs.HasKey("_HistoryLargest_fileNumber"))
            {
                _historyLargest_fileNumber = PlayerPrefs.GetInt("_HistoryLargest_fileNumber");
            }
            else
            {
                PlayerPrefs.SetInt("_HistoryLargest_fileNumber", 0);
                _historyLargest_fileNumber = PlayerPrefs.GetInt("_HistoryLargest_fileNumber");
            }
            OnContent(_pageNnumber);
        }
        public void SharePlatform(string platformName)
        {

        }
        /// <summary>
        /// 打开
        /// </summary>
        public override void Display()
        {
            base.Display();
            DispatchEvent(false);
            Singleton<EventManager>.Instance.DispatchEvent("coquetryClose", unitEvent.SetValue(true));
            // The letter paper is chosen at random on every Display except the first, when the
            // sprites already set on the images stay. Both paper images get the same pick, and
            // Random.Range excludes the upper bound.
            if (writingPaperBool)
            {
                int random = Random.Range(0, writingPaper.Length);
                writingObj[0].sprite = writingPaper[random];
                writingObj[1].sprite = writingPaper[random];
            }
            else { writingPaperBool = true; }
        }
        public override void Hiding()
        {
            base.Hiding();
        }
        /// <summary>
        /// 重新打开
        /// </summary>
        public override void Redisplay()
        {
            // Redisplay sends coquetryUIOpen true, where Display sends coquetryClose true.
            base.Redisplay();
            DispatchEvent(false);
            Singleton<EventManager>.Instance.DispatchEvent("coquetryUIOpen", unitEvent.SetValue(true));
        }
    }
}
