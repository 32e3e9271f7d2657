/*
 * Drives one team member in a team window. Each Play call shows the member's next line, read from
 * a Resources text asset named after the GameObject and split on newlines. The first call also
 * starts the member's armature animation, shows the job badge and opens the dialog bubble, after
 * TeamWindow.PlayDiolog has closed any other member's bubble. DBReset and ResetSelf return the
 * member to idle.
 */
using DragonBones;
using UnityEngine;
using UnityEngine.UI;

namespace DemoProject
{
    public class TeamMenber : MonoBehaviour
    {
        private TeamWindow _window;

        // 对话文本
        private string[] _diologContent;
        // 对话索引
        private int _diologIndex;
        // 是否已经播放动画
        private bool _isDBPlay;

        // 信息展示
        public bool isLetter;

        public bool IsDiologActive
        {
            get { return _diologBox.activeSelf; }
            set { _diologBox.SetActive(value); }
        }
        // 对话
        private GameObject _diologBox;
        private Animator _diologAnimator;
        private Text _diologText;
        public int PlayDiologAnimator
        {
            get { return _diologAnimator.GetInteger("state"); }
            set
            {
                _diologAnimator.SetInteger("state",value);
            }
        }

        // 龙骨动画
        private UnityArmatureComponent _menber;

        private GameObject jobObj;
        private UnityArmatureComponent _jobButtom;


        private void Awake()
        {
            _window = transform.parent.GetComponent<TeamWindow>();
             // A trailing newline in the text file leaves an empty last line in _diologContent.
             _diologContent = ((TextAsset)Resources.LoadAsync("TeamFile/" + gameObject.name).asset).text.Split('\n');

            _diologBox = transform.Find("diolog").gameObject;
            _diologAnimator = _diologBox.GetComponent<Animator>();
            _diologText = _diologBox.transform.Find("Text").GetComponent<Text>();

            _menber = transform.GetChild(0).GetComponent<UnityArmatureComponent>();
            // 岗位
            jobObj = transform.Find("job").gameObject;
            _jobButtom = jobObj.transform.GetChild(0).GetComponent<UnityArmatureComponent>();
        }

        public void Play()
        {
            _window.PlayDiolog(this);
            if (!_isDBPlay)
            {
                _isDBPlay = true;
                _menber.animation.Play("Supreme", -1);
                jobObj.SetActive(true);
                _jobButtom.animation.Play("Sprite",1);
                IsDiologActive = true;
                PlayDiologAnimator = 2;
            }

            // After the last line, a member with isLetter opens the window's letter, while others
            // repeat the final line. With 3 lines, calls 1 to 3 show them in turn and later calls
            // reach these branches.
            if (_diologIndex < _diologContent.Length)
            {
                _diologText.text = _diologContent[_diologIndex];
                _diologIndex++;
            }
            else if (isLetter)
            {
                _window.letterObj.SetActive(true);
            }
            else
            {
                _diologText.text = _diologContent[_diologContent.Length - 1];
            }
        }

        /// <summary>
        /// Stops the animation and hides the badge but keeps _diologIndex, so the member continues
        /// from the same line on its next Play.
        /// </summary>
        public void DBReset()
        {
            _menber.animation.Reset();
            _isDBPlay = false;
            jobObj.SetActive(false);
        }

        public void ResetSelf()
        {
            jobObj.SetActive(false);
            _diologIndex = 0;
            _diologText.text = string.Empty;
            IsDiologActive = false;
            _isDBPlay = false;
            _menber.animation.GotoAndPlayByFrame("Supreme",0,1);
            _menber.animation.Reset();
        }
    }
}
