/*
 * Animation event target that sets the dialog box animator's state back to 0.
 */
using UnityEngine;

public class TeamAnimationCB : MonoBehaviour
{

    public Animator dialogbox;

    public void DialogBegin()
    {

    }

    public void ButtonEnabled()
    {
        dialogbox.SetInteger("state", 0);
    }
}
