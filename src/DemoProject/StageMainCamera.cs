/*
 * Stage camera UI. Start builds and starts one StageManager and hides the character panel. Opening
 * the panel sets CameraShake.CameraShakeBool and the static characterInformationBool to false, and
 * closing sets both back to true. Scene switches three time images between sprite sets and sets
 * Lighting.StageLightingBool. NextPage toggles the story animator, and Backtrack raises a static
 * flag.
 */
using BRARILIO;
using UnityEngine;
using UnityEngine.UI;

namespace DemoProject
{
    /// <summary>
    /// 舞台摄像机UI
    /// </summary>
    public class StageMainCamera : BaseUIForm
    {
        public Animator anim;
        /// <summary>
        /// 角色信息UI
        /// </summary>
        public GameObject characterInformationObj;
        /// <summary>
        /// 打开面板
        /// </summary>
        public static bool characterInformationBool = true;
        /// <summary>
        /// 角色信息图像
        /// </summary>
        public Sprite[] figures;
        /// <summary>
        /// 角色信息图像
        /// </summary>
        public Image FigureImage;
        /// <summary>
        /// 角色信息文本
        /// </summary>
        public Text figureText;
        /// <summary>
        /// 场景时间Sprite
        /// </summary>
        public Sprite[] sceneTimeSprite;
        /// <summary>
        /// 场景时间图像
        /// </summary>
        public Image[] sceneTimeImage;
        /// <summary>
        /// 回溯
        /// </summary>
        public static bool backtrack;
        /// <summary>
        /// 舞台管理
        /// </summary>
        private StageManager stageManager;

        private void Awake()
        {
            CurrentUIType.UIForms_Type = UIFormType.PopUp;
            CurrentUIType.UIForms_ShowMode = UIFormShowMode.HideOther;
            CurrentUIType.UIForm_LucencyType = UIFormLucenyType.Lucency;
        }
        /// <summary>
        /// Unlike Proscenium, the stage is built once in Start rather than on every Display.
        /// </summary>
        void Start()
        {
            //关闭角色信息
            characterInformationObj.SetActive(false);
            //初始化舞台
            stageManager = new StageManager();
            stageManager.InitializeStage();
            stageManager.StartStage();
        }

        // Update is called once per frame
        void Update()
        {
        }
        /// <summary>
        /// 故事下一页
        /// </summary>
        public void NextPage()
        {
            // Toggles between 0 and 1. Any value other than 1 moves it to 1.
            if (anim.GetInteger("anim") == 1) { anim.SetInteger("anim", 0); }
            else { anim.SetInteger("anim", 1); }
        }
        /// <summary>
        /// 查看角色信息
        /// </summary>
        /// <param name="Value">角色对应的编号</param>
        public void CharacterInformation(int Value)
        {
            // While the panel is open, both camera shake and characterInformationBool are false.
            // CloseCharacterInfromation sets both back to true.
            CameraShake.CameraShakeBool = false;
            characterInformationBool = false;
            characterInformationObj.SetActive(true);
            // Value is 1-based: Value 3 shows figures[2], and the number is appended to the
            // placeholder text.
            FigureImage.sprite = figures[Value - 1];
            figureText.text = "暂时没有内容—" + Value;
        }
        /// <summary>
        /// 关闭角色信息
        /// </summary>
        public void CloseCharacterInfromation()
        {
            characterInformationObj.SetActive(false);
            CameraShake.CameraShakeBool = true;
            characterInformationBool = true;
        }
        /// <summary>
        /// 切换场景
        /// </summary>
        /// <param name="value">0-明光，1-昏暗</param>
        public void Scene(int value)
        {
            // Value 0 puts sprites 0 to 2 on images 0 to 2 and sets the lighting flag to false.
            // Any other value uses sprites 3 to 5 and sets it to true.
            if (value == 0)
            {
                sceneTimeImage[0].sprite = sceneTimeSprite[0];
                sceneTimeImage[1].sprite = sceneTimeSprite[1];
                sceneTimeImage[2].sprite = sceneTimeSprite[2];
                Lighting.StageLightingBool = false;
            }
            else
            {
                sceneTimeImage[0].sprite = sceneTimeSprite[3];
                sceneTimeImage[1].sprite = sceneTimeSprite[4];
                sceneTimeImage[2].sprite = sceneTimeSprite[5];
                Lighting.StageLightingBool = true;
            }
        }
        /// <summary>
        /// 回溯
        /// </summary>
        public void Backtrack()
        {
            // This only raises the static flag. Nothing in this class clears it.
            backtrack = true;
        }
        public void EndStage() 
        {

        }
    }
}
