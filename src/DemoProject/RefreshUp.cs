/*
 * The top pull-to-refresh widget. A mouse press shows the hint, and ScrollRectChange stretches a
 * spring image as the content is pulled down. A pull past -400 arms loading, which starts when the
 * content returns above -50. Update then runs 1-second loading and loaded states before hiding the
 * hint and spring.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DemoProject
{
    public class RefreshUp : MonoBehaviour
    {
        public GameObject pullDownHint;
        public GameObject extensionSpring;
        private RectTransform rectExtensionSpring;
        public GameObject loading;
        private bool loadingBool = false;
        private float loadingTime = 1;
        public GameObject loaded;
        private bool loadedBool = false;
        private float loadedTime = 1;
        public ScrollRect scrollRect;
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
            pullDownHint.SetActive(false);
            extensionSpring.SetActive(false);
        }

        /// <summary>
        /// Loading counts down, then switches to loaded with a fresh 1-second timer; loaded then
        /// hides the hint and spring.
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
                    pullDownHint.SetActive(false);
                    extensionSpring.SetActive(false);
                }
            }
            if (Input.GetMouseButtonDown(0))
            {
                // A new hint appears only when the previous cycle has fully ended.
                if (!loading.activeInHierarchy && !loaded.activeInHierarchy && !pullDownHint.activeInHierarchy && !extensionSpring.activeInHierarchy)
                {
                    pullDownHint.SetActive(true);
                    Debug.Log("阶段1");
                }
            }
        }
        void ScrollRectChange(Vector2 position)
        {
            // Within -400, the spring follows the drag while the hint is shown and no load is
            // running; otherwise the method returns.
            if (Content.anchoredPosition.y > (-400))                    //下拉伸缩图片
            {
                if (pullDownHint.activeInHierarchy && !loading.activeInHierarchy && !loaded.activeInHierarchy)
                {
                    //extensionSpring的Content的ContentSizeFitter（高设置为Preferred Size）（宽设置为Unconstrained）图片Height设为1，拉伸即可改变Image图片的尺寸
                    if (!extensionSpring.activeInHierarchy)
                    {
                        Debug.Log("阶段2");
                        extensionSpring.SetActive(true);
                    }
                    //Content的Size Delta， height + Content的anchoredPosition.y，anchoredPosition.y趋近于0的时候，增幅趋近于0
                    rectExtensionSpring.sizeDelta = new Vector2(1022, -Content.anchoredPosition.y);
                    //extensionSpring的anchoredPosition.y - Content的anchoredPosition.y
                    //extensionSpring是Content的兄弟节点，需减去Content的anchoredPosition.y，
                    //rect不存在全局坐标，改变图片的位置只需要改变anchoredPosition， 而position需要遍历parent运算角度
                    rectExtensionSpring.anchoredPosition = new Vector2(rectExtensionSpring.anchoredPosition.x, Content.anchoredPosition.y / 2);
                }
                else
                {
                    return;
                }
            }
            else
            {
                // Past -400, loading is armed and its timer reset to 1.
                if (!loading.activeInHierarchy && !loaded.activeInHierarchy)
                {
                    loadingBool = true;
                    loadingTime = 1;
                    Debug.Log("阶段4");
                }
            }
            if (loadingBool)
            {
                // Loading starts when the armed content comes back above -50.
                if (Content.anchoredPosition.y > -50)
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
