/*
 * Shows a yes/no hint popup whose text arrives in a "hint" message and whose buttons act on that
 * text. The receiver matches the text exactly against five known prompts and stores a mode from 1
 * to 5 in number. btnConfirm and btnCancel then switch on that mode to close forms, open
 * PropertiesWindow or GameStore, or dispatch events. Text that matches none of the prompts leaves
 * number as it was, so the buttons keep the previous mode; with the initial 0 they only play the
 * click sound and hide GoOut.
 */
using RoomUnit;
using UnityEngine;
using UnityEngine.UI;

namespace DemoProject
{
    /// <summary>
    /// 温馨提示窗口。
    /// 
    /// 2018年5月4日
    /// </summary>
    public class HintWindow : BRARILIO.BaseUIForm
    {
        public Text text;
        /// <summary>
        /// Mode read by both buttons, set only by the hint receiver; 0 until a known prompt
        /// arrives.
        /// </summary>
        private int number = 0;

        /// <summary>
        /// Extra element shown only the first time the go-out prompt appears, tracked by the GoOut
        /// PlayerPrefs key; either button hides it.
        /// </summary>
        public GameObject GoOut;



        private void Awake()
        {
            GoOut.SetActive(false);
            CurrentUIType.UIForms_Type = BRARILIO.UIFormType.PopUp;
            CurrentUIType.UIForms_ShowMode = BRARILIO.UIFormShowMode.ReverseChange;
            CurrentUIType.UIForm_LucencyType = BRARILIO.UIFormLucenyType.Lucency;
            RigisterButtonObjectEvent("btnConfirm", (p) =>
             {
                 AudioManager.Instance.PlayEffectAudio("主页所有UI点击声");
                 switch (number)
                 {
                     case 1:
                         CloseUIForm();
                         CloseUIForm();
                         OpenUIForm("PropertiesWindow");

                         break;
                     case 2:
                         Singleton<EventManager>.Instance.DispatchEvent("open", unitEvent.SetValue(false));
                         SendMessage("doubleReply", "DOUBLE_REPLY_BOOL", "0");
                         CloseUIForm();
                         DispatchEvent(true);
                         Singleton<EventManager>.Instance.DispatchEvent("coquetryUIOpen", unitEvent.SetValue(false));

                         break;
                     case 3:
                         CloseUIForm();
                         DispatchEvent(true);
                         Singleton<EventManager>.Instance.DispatchEvent("coquetryUIOpen", unitEvent.SetValue(false));
                         break;
                     case 4:
                         CloseUIForm();
                         CloseUIForm();
                         // GameStoreFood is sent after GameStore is opened; the store answers it
                         // by switching to its food shelf on its next Update.
                         OpenUIForm("GameStore");

                         SendMessage("GameStoreFood", "GAME_STORE_FOOD", "");

                         break;
                     case 5:
                         CloseUIForm();
                         break;
                 }
                 if (GoOut.activeInHierarchy)
                 {
                     GoOut.SetActive(false);
                 }

             });
            RigisterButtonObjectEvent("btnCancel", (p) =>
            {
                AudioManager.Instance.PlayEffectAudio("主页所有UI点击声");
                switch (number)
                {
                    case 1:
                        CloseUIForm();
                        // The second close runs only if this form is still active after the first.
                        if (gameObject.activeInHierarchy)
                        {
                            CloseUIForm();
                        }
                        break;
                    case 2:
                        CloseUIForm();
                        DispatchEvent(true);
                        Singleton<EventManager>.Instance.DispatchEvent("coquetryUIOpen", unitEvent.SetValue(false));
                        break;
                    case 3:
                        CloseUIForm();
                        DispatchEvent(true);
                        Singleton<EventManager>.Instance.DispatchEvent("coquetryUIOpen", unitEvent.SetValue(false));
                        break;
                    case 4:
                        CloseUIForm();
                        DispatchEvent(true);
                        break;
                    case 5:
                        CloseUIForm();
                        DispatchEvent(true);
                        break;
                }
                if (GoOut.activeInHierarchy)
                {
                    GoOut.SetActive(false);
                }
            });

            ReceiveMessage("hint", (p) =>
           {
               text.text = p.Values as string;

               // Matching uses the exact text, including punctuation and the line break, so a
               // prompt worded any other way selects no mode.
               switch (p.Values as string)
               {
                   case "体力不足,是否使用道具。":
                       number = 1;
                       break;
                   case "是否要出门（双倍回复体力）?":
                       number = 2;
                       // The key is written as soon as GoOut is first shown, so every later go-out
                       // prompt hides it.
                       if (!PlayerPrefs.HasKey("GoOut"))
                       {
                           GoOut.SetActive(true);
                           PlayerPrefs.SetString("GoOut", "1");
                       }
                       else
                       {
                           GoOut.SetActive(false);
                       }
                       break;
                   case "您现在体力充沛，\n晚点再出门玩吧！":
                       number = 3;
                       break;
                   case "道具不足,是否前往商城。":
                       number = 4;
                       break;
                   case "体力已经达到上限。":
                       number = 5;
                       break;
               }
           });

            // Sent at the end of Awake, after all button and message handlers are registered.
            string[] menuAnimArgs = new string[] { "menuAnim", "0" };
            SendMessage("MenuAnim", "menuAnim", menuAnimArgs);
        }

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

    }
}
