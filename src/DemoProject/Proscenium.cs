/*
 * Runs the stage investigation screen. Each Display spawns a Riddle prefab, builds and starts a
 * new StageManager, and resets the light, character panel and hint. Character buttons call
 * CharacterInformation, which highlights a selection frame, fills the info panel and remembers the
 * choice in record. EndStage turns that record into a suspect name, ends the stage, opens
 * StoryWindow with the name and destroys the spawned riddle. Every frame, Update shows the
 * camera-return button only while RayCamera.encompassmentBool is true. The static flags
 * characterInformationBool and backtrack are shared through the class rather than per instance.
 */
using BRARILIO;
using UnityEngine;
using UnityEngine.UI;

namespace DemoProject
{
    /// <summary>
    /// 舞台UI上角
    /// </summary>
    public class Proscenium : BaseUIForm
    {
        //角色调查界面动画
        public Animator characterInvestigationAnim;
        //场景动画
        public Animator sceneAnim;
        //角色信息UI
        public GameObject characterInformationObj;
        //没有人物信息时打开角色信息面板
        public static bool characterInformationBool = true;
        //角色图像
        public Sprite[] figures;
        //角色信息图像
        public Image FigureImage;
        //角色信息简介
        public Text introduce;
        //角色信息文本
        public Text figureText;
        //角色选择框
        public Image[] Anim_Images;
        //角色记录
        private int record;
        //回溯
        public static bool backtrack;
        //舞台管理
        private StageManager stageManager;
        //摄像机还原
        public GameObject cameraReturn;
        //logo
        public Image logo;
        //姓名
        public Image nameImage;
        //提示
        public GameObject hint;

        private void Awake()
        {
            CurrentUIType.UIForms_Type = UIFormType.PopUp;
            CurrentUIType.UIForms_ShowMode = UIFormShowMode.HideOther;
            CurrentUIType.UIForm_LucencyType = UIFormLucenyType.Lucency;
        }
        // Start is called before the first frame update
        void Start()
        {
            //关闭角色信息
            characterInformationObj.SetActive(false);
            // The return-camera button and the hint start hidden, and Update turns the button on
            // later.
            cameraReturn.SetActive(false);
            hint.SetActive(false);
            // The background music starts once, in Start, and not on each Display.
            UnitySingleton<AudioManager>.Instance.PlayBgmAudio("案发现场BGM", true);
        }

        // Update is called once per frame
        void Update()
        {
            // The activeSelf checks mean SetActive is called only when the state actually changes,
            // not on every frame.
            if (RayCamera.encompassmentBool)
            {
                if (!cameraReturn.activeSelf) { cameraReturn.SetActive(true); }
            }
            else
            {
                if (cameraReturn.activeSelf) { cameraReturn.SetActive(false); }
            }
        }
        /// <summary>
        /// 人物信息
        /// </summary>
        /// <param name="Value">所属编号</param>
        public void CharacterInformation(int Value)
        {
            // The frame chosen before is first reset to the plain sprite figures[18], then the new
            // one is marked with figures[17]. On the first call record is 0, so Anim_Images[0] is
            // the one reset.
            Anim_Images[record].sprite = figures[18];
            UnitySingleton<AudioManager>.Instance.PlayEffectAudio("其他UI点击声");
            characterInformationBool = false;
            characterInformationObj.SetActive(true);
            // Value is 1-based and must be at least 1. Values 7 and 2 use the special portraits
            // figures[1] and figures[16]. Any other value uses figures[Value - 1], so Value 3
            // shows figures[2].
            if (Value == 7) { FigureImage.sprite = figures[1]; }
            else if (Value == 2) { FigureImage.sprite = figures[16]; }
            else { FigureImage.sprite = figures[Value - 1]; }
            Anim_Images[Value - 1].sprite = figures[17];
            // record is zero-based, so Value 7 stores 6, which EndStage names like 1 (汤朱莉).
            record = Value - 1;
            // The font size is reset to 38 on every call because cases 2 and 7 shrink it to 33.
            // Without the reset, the smaller size would carry over to the next character.
            introduce.fontSize = 38;
            switch (Value)
            {
                case 1:
                    nameImage.sprite = figures[13];
                    introduce.text = "烂苹果剧团演员";
                    figureText.text = @"目击人之一，剧团原台柱，名声一直高过女主角；在《黑天鹅之死》迅速蹿红后，台柱的地位被受害人取而代之。剧中女主角最后演出的场所的酒保扮演者，角色戏份极少；与受害人台下关系不和，私下同事对其评价也褒贬不一；性格内向。案发时和受害人一起在舞台上，两人无任何肢体接触。"; break;
                case 2:
                case 7:
                    nameImage.sprite = figures[11];
                    introduce.fontSize = 33;
                    introduce.text = "烂苹果剧团台柱";
                    figureText.text = @"受害人，《黑天鹅之死》主演。剧本讲述美丽但贫寒的女主被卖到有钱人家做仆人，期间被老爷和少爷同时爱慕；女主人得知后将女主毁容，赶出家门。女主从此戴上黑面纱，不断爬高地位并报复这家人，但最后落得悲剧下场。汤朱莉有严重的失眠和神经衰弱；警方认定她系中毒致死，毒物为慢性神经毒药XXX碱，可通过皮肤摄入，对神经系统有损害，长期摄入会致死。案发时死者保持了剧中女主死亡动作，故本案以“黑天鹅之死”知名。"; break;
                case 3:
                    nameImage.sprite = figures[14];
                    introduce.text = "烂苹果剧团演员";
                    figureText.text = @"报案人之一，剧团内演员，在《黑天鹅之死》中饰演有钱人家女主人一角。和受害人平日少有来往，性格随和，和剧团内同事经常打成一片，并没有因为受害人和李安娜不和而倾向任何一方。案发时在受害人旁边，两人有一场推搡戏。"; break;
                case 4:
                    nameImage.sprite = figures[10];
                    introduce.text = "烂苹果剧团团长";
                    figureText.text = @"一手创办了剧团，因为《黑天鹅之死》蹿红大赚一笔，比较贪财，且胆小怕事。据传汤朱莉因《黑天鹅之死》女主角选角一事与团长有些私情，而团长家中有妻子儿子，因此一直受汤朱莉威胁。案发时在后台指挥事宜。"; break;
                case 5:
                    nameImage.sprite = figures[15];
                    introduce.text = "演员助理";
                    figureText.text = @"汤朱莉个人助理，主要负责汤朱莉台前台后服装和化妆事宜。和汤朱莉同期入团，但境遇却相差甚远。据同事透露，刘崔西与负责道具的汤老姆曾经谈恋爱，但因为汤朱莉插足而分手。性格善良温和，同事们都为她愤愤不平，自己却从未表达对汤朱莉的不满。案发时人在化妆间整理汤朱莉衣物。"; break;
                case 6:
                    nameImage.sprite = figures[12];
                    introduce.text = "剧团道具师";
                    figureText.text = @"性格直率，因为剧团人员有限，一直负责后台包含道具，角色舞台定位在内的大小杂务。曾和被害人及刘崔西都有过一段情史。在被害人名声大噪后两人分道扬镳。"; break;
            }
        }
        /// <summary>
        /// 关闭角色信息
        /// </summary>
        public void CloseCharacterInfromation()
        {
            // Closing also unmarks the highlighted frame. record is kept, so EndStage still sees
            // the last character opened.
            UnitySingleton<AudioManager>.Instance.PlayEffectAudio("其他UI点击声");
            characterInformationObj.SetActive(false);
            characterInformationBool = true;
            Anim_Images[record].sprite = figures[18];
        }
        /// <summary>
        /// 下一页
        /// </summary>
        public void NextPage()
        {
            UnitySingleton<AudioManager>.Instance.PlayEffectAudio("其他UI点击声");
            // Toggles the animator between 0 and 1. Any value other than 1 moves it to 1.
            if (characterInvestigationAnim.GetInteger("anim") == 1) { characterInvestigationAnim.SetInteger("anim", 0); }
            else { characterInvestigationAnim.SetInteger("anim", 1); }
        }
        /// <summary>
        /// 场景
        /// </summary>
        /// <param name="value">图集索引</param>
        public void Scene(int value)
        {
            UnitySingleton<AudioManager>.Instance.PlayEffectAudio("其他UI点击声");
            // The scene changes only while RayCamera.stopScene is true, and otherwise the click
            // only plays its sound. Value 0 selects the spotlight with figures[8] as the logo, and
            // any other value selects the smoke light with figures[9].
            if (RayCamera.stopScene)
            {
                //聚光灯
                if (value == 0)
                { Lighting.StageLightingBool = false; sceneAnim.SetInteger("anim", 0); logo.sprite = figures[8]; }
                //烟雾灯
                else 
                { Lighting.StageLightingBool = true; sceneAnim.SetInteger("anim", 1); logo.sprite = figures[9]; }
            }
        }
        /// <summary>
        /// 回溯
        /// </summary>
        public void Backtrack()
        {
            UnitySingleton<AudioManager>.Instance.PlayEffectAudio("其他UI点击声");
            // This only raises the static flag. Nothing in this class clears it.
            backtrack = true;
        }
        /// <summary>
        /// 打开提示
        /// </summary>
        public void OpenHint()
        {
            UnitySingleton<AudioManager>.Instance.PlayEffectAudio("其他UI点击声");
            hint.SetActive(true);
        }
        /// <summary>
        /// 结束提示
        /// </summary>
        public void EndHint()
        {
            UnitySingleton<AudioManager>.Instance.PlayEffectAudio("其他UI点击声");
            hint.SetActive(false);
        }
        /// <summary>
        /// StoryWindow is opened before "StoryMurderer" is sent with the chosen name. A record
        /// outside 0 to 6 sends an empty string.
        /// </summary>
        public void EndStage()
        {
            UnitySingleton<AudioManager>.Instance.PlayEffectAudio("其他UI点击声");
            // Order matters here: stageManager is created in Display, so Display must have run
            // before EndStage or stageManager.EndStage has no object to call.
            CloseUIForm();
            OpenUIForm("FixedForm");
            stageManager.EndStage();
            string name = string.Empty;
            switch (record)
            {
                case 0:
                    name = "魏淑芬";
                    break;
                case 1:
                case 6:
                    name = "汤朱莉";
                    break;
                case 2:
                    name = "李安娜";
                    break;
                case 3:
                    name = "李查德";
                    break;
                case 4:
                    name = "刘崔西";
                    break;
                case 5:
                    name = "汤老姆";
                    break;
            }
            OpenUIForm("StoryWindow");
            SendMessage("StoryMurderer", null, name);
            // Removes the Riddle spawned in Display by its Unity clone name. GameObject.Find
            // returns only one match, so one instance is destroyed per call.
            Destroy(GameObject.Find("Riddle(Clone)"));
        }
        public override void Display()
        {
            // Every Display spawns another Riddle and replaces stageManager with a fresh one that
            // is initialised and then started.
            Instantiate(Resources.Load("Riddle"), transform.position, transform.rotation);
            //初始化舞台
            stageManager = new StageManager();
            stageManager.InitializeStage();
            stageManager.StartStage();
            // These three reset calls each play the click sound, so opening the form plays it
            // three times. Scene(0) takes effect only while RayCamera.stopScene is true.
            Scene(0);
            CloseCharacterInfromation();
            EndHint();
            base.Display();
        }
    }
}
