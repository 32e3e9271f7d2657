/*
 * Story list panel: LoadStory hides the panel, and Close calls Finish on the assigned StoryWindow.
 */
using DemoProject;
using BRARILIO;
using UnityEngine;
using UnityEngine.UI;

public class StoryList : MonoBehaviour
{
    public StoryWindow window;
    public bool IsActive
    {
        set { gameObject.SetActive(value); }
    }

    void Start()
    {
        
    }


    /* 加载剧本 */
    public void LoadStory(string name)
    {
        this.IsActive = false;
    }

    public void Close()
    {
        window.Finish();
    }
}
