/*
 * Plays the game's sounds through one background-music AudioSource and a fixed ring of effect
 * AudioSources. All of these sources are added to the singleton's own GameObject in Awake, so
 * Awake must run before any play call. Clips are looked up by name, loaded from Resources under
 * Audio/ on first use, and cached in audioDic until removed. When the home background track
 * starts, a coroutine counts its plays; after two full lengths it switches to the street track for
 * one length and then restarts the home track. AudioItem carries a wait length and a callback for
 * these timed steps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 音频类型
/// </summary>
public class AudioType
{
    /// <summary>
    /// Each constant is a clip file name under Resources/Audio and is passed as audioName to the
    /// play methods; AudioManager itself compares against BGM and STREET by value.
    /// </summary>
    public const string AWAKEBGM = "主页BGM";
    public const string BGM = "BGM";
    public const string STREET = "街道";
    public const string WORKBENCH = "柜子桌子点击声";
    public const string ROOMUI = "主页所有UI点击声";
    public const string REDIO1 = "收音机新闻2";
    public const string NEWS2 = "新闻2";
    public const string NEWS3 = "相声";
    public const string REDIO2 = "周杰伦收音机1";
    public const string REDIO3 = "Michael Jackson 收音机1";
    public const string DOOR = "关门";
    public const string CATCOQUETRY = "求撸（猫声）";
    public const string REDIOCLICK = "收音机按下音效";
    public const string REDIOCHANGE = "收音机切换音乐";

    // 剧情
    public const string READENVELOPE = "信纸翻页";

    public const string PLOTBGM = "ACT1对话1BGM";
    public const string KICKDOOR = "ACT1女主踢门";

    public const string OPENWINDOW = "开窗"; //    ACT1对话2开窗
    public const string PLOTENVELOPE = "送信特效"; //    ACT1对话4再一次收到快递的环境音
    public const string COIN = "金币获得"; //   ACT1对话5Part 剧情金币获得
    public const string SHARECOIN = "每日分享金币"; //    ACT1对话5Part 剧情金币获得
    public const string OPENDOOR = "开门"; //    ACT1对话5Part 剧情开门音效

    public const string FOOD1 = "喝可乐"; //        ACT1对话6 吃/喝 音效 可乐
    public const string FOOD2 = "吃面"; //        ACT1对话6  吃/喝 音效 吃面
    public const string FOOD3 = "沙县"; //    ACT1对话6  吃/喝 音效 沙县
    public const string FOOD4 = "压缩饼干"; //    ACT1对话6  吃/喝 音效 压缩饼干

    public const string PLOT2BGM = "对话2浪漫BGM";
    public const string PLOT3BGM = "对话3生日歌";
    public const string CARTRUMPET = "汽车喇叭"; //        对话3 Part 生日 汽车喇叭
    public const string BRAKE = "刹车"; //    对话3 Part 生日 刹车音效
    public const string CICADA = "知了叫"; //    对话3 Part 生日 知了叫
    public const string PLOTRAIN = "下雨天"; //    对话3 Part 生日 下雨天

    // 对话3.5
    public const string PLOTDOG = "狗叫"; //对话3.5 Part 狗叫音效，单独播放

    public const string PLOT4BGM = "严肃";
    public const string KNOCKDOOR = "敲门"; //    ACT1对话5Part 剧情敲门音效

    public const string PLOT6BGM = "鸡汤";

    // 案发现场
    public const string StageBackgroundMusic = "案发现场BGM";
    public const string StageUIMusic = "其他UI点击声";
    public const string StageObjeMusic = "纸片人点击声";
}

/// <summary>
/// 音频管理器
/// </summary>
public class AudioManager : UnitySingleton<AudioManager>
{
    /// <summary>
    /// 背景音乐播放器
    /// </summary>
    private AudioSource bgm_audio;

    /// <summary>
    /// 效果容器
    /// </summary>
    private Queue<AudioSource> effects = new Queue<AudioSource>();
    /// <summary>
    /// 效果声音最大数量
    /// </summary>
    private const int EffectMaxCount = 7;

    /// <summary>
    /// 音频容器
    /// </summary>
    private Dictionary<string,AudioClip> audioDic = new Dictionary<string, AudioClip>();

    /// <summary>
    /// 背景音乐循环次数
    /// </summary>
    private int _roomBgmLoopCount;

    /// <summary>
    /// 是否关闭窗体
    /// </summary>
    public bool IsCloseWindow { get; set; }

    /// <summary>
    /// 当前播放背景音乐
    /// </summary>
    private string _currentBgmName;

    /// <summary>
    /// Creates the background source first, then EffectMaxCount (7) effect sources on the same
    /// GameObject. Every later method assumes these exist, and the effect queue keeps exactly these
    /// seven sources afterwards.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        bgm_audio = gameObject.AddComponent<AudioSource>();
        for (int i = 0; i < EffectMaxCount; i++)
        {
            AudioSource source = gameObject.AddComponent<AudioSource>();
            effects.Enqueue(source);
        }
    }

    /// <summary>
    /// 获取音频
    /// </summary>
    /// <param name="audioName"></param>
    /// <returns></returns>
    private AudioClip GetAudioClip(string audioName)
    {
        // Checks the cache first. On a miss it loads from Resources and caches only a non-null
        // result, so a missing clip returns null and is loaded again on every later request.
        AudioClip clip = null;
        if(audioDic.ContainsKey(audioName))
        {
            clip = audioDic[audioName];
        }
        else
        {
            clip = Resources.Load("Audio/"+ audioName) as AudioClip;
            if(clip != null)
            {
                audioDic.Add(audioName, clip);
            }
        }
        return clip;
    }

    /// <summary>
    /// 移除音频片段
    /// </summary>
    /// <param name="audioName"></param>
    public void RemoveAudioClip(string audioName)
    {
        // Drops only the cache entry, so the next request reloads the clip through Resources;
        // sources that already hold the clip are not touched.
        if(audioDic.ContainsKey(audioName))
        {
            audioDic.Remove(audioName);
        }
    }

    /// <summary>
    /// 播放背景音乐
    /// </summary>
    public AudioClip PlayBgmAudio(string audioName, bool loop = true)
    {
        AudioClip clip = GetAudioClip(audioName);
        // Returns null and changes nothing when the clip isn't found or a clip of the same name is
        // already assigned, so calling this again with the current track does not restart it;
        // RePlayBgmAudio is the variant that restarts.
        if (bgm_audio == null || clip == null || (bgm_audio.clip && bgm_audio.clip.name == clip.name))
            return null;
        bgm_audio.clip = clip;
        bgm_audio.loop = loop;
        bgm_audio.Play();
        
        // Only the home BGM track starts the loop counter, passing the clip length as its wait;
        // any other track resets the count and stops the counter, so the street switch can't fire
        // over it. Both calls use the string name so that the stop call can reach the started
        // coroutine.
        if (audioName == AudioType.BGM)
        {
            _roomBgmLoopCount = 0;
            AudioItem item = new AudioItem{length = clip.length};
            StartCoroutine("RoomBgmCalculate",item);
        }
        else
        {
            _roomBgmLoopCount = 0;
            StopCoroutine("RoomBgmCalculate");
        }
        return clip;
    }

    /// <summary>
    /// 继续播放背景音乐
    /// </summary>
    public void PlayBgmAudio()
    {
        // Plays the clip that is already assigned; nothing happens when no clip has been set.
        if (bgm_audio == null || bgm_audio.clip == null)
            return;
        bgm_audio.Play();
    }

    /// <summary>
    /// 调整背景音音量
    /// </summary>
    /// <param name="volume"></param>
    public void AlterBgmVolume(float volume)
    {
        if (bgm_audio == null)
            return;
        bgm_audio.volume = volume;
    }

    /// <summary>
    /// 重新播放背景音乐
    /// </summary>
    public AudioClip RePlayBgmAudio(string audioName,bool loop = true)
    {
        AudioClip clip = GetAudioClip(audioName);
        // There is no same-clip check here, so playback always restarts. For the home track the
        // running counter is stopped before a new one starts, so an earlier counter does not keep
        // running beside it.
        if (bgm_audio == null || clip == null)
            return null;
        bgm_audio.clip = clip;
        bgm_audio.loop = loop;
        bgm_audio.Play();
        if (audioName == AudioType.BGM)
        {
            _roomBgmLoopCount = 0;
            AudioItem item = new AudioItem{length = clip.length};
            StopCoroutine("RoomBgmCalculate");
            StartCoroutine("RoomBgmCalculate",item);
        }
        else
        {
            _roomBgmLoopCount = 0;
            StopCoroutine("RoomBgmCalculate");
        }
        return clip;
    }

    /// <summary>
    /// 停止背景音乐
    /// </summary>
    public void StopBgmAudio()
    {
        if (bgm_audio == null || bgm_audio.clip == null)
            return;
        bgm_audio.Stop();
    }

    /// <summary>
    /// 开启或关闭背景音乐
    /// </summary>
    public void EnableBgmAudio(bool enabled)
    {
        // Skips when the state is already as requested; enabling also calls Play on the assigned
        // clip.
        if (bgm_audio == null || bgm_audio.enabled == enabled)
            return;
        bgm_audio.enabled = enabled;
        if (enabled)
        {
            bgm_audio.Play();
        }
    }

    /// <summary>
    /// 检查背景音乐
    /// </summary>
    /// <param name="audioName"></param>
    public void CheckBgm(string audioName, bool isWindowOpen)
    {
        // Halves the current volume on each call where the playing clip has this name and
        // isWindowOpen is false, so two calls take a volume of 1 to 0.25. It reads bgm_audio.clip
        // directly, so a clip must already be assigned.
        if (bgm_audio.clip.name.Equals(audioName) && !isWindowOpen)
        {
            bgm_audio.volume = bgm_audio.volume/2f;
        }
    }

    /// <summary>
    /// 播放效果声音
    /// </summary>
    public AudioSource PlayEffectAudio(string audioName)
    {
        // Takes the source at the front of the queue and puts it back at the end, so the seven
        // sources are used in turn; the eighth call reuses the first source and cuts off whatever
        // it is still playing. The clip is null when the name isn't found. The source is returned
        // so the caller can adjust it.
        AudioClip clip = GetAudioClip(audioName);
        AudioSource source = effects.Dequeue();
        source.clip = clip;
        source.Play();
        effects.Enqueue(source);

        return source;
    }

    /// <summary>
    /// 开启或关闭效果声音
    /// </summary>
    /// <param name="enabled"></param>
    public void EnableEffectAudio(bool enabled)
    {
        // Works on a snapshot array of the queue; effects.Count equals its length because nothing
        // here changes the queue. Re-enabled sources have their clip cleared and hold none until
        // the next PlayEffectAudio.
        AudioSource[] tempSources = effects.ToArray();
        for (int i = 0; i < effects.Count; i++)
        {
            if (tempSources[i].enabled == enabled)
                continue;
            tempSources[i].enabled = enabled;
            if (enabled)
            {
                tempSources[i].clip = null;
            }
        }
    }

    /// <summary>
    /// 停止当前播放音效
    /// </summary>
    public void StopCurrentEffect()
    {
        AudioSource[] tempSources = effects.ToArray();
        for (int i = 0; i < effects.Count; i++)
        {
            // Stops every effect source that is playing; the background source is not among them.
            if (tempSources[i].isPlaying)
            {
                tempSources[i].Stop();
            }
        }
    }

    /// <summary>
    /// 停止播放指定音效
    /// </summary>
    public void StopEffect(string clipName)
    {
        AudioSource[] tempSources = effects.ToArray();
        for (int i = 0; i < effects.Count; i++)
        {
            // isPlaying is tested first, so clip.name is only read on playing sources. Names from
            // Resources loads match the AudioType constants passed to PlayEffectAudio.
            if (tempSources[i].isPlaying && tempSources[i].clip.name == clipName)
            {
                tempSources[i].Stop();
            }
        }
    }

    /// <summary>
    /// 调整音效音量
    /// </summary>
    /// <param name="volume"></param>
    public void AlterEffectVolume(float volume)
    {
        AudioSource[] tempSources = effects.ToArray();
        for (int i = 0; i < effects.Count; i++)
        {
            // Sets the same volume on all seven effect sources; the background volume is set
            // separately through AlterBgmVolume.
            tempSources[i].volume = volume;
        }
    }

    /// <summary>
    /// 关于背景音乐的逻辑计算
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    private IEnumerator RoomBgmCalculate(AudioItem item)
    {
        // Each run waits one clip length and then either restarts itself or, once the count
        // reaches 2, switches tracks. For example, with a 60 s home track the street track starts
        // after about 120 s.
        yield return new WaitForSeconds(item.length);
        _roomBgmLoopCount++;
        if (_roomBgmLoopCount >= 2)
        {
            _roomBgmLoopCount = 0;
            if (bgm_audio.clip.name != AudioType.BGM)
                yield return null;
            
            // Plays the street track and halves its volume while IsCloseWindow is set. It then
            // schedules AudioCb for one street-clip length, after which RePlayBgmAudio restarts
            // the home track, restores the remembered volume and begins counting again.
            StopBgmAudio();
            AudioClip clip = PlayBgmAudio(AudioType.STREET,true);
            float lastVolume = bgm_audio.volume;
            if (IsCloseWindow)
            {
                bgm_audio.volume = lastVolume/2;
            }
            // 重新播放主页BGM
            AudioItem audioItem = new AudioItem {length = clip.length,clipName = AudioType.BGM};
            audioItem.action = () =>
            {
                RePlayBgmAudio(audioItem.clipName,true);
                bgm_audio.volume = lastVolume;
            };
            StartCoroutine("AudioCb",audioItem);
        }
        else
        {
            StartCoroutine("RoomBgmCalculate",item);
        }
    }

    /// <summary>
    /// 连续音效的回调
    /// </summary>
    /// <param name="item"></param>
    public void AudioEvent(AudioItem item)
    {
        // Starts a coroutine that waits item.length seconds and then invokes item.action, which
        // must be set.
        StartCoroutine(AudioCb(item));
    }

    private IEnumerator AudioCb(AudioItem item)
    {
        yield return new WaitForSeconds(item.length);
        item.action();
    }

    /// <summary>
    /// Only returns the enumerator; the caller must pass it to StartCoroutine. Only item.length is
    /// read, and the callback comes from the action argument instead of item.action.
    /// </summary>
    public IEnumerator EffectsCb(AudioItem item,Action action)
    {
        yield return new WaitForSeconds(item.length);
        action();
    }
}

/// <summary>
/// Data for the timed callbacks: length is the wait in seconds and action runs after it. clipName
/// is read only by the home-track restart in RoomBgmCalculate.
/// </summary>
public class AudioItem
{
    public float length;
    public Action action;
    public string clipName = string.Empty;
}
