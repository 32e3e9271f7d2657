// Stand-in for the DragonBones Unity runtime: reads the skeleton JSON (armatures, animations,
// frames and their events), times each playing animation every frame and raises its frame,
// loop and complete events. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace DragonBones
{
    public delegate void ListenerDelegate<T>(string type, T eventObject);

    public enum AnimationFadeOutMode { None, SameLayer, SameGroup, SameLayerAndGroup, All, Single }

    public class UnityDragonBonesData : ScriptableObject
    {
        [Serializable]
        public class TextureAtlas
        {
            public Material material;
            public Material uiMaterial;
        }

        public string dataName;
        public TextAsset dragonBonesJSON;
        public TextureAtlas[] textureAtlas;
    }

    public sealed class EventObject
    {
        public const string FRAME_EVENT = "frameEvent";
        public const string LOOP_COMPLETE = "loopComplete";
        public const string COMPLETE = "complete";

        public string type;
        public string name;
        public Armature armature;
        public AnimationState animationState;
    }

    public sealed class Armature
    {
        public string name;
        /// <summary>
        /// flipX is only stored here and nothing reads it, while in DragonBones setting it mirrors
        /// the armature's display.
        /// </summary>
        public bool flipX;
        public Animation animation { get; internal set; }
    }

    internal sealed class AnimationData
    {
        public string name;
        public float duration;
        public int playTimes;
        public readonly List<KeyValuePair<float, string>> events = new List<KeyValuePair<float, string>>();
    }

    public sealed class AnimationState
    {
        internal AnimationData data;
        internal bool fresh = true;
        internal int currentPlayTimes;
        public string name { get { return data.name; } }
        public float timeScale = 1f;
        public float currentTime { get; internal set; }
        public int playTimes { get; internal set; }
        public bool isPlaying { get; internal set; }
    }

    public sealed class Animation
    {
        internal Dictionary<string, AnimationData> animations;
        internal UnityArmatureComponent owner;
        AnimationState _state;
        AnimationState _last;

        public float timeScale = 1f;
        public string lastAnimationName { get { return _last == null ? "" : _last.name; } }
        public bool isPlaying { get { return _state != null && _state.isPlaying; } }

        AnimationState Start(string name, float time, int playTimes, bool play)
        {
            AnimationData data;
            if (name == null || !animations.TryGetValue(name, out data))
            {
                Debug.Log("Non-existent animation. DragonBones: " + name);
                return null;
            }
            _state = _last = new AnimationState
            {
                data = data,
                currentTime = Math.Min(time, data.duration),
                playTimes = playTimes < 0 ? data.playTimes : playTimes,
                isPlaying = play,
                fresh = time == 0f
            };
            return _state;
        }

        /// <summary>
        /// A null animationName logs and returns null here, while DragonBones then resumes the last
        /// animation or plays the default one.
        /// </summary>
        public AnimationState Play(string animationName = null, int playTimes = -1) { return Start(animationName, 0f, playTimes, true); }

        /// <summary>
        /// fadeInTime, layer, group and fadeOutMode are ignored: the animation starts at once and
        /// replaces the single current state. DragonBones instead blends it in over fadeInTime and
        /// keeps the states of other layers or groups according to fadeOutMode.
        /// </summary>
        public AnimationState FadeIn(string animationName, float fadeInTime = -1f, int playTimes = -1, int layer = 0, string group = null, AnimationFadeOutMode fadeOutMode = AnimationFadeOutMode.SameLayerAndGroup)
        {
            return Start(animationName, 0f, playTimes, true);
        }

        public AnimationState GotoAndPlayByTime(string animationName, float time = 0f, int playTimes = -1) { return Start(animationName, time, playTimes, true); }

        public AnimationState GotoAndPlayByFrame(string animationName, uint frame = 0, int playTimes = -1) { return Start(animationName, frame / owner.frameRate, playTimes, true); }

        public AnimationState GotoAndStopByFrame(string animationName, uint frame = 0) { return Start(animationName, frame / owner.frameRate, -1, false); }

        public AnimationState GetState(string animationName) { return _state != null && _state.name == animationName ? _state : null; }

        public void Reset() { _state = null; _last = null; }

        /// <summary>Moves the playing state on; events fire as their time is crossed, backwards in reverse order.</summary>
        internal void Advance(float dt)
        {
            var s = _state;
            if (s == null || !s.isPlaying) return;
            float step = dt * timeScale * s.timeScale;
            if (step == 0f) return;
            float dur = s.data.duration;
            float prev = s.currentTime;
            if (step < 0f && s.fresh) prev = dur;
            s.fresh = false;
            float cur = prev + step;
            while (true)
            {
                bool end = step > 0f ? cur >= dur : cur <= 0f;
                float to = end ? (step > 0f ? dur : -1f) : cur;
                var list = s.data.events;
                for (int k = 0; k < list.Count; k++)
                {
                    int i = step > 0f ? k : list.Count - 1 - k;
                    float te = list[i].Key;
                    bool crossed = step > 0f ? te >= prev && te < to : te > to && te <= prev;
                    if (!crossed) continue;
                    s.currentTime = te;
                    owner.Dispatch(EventObject.FRAME_EVENT, list[i].Value, s);
                    if (_state != s || !s.isPlaying) return;
                }
                if (!end) { s.currentTime = cur; return; }
                s.currentPlayTimes++;
                s.currentTime = step > 0f ? dur : 0f;
                bool last = s.playTimes > 0 && s.currentPlayTimes >= s.playTimes;
                if (last) s.isPlaying = false;
                owner.Dispatch(EventObject.LOOP_COMPLETE, null, s);
                if (last) { owner.Dispatch(EventObject.COMPLETE, null, s); return; }
                if (_state != s || !s.isPlaying || dur <= 0f) return;
                prev = step > 0f ? 0f : dur;
                cur = step > 0f ? cur - dur : cur + dur;
            }
        }
    }

    public class UnityArmatureComponent : MonoBehaviour, IHostView
    {
        public UnityDragonBonesData unityData;
        public string armatureName;
        public int sortingOrder;
        public bool isAlterScale;
        public Vector2 sizeScale = Vector2.one;

        internal float frameRate = 24f;
        readonly Dictionary<string, ListenerDelegate<EventObject>> _listeners = new Dictionary<string, ListenerDelegate<EventObject>>();

        public Armature armature { get; private set; }
        public Animation animation { get { return armature == null ? null : armature.animation; } }

        /// <summary>Host use: the animation last played, and whether it still plays.</summary>
        public string HostView
        {
            get { return armature == null || armature.animation.lastAnimationName == "" ? null : "animation=" + armature.animation.lastAnimationName + (armature.animation.isPlaying ? "(playing)" : "(stopped)"); }
        }

        /// <summary>The scale the view takes: sizeScale when isAlterScale is set, else one.</summary>
        public Vector3 UIScale { get { return isAlterScale ? new Vector3(sizeScale.x, sizeScale.y, 1f) : Vector3.one; } }

        void Awake()
        {
            if (armature == null && unityData != null && !string.IsNullOrEmpty(armatureName))
            {
                UnityFactory.factory.LoadData(unityData);
                UnityFactory.factory.BuildArmatureComponent(armatureName, unityData.dataName, "", "", gameObject);
            }
        }

        void Update()
        {
            if (armature != null) armature.animation.Advance(Time.deltaTime);
        }

        internal void Build(string name, float rate, Dictionary<string, AnimationData> animations)
        {
            armatureName = name;
            frameRate = rate;
            armature = new Armature { name = name, animation = new Animation { animations = animations, owner = this } };
        }

        public void AddDBEventListener(string type, ListenerDelegate<EventObject> listener)
        {
            ListenerDelegate<EventObject> existing;
            _listeners[type] = _listeners.TryGetValue(type, out existing) ? existing + listener : listener;
        }

        public void AddEventListener(string type, ListenerDelegate<EventObject> listener) { AddDBEventListener(type, listener); }

        /// <summary>
        /// Only frameEvent, loopComplete and complete are ever dispatched in this stub; DragonBones
        /// also sends start, fade-in and fade-out events to listeners.
        /// </summary>
        internal void Dispatch(string type, string name, AnimationState state)
        {
            ListenerDelegate<EventObject> listener;
            if (!_listeners.TryGetValue(type, out listener) || listener == null) return;
            var e = new EventObject { type = type, name = name, armature = armature, animationState = state };
            try { listener(type, e); }
            catch (Exception ex) { Debug.LogException(ex); }
        }
    }

    public sealed class UnityTextureAtlasData
    {
        public string name;
    }

    public sealed class DragonBonesData
    {
        public string name;
        internal float frameRate;
        internal readonly Dictionary<string, Dictionary<string, AnimationData>> armatures = new Dictionary<string, Dictionary<string, AnimationData>>();
    }

    public sealed class UnityFactory
    {
        public static readonly UnityFactory factory = new UnityFactory();
        readonly Dictionary<string, DragonBonesData> _data = new Dictionary<string, DragonBonesData>();

        /// <summary>
        /// isUGUI, armatureScale and texScale are ignored and no texture atlas is loaded, unlike
        /// DragonBones, which scales the data and builds the atlas materials.
        /// </summary>
        public DragonBonesData LoadData(UnityDragonBonesData data, bool isUGUI = false, float armatureScale = 0.01f, float texScale = 1f)
        {
            DragonBonesData parsed;
            if (_data.TryGetValue(data.dataName, out parsed)) return parsed;
            parsed = Parse(data.dragonBonesJSON.text);
            _data[data.dataName] = parsed;
            return parsed;
        }

        public DragonBonesData LoadDragonBonesData(string dragonBonesJSONPath, string name = "", float scale = 0.01f)
        {
            var text = Resources.Load<TextAsset>(dragonBonesJSONPath);
            if (text == null) { Debug.Log("DragonBones data not found: " + dragonBonesJSONPath); return null; }
            var parsed = Parse(text.text);
            _data[string.IsNullOrEmpty(name) ? parsed.name : name] = parsed;
            return parsed;
        }

        /// <summary>
        /// Only checks that the atlas asset exists and returns a record named by the argument;
        /// DragonBones parses the atlas JSON and loads its texture.
        /// </summary>
        public UnityTextureAtlasData LoadTextureAtlasData(string textureAtlasJSONPath, string name = "", float scale = 1f, bool isUGUI = false)
        {
            if (Resources.Load<TextAsset>(textureAtlasJSONPath) == null) { Debug.Log("DragonBones texture atlas not found: " + textureAtlasJSONPath); return null; }
            return new UnityTextureAtlasData { name = name };
        }

        /// <summary>
        /// skinName, textureAtlasName and isUGUI are ignored, and no bones, slots or meshes are
        /// built; the component only times animations, where DragonBones builds and draws the whole
        /// armature.
        /// </summary>
        public UnityArmatureComponent BuildArmatureComponent(string armatureName, string dragonBonesName = "", string skinName = "", string textureAtlasName = "", GameObject gameObject = null, bool isUGUI = false)
        {
            DragonBonesData data = null;
            Dictionary<string, AnimationData> animations = null;
            if (!string.IsNullOrEmpty(dragonBonesName) && _data.TryGetValue(dragonBonesName, out data)) data.armatures.TryGetValue(armatureName, out animations);
            if (animations == null)
                foreach (var d in _data.Values)
                    if (d.armatures.TryGetValue(armatureName, out animations)) { data = d; break; }
            if (animations == null) { Debug.Log("Non-existent armature. DragonBones: " + armatureName); return null; }
            if (gameObject == null) gameObject = new GameObject(armatureName);
            var component = gameObject.GetComponent<UnityArmatureComponent>() ?? gameObject.AddComponent<UnityArmatureComponent>();
            component.Build(armatureName, data.frameRate, animations);
            return component;
        }

        /// <summary>{ name, frameRate, armature: [ { name, animation: [ { name, duration, playTimes, frame: [ { duration, events: [ { name } ] } ] } ] } ] }</summary>
        static DragonBonesData Parse(string json)
        {
            using (var doc = JsonDocument.Parse(json))
            {
                var root = doc.RootElement;
                JsonElement v;
                var data = new DragonBonesData
                {
                    name = root.TryGetProperty("name", out v) ? v.GetString() : "",
                    frameRate = root.TryGetProperty("frameRate", out v) ? v.GetSingle() : 24f
                };
                foreach (var arm in root.GetProperty("armature").EnumerateArray())
                {
                    var animations = new Dictionary<string, AnimationData>();
                    if (arm.TryGetProperty("animation", out v))
                        foreach (var an in v.EnumerateArray())
                        {
                            var a = new AnimationData
                            {
                                name = an.GetProperty("name").GetString(),
                                duration = (an.TryGetProperty("duration", out v) ? v.GetSingle() : 1f) / data.frameRate,
                                playTimes = an.TryGetProperty("playTimes", out v) ? v.GetInt32() : 1
                            };
                            float t = 0f;
                            if (an.TryGetProperty("frame", out v))
                                foreach (var frame in v.EnumerateArray())
                                {
                                    JsonElement events;
                                    if (frame.TryGetProperty("events", out events))
                                        foreach (var e in events.EnumerateArray())
                                            a.events.Add(new KeyValuePair<float, string>(t, e.GetProperty("name").GetString()));
                                    t += (frame.TryGetProperty("duration", out events) ? events.GetSingle() : 0f) / data.frameRate;
                                }
                            animations[a.name] = a;
                        }
                    data.armatures[arm.GetProperty("name").GetString()] = animations;
                }
                return data;
            }
        }
    }
}
