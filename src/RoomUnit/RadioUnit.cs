/*
 * Switches the room's background audio through the radio. A click stops the BGM, plays a tuning
 * effect and picks a random clip name. UnitUpdate then waits for the effect's length, starts the
 * clip, loops the radio animation and dispatches "RadioUnit" with true. After the clip's length it
 * restores "BGM", dispatches false and plays the music-note end animation. A click while
 * isChangeAudio is set cancels straight back to BGM. Frame events chain the note overlay from
 * start to loop to end, and hide it when done.
 */
using DragonBones;
using UnityEngine;

namespace RoomUnit
{
    public sealed class RadioUnit : UnitDragonBones, IUnitAction
    {
        /// <summary>
        /// True from the switching click until BGM is restored; it covers both the tuning effect
        /// and the chosen clip.
        /// </summary>
        private bool isChangeAudio;
        private float timer;
        /// <summary>
        /// Holds the chosen clip. It is set to string.Empty after the clip starts, which UnitUpdate
        /// reads as the signal to restore BGM next.
        /// </summary>
        private string clipName;
        public GameObject music;
        private UnityArmatureComponent musicArmature;
        private bool isMusicLoop;
        private PlayerData playerData;
        private UnitEventClass<bool> radioAction;
        private System.Collections.Generic.List<string> bgmList = new System.Collections.Generic.List<string>();

        /// <summary>
        /// 此为切换音乐的等待时间
        /// </summary>
        private float audioUpdateTimer = 0;

        public override void Init(UnitManager manager)
        {
            base.Init(manager);
            this.armature = base.BuildDragonBone("Radio", base.gameObject);
            this.armature.sortingOrder = 4;
            this.armature.AddDBEventListener(EventObject.FRAME_EVENT, OnDBAnimationEvent);

            // GameObject.Find only finds active objects, so the note overlay is looked up before
            // it is deactivated.
            music = GameObject.Find("music(Clone)");
            musicArmature = music.GetComponent<UnityArmatureComponent>();
            musicArmature.AddDBEventListener(EventObject.FRAME_EVENT, OnDBMusicAnimationEvent);
            music.SetActive(false);

            // Init always adds these three stations; unlocked tapes add more.
            bgmList.Add("收音机新闻2");
            bgmList.Add("新闻2");
            bgmList.Add("相声");

            //判断玩家是否解锁周杰伦磁带
            playerData = GameData.Data;
            if (playerData.unlockJay)
            {
                UnlockChannel("磁带周杰伦");
            }
            //判断玩家是否解锁迈克杰克逊磁带
            if (playerData.unlockMichaelJackson)
            {
                UnlockChannel("磁带迈克杰克逊");
            }

            radioAction = new UnitEventClass<bool>();
        }

        /// <summary>
        /// 解锁渠道
        /// </summary>
        /// <param name="name"></param>
        public void UnlockChannel(string name)
        {
            // Each call appends the track and sets the unlock flag in player data, but this method
            // does not save the flag. Unknown names change nothing.
            switch (name)
            {
                case "磁带周杰伦":
                    bgmList.Add("周杰伦收音机1");
                    playerData.unlockJay = true;
                    break;
                case "磁带迈克杰克逊":
                    bgmList.Add("Michael Jackson 收音机1");
                    playerData.unlockMichaelJackson = true;
                    break;
            }
        }

        public void UnitUpdate()
        {
            if (isChangeAudio)
            {
                timer += Time.deltaTime;
                // For example, a 1.5 s tuning effect starts the chosen clip after 1.5 s; if that
                // clip lasts 120 s, BGM returns 120 s later.
                if (timer >= audioUpdateTimer)
                {
                    timer = 0f;
                    if (clipName == string.Empty)
                    {
                        isChangeAudio = false;
                        UnitySingleton<AudioManager>.Instance.PlayBgmAudio("BGM", true);
                        radioAction.SetValue(false);
                        Singleton<EventManager>.Instance.DispatchEvent("RadioUnit", radioAction);
                        armature.animation.Reset();
                        musicArmature.animation.Play(OtherAction.MUSICEND, 1);
                    }
                    else
                    {
                        AudioClip audioClip = UnitySingleton<AudioManager>.Instance.RePlayBgmAudio(clipName, true);
                        // The wait now spans the whole clip, whose length comes from the clip
                        // returned by RePlayBgmAudio.
                        audioUpdateTimer = audioClip.length;
                        radioAction.SetValue(true);
                        Singleton<EventManager>.Instance.DispatchEvent("RadioUnit", radioAction);
                        armature.animation.Play(OtherAction.RADIOLOOP, -1);
                        clipName = string.Empty;
                    }
                }
            }
        }
        protected override void OnDBAnimationEvent(string type, EventObject eventObject)
        {
            switch (eventObject.name)
            {
                case "xunhuan2":
                    // isMusicLoop keeps the looping radio's repeated "xunhuan2" events from
                    // restarting the note overlay.
                    if (!isMusicLoop)
                    {
                        isMusicLoop = true;
                        music.SetActive(true);
                        musicArmature.animation.Play(OtherAction.MUSICSTART, 1);
                    }
                    break;
            }
        }
        private void OnDBMusicAnimationEvent(string type, EventObject eventObject)
        {
            switch (eventObject.name)
            {
                case "start2":
                    musicArmature.animation.Play(OtherAction.MUSICLOOP, -1);
                    break;
                case "end2":
                    musicArmature.animation.Reset();
                    isMusicLoop = false;
                    music.SetActive(false);
                    break;
            }
        }

        public override void MouseDown()
        {
            base.MouseDown();
            //点击下音效
            UnitySingleton<AudioManager>.Instance.PlayEffectAudio("收音机按下音效");
        }

        public override void MouseUp()
        {
            base.MouseUp();

            // Resetting the timer makes each new switch wait its full time. The clip pick uses
            // Random.Range with ints, which excludes its maximum, so any list entry can be chosen.
            timer = 0f;
            if (isChangeAudio)
            {
                isChangeAudio = false;
                //播放音乐
                UnitySingleton<AudioManager>.Instance.PlayBgmAudio("BGM", true);
                radioAction.SetValue(false);
                Singleton<EventManager>.Instance.DispatchEvent("RadioUnit", radioAction);
                armature.animation.Reset();
                musicArmature.animation.Play(OtherAction.MUSICEND, 1);
            }
            else
            {
                //切换bgm
                UnitySingleton<AudioManager>.Instance.StopBgmAudio();
                
                //把播放切换桌面bgm的音效
                AudioSource audioSource = UnitySingleton<AudioManager>.Instance.PlayEffectAudio("收音机切换音乐");

                //设置audioUpdateTimer此时只表示桌面bgm切换音效时长
                audioUpdateTimer = audioSource.clip.length;

                //得到替换切换bgm名称
                clipName = bgmList[Random.Range(0, bgmList.Count)];
                //制作切换bgm标志位
                isChangeAudio = true;
            }
        }

        /// <summary>
        /// Cancels switching and ends the animations without restoring BGM or dispatching
        /// "RadioUnit".
        /// </summary>
        public void StopAudio()
        {
            if (isChangeAudio)
            {
                isChangeAudio = false;
                armature.animation.Reset();
                musicArmature.animation.Play(OtherAction.MUSICEND, 1);
            }
        }
    }
}
