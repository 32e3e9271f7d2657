/*
 * Loads the scene prefabs listed in five JSON configs one at a time and parents each under the
 * scene object at the same index in _parentsName. Each Load coroutine loads one path
 * asynchronously, waits 0.02 seconds and starts the next. After the last item of the last config,
 * it clears its state and dispatches "loadScene", which GameManager waits for.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DragonBones;
using RoomUnit;
using UnityEngine;
using UnityEngine.UI;

namespace RoomUnit
{
    public class SceneManager : MonoBehaviour
    {
        [Serializable]
        class SceneObjPath
        {
            public string path;
        }

        private bool _isLoadFinish;
        private string[] _configPaths = { "ScenePrefab/DecorateConfig", "ScenePrefab/BiologyConfig", "ScenePrefab/AchievementConfig", "ScenePrefab/RoomConfig", "ScenePrefab/Collider2DConfig" };
        private string[] _parentsName = { "Decorate", "Biology", "Achievement", "Room", "Collider2D" };
        private List<Transform> _parents = new List<Transform>();
        private int _resourceIndex;
        private int _resourceCount;
        private int _configIndex;
        private int _configCount;
        private UnityJsonConfig<SceneObjPath> _config;

        private static SceneManager _instance;

        public static SceneManager Instance
        {
            get
            {
                // Created on first use by adding the component to the object named GameManager.
                if (_instance == null)
                {
                    _instance = GameObject.Find("GameManager").AddComponent<SceneManager>();
                }
                return _instance;
            }
        }
        
        /// <summary>
        /// Parents are appended on each call, and Finish clears them after loading.
        /// </summary>
        public void Init()
        {
            _configCount = _configPaths.Length;
            foreach (string parentName in _parentsName)
            {
                _parents.Add(GameObject.Find(parentName).transform);
            }
            LoadConfig();
        }

        void LoadConfig()
        {
            _config = UnityJsonHelper.LoadConfig<UnityJsonConfig<SceneObjPath>>(_configPaths[_configIndex]);
            _resourceCount = _config.ConfigInfo.Count;
            StartCoroutine("Load");
        }

        void Finish()
        {
            _config = null;
            _parents.Clear();
        }

        IEnumerator Load()
        {
            // Each config must list at least one path, because entry 0 is read before the count is
            // checked.
            ResourceRequest request = Resources.LoadAsync(_config.ConfigInfo[_resourceIndex].path);
            yield return request;
            Instantiate((GameObject)request.asset, _parents[_configIndex], false);
            yield return new WaitForSeconds(0.02f);
            _resourceIndex += 1;
            if (_resourceIndex < _resourceCount)
            {
                // Progress is reported only between items of one config, not when moving on to the
                // next config.
                Singleton<UnitUIManager>.Instance.SendMessage("LoadingSchedule", "loding", null);
                StartCoroutine("Load");
            }
            else
            {
                _configIndex += 1;
                // Example: with 3 entries in the first config, the third Load moves _configIndex
                // to 1 and resets _resourceIndex to 0.
                if (_configIndex < _configCount)
                {
                    _resourceIndex = 0;
                    LoadConfig();
                }
                else
                {
                    Finish();
                    Singleton<EventManager>.Instance.DispatchEvent("loadScene", null);
                }
                yield return null;
            }
        }
    }
}
