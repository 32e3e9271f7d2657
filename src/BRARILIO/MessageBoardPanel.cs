/*
 * A pop-up message board that talks to a server over the MESSAGEBOARD channel. Awake opens the
 * network and registers ReceiveMsg for replies. Buttons and the pull-to-refresh gestures send
 * "update", "up", "bouttom" or "upload" requests. ScrollRectChange arms the top and bottom refresh
 * states while the list is dragged, and Update runs the loading and loaded timers and sends the
 * request when loading ends. ReceiveMsg creates one entry per received message through
 * CreateMessagePage and stores the returned message numbers in _localMsgPkg, which later
 * incremental requests send back. A nickname kept in PlayerPrefs under "nickname" must exist
 * before the board view is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using BRARILIO;
using Server;
using RoomUnit;
namespace BRARILIO
{
    public class MessageBoardPanel : BaseUIForm, IServerHandler
    {
        public GameObject Information;
        public GameObject Content;
        /// <summary>
        /// Stays 0 until CreateMessagePage runs, then holds the sibling index the newest entry had
        /// when it was appended. Zero selects a full "update" request and nonzero selects
        /// incremental ones. Being static, it is shared by every instance and is also read by
        /// RefreshDown.
        /// </summary>
        public static int instanceValue = 0;
        public GameObject EditData; public InputField inputField;
        public GameObject MessageBoard;
        public ScrollRect scrollRect;                   //==================>滑屏

        public RectTransform rectContent;

        public GameObject messageBoardReturn;           //================>关闭聊天室按钮

        public GameObject panel;                        //=================>主聊天室界面

        public GameObject pullDownHint;                 //Up
        public GameObject extensionSpring;
        private RectTransform rectExtensionSpring;
        public GameObject loading;
        /// <summary>
        /// loadingBool is armed once the list is pulled past the top threshold, and loadingTime is
        /// the countdown in seconds for the loading animation; ScrollRectChange resets it to 1 when
        /// it arms.
        /// </summary>
        private bool loadingBool = false;
        private float loadingTime = 1;
        public GameObject loaded;
        private bool loadedBool = false;
        private float loadedTime = 1;

        public GameObject pullUpHint;                   //Down
        public GameObject extensionSpringDown;
        private RectTransform rectExtensionSpringDown;
        public GameObject loadingDown;
        /// <summary>
        /// The bottom counterparts of the top refresh fields, set by the bottom branch of
        /// ScrollRectChange and counted down in Update.
        /// </summary>
        private bool loadingBoolDown = false;
        private float loadingTimeDown = 1;
        public GameObject loadedDown;
        private float loadedTimeDown = 1;

        public InputField theInput;                      //===========>留言

        /// <summary>
        /// ReceiveMsg writes index 0 from "up" and "update" replies and index 1 from "bouttom" and
        /// "update" replies. _isSending is true while a reply to MessageBoardButton's request is
        /// awaited.
        /// </summary>
        MsgPkg _localMsgPkg; bool _isSending = false;    //发送数据加载动画所用的工具
        /// <summary>
        /// Seconds spent waiting for a reply; ReceiveMsg and the timeout in Update both reset it to
        /// 0.
        /// </summary>
        float _sendingTime = 0;
        public GameObject errorText; public Animator errorAnimator; bool _isError = false;
        /// <summary>
        /// Seconds Update waits for a reply before it clears _isSending and shows the error text.
        /// </summary>
        float _timedOut = 3;                             //等待服务器发送数据的最长时间
        void Awake()
        {
            CurrentUIType.UIForms_Type = UIFormType.PopUp;
            CurrentUIType.UIForms_ShowMode = UIFormShowMode.ReverseChange;
            CurrentUIType.UIForm_LucencyType = UIFormLucenyType.Lucency;

            /*建立与服务器的连接 实例化用于存储本地数据的对象*/
            UnitySingleton<Network>.Instance.InitNetwork();
            // Registering before any SendPkg call ensures replies reach ReceiveMsg.
            UnitySingleton<Network>.Instance.AddServiceListener(ProtocolFlag.MESSAGEBOARD, ReceiveMsg);
            // ReceiveMsg writes number[0] and number[1], so this package's number array needs at
            // least two slots.
            _localMsgPkg = new MsgPkg(5);
            // Loads the text asset that FilterWord uses; EditDataButton rejects nicknames that
            // Filter flags.
            FilterWord.FilterHandler.LoadText(((TextAsset)Resources.Load("屏蔽词库")).text);

            // On a "networkBreck" event, shows the error text and restarts the "error" animation
            // from time 0, so repeated breaks replay it.
            Singleton<EventManager>.Instance.AddEventListener("networkBreck", delegate (string obj, object name)
            {
                _isError = true;
                if (!errorText.activeSelf) { errorText.SetActive(true); }
                errorAnimator.Play("error", 0, 0);
            });
        }

        // Use this for initialization
        void Start() {
            // Start hides the nickname editor and every refresh widget, so the first mouse press
            // in Update can show both pull hints.
            EditData.SetActive(false);
            scrollRect.onValueChanged.AddListener(ScrollRectChange);

            rectExtensionSpring = extensionSpring.GetComponent<RectTransform>();
            rectExtensionSpring = extensionSpring.transform as RectTransform;
            rectContent = rectContent.transform as RectTransform;
            loading.SetActive(false);
            loaded.SetActive(false);
            pullDownHint.SetActive(false);
            extensionSpring.SetActive(false);

            rectExtensionSpringDown = extensionSpringDown.GetComponent<RectTransform>();
            rectExtensionSpringDown = extensionSpringDown.transform as RectTransform;
            rectContent = rectContent.transform as RectTransform;
            loadingDown.SetActive(false);
            loadedDown.SetActive(false);
            pullUpHint.SetActive(false);
            extensionSpringDown.SetActive(false);

            MessageBoard.SetActive(false);
            panel.SetActive(true);
            // iPhoneX下整体下移
            if (DemoProject.StartProject.iPhoneX) {
                var rectTransform = gameObject.GetComponent<RectTransform>();
                rectTransform = gameObject.transform as RectTransform;
                // Shrinks the form's rect by 80 in height and moves it down by 40 on iPhone X.
                rectTransform.sizeDelta = new Vector2(0, -80);
                rectTransform.anchoredPosition = new Vector2(0, -40);
            }
        }

        /// <summary>
        /// Drives each refresh cycle: loading counts down for loadingTime, then switches to loaded
        /// and sends a request; loaded counts down for loadedTime, then hides its hint and spring.
        /// The same steps run for the top and bottom widgets.
        /// </summary>
        private void Update()
        {
            if (loading.activeInHierarchy)
            {
                // Scrolling stays off while loading is shown and turns back on at the next mouse
                // press.
                scrollRect.vertical = false;
                if (loadingTime > 0)
                {
                    loadingTime -= Time.deltaTime;
                }
                else
                {
                    loading.SetActive(false);
                    loaded.SetActive(true);
                    loadedTime = 1;

                    // While a request is pending, no new one is sent. The return also skips the
                    // rest of this frame, including the timeout check.
                    if (_isSending) { return; }
                    // With no entry created yet, a full "update" is requested; otherwise "up"
                    // sends the stored numbers so the server can answer relative to them.
                    if (instanceValue == 0)
                    {
                        ProtocolPkg pkg = new ProtocolPkg() { cmd = "update" };
                        UnitySingleton<Network>.Instance.SendPkg(ProtocolFlag.MESSAGEBOARD, pkg);
                    }
                    else
                    {
                        UnitySingleton<Network>.Instance.SendPkg(ProtocolFlag.MESSAGEBOARD, new ProtocolPkg() { cmd = "up", pkg = new MsgPkg() { number = _localMsgPkg.number } });
                    }
                }
            }
            // The loaded state lasts loadedTime, which is 1 second, unless ReceiveMsg hides it
            // earlier when data arrives.
            if (loaded.activeInHierarchy)
            {
                if (loadedTime > 0)
                {
                    loadedTime -= Time.deltaTime;
                }
                else
                {
                    loaded.SetActive(false);
                    pullDownHint.SetActive(false);
                    extensionSpring.SetActive(false);
                }
            }
            //刷新加载所用的动画逻辑
            if (loadingDown.activeInHierarchy)
            {
                scrollRect.vertical = false;
                if (loadingTimeDown > 0)
                {
                    loadingTimeDown -= Time.deltaTime;
                }
                else
                {
                    loadingDown.SetActive(false);
                    loadedDown.SetActive(true);
                    loadedTimeDown = 1;
                    // Same as the top branch, except the incremental request uses "bouttom".
                    if (_isSending) { return; }
                    if (instanceValue == 0)
                    {
                        ProtocolPkg pkg = new ProtocolPkg() { cmd = "update" };
                        UnitySingleton<Network>.Instance.SendPkg(ProtocolFlag.MESSAGEBOARD, pkg);
                    }
                    else
                    {
                        UnitySingleton<Network>.Instance.SendPkg(ProtocolFlag.MESSAGEBOARD, new ProtocolPkg() { cmd = "bouttom", pkg = new MsgPkg() { number = _localMsgPkg.number } });
                    }
                }
            }
            if (loadedDown.activeInHierarchy)
            {
                if (loadedTimeDown > 0)
                {
                    loadedTimeDown -= Time.deltaTime;
                }
                else
                {
                    loadedDown.SetActive(false);
                    pullUpHint.SetActive(false);
                    extensionSpringDown.SetActive(false);
                }
            }

            if (Input.GetMouseButtonDown(0))
            {
                scrollRect.vertical = true;
                // A hint reappears only after its previous cycle has ended, that is, when loading,
                // loaded, hint and spring are all hidden.
                if (!loading.activeInHierarchy && !loaded.activeInHierarchy && !pullDownHint.activeInHierarchy && !extensionSpring.activeInHierarchy)
                {
                    pullDownHint.SetActive(true);
                }
                if (!loadingDown.activeInHierarchy && !loadedDown.activeInHierarchy && !pullUpHint.activeInHierarchy && !extensionSpringDown.activeInHierarchy)
                {
                    pullUpHint.SetActive(true);
                }
            }

            // Only MessageBoardButton sets _isSending, so only its request times out. For example,
            // after 3.02 seconds with no reply, the flag clears and the error animation plays.
            if (_isSending)
            {
                _sendingTime += Time.deltaTime;
                if (_sendingTime > _timedOut)
                {
                    _isSending = false;
                    _sendingTime = 0;
                    if (!errorText.activeSelf) { errorText.SetActive(true); }
                    errorAnimator.Play("error", 0, 0);
                }
            }

        }

        /*======================================================================*/
        //进入聊天室
        public void MessageBoardButton()
        {
            UnitySingleton<AudioManager>.Instance.PlayEffectAudio("主页所有UI点击声");
            // The first entry requests the full list and starts the timeout clock.
            if (instanceValue == 0)
            {
                ProtocolPkg pkg = new ProtocolPkg() { cmd = "update" };
                UnitySingleton<Network>.Instance.SendPkg(ProtocolFlag.MESSAGEBOARD, pkg);
                _isSending = true;
            }
            // Without a saved nickname, the nickname editor opens instead of the board.
            if (PlayerPrefs.HasKey("nickname"))
            {
                MessageBoard.SetActive(true);
                panel.SetActive(false);
            }
            //用户没有昵称 转到用户昵称
            else
            {
                EditData.SetActive(true);
            }
        }

        public void EditDataButton(int value)
        {
            UnitySingleton<AudioManager>.Instance.PlayEffectAudio("主页所有UI点击声");
            // A value of 0 confirms the nickname and 1 cancels.
            if (value == 0)
            {
                // Empty input, or a notice still standing in the field, is ignored without any message.
                if (inputField.text == string.Empty || inputField.text == "昵称过长" || inputField.text == "非法关键字")
                    return;

                // Rejected input is replaced by a notice. Because the empty check above also
                // matches the notice, pressing confirm again does nothing until the field is
                // edited.
                if (inputField.text.Length > 10)
                {
                    Debug.Log("昵称过长");
                    inputField.text = "昵称过长";
                }
                else if (FilterWord.FilterHandler.Filter(inputField.text))
                {
                    Debug.Log("非法关键字");
                    inputField.text = "非法关键字";
                }
                else
                {
                    // An accepted nickname is saved to PlayerPrefs, and the board replaces the
                    // main panel.
                    EditData.SetActive(false);
                    PlayerPrefs.SetString("nickname", inputField.text);
                    MessageBoard.SetActive(true);
                    panel.SetActive(false);
                }

            }
            else if (value == 1)
            {
                EditData.SetActive(false);
            }
        }


        /*=======================================================================*/
        //向上刷新调用（第一次手动刷新）
        void OnShuaxinUp()
        {
            GameObject entry = Instantiate(Information, Information.transform.position, Information.transform.rotation, Content.transform);
            instanceValue = entry.transform.GetSiblingIndex();
            GameObject textTo = Information.transform.Find("Text").gameObject;
            textTo.GetComponent<Text>().text = instanceValue.ToString();
            GameObject textName = Information.transform.Find("TextName").gameObject;
            textName.GetComponent<Text>().text = instanceValue.ToString();
            // Moves the clone to sibling index 1, just after the first child.
            entry.transform.SetSiblingIndex(1);
        }
        //向下刷新调用（第一次手动刷新）
        void OnShuaxinDown()
        {
            GameObject entry = Instantiate(Information, Information.transform.position, Information.transform.rotation, Content.transform);
            instanceValue = entry.transform.GetSiblingIndex();
            GameObject textTo = Information.transform.Find("Text").gameObject;
            textTo.GetComponent<Text>().text = instanceValue.ToString();
            GameObject textName = Information.transform.Find("TextName").gameObject;
            textName.GetComponent<Text>().text = instanceValue.ToString();
            entry.transform.SetSiblingIndex(instanceValue - 1);
        }
        /*=======================================================================*/

        /*=======================================================================*/
        //刷新滑动响应方法
        void ScrollRectChange(Vector2 position)
        {
            //上方刷新
            if (rectContent.anchoredPosition.y > (-400))                    //下拉伸缩图片
            {
                // Top refresh. While the content's y is above -400 and the hint is shown with no
                // load running, the spring stretches with the drag. For example, y = -120 gives
                // the spring a height of 120 at anchored y -60.
                if (pullDownHint.activeInHierarchy && !loading.activeInHierarchy && !loaded.activeInHierarchy)
                {
                    //extensionSpring的Content的ContentSizeFitter（高设置为Preferred Size）（宽设置为Unconstrained）图片Height设为1，拉伸即可改变Image图片的尺寸
                    if (!extensionSpring.activeInHierarchy)
                    {
                        extensionSpring.SetActive(true);
                    }
                        rectExtensionSpring.sizeDelta = new Vector2(1022, -rectContent.anchoredPosition.y);
                    rectExtensionSpring.anchoredPosition = new Vector2(rectExtensionSpring.anchoredPosition.x, rectContent.anchoredPosition.y / 2);
                }
                else
                {
                    // Returning here also skips the bottom-refresh check for this call.
                    return;
                }
            }
            else
            {
                // Dragging past -400 arms loading and resets its timer to 1 second.
                if (!loading.activeInHierarchy && !loaded.activeInHierarchy)
                {
                    loadingBool = true;
                    loadingTime = 1;
                }
            }
            if (loadingBool)
            {
                // Once armed, the spring is swapped for the loading animation as the content
                // returns above -50, and Update takes over from there.
                if (rectContent.anchoredPosition.y > -50)
                {
                    extensionSpring.SetActive(false);
                    loading.SetActive(true);
                    loadingBool = false;
                }
            }
            //下方刷新
            int distance;
            // Bottom refresh applies only when the content is taller than 1710.
            if (rectContent.sizeDelta.y > 1710f)
            {
                // For example, with instanceValue 6, distance = (6 - 4) * 480 + 144 + 100 = 1204.
                distance = (instanceValue - 4) * 480 + 144 + 100;
                if (distance < rectContent.anchoredPosition.y)
                {
                    // An overscroll of less than 200 past distance stretches the bottom spring.
                    if (rectContent.anchoredPosition.y - distance < 200)                    //下拉伸缩图片
                    {
                        if (pullUpHint.activeInHierarchy && !loadingDown.activeInHierarchy && !loadedDown.activeInHierarchy)
                        {                                                                                   //extensionSpring的Content的ContentSizeFitter（高设置为Preferred Size）（宽设置为Unconstrained）图片Height设为1，拉伸即可改变Image图片的尺寸
                            if (!extensionSpringDown.activeInHierarchy)
                            { extensionSpringDown.SetActive(true); }
                            extensionSpringDown.SetActive(true);
                            // For example, with y = 1304 and distance 1204, the spring height is
                            // 100 and its anchored y is 100 / 2 + 100 = 150.
                            rectExtensionSpringDown.sizeDelta = new Vector2(1022, rectContent.anchoredPosition.y - distance);
                            rectExtensionSpringDown.anchoredPosition = new Vector2(rectExtensionSpringDown.anchoredPosition.x, ((rectContent.anchoredPosition.y - distance) / 2) + 100);
                        }
                        else
                        {
                            return;
                        }
                    }
                    else
                    {
                        // In Unity a GameObject in a condition tests true while the object exists,
                        // so this arms the bottom load whenever no cycle is running.
                        if (!loadingDown.activeInHierarchy && !loadedDown.activeInHierarchy && extensionSpringDown)
                        {
                            loadingBoolDown = true;
                            loadingTimeDown = 1;
                        }
                    }
                    if (loadingBoolDown)
                    {
                        // Loading starts once the overscroll drops back under 50.
                        if (rectContent.anchoredPosition.y - distance < 50)
                        {
                            extensionSpringDown.SetActive(false);
                            loadingDown.SetActive(true);
                            loadingBoolDown = false;
                        }
                    }
                }
            }
        }
        /*=======================================================================*/
        /*=======================================================================*/
        //提交留言
        //网络添加
        public void OnTheInput()
        {
            UnitySingleton<AudioManager>.Instance.PlayEffectAudio("主页所有UI点击声");
            // Empty input is ignored.
            if (theInput.text == string.Empty)
                return;

            // Text over 35 characters is logged, not sent, and stays in the field.
            if (theInput.text.Length > 35)
            {
                Debug.Log("内容过长");
            }
            else
            {
                Debug.Log("发送");
                ProtocolPkg pkg = new ProtocolPkg();
                pkg.cmd = "upload";
                MsgPkg msgPkg = new MsgPkg();
                // Sends a single message in slot 0 with the nickname and the top message number
                // stored locally. The field clears only after sending.
                msgPkg.name[0] = PlayerPrefs.GetString("nickname");
                msgPkg.msg[0] = theInput.text;
                msgPkg.number[0] = this._localMsgPkg.number[0];
                pkg.pkg = msgPkg;
                UnitySingleton<Network>.Instance.SendPkg(ProtocolFlag.MESSAGEBOARD, pkg);
                theInput.text = string.Empty;
            }
        }

        //网络添加
        /*=======================================================================*/
        /*=======================================================================*/
        //同意断网提示
        public void OpenUI()
        {
            UnitySingleton<AudioManager>.Instance.PlayEffectAudio("主页所有UI点击声");
            // Closes the form and the network connection, then opens "BreakingNews".
            CloseUIForm();
            UnitySingleton<Network>.Instance.Close();
            OpenUIForm("BreakingNews");
        }
        /*=======================================================================*/
        /*=======================================================================*/
        //关闭外部交流界面
        public void Close()
        {
            UnitySingleton<AudioManager>.Instance.PlayEffectAudio("主页所有UI点击声");//====>exterior ccomunication
            // Closes the connection, then reverses the two events that Display sends. Hiding does
            // not send them, so this is the path that restores them.
            CloseUIForm();
            UnitySingleton<Network>.Instance.Close();
            DispatchEvent(true);
            Singleton<EventManager>.Instance.DispatchEvent("coquetryUIOpen", unitEvent.SetValue(false));
        }

        /*=======================================================================*/
        /*=======================================================================*/
        //关闭交流室
        public void MessageBoardReturn()
        {
            UnitySingleton<AudioManager>.Instance.PlayEffectAudio("主页所有UI点击声");
            // Returns to the main panel only if the board view is visible.
            if (MessageBoard.activeInHierarchy)
            {
                MessageBoard.SetActive(false);
                panel.SetActive(true);
            }
        }
        /*=======================================================================*/

        /*=======================================================================*/
        public override void Display()
        {
            base.Display();
            // Sends DispatchEvent(false) and "coquetryUIOpen" true when shown; Close sends the
            // opposite values.
            DispatchEvent(false);
            Singleton<EventManager>.Instance.DispatchEvent("coquetryUIOpen", unitEvent.SetValue(true));
        }
        public override void Hiding()
        {
            base.Hiding();
        }

        public override void Redisplay()
        {
            base.Redisplay();
        }

        /// <summary>
        /// Appends a clone of the Information template, fills in its name and text, records its
        /// index in instanceValue, then moves it. With isFirst, it goes to index 1. Otherwise it
        /// goes one place before the end: with 5 children, the clone lands at 5 and moves to 4, so
        /// the previous last child stays last.
        /// </summary>
        private void CreateMessagePage(string name, string msg, bool isFirst)
        {
            GameObject entry = Instantiate(Information, Information.transform.position, Information.transform.rotation, Content.transform);
            entry.transform.Find("TextName").GetComponent<Text>().text = name;
            entry.transform.Find("Text").GetComponent<Text>().text = msg;
            instanceValue = entry.transform.GetSiblingIndex();
            //向上
            if (isFirst)
            {
                entry.transform.SetSiblingIndex(1);
            }
            else
            {
                entry.transform.SetSiblingIndex(instanceValue - 1);
            }
        }

        /*======================================================================*/

        public void SendMessage(CmdPackge packge)
        {
        }

        public void ReceiveMsg(CmdPackge package)
        {
            // The payload is cast to MsgPkg; any reply also ends the pending state and the timeout
            // clock.
            MsgPkg msgPkg = (MsgPkg)package.pkg.pkg;
            _isSending = false;
            _sendingTime = 0;
            for (int i = 0; i < msgPkg.msg.Length; i++)
            {
                // The loop stops at the first message equal to the sentinel text, and no later
                // entries are created.
                if (msgPkg.msg == null || msgPkg.msg[i].Equals("没有消息"))
                {
                    break;
                }
                switch (package.pkg.cmd)
                {
                    // Each "up" entry goes to index 1, so later messages in one reply end up above
                    // earlier ones.
                    case "up":
                        _localMsgPkg.number[0] = msgPkg.number[0];
                        CreateMessagePage(msgPkg.name[i], msgPkg.msg[i], true);
                        break;
                    case "bouttom":
                        // After the loop, number[1] holds the number of the last message
                        // processed.
                        _localMsgPkg.number[1] = msgPkg.number[i];
                        CreateMessagePage(msgPkg.name[i], msgPkg.msg[i], false);
                        break;
                    case "update":
                        _localMsgPkg.number[0] = msgPkg.number[0];
                        _localMsgPkg.number[1] = msgPkg.number[i];
                        CreateMessagePage(msgPkg.name[i], msgPkg.msg[i], false);
                        break;
                }
            }
            // Arriving data ends both loaded states at once instead of waiting for their timers.
            if (loaded.activeInHierarchy)
            {
                loaded.SetActive(false);
                pullDownHint.SetActive(false);
                extensionSpring.SetActive(false);
            }
            if (loadedDown.activeInHierarchy)
            {
                loadedDown.SetActive(false);
                pullUpHint.SetActive(false);
                extensionSpringDown.SetActive(false);
            }
        }
    }
}
