/*
 * Hosts the TeamMenber components found among its children on Awake and keeps one member's dialog
 * bubble open at a time. On close it resets every member, hides the letter and signals the daily
 * UI to reopen.
 */
using BRARILIO;
using UnityEngine;

namespace DemoProject
{
    public class TeamWindow : BaseUIForm
    {
        // 所有成员
        private TeamMenber[] teamMenbers;
        // 信件
        public GameObject letterObj;

        private void Awake()
        {
            CurrentUIType.UIForms_Type = UIFormType.PopUp;
            CurrentUIType.UIForms_ShowMode = UIFormShowMode.ReverseChange;
            CurrentUIType.UIForm_LucencyType = UIFormLucenyType.Lucency;

            teamMenbers = gameObject.GetComponentsInChildren<TeamMenber>();
        }

        /// <summary>
        /// 只播放一个成员信息
        /// </summary>
        /// <param name="menber"></param>
        public void PlayDiolog(TeamMenber menber)
        {
            // Every other member with an open bubble is hidden and its animation reset; the
            // calling member is left as it is.
            foreach (var teamMenber in teamMenbers)
            {
                if (teamMenber!= menber && teamMenber.IsDiologActive)
                {
                    teamMenber.IsDiologActive = false;
                    teamMenber.DBReset();
                }
            }
        }

        /// <summary>
        /// 关闭信件
        /// </summary>
        public void CloseLeeter()
        {
            letterObj.SetActive(false);
        }

        public void CloseWindow()
        {
            // Members are reset before the form closes, so each one starts again from its first
            // line next time.
            foreach (var teamMenber in teamMenbers)
            {
                teamMenber.ResetSelf();
            }
            
            // 关闭窗体
            CloseUIForm();
            // 关闭信件
            CloseLeeter();
            DispatchEvent(true);
            // 日常UI打开
            Singleton<EventManager>.Instance.DispatchEvent("coquetryUIOpen",unitEvent.SetValue(false));
        }

        /// <summary>
        /// Display sends "coquetryUIOpen" with true, and CloseWindow sends it with false.
        /// </summary>
        public override void Display()
        {
            base.Display();
            DispatchEvent(false);
            Singleton<EventManager>.Instance.DispatchEvent("coquetryUIOpen",unitEvent.SetValue(true));
        }

        public override void Hiding()
        {
            base.Hiding();
            
        }
    }
}
