/*
 * Wraps PlayerPrefs in a lazily created singleton that stores ints, bools, longs, strings and
 * serializable objects under string keys. Longs are kept as decimal strings, and objects as Base64
 * text of BinaryFormatter output, so both pass through GetStr/SaveStr or PlayerPrefs strings.
 * Creating the instance records whether this is the first launch. It also registers SaveAll with
 * MonoHelper for the application-pause event, so pending values are written out when the app
 * pauses.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using UnityEngine;

namespace AlnoLor.Utils
{
    public class LocalData
    {
        private LocalData()
        {
            // Reads the flag before clearing it, so isFirstLaunch is true only when the key did
            // not exist yet. The cleared flag lasts across sessions once PlayerPrefs is saved.
            isFirstLaunch = GetBool(FIRST_LAUNCH_KEY,true);
            SaveBool(FIRST_LAUNCH_KEY,false);
            MonoHelper.instance.AddAction(EActionType.APPLICATION_PAUSE, SaveAll);
        }
 
        static LocalData _instance;
        /// <summary>
        /// The instance is built on first access, and its constructor needs MonoHelper.instance to
        /// be available then.
        /// </summary>
        public static LocalData instance
        {
            get
            {
                if(_instance == null)
                {
                    _instance = new LocalData();
                }
               
                return _instance;
            }
        }

        const string FIRST_LAUNCH_KEY = "FIRST_LAUCH_KEY";

        public bool isFirstLaunch
        {
            get; private set;
        }
        /// <summary>
        /// 读取long型数据
        /// </summary>
        public long GetLong(string key,long defaultData = 0)
        {
            string data = PlayerPrefs.GetString(key);
            if(string.IsNullOrEmpty(data))//没有获取到值
            {
                return defaultData;
            }
            // A value that fails to parse makes TryParse set defaultData to 0, so corrupt data
            // returns 0 rather than the caller's default.
            long.TryParse(data, out defaultData);
            return defaultData;
        }

        /// <summary>
        /// 保存long型数据
        /// </summary>
        public void SaveLong(string key, long value)
        {
            PlayerPrefs.SetString(key, value.ToString());
        }

        /// <summary>
        /// 读取int型数据
        /// </summary>
        public int GetInt(string key, int defaultData = 0)
        {
            return PlayerPrefs.GetInt(key,defaultData);
        }

        /// <summary>
        /// 保存int型数据
        /// </summary>
        public void SaveInt(string key, int value)
        {
            PlayerPrefs.SetInt(key, value);
        }

        /// <summary>
        /// 读取bool型数据
        /// </summary>
        public bool GetBool(string key, bool defaultData = false)
        {
            // A missing key falls back to 1 or 0 from defaultData; any stored int other than 1
            // reads as false.
            return PlayerPrefs.GetInt(key, defaultData?1: 0) == 1;
        }

        /// <summary>
        /// 保存bool型数据
        /// </summary>
        public void SaveBool(string key, bool value)
        {
            PlayerPrefs.SetInt(key, value ? 1 : 0);
        }

        /// <summary>
        /// 保存一个对象
        /// </summary>
        public void SaveObj<T>(string key,T o)where T:class
        {
            MemoryStream ms = new MemoryStream();//把序列化后的数据流写到内存中
            BinaryFormatter bf = new BinaryFormatter();//创建序列化类
            // Serialize throws for types not marked serializable. The stream is rewound before
            // reading so the whole buffer is copied into data.
            bf.Serialize(ms, o);//序列化
            ms.Position = 0;
            byte[] data = new byte[ms.Length]; //把内存流对应的二进制序列写到data数组中
            ms.Read(data, 0, data.Length);
            ms.Close();
            string objToString = Convert.ToBase64String(data);
            SaveStr(key,objToString);
        }

        /// <summary>
        /// 读取一个对象
        /// </summary>
        public T GetObj<T>(string key) where T:class
        {
            T o = null;
            string objToString = GetStr(key);
            if(string.IsNullOrEmpty(objToString))
            {
                return o;
            }
            // An absent key has already returned null. FromBase64String throws on text that is not
            // Base64, and the as cast yields null when the stored object is not a T.
            byte[] bytes = Convert.FromBase64String(objToString);
            MemoryStream ms = new MemoryStream(bytes);//把序列化后的数据流写到内存中
            ms.Position = 0;
            BinaryFormatter bf = new BinaryFormatter();//创建序列化类
            o = bf.Deserialize(ms) as T;
            ms.Close();
            return o;
        }
        public string GetStr(string key)
        {
            return PlayerPrefs.GetString(key);
        }
        public void SaveStr(string key,string value)
        {
            PlayerPrefs.SetString(key, value);
        }

        public void SaveAll()
        {
            PlayerPrefs.Save();
        }

        public void ClearAll()
        {
            // Also deletes the first-launch key, so the next session reports a first launch again.
            PlayerPrefs.DeleteAll();
        }
    }
}
