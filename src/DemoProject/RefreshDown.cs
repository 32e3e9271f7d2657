/*
 * The bottom pull-to-refresh widget for a scroll view. A mouse press shows the hint;
 * ScrollRectChange stretches a spring image while the list is dragged past its end and arms
 * loading on a long pull. Update then runs a 1-second loading state, then a 1-second loaded state,
 * then hides everything. The end of the list is derived from MessageBoardPanel.instanceValue.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DemoProject
{
    public class RefreshDown : MonoBehaviour
    {
        public GameObject pullUpHint;
        public GameObject extensionSpring;
        private RectTransform rectExtensionSpring;
        public ScrollRect scrollRect;
        public GameObject loading;
        private bool loadingBool = false;
        private float loadingTime = 1;
        public GameObject loaded;
        private bool loadedBool = false;
        private float loadedTime = 1;
        public RectTransform Content;
        // Use this for initialization
        void Start()
        {
            scrollRect.onValueChanged.AddListener(ScrollRectChange);

            rectExtensionSpring = extensionSpring.GetComponent<RectTransform>();
            rectExtensionSpring = extensionSpring.transform as RectTransform;
            Content = Content.transform as RectTransform;
            loading.SetActive(false);
            loaded.SetActive(false);
            pullUpHint.SetActive(false);
            extensionSpring.SetActive(false);
        }

        /// <summary>
        /// Loading counts down for loadingTime, then switches to loaded with a fresh 1-second
        /// timer; loaded then counts down and hides the hint and spring.
        /// </summary>
        private void Update()
        {
            if (loading.activeInHierarchy)
            {
                if (loadingTime > 0)
                {
                    loadingTime -= Time.deltaTime;
                }
                else
                {
                    Debug.Log("阶段6");
                    loading.SetActive(false);
                    loaded.SetActive(true);
                    loadedTime = 1;
                }
            }
            if (loaded.activeInHierarchy)
            {
                if (loadedTime > 0)
                {
                    loadedTime -= Time.deltaTime;
                }
                else
                {
                    Debug.Log("阶段7");
                    loaded.SetActive(false);
                    pullUpHint.SetActive(false);
                    extensionSpring.SetActive(false);
                }
            }
            if (Input.GetMouseButtonDown(0))
            {
                // The hint reappears only when no part of the previous cycle is still showing.
                if (!loading.activeInHierarchy && !loaded.activeInHierarchy && !pullUpHint.activeInHierarchy && !extensionSpring.activeInHierarchy)
                {
                    pullUpHint.SetActive(true);
                    Debug.Log("阶段1");
                }
            }
        }
        void ScrollRectChange(Vector2 position)
        {
            int distance;

            // Nothing happens unless the content is taller than 1710.
            if (Content.sizeDelta.y > 1710f)
            {
                // For example, with instanceValue 6, distance = (6 - 4) * 480 + 144 = 1104.
                distance = (BRARILIO.MessageBoardPanel.instanceValue - 4) * 480 + 144;
                if (distance < Content.anchoredPosition.y)
                {
                    // An overscroll under 400 stretches the spring while the hint is shown and no
                    // load is running.
                    if (Content.anchoredPosition.y - distance < 400)                    //下拉伸缩图片
                    {
                        if (pullUpHint.activeInHierarchy && !loading.activeInHierarchy && !loaded.activeInHierarchy)
                        {
                            //extensionSpring的Content的ContentSizeFitter（高设置为Preferred Size）（宽设置为Unconstrained）图片Height设为1，拉伸即可改变Image图片的尺寸
                            if (!extensionSpring.activeInHierarchy)
                            {
                                Debug.Log("阶段2");
                                extensionSpring.SetActive(true);
                            }
                            extensionSpring.SetActive(true);
                            // For example, with y = 1204 and distance 1104, the spring height is
                            // 100 and its anchored y is 50.
                            rectExtensionSpring.sizeDelta = new Vector2(1022, Content.anchoredPosition.y - distance);
                            rectExtensionSpring.anchoredPosition = new Vector2(rectExtensionSpring.anchoredPosition.x, (Content.anchoredPosition.y - distance) / 2);
                        }
                        else
                        {
                            return;
                        }
                    }
                    else
                    {
                        // An overscroll of 400 or more arms loading and resets its timer.
                        if (!loading.activeInHierarchy && !loaded.activeInHierarchy)
                        {
                            loadingBool = true;
                            loadingTime = 1;
                            Debug.Log("阶段4");
                        }
                    }
                    if (loadingBool)
                    {
                        // Loading starts once the armed list comes back within 50 of distance.
                        if (Content.anchoredPosition.y - distance < 50)
                        {
                            extensionSpring.SetActive(false);
                            loading.SetActive(true);
                            loadingBool = false;
                            Debug.Log("阶段5");
                        }
                    }
                }
            }
        }
    }
}
