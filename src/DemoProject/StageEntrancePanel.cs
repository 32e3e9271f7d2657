using BRARILIO;
using UnityEngine;
using UnityEngine.UI;

namespace DemoProject
{
    /// <summary>
    /// 舞台入口UI
    /// </summary>
    public class StageEntrancePanel : BaseUIForm
    {
        //封印
        public GameObject seal;
        //文本
        public Text text;
        private void Awake()
        {
            CurrentUIType.UIForms_Type = UIFormType.PopUp;
            CurrentUIType.UIForms_ShowMode = UIFormShowMode.HideOther;
            CurrentUIType.UIForm_LucencyType = UIFormLucenyType.Lucency;
            // Entry prompt. Seal replaces it after the seal is torn.
            text.text = "撕开封条进入案发现场！";
        }

        // Start is called before the first frame update
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }
        /// <summary>
        /// 撕封条
        /// </summary>
        public void Seal()
        {
            // Tearing the seal hides it, changes the text and opens Proscenium. Calling it again
            // repeats the open.
            seal.SetActive(false);
            text.text = "传来尖叫声！！！";
            OpenUIForm("Proscenium");
        }
    }
}
