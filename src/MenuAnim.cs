/*
 * Toggles the menu animation with a button and swaps the background sprite through OnMenuStart and
 * OnMenuEnd. A "UITouchOff" event can block the toggle.
 */
using UnityEngine;
using UnityEngine.UI;
using RoomUnit;
public class MenuAnim : MonoBehaviour
{
    public Image menuBackGround;
    public Sprite[] sprites;
    public Animator anim;
    bool menuBool = true;

    private bool _uiTouchOff;

    void Awake()
    {
        Singleton<EventManager>.Instance.AddEventListener("UITouchOff", delegate (string name,object obj) {
            // The event object must be a UnitEventClass<bool>; its value turns the block on or
            // off.
            _uiTouchOff = ((UnitEventClass<bool>)obj).Value;
        });
    }

    /// <summary>
    /// Sets sprite 0 and clears menuBool, so the next OnMenuAnim sets "anim" to 0.
    /// </summary>
    public void OnMenuStart()
    {
        menuBackGround.sprite = sprites[0];
        menuBool = false;
    }
    /// <summary>
    /// Sets sprite 1 and sets menuBool, so the next OnMenuAnim sets "anim" to 1.
    /// </summary>
    public void OnMenuEnd()
    {
        menuBackGround.sprite = sprites[1];
        menuBool = true;
    }
    public void OnMenuAnim()
    {
        // The click sound plays even when the toggle is blocked, because it comes before the
        // check.
        UnitySingleton<AudioManager>.Instance.PlayEffectAudio("主页所有UI点击声");
        if (_uiTouchOff)
            return;
        // menuBool starts true, so the first press sets "anim" to 1.
        if (menuBool)
        {
            anim.SetInteger("anim", 1);
        }
        else
        {
            anim.SetInteger("anim", 0);
        }
    }

}
