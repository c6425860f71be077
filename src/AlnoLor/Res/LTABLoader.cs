/*
 * Loads assets by full project path. LTABLoader reads through the editor AssetDatabase and runs
 * its callback before returning, so callers written for asynchronous completion run synchronously.
 * LTMultiLoader collects paths, loads each one through LTABLoader and keeps the successful results
 * by path. It also reports progress and completion.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AlnoLor.Res
{
    /// <summary>
    /// 资源加载: 按Assets/...完整路径加载
    /// </summary>
    public class LTABLoader
    {
        private static LTABLoader _instance;
        public static LTABLoader instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new LTABLoader();
                }
                return _instance;
            }
        }

        /// <summary>
        /// 加载完成后回调(是否成功, 资源)
        /// </summary>
        public void LoadDataAsync(string path, Action<bool, UnityEngine.Object> callback)
        {
            // Loads as the base Object type; a null result means failure and is reported as false
            // with a null object.
            UnityEngine.Object obj = UnityEditor.AssetDatabase.LoadAssetAtPath(path, typeof(UnityEngine.Object));
            if (callback != null)
            {
                callback(obj != null, obj);
            }
        }

        /// <summary>
        /// Returns null when the path is missing or the asset is not a T.
        /// </summary>
        public T LoadDataImmediate<T>(string path) where T : UnityEngine.Object
        {
            return UnityEditor.AssetDatabase.LoadAssetAtPath<T>(path);
        }
    }

    /// <summary>
    /// 批量加载: 登记路径, 全部加载完成后回调
    /// </summary>
    public class LTMultiLoader
    {
        /// <summary>
        /// Paths are kept unique and in the order they were added.
        /// </summary>
        private readonly List<string> _pathList = new List<string>();
        private readonly Dictionary<string, UnityEngine.Object> _objMap = new Dictionary<string, UnityEngine.Object>();

        public void AddLoadData(string path)
        {
            if (!_pathList.Contains(path))
            {
                _pathList.Add(path);
            }
        }

        /// <summary>
        /// onProgress为已加载的比例, 可为空
        /// </summary>
        public void StartLoad(Action<LTMultiLoader> onAllLoaded, Action<float> onProgress)
        {
            // Snapshot, so paths added during loading are not part of this run.
            var loadList = new List<string>(_pathList);
            int loadedCount = 0;
            // With no paths, completion fires immediately.
            if (loadList.Count == 0 && onAllLoaded != null)
            {
                onAllLoaded(this);
            }
            foreach (var item in loadList)
            {
                string path = item;
                LTABLoader.instance.LoadDataAsync(path, (result, obj) =>
                {
                    if (result)
                    {
                        // Failed paths are not stored, so GetObj for them logs an error and
                        // returns null.
                        _objMap[path] = obj;
                    }
                    // Failures count as loaded too, so progress reaches 1 and onAllLoaded fires;
                    // with 3 paths, progress reports 1/3, 2/3, then 1.
                    loadedCount++;
                    if (onProgress != null)
                    {
                        onProgress((float)loadedCount / loadList.Count);
                    }
                    if (loadedCount == loadList.Count && onAllLoaded != null)
                    {
                        onAllLoaded(this);
                    }
                });
            }
        }

        public UnityEngine.Object GetObj(string path)
        {
            UnityEngine.Object obj;
            if (!_objMap.TryGetValue(path, out obj))
            {
                Debug.LogError("资源未加载:" + path);
            }
            return obj;
        }

        public GameObject GetInstance(string path)
        {
            GameObject template = GetObj(path) as GameObject;
            // A missing asset, or one that is not a GameObject, gives null; otherwise the result
            // is a new copy with no parent.
            return template == null ? null : UnityEngine.Object.Instantiate(template);
        }
    }
}
