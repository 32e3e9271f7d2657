using UnityEngine;
namespace BRARILIO
{
    /// <summary>
    /// UI窗体的类型：
    ///     包括窗体的显示类型、窗体的显示效果以及窗体的透明度
    /// </summary>
    public class UIType
    {

        /// <summary>
        /// 是否清空“栈集合”中的窗体
        /// </summary>
        public bool IsClearStack;
        /// <summary>
        /// UI窗体类型
        /// </summary>
        public UIFormType UIForms_Type;

        /// <summary>
        /// UI窗体显示类型
        /// </summary>
        public UIFormShowMode UIForms_ShowMode;

        /// <summary>
        /// UI透明度类型
        /// </summary>
        public UIFormLucenyType UIForm_LucencyType;
    }
}
