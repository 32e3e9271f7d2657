/*
 * Receives dialog-box animation events: DialogBegin counts each call, marks the story window as
 * begun and makes the Next button ignore clicks. ButtonEnabled resets the animator state to 0 and
 * lets Next take clicks again 0.3 s later.
 */
using UnityEngine;
namespace DemoProject
{
    public class Dialogbox : MonoBehaviour
    {
        public StoryWindow storyWindow;
        public int index;

        public void DialogBegin()
        {
            index++;
            Debug.Log("对话框动画中间帧回调" + storyWindow.Diolog.IsNextRaycastTarget);
            storyWindow.IsBegin = true;
            storyWindow.Diolog.IsNextRaycastTarget = false;
        }

        public void ButtonEnabled()
        {
            Debug.Log("重置动画");
            Debug.Log(storyWindow.Diolog.IsNextRaycastTarget);
            storyWindow.Diolog.PlayDiologBox = 0;
            // Invoke finds the method by its name string, so renaming InvokeButton quietly stops
            // the delayed re-enable.
            Invoke("InvokeButton", 0.3f);
        }

        void InvokeButton()
        {
            Debug.Log("延迟设置NextText:" + storyWindow.Diolog.IsNextRaycastTarget);
            storyWindow.Diolog.IsNextRaycastTarget = true;
            Debug.Log("延迟设置NextText:" + storyWindow.Diolog.IsNextRaycastTarget);
        }
    }
}
