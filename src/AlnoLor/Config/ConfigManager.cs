/*
 * Loads data tables that are registered by type. Each table is created with new T(), its asset
 * path comes from GetLoadPath, and the loaded JSON text is deserialized by reflection into the
 * table's _dataList field before Init runs. LoadAll drains the registration list and calls back
 * once every load has finished, whether it succeeded or failed. GetConfig then returns the table
 * stored under its concrete type. Tables that fail to load or lack the field are never stored, so
 * GetConfig logs an error and returns default for them.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using AlnoLor.Res;
using Newtonsoft.Json;
using UnityEngine;

namespace AlnoLor
{
    /// <summary>
    /// 配置表: 数据读入_dataList字段后调用Init
    /// </summary>
    public interface IConfig
    {
        /// <summary>
        /// Runs after _dataList has been filled.
        /// </summary>
        void Init();
        string GetKeyName();
        string GetLoadPath();
    }

    public interface IConfigItem
    {
        int ID();
    }

    /// <summary>
    /// 配置管理: 登记需要加载的表, 从json(行对象数组)加载, 按类型取表
    /// </summary>
    public class ConfigManager
    {
        private const string DATA_LIST_FIELD = "_dataList";

        private static ConfigManager _instance;
        public static ConfigManager instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ConfigManager();
                }
                return _instance;
            }
        }

        private readonly List<IConfig> _needLoadList = new List<IConfig>();
        private readonly Dictionary<Type, IConfig> _configMap = new Dictionary<Type, IConfig>();

        /// <summary>
        /// Each call creates a new instance, so registering one type twice loads it twice, and the
        /// later load replaces the earlier one in the map.
        /// </summary>
        public void AddNeedLoadConfig<T>() where T : IConfig, new()
        {
            _needLoadList.Add(new T());
        }

        /// <summary>
        /// Looks up the runtime type the table was stored under; asking by a base type or an
        /// interface finds nothing.
        /// </summary>
        public T GetConfig<T>() where T : IConfig
        {
            IConfig config;
            if (!_configMap.TryGetValue(typeof(T), out config))
            {
                Debug.LogError("配置尚未加载:" + typeof(T).Name);
                return default(T);
            }
            return (T)config;
        }

        /// <summary>
        /// 加载所有登记的表, 全部结束后回调
        /// </summary>
        public void LoadAll(Action onAllLoaded)
        {
            // Snapshot, then clear: tables registered during loading wait for the next LoadAll,
            // and a second LoadAll does not reload the same tables.
            var loadList = new List<IConfig>(_needLoadList);
            _needLoadList.Clear();
            // Counted down in every callback, failures included, so one bad path does not hold
            // back onAllLoaded. With 3 tables, the callback fires on the third completion.
            int leftCount = loadList.Count;
            if (leftCount == 0)
            {
                if (onAllLoaded != null)
                {
                    onAllLoaded();
                }
                return;
            }
            foreach (var item in loadList)
            {
                IConfig config = item;
                LTABLoader.instance.LoadDataAsync(config.GetLoadPath(), (result, obj) =>
                {
                    TextAsset text = obj as TextAsset;
                    if (result && text != null)
                    {
                        _Parse(config, text.text);
                    }
                    else
                    {
                        Debug.LogError("配置加载失败:" + config.GetLoadPath());
                    }
                    if (--leftCount == 0 && onAllLoaded != null)
                    {
                        onAllLoaded();
                    }
                });
            }
        }

        private void _Parse(IConfig config, string json)
        {
            // Finds the field by name, public or not.
            FieldInfo field = config.GetType().GetField(DATA_LIST_FIELD, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            if (field == null)
            {
                Debug.LogError(config.GetKeyName() + "没有" + DATA_LIST_FIELD);
                return;
            }
            // Deserializes into the field's declared type, for example a List of row objects from
            // a JSON array. Init runs before the table is stored, so GetConfig never returns a
            // table that has not been initialized.
            field.SetValue(config, JsonConvert.DeserializeObject(json, field.FieldType));
            config.Init();
            _configMap[config.GetType()] = config;
        }
    }
}
