/*
 * Dispatches story script events by keyword to handlers that create or toggle CG, prefabs, letters
 * and choice panels, control audio, or forward the event as a message. StoryHelper.Prase looks up
 * a PraseEvent in a fixed dictionary and passes it the event's argument array, a StoryObj and a
 * parent transform. The caller keeps the StoryObj between calls for the same event. It carries the
 * created object and, for some handlers, a finishHandler used for later cleanup. Handlers reach
 * the rest of the story UI only through MessageCenter messages sent by StoryHelper.SendMessage.
 */
using System.Collections.Generic;
using BRARILIO;
using UnityEngine;
namespace DemoProject
{
    public class StoryConst
    {
        /// <summary>
        /// These are folders relative to Resources; for example CG resolves to "Story/CG/".
        /// </summary>
        public const string PATH = "Story/";
        public const string PREFAB = PATH + "Prefab/";
        public const string CG = PATH + "CG/";
        public const string DBDATA = PATH + "DBData/";
        public const string LETTER = PATH + "Letter/";
        public const string CSV = PATH + "CSV/";
    }

    public abstract class StoryHelper
    {
        /// <summary>
        /// One handler instance per keyword, built once in the static constructor and shared by
        /// every call. Handler fields such as those in StoryChoose and StoryBg therefore persist
        /// between events.
        /// </summary>
        static Dictionary<string, PraseEvent> evtDict = new Dictionary<string, PraseEvent>();
        static StoryHelper()
        {
            evtDict.Add("cg", new StoryCG());
            evtDict.Add("bgm", new StoryBGM());
            evtDict.Add("letter", new StoryRead());
            evtDict.Add("role", new StoryRole());
            evtDict.Add("choose", new StoryChoose());
            evtDict.Add("obj", new StoryProp());
            evtDict.Add("source", new StorySource());
            evtDict.Add("bg", new StoryBg());
            evtDict.Add("detective", new StoryDetectiveEvent());
        }


        public static void Prase(string evtName, string[] evtStr, StoryObj storyObj, Transform parent = null)
        {
            PraseEvent parseEvent;
            // Lookup is case-sensitive. An evtName missing from the dictionary leaves parseEvent
            // null, and the next line then throws NullReferenceException.
            evtDict.TryGetValue(evtName, out parseEvent);
            parseEvent.Prase(evtStr, storyObj, parent);
        }

        public static UnityEngine.Object Instantiate(string fileName, Transform parent = null, bool worldPositionStays = false)
        {
            // The loaded asset is cast to GameObject, so fileName must name a GameObject prefab
            // under Resources.
            return UnityEngine.Object.Instantiate((GameObject)ResourcesLoad(fileName), parent, worldPositionStays);
        }

        public static UnityEngine.Object ResourcesLoad(string fileName)
        {
            // Reading asset on the ResourceRequest forces the load to complete, so this returns
            // synchronously. The result is null when nothing exists at the path.
            return Resources.LoadAsync(fileName).asset;
        }

        public static UnityEngine.Object ResourcesLoad(string fileName, System.Type type)
        {
            return Resources.LoadAsync(fileName, type).asset;
        }

        public static void SendMessage(string msgType, string msgName, object msgContent)
        {
            KeyValuesUpdate sendMsg = new KeyValuesUpdate(msgName, msgContent);
            MessageCenter.SendMessage(msgType, sendMsg);
        }

    }

    /// <summary>
    /// Per-event state held by the caller. obj stays null until a handler creates something, and
    /// finishHandler is set only by handlers that need teardown.
    /// </summary>
    public sealed class StoryObj
    {
        public UnityEngine.Object obj;
        public StoryFinishHandler finishHandler;
    }

    public abstract class PraseEvent
    {
        public abstract void Prase(string[] evtStr, StoryObj storyObj, Transform parent = null);
    }

    public sealed class StoryCG : PraseEvent
    {
        public override void Prase(string[] evtStr, StoryObj storyObj, Transform parent = null)
        {
            // The first call creates the CG named by evtStr[0] under parent's parent, so parent
            // must itself have a parent. It also hides the dialog and sets finishHandler to
            // destroy the CG. Later calls act only when evtStr[1] is "false": they deactivate the
            // CG and show the dialog again.
            if (storyObj.obj == null)
            {
                /* 创建对象 */
                storyObj.obj = StoryHelper.Instantiate(StoryConst.CG + evtStr[0]
                    , parent.parent);
                storyObj.obj.name = evtStr[0];
                storyObj.finishHandler = () =>
                {
                    GameObject.Destroy(storyObj.obj);
                };
                StoryHelper.SendMessage("HideDialog", null, true);
            }
            else
                if (evtStr[1].Equals("false"))
            {
                (storyObj.obj as GameObject).SetActive(false);
                StoryHelper.SendMessage("HideDialog", null, false);
            }
        }
    }

    public sealed class StoryBGM : PraseEvent
    {
        public override void Prase(string[] evtStr, StoryObj storyObj, Transform parent = null)
        {
            // "stop" and "play" control the current track. Any other value is played as a clip
            // name, and finishHandler removes that clip from the AudioManager.
            if (evtStr[0].Equals("stop"))
            {
                AudioManager.Instance.StopBgmAudio();
            }
            else
            if (evtStr[0].Equals("play"))
            {
                AudioManager.Instance.PlayBgmAudio();
            }
            else
            {
                AudioManager.Instance.PlayBgmAudio(evtStr[0], true);
                storyObj.finishHandler = () =>
                {
                    AudioManager.Instance.RemoveAudioClip(evtStr[0]);
                };
            }

        }
    }

    public sealed class StorySource : PraseEvent
    {
        public override void Prase(string[] evtStr, StoryObj storyObj, Transform parent = null)
        {
            // A second argument turns the call into a control: "stop" stops the named effect, and
            // any other value does nothing. A lone name plays the effect.
            if (evtStr.Length > 1)
            {
                if (evtStr[1].Equals("stop"))
                    AudioManager.Instance.StopEffect(evtStr[0]);
                return;
            }
            AudioManager.Instance.PlayEffectAudio(evtStr[0]);
        }
    }

    public sealed class StoryRead : PraseEvent
    {
        public override void Prase(string[] evtStr, StoryObj storyObj, Transform parent = null)
        {
            if (storyObj.obj == null)
            {
                // The letter prefab is created and initialized once; later calls reuse it and only
                // replace its text with the TextAsset named by evtStr[0] under Story/Letter/.
                storyObj.obj = StoryHelper.Instantiate(StoryConst.PREFAB + "letter"
                , parent);
                (storyObj.obj as GameObject).GetComponent<StoryLetter>().Init();
            }
            (storyObj.obj as GameObject).GetComponent<StoryLetter>().SetContent =
                (StoryHelper.ResourcesLoad(StoryConst.LETTER + evtStr[0]) as TextAsset).text;
            StoryHelper.SendMessage("StoryRead", null, null);
        }
    }

    public sealed class StoryRole : PraseEvent
    {
        public override void Prase(string[] evtStr, StoryObj storyObj, Transform parent = null)
        {
            // With three or more arguments the third picks the message: "cb" sends StoryRoleCb,
            // "back" sends StoryRoleBack, and any other value sends nothing. Shorter arrays send
            // StoryRole, and every message carries the whole array.
            if (evtStr.Length > 2)
            {
                if (evtStr[2].Equals("cb"))
                {
                    StoryHelper.SendMessage("StoryRoleCb", null, evtStr);
                }
                else
                    if (evtStr[2].Equals("back"))
                {
                    StoryHelper.SendMessage("StoryRoleBack", null, evtStr);
                }

            }
            else
            {
                StoryHelper.SendMessage("StoryRole", null, evtStr);
            }
        }
    }

    public sealed class StoryChoose : PraseEvent
    {
        Vector2 _pos = new Vector2(-25, -50);
        float _space = 150;//间距
        public override void Prase(string[] evtStr, StoryObj storyObj, Transform parent = null)
        {
            if (evtStr.Length == 2)//2个选项
            {
                _pos.y = 50;
            }
            // Both branches send StoryChoose with true, fill one slot per entry of evtStr, and
            // show only the first evtStr.Length children. With three options and four children,
            // for example, children 0 to 2 are shown and child 3 is hidden. Only the first call
            // creates and initializes the prefab, so later calls reuse the same StoryChooses and
            // its click listeners.
            if (storyObj.obj == null)
            {
                StoryHelper.SendMessage("StoryChoose", null, true);
                storyObj.obj = StoryHelper.Instantiate(StoryConst.PREFAB + "choose"
, parent);
                StoryChooses chooses = (storyObj.obj as GameObject).GetComponent<StoryChooses>();
                chooses.Init();
                for (int i = 0; i < evtStr.Length; i++)
                {
                    chooses.SetContent(i, evtStr[i], string.Empty);
                }
                // Only the buttons with an option stay shown.
                for (int i = 0; i < chooses.transform.childCount; i++)
                {
                    chooses.transform.GetChild(i).gameObject.SetActive(i < evtStr.Length);
                }
                chooses.IsActive = true;
            }
            else
            {
                StoryHelper.SendMessage("StoryChoose", null, true);
                StoryChooses chooses = (storyObj.obj as GameObject).GetComponent<StoryChooses>();
                for (int i = 0; i < evtStr.Length; i++)
                {
                    chooses.SetContent(i, evtStr[i], string.Empty);
                }
                for (int i = 0; i < chooses.transform.childCount; i++)
                {
                    chooses.transform.GetChild(i).gameObject.SetActive(i < evtStr.Length);
                }
                chooses.IsActive = true;
            }

        }
    }

    public sealed class StoryProp : PraseEvent
    {
        public override void Prase(string[] evtStr, StoryObj storyObj, Transform parent = null)
        {
            // The first call creates the prefab named by evtStr[0], and only "lastWoman" gets a
            // finishHandler that destroys it. Later calls read evtStr[1]: "true" or "false" set
            // the active state, and "play" replays the armature's last DragonBones animation once.
            if (storyObj.obj == null)
            {
                storyObj.obj = StoryHelper.Instantiate(StoryConst.PREFAB + evtStr[0]
                    , parent);
                if (evtStr[0].Equals("lastWoman"))
                {
                    storyObj.finishHandler = () =>
                    {
                        GameObject.Destroy(storyObj.obj);
                    };
                }
            }
            else
                if (evtStr[1].Equals("false") || evtStr[1].Equals("true"))
            {
                (storyObj.obj as GameObject).SetActive(bool.Parse(evtStr[1]));
            }
                else
                if (evtStr[1].Equals("play"))
            {
                DragonBones.UnityArmatureComponent obj = (storyObj.obj as GameObject).GetComponent<DragonBones.UnityArmatureComponent>();
                obj.animation.Play(obj.animation.lastAnimationName
                    , 1);
            }
        }
    }

    public sealed class StoryBg : PraseEvent
    {
        string blackBg = "blackBg";
        public override void Prase(string[] evtStr, StoryObj storyObj, Transform parent = null)
        {
            // Only "blackBg" is handled here: the first call creates it under parent's parent, and
            // later calls toggle its active state. Any other name is forwarded as a StoryBg
            // message carrying the whole array.
            if (blackBg.Equals(evtStr[0]))
            {
                if (storyObj.obj == null)
                {
                    storyObj.obj = StoryHelper.Instantiate(StoryConst.PREFAB + blackBg
                   , parent.parent);
                }
                else
                {
                    var obj = (storyObj.obj as GameObject);
                    obj.SetActive(!obj.activeSelf);
                }
            }
            else
            {
                StoryHelper.SendMessage("StoryBg", null, evtStr);
            }
        }
    }

    public sealed class StoryDetectiveEvent : PraseEvent
    {
        public override void Prase(string[] evtStr, StoryObj storyObj, Transform parent = null)
        {
            /* 立绘创建 */
            if (storyObj.obj == null)
            {
                // This handler never assigns storyObj.obj, so the message is sent on every call
                // unless something else has filled the same StoryObj.
                StoryHelper.SendMessage("StoryDetectiveEvent", null, evtStr[0]);
            }
        }
    }
}
