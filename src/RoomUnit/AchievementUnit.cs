/*
 * Plays queued achievement animations one at a time, each in three phases named by a prefix plus
 * _1, _2 and _3. AddQueue maps an achievement to a clip, UseQueue starts the queue and stores a
 * callback, and DispatchQueue plays the next clip. Frame events such as one_1e and one_3e drive
 * the phases. The _1e event shows a glow and switches to _2. A tap, or the 3-second timeout once
 * _2 runs, plays _3 while the glow shrinks. The _3e event then plays the next entry or hides the
 * unit and finishes.
 */
using DragonBones;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace RoomUnit
{
    /// <summary>
    /// 成就单位
    /// </summary>
    public sealed class AchievementUnit : UnitDragonBones, IUnitAction
    {
        GameObject achievementObj;
        Queue<string> achievementQueue;

        string dbName;
        bool isDown;
        public Animator glowAnimator;
        Transform glowTransform;
        bool isScale;
        bool isClick;
        bool isShow;
        float time;
        float autoTime = 3;//默认为3秒
        SpriteRenderer sr;
        ParticleSystem ps;
        CatHandler catHandler;
        UnitEventClass<bool> unitEvent = new UnitEventClass<bool>();

        public override void Init(UnitManager manager)
        {
            // Objects are looked up by their instantiated names, so the scene prefabs must exist
            // before Init runs.
            glowAnimator = transform.parent.Find("发光(Clone)").GetComponent<Animator>();
            ps = GameObject.Find("成就粒子(Clone)").GetComponent<ParticleSystem>();
            achievementObj = GameObject.Find("AchievementFrame(Clone)").transform.GetChild(0).gameObject;
            armature = gameObject.GetComponent<UnityArmatureComponent>();
            armature.sortingOrder = 15;
            armature.AddEventListener(EventObject.FRAME_EVENT, OnDBAnimationEvent);
            achievementQueue = new Queue<string>();
            gameObject.SetActive(false);
            glowAnimator.gameObject.SetActive(false);
            glowTransform = glowAnimator.gameObject.transform;
            sr = glowAnimator.GetComponent<SpriteRenderer>();

            ShowAchievement();
        }

        public void UnitUpdate()
        {
            if (isScale)
            {
                // Shrinks the glow by 10 units per second. Each frame alpha drops by 1 minus the
                // scale, so it rises while the scale is above 1 and falls by 0.5 at scale 0.5.
                glowTransform.localScale = Vector3.MoveTowards(glowTransform.localScale, Vector3.zero, 10f * Time.deltaTime);
                Color color = sr.color;
                color.a -= 1 - glowTransform.localScale.x;
                sr.color = color;
            }
            if (isShow && !isClick)
            {
                time += Time.deltaTime;
                // Fires once per dispatched clip, because isClick blocks it until DispatchQueue
                // resets it; the timer counts from the clip's start, and MouseUp acts only if _2
                // has begun.
                if (time > autoTime)
                {
                    isClick = true;
                    MouseUp();
                }
            }
        }

        void ShowAchievement()
        {
            if (AchievementHelper.AchievementInfos.Count > 0)
            {
                achievementObj.SetActive(true);
            }
        }

        /// <summary>
        /// 弹出成就（用于刚进游戏显示完成的成就）。
        /// </summary>
        public void ShowAchievement(int index)
        {
            achievementObj.SetActive(true);
        }

        /// <summary>
        /// 动画事件
        /// </summary>
        protected override void OnDBAnimationEvent(string type, EventObject eventObject)
        {
            switch (eventObject.name)
            {
                case "one_1e":
                case "two_1e":
                case "three_1e":
                case "four_1e":
                    if (glowAnimator.gameObject.activeSelf)
                    {
                        glowAnimator.Play("Achievement", 0, 0);
                    }
                    else
                    {
                        glowAnimator.gameObject.SetActive(true);
                    }
                    // isDown lets the next MouseUp, from a tap or the timeout, move on to the _3
                    // phase.
                    armature.animation.Play(dbName + "_2");
                    isDown = true;
                    break;
                case "one_3e":
                case "two_3e":
                case "three_3e":
                case "four_3e":
                    isScale = false;
                    sr.color = Color.white;
                    glowTransform.localScale = new Vector3(2, 2, 1);
                    glowAnimator.gameObject.SetActive(false);//为解播放成就动画时，发光闪烁
                    // Plays the next queued entry if there is one; otherwise hides the unit, runs
                    // the stored callback and announces the close.
                    if (!DispatchQueue())
                    {
                        gameObject.SetActive(false);
                        if (catHandler != null)
                            catHandler();
                        Singleton<EventManager>.Instance.DispatchEvent("closeAchievement", null);
                    }
                    break;
            }
        }

        void ShowAchievement(string achievementName)
        {
            ShowAchievement();
        }

        public void AddQueue(string achievementName)
        {
            // Only CAT2 maps to the "two" clip, and every other name maps to "one".
            AddAchievement(achievementName == AchievementConst.CAT2 ? "two_1" : "one_1");
        }

        public void UseQueue(CatHandler handler)
        {
            Singleton<EventManager>.Instance.DispatchEvent("UITouchOff", unitEvent.SetValue(false));
            Singleton<UnitUIManager>.Instance.ShowUIForms("CoverPanel");

            // With an empty queue, the close event and the handler run at once, so callers get the
            // callback in both cases.
            if (DispatchQueue())
            {
                catHandler = handler;
            }
            else
            {
                Singleton<EventManager>.Instance.DispatchEvent("closeAchievement", null);
                handler();
            }
        }

        void AddAchievement(string name)
        {
            achievementQueue.Enqueue(name);
        }

        bool DispatchQueue()
        {
            if (achievementQueue == null || achievementQueue.Count <= 0)
                return false;

            string name = achievementQueue.Dequeue();
            // Example: "two_1" gives the prefix "two", so the later phases play "two_2" and
            // "two_3".
            dbName = name.Split('_')[0];
            gameObject.SetActive(true);
            armature.animation.Play(name, 1);
            ps.Play();
            isClick = false;
            isShow = true;
            time = 0;
            return true;
        }

        public override void MouseUp()
        {
            base.MouseUp();
            if (isDown)
            {
                isDown = false;
                isScale = true;
                armature.animation.Play(dbName + "_3", 1);
            }
        }
    }
}
