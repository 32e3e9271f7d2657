/*
 * Holds two static flags used across scripts: OnShowcase sets showcaseBool, animTrue sets
 * animBool, which GameStore clears on each shelf change, and Storp sets the animator's "anim"
 * integer to 0.
 */
using UnityEngine;

namespace DemoProject
{
    public class Showcase : MonoBehaviour
    {
        private Animator animator;
        public static bool showcaseBool;
        public static bool animBool = true;

        void Start()
        {
            animator = GetComponent<Animator>();
        }

        public void Storp()
        {
            animator.SetInteger("anim", 0);
        }

        public void OnShowcase()
        {
            showcaseBool = true;
        }
        public void animFlase()
        {
        }
        public void animTrue()
        {
            animBool = true;
        }
    }
}
