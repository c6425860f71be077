/*
 * Keeps named pools of inactive copies of template objects under one hidden root, plus a helper
 * that makes renderers share one material per material name. AddObjPool registers a template and
 * pre-builds initCount copies into the free queue. GetObj hands out a free copy, builds a new one,
 * or takes back the oldest handed-out copy once maxCount copies are out. ClearUseQueue returns
 * every handed-out copy of one key to the free queue at once; there is no per-object return.
 * Copies destroyed by callers are skipped or pruned rather than handed out.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AlnoLor
{
    /// <summary>
    /// 对象池登记数据: name为取对象用的key, 也是实例的名字
    /// </summary>
    public class AlnoLorObjPollData
    {
        /// <summary>
        /// Dictionary key of the pool, also written onto every copy as its object name.
        /// </summary>
        public string name;
        public GameObject template;
        public int initCount;
        /// <summary>
        /// Number of copies that may be out at once before GetObj starts reusing the oldest one.
        /// </summary>
        public int maxCount;

        public AlnoLorObjPollData(string name, GameObject template, int initCount, int maxCount)
        {
            this.name = name;
            this.template = template;
            this.initCount = initCount;
            this.maxCount = maxCount;
        }

        /// <summary>
        /// The template's own name becomes the key, so template must not be null here: its name is
        /// read before AddObjPool checks it.
        /// </summary>
        public AlnoLorObjPollData(GameObject template, int initCount, int maxCount)
            : this(template.name, template, initCount, maxCount)
        {
        }
    }

    /// <summary>
    /// 对象池: 取出的对象未激活; 实例数到上限后复用最早取出的对象; ClearUseQueue收回所有使用中的对象
    /// </summary>
    public class AlnoLorObjPool
    {
        /// <summary>
        /// Per-key state: freeQueue holds copies ready to hand out, and useList holds handed-out
        /// copies in hand-out order, oldest first.
        /// </summary>
        private class Pool
        {
            public AlnoLorObjPollData data;
            public Queue<GameObject> freeQueue = new Queue<GameObject>();
            public List<GameObject> useList = new List<GameObject>();
        }

        private static AlnoLorObjPool _instance;
        /// <summary>
        /// Created lazily on first access; constructing it also creates the root object.
        /// </summary>
        public static AlnoLorObjPool instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new AlnoLorObjPool();
                }
                return _instance;
            }
        }

        private readonly Dictionary<string, Pool> _poolMap = new Dictionary<string, Pool>();
        private GameObject _root;

        private AlnoLorObjPool()
        {
            // The root is inactive, so copies parented under it stay hidden whatever their own
            // active flag, and DontDestroyOnLoad keeps them across scene loads.
            _root = new GameObject("AlnoLorObjPool");
            _root.SetActive(false);
            Object.DontDestroyOnLoad(_root);
        }

        public void AddObjPool(AlnoLorObjPollData data)
        {
            // A missing template or an existing key is logged and ignored, and any existing pool
            // is left untouched.
            if (data.template == null || _poolMap.ContainsKey(data.name))
            {
                Debug.LogError("对象池无模板或已存在:" + data.name);
                return;
            }
            Pool pool = new Pool { data = data };
            _poolMap[data.name] = pool;
            for (int i = 0; i < data.initCount; i++)
            {
                pool.freeQueue.Enqueue(_Create(pool));
            }
        }

        public GameObject GetObj(string key)
        {
            Pool pool;
            if (!_poolMap.TryGetValue(key, out pool))
            {
                Debug.LogError("对象池不存在:" + key);
                return null;
            }
            // Drops entries destroyed elsewhere; Unity's overloaded == treats destroyed objects as
            // null.
            pool.useList.RemoveAll(o => o == null);
            GameObject obj = null;
            // Destroyed copies in the free queue are thrown away here until a live one turns up or
            // the queue empties.
            while (obj == null && pool.freeQueue.Count > 0)
            {
                obj = pool.freeQueue.Dequeue();
            }
            if (obj == null)
            {
                // A new copy is built while fewer than maxCount are out; the Count == 0 test lets
                // a maxCount of 0 or less still yield one object. With maxCount 2 and two copies
                // out, a third call takes useList[0], the oldest.
                if (pool.useList.Count < pool.data.maxCount || pool.useList.Count == 0)
                {
                    obj = _Create(pool);
                }
                else
                {
                    // The reused copy moves from the front to the back of useList, so it becomes
                    // the newest.
                    obj = pool.useList[0];
                    pool.useList.RemoveAt(0);
                }
            }
            // The returned object is always inactive, even a reused one that was active, and its
            // parent is not changed: new or freed copies stay under the hidden root until the
            // caller reparents them.
            obj.SetActive(false);
            pool.useList.Add(obj);
            return obj;
        }

        public void ClearUseQueue(string name)
        {
            Pool pool;
            if (!_poolMap.TryGetValue(name, out pool))
            {
                Debug.LogError("对象池不存在:" + name);
                return;
            }
            foreach (var obj in pool.useList)
            {
                if (obj != null)
                {
                    obj.SetActive(false);
                    // Parenting under the root hides the copy, and worldPositionStays false keeps
                    // its local transform values.
                    obj.transform.SetParent(_root.transform, false);
                    pool.freeQueue.Enqueue(obj);
                }
            }
            pool.useList.Clear();
        }

        /// <summary>
        /// Instantiates under the root and renames the copy to the pool key, which drops Unity's
        /// "(Clone)" suffix.
        /// </summary>
        private GameObject _Create(Pool pool)
        {
            GameObject obj = Object.Instantiate(pool.data.template, _root.transform);
            obj.name = pool.data.name;
            obj.SetActive(false);
            return obj;
        }
    }

    /// <summary>
    /// 模板中同名材质共用同一个实例
    /// </summary>
    public class LTMatShareHelper
    {
        private static LTMatShareHelper _instance;
        public static LTMatShareHelper instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new LTMatShareHelper();
                }
                return _instance;
            }
        }

        private readonly Dictionary<string, Material> _matMap = new Dictionary<string, Material>();

        /// <summary>
        /// The first material met under a name becomes the shared one, and later material instances
        /// with the same name are swapped for it. Two materials that share a name but differ in
        /// content are therefore merged, so each look needs its own name.
        /// </summary>
        public void CacheAndReplaceMat(GameObject obj)
        {
            // The true argument includes renderers on inactive children.
            foreach (var renderer in obj.GetComponentsInChildren<Renderer>(true))
            {
                // sharedMaterials returns a copy of the array, so edits only take effect through
                // the assignment below, which is skipped when nothing was swapped.
                Material[] mats = renderer.sharedMaterials;
                bool isReplaced = false;
                for (int i = 0; i < mats.Length; i++)
                {
                    if (mats[i] == null)
                    {
                        continue;
                    }
                    Material cached;
                    if (!_matMap.TryGetValue(mats[i].name, out cached))
                    {
                        _matMap[mats[i].name] = mats[i];
                    }
                    else if (cached != mats[i])
                    {
                        mats[i] = cached;
                        isReplaced = true;
                    }
                }
                if (isReplaced)
                {
                    renderer.sharedMaterials = mats;
                }
            }
        }
    }
}
