/*
 * Shows one pooled combo number of up to two digit sprites through an Animator. isPlay marks it
 * busy from Init or ReStart until AniamtionCallback clears it, and CatCoquetry's GetCombo hands
 * out only combos whose isPlay is false.
 */
using UnityEngine;

namespace RoomUnit
{
    public class Combo : MonoBehaviour
    {
        private Animator animator;
        public bool isPlay;
        private SpriteRenderer[] spriteRenderers;

        public void Init()
        {
            // Must run before ReStart, which uses the renderers cached here.
            animator = GetComponent<Animator>();
            spriteRenderers = GetComponentsInChildren<SpriteRenderer>();
            AnimatorPlay(true);
        }
        private void AnimatorPlay(bool isPlayAnimator)
        {
            if (isPlayAnimator)
                animator.Play("Combo", 0, 0);
            isPlay = isPlayAnimator;
        }
        public void AniamtionCallback()
        {
            AnimatorPlay(false);
            isPlay = false;
        }
        /// <summary>
        /// 用来重用Combo预制体的
        /// </summary>
        /// <param name="number_1"></param>
        /// <param name="number_2"></param>
        public void ReStart(Sprite number_1,Sprite number_2 = null)
        {
            // A null sprite leaves that renderer as it was. The first child renderer, in
            // GetComponentsInChildren order, takes the ones digit and the second takes the tens.
            if (number_1 != null)
            {
                spriteRenderers[0].sprite = number_1;
            }
            if (number_2 != null)
            {
                spriteRenderers[1].sprite = number_2;
            }
            AnimatorPlay(true);
        }
    }
}
