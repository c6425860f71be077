/*
 * Builds an id lookup over the rows in _dataList when Init runs, which must happen after _dataList
 * is filled. A repeated id keeps the later row. GetConfigById throws KeyNotFoundException for an
 * unknown id. The key and JSON path are constants.
 */
using System.Collections.Generic;
using AlnoLor;
using AutoGen;

namespace AutoGen
{
	public class DisperseConfig : IConfig
	{
		public const string CONFIG_PATH = "Assets/data/config/Disperse.json";
		public  List<Disperse> _dataList;
		public  const string KEY_NAME = "Disperse";
		private  Dictionary<int, Disperse> _configMap;

		public void Init()
		{
			_configMap = new Dictionary<int, Disperse>();
			foreach (var item in _dataList)
			{
				_configMap[item.id] = item;
			}
		}

		public  List<Disperse> GetDataList()
		{
			return _dataList;
        }
		public  Disperse GetConfigById(int id)
		{
			return _configMap[id];
		}

        public string GetKeyName()
        {
			return KEY_NAME;
        }

        public string GetLoadPath()
        {
			return CONFIG_PATH;
        }
    }
}
