/*
 * Drives the choice panel in the choose prefab. Init pairs each child Button with the Text at the
 * same index. Each click saves the option's choice string into the player data, broadcasts
 * StoryChoose with false and hides the panel. SetContent fills the shown text and the stored
 * choice for one slot. OpenChoose hides the fourth slot for two options, or stacks and shows every
 * slot for three.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace DemoProject
{
    /* 关卡选择 */
    public class StoryChooses : MonoBehaviour
    {
        Choose[] _chooses;
        PlayerData _playerData;


        Vector2 _pos = new Vector2(-13, 180);//位置
        float _space = 110;//间距

        public bool IsActive
        {
            set { gameObject.SetActive(value); }
        }

        public void Init()
        {
            _playerData = GameData.Data;
            var bts = gameObject.GetComponentsInChildren<Button>(true);
            // Buttons and texts are paired by index, so the prefab needs at least as many Text
            // children as Buttons, in matching order, or texts[i] throws.
            var texts = gameObject.GetComponentsInChildren<Text>(true);
            _chooses = new Choose[bts.Length];
            for (int i = 0; i < bts.Length; i++)
            {
                Choose choose = new Choose()
                {
                    rt = bts[i].GetComponent<RectTransform>(),
                    button = bts[i],
                    text = texts[i]
                };
                // The lambda captures this Choose object, so it reads chooseContent at click time,
                // after SetContent has filled it.
                choose.action = () =>
                {
                    _playerData.choose = choose.chooseContent;
                    GameData.OnSavaPlayerData();
                    StoryHelper.SendMessage("StoryChoose", null, false);
                    IsActive = false;

                };
                choose.button.onClick.AddListener(choose.action);
                _chooses[i] = choose;
            }
        }

        public void OpenChoose(int count)
        {

            if (count == 2)
            {
                // Two options hide only slot 3, which requires at least four buttons.
                _chooses[3].rt.gameObject.SetActive(false);

            }
            else if (count == 3)
            {
                for (int i = 0; i < _chooses.Length; i++)
                {
                    // Slots stack upward from y 0 in steps of _space, for example 0, 110 and 220
                    // for three buttons.
                    _pos.y = _space * i;
                    _chooses[i].rt.anchoredPosition = _pos;
                    _chooses[i].rt.gameObject.SetActive(true);
                }
            }

            // After the first call the x offset is -25 instead of the initial -13, so later
            // three-option layouts shift left.
            _pos = new Vector2(-25, -50);
        }

        public void SetContent(int index, string content, string chooseContent = "")
        {
            _chooses[index].text.text = content;


            // An empty chooseContent falls back to the displayed text as the stored choice.
            if (string.IsNullOrEmpty(chooseContent))
                _chooses[index].chooseContent = content;
            else
                _chooses[index].chooseContent = chooseContent;
        }
        /* 封装每段选择 */
        class Choose
        {
            public RectTransform rt;
            public Button button;
            public Text text;
            public UnityAction action;
            public string chooseContent;
        }
    }
}
