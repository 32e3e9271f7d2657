/*
 * Letter reading panel. Init must run before SetContent or Regression, because it caches the
 * ScrollRect, the Text on its content and the close Button. Closing sends StoryReadClose.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
namespace DemoProject
{
    public class StoryLetter : MonoBehaviour
    {
        ScrollRect _scrollRect;
        Text _contentText;
        Button _closeButton;

        public string SetContent
        {
            set { _contentText.text = value; }
        }

        public void Init()
        {
            _scrollRect = gameObject.GetComponentInChildren<ScrollRect>(true);
            _contentText = _scrollRect.content.GetComponent<Text>();
            // The close button must be the last child of the letter object.
            _closeButton = transform.GetChild(transform.childCount - 1).GetComponent<Button>();
            _closeButton.onClick.AddListener(delegate
            {
                StoryHelper.SendMessage("StoryReadClose", null, null);
            });
        }

        public void Regression()
        {
            // (0,1) scrolls to the top-left, the start of the text.
            _scrollRect.normalizedPosition = new Vector2(0, 1);
        }
    }
}
