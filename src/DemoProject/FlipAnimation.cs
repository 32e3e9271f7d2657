/*
 * Turns flip messages into an Animator parameter. The FlipConditions_4 handler sets the "anim"
 * integer to the index it receives, and Stop sets it back to 0. Number sends FlipConditions_5,
 * which ReadLetterWindow handles by advancing one page. PhysicalPower sends FlipConditions_3 with
 * the pair "0","5".
 */
using BRARILIO;
using UnityEngine;

namespace DemoProject
{
    /// <summary>
    /// 翻页动画
    /// </summary>
    public class FlipAnimation : BaseUIForm
    {
        private Animator animator;

        private void Awake()
        {
            CurrentUIType.UIForms_Type = UIFormType.PopUp;
            CurrentUIType.UIForms_ShowMode = UIFormShowMode.ReverseChange;
            CurrentUIType.UIForm_LucencyType = UIFormLucenyType.Lucency;
            // ReadLetterWindow sends this payload when it relays FlipConditions_2. It is a string
            // array whose second element is the animation index, and int.Parse throws if that
            // element is not an integer.
            ReceiveMessage("FlipConditions_4", p =>
            {
                string[] values = p.Values as string[];
                NextPage(int.Parse(values[1]));
            });
        }

        // Start is called before the first frame update
        void Start()
        {
            //获取动画组件
            animator = GetComponent<Animator>();
        }
        /// <summary>
        /// 执行动画
        /// </summary>
        /// <param name="value">动画索引</param>
        private void NextPage(int value)
        {
            //执行
            animator.SetInteger("anim", value);
        }
        /// <summary>
        /// 停止动画执行
        /// </summary>
        public void Stop()
        {
            //停止动画执行
            animator.SetInteger("anim", 0);
        }
        /// <summary>
        /// 翻页执行次数
        /// </summary>
        public void Number()
        {
            // The second element is left empty because the FlipConditions_5 handler in
            // ReadLetterWindow ignores the payload and only moves forward one page or file.
            string[] Key = new string[] { "FLIP_CONDITIONS_5", string.Empty };
            //继续翻页
            SendMessage("FlipConditions_5", "FLIP_CONDITIONS_5", Key);
        }
        /// <summary>
        /// 体力值触发
        /// </summary>
        public void PhysicalPower()
        {
            //动画停止
            SendMessage("FlipConditions_3", "FLIP_CONDITIONS_3", new string[2]{"0","5"});
        }
    }
}
