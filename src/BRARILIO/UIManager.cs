/*
 * Loads UI form prefabs on demand and shows or closes them by their show mode. GetInstance creates
 * the one manager, and Awake runs as the component is added. Awake instantiates the "Canvas"
 * prefab, finds its Normal, Fixed and PopUp parents, and reads the form-name-to-resource-path
 * config. A form is instantiated once, parented by type and cached inactive. Normal and HideOther
 * forms are tracked in the shown dictionary; ReverseChange forms are tracked on the stack.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BRARILIO
{
    /// <summary>
    /// UI管理器：加载窗体，并按窗体的显示类型显示与关闭
    /// </summary>
    public class UIManager : MonoBehaviour
    {
        [Serializable]
        class UIFormPath
        {
            public string Key;
            public string Value;
        }

        private static UIManager _Instance = null;
        //窗体名称与预设路径
        private Dictionary<string, string> _DicFormsPaths = new Dictionary<string, string>();
        //已加载的全部窗体
        private Dictionary<string, BaseUIForm> _DicALLUIForms = new Dictionary<string, BaseUIForm>();
        //当前显示的窗体
        private Dictionary<string, BaseUIForm> _DicCurrentShowUIForms = new Dictionary<string, BaseUIForm>();
        //反向切换的窗体栈
        private Stack<BaseUIForm> _StaCurrentUIForms = new Stack<BaseUIForm>();
        private Transform _TraNormal;
        private Transform _TraFixed;
        private Transform _TraPopUp;

        public static UIManager GetInstance()
        {
            if (_Instance == null)
            {
                // Adding the component runs Awake at once, so the canvas and paths are ready
                // before GetInstance returns.
                _Instance = new GameObject("_UIManager").AddComponent<UIManager>();
            }
            return _Instance;
        }

        void Awake()
        {
            Transform canvas = ((GameObject)Instantiate(Resources.Load("Canvas"))).transform;
            _TraNormal = canvas.Find("Normal");
            _TraFixed = canvas.Find("Fixed");
            _TraPopUp = canvas.Find("PopUp");
            foreach (UIFormPath path in UnityJsonHelper.LoadConfig<UnityJsonConfig<UIFormPath>>("UIFormsConfigInfo").ConfigInfo)
            {
                // Assigning by key means a later config entry with the same key overwrites an
                // earlier one.
                _DicFormsPaths[path.Key] = path.Value;
            }
        }

        /// <summary>
        /// 显示UI窗体
        /// </summary>
        public void ShowUIForms(string uiFormName)
        {
            BaseUIForm baseUIForm = LoadFormsToAllUIFormsCatch(uiFormName);
            if (baseUIForm == null)
            {
                return;
            }
            switch (baseUIForm.CurrentUIType.UIForms_ShowMode)
            {
                case UIFormShowMode.Normal:
                    // Showing a form that is already shown does nothing.
                    if (!_DicCurrentShowUIForms.ContainsKey(uiFormName))
                    {
                        _DicCurrentShowUIForms.Add(uiFormName, baseUIForm);
                        baseUIForm.Display();
                    }
                    break;
                case UIFormShowMode.ReverseChange:
                    // When the form is already anywhere on the stack, the call does nothing.
                    // Otherwise the current top is frozen, which keeps it visible. For example,
                    // opening A and then B leaves A frozen underneath and B on top.
                    if (!_StaCurrentUIForms.Contains(baseUIForm))
                    {
                        if (_StaCurrentUIForms.Count > 0)
                        {
                            _StaCurrentUIForms.Peek().Freeze();
                        }
                        _StaCurrentUIForms.Push(baseUIForm);
                        baseUIForm.Display();
                    }
                    break;
                case UIFormShowMode.HideOther:
                    if (!_DicCurrentShowUIForms.ContainsKey(uiFormName))
                    {
                        // Every other form is hidden but stays in its collection, so closing this
                        // form can redisplay them.
                        foreach (BaseUIForm form in _DicCurrentShowUIForms.Values)
                        {
                            form.Hiding();
                        }
                        foreach (BaseUIForm form in _StaCurrentUIForms)
                        {
                            form.Hiding();
                        }
                        _DicCurrentShowUIForms.Add(uiFormName, baseUIForm);
                        baseUIForm.Display();
                    }
                    break;
            }
        }

        /// <summary>
        /// 关闭UI窗体
        /// </summary>
        public void CloseUIForms(string uiFormName)
        {
            BaseUIForm baseUIForm;
            // A form that was never loaded cannot be closed, and the call returns quietly.
            if (!_DicALLUIForms.TryGetValue(uiFormName, out baseUIForm))
            {
                return;
            }
            switch (baseUIForm.CurrentUIType.UIForms_ShowMode)
            {
                case UIFormShowMode.Normal:
                    if (_DicCurrentShowUIForms.Remove(uiFormName))
                    {
                        baseUIForm.Hiding();
                    }
                    break;
                case UIFormShowMode.ReverseChange:
                    // 出栈的是栈顶窗体，新的栈顶重新显示
                    if (_StaCurrentUIForms.Count > 0)
                    {
                        // This pops whatever form is on top. That is the form being closed when
                        // forms close in the reverse order of opening. The new top, if any, is
                        // redisplayed.
                        _StaCurrentUIForms.Pop().Hiding();
                        if (_StaCurrentUIForms.Count > 0)
                        {
                            _StaCurrentUIForms.Peek().Redisplay();
                        }
                    }
                    break;
                case UIFormShowMode.HideOther:
                    if (_DicCurrentShowUIForms.Remove(uiFormName))
                    {
                        baseUIForm.Hiding();
                        // Restores everything hidden when this form opened, including stack forms
                        // below the top.
                        foreach (BaseUIForm form in _DicCurrentShowUIForms.Values)
                        {
                            form.Redisplay();
                        }
                        foreach (BaseUIForm form in _StaCurrentUIForms)
                        {
                            form.Redisplay();
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// 加载窗体（只加载一次）：按窗体类型放到对应节点下，先不显示
        /// </summary>
        private BaseUIForm LoadFormsToAllUIFormsCatch(string uiFormName)
        {
            BaseUIForm baseUIForm;
            if (_DicALLUIForms.TryGetValue(uiFormName, out baseUIForm))
            {
                return baseUIForm;
            }
            string path;
            // An unknown name logs an error and returns null, so ShowUIForms does nothing.
            if (!_DicFormsPaths.TryGetValue(uiFormName, out path))
            {
                Debug.LogError("UIManager: no form " + uiFormName);
                return null;
            }
            GameObject goClone = (GameObject)Instantiate(Resources.Load(path));
            baseUIForm = goClone.GetComponent<BaseUIForm>();
            // The type is read right after Instantiate. The subclasses here set it in Awake, which
            // Unity runs during Instantiate for an active prefab.
            switch (baseUIForm.CurrentUIType.UIForms_Type)
            {
                case UIFormType.Normal:
                    // Passing false keeps the prefab's local layout under the new parent.
                    goClone.transform.SetParent(_TraNormal, false);
                    break;
                case UIFormType.Fixed:
                    goClone.transform.SetParent(_TraFixed, false);
                    break;
                case UIFormType.PopUp:
                    goClone.transform.SetParent(_TraPopUp, false);
                    break;
            }
            // The form is cached inactive; the caller's Display activates it.
            goClone.SetActive(false);
            _DicALLUIForms.Add(uiFormName, baseUIForm);
            return baseUIForm;
        }
    }
}
