/*
 * Plays a one-shot coin animation and reacts to its frame events: one marker plays a sound and
 * dispatches a "coin" event, and a later one hides the object. Start picks the clip from the
 * iPhoneX flag and registers the frame listener once; SetCoin shows the object again and replays
 * the same clip.
 */
using DragonBones;
using UnityEngine;

public class AwardCoin : RoomUnit.UnitDragonBones
{
    public bool IsActive { get { return gameObject.activeSelf; } }

    private void Start()
    {
        armature = GetComponent<UnityArmatureComponent>();
        if (!DemoProject.StartProject.iPhoneX)
        {
            armature.animation.Play("money", 1);
        }
        else
        {
            armature.animation.Play("money1", 1);
        }
        armature.AddDBEventListener(EventObject.FRAME_EVENT, OnDBAnimationEvent);
    }

    protected override void OnDBAnimationEvent(string type, DragonBones.EventObject eventObject)
    {
        if (eventObject.name == "money2")
        {
            UnitySingleton<AudioManager>.Instance.PlayEffectAudio("金币获得");
            Singleton<EventManager>.Instance.DispatchEvent("coin", null);
        }
        else if (eventObject.name == "money3")
        {
            // Hiding the object here lets SetCoin reuse it for the next award.
            gameObject.SetActive(false);
        }
    }

    public void SetCoin()
    {
        gameObject.SetActive(true);
        if (!DemoProject.StartProject.iPhoneX)
        {
            armature.animation.Play("money", 1);
        }
        else
        {
            armature.animation.Play("money1", 1);
        }
    }
}
