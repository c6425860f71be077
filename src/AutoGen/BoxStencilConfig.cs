/*
 * Indexes the box rows in _dataList by id for GetConfigById once Init has run, so Init must follow
 * filling _dataList. A repeated id keeps the later row, and looking up an id that is not present
 * throws KeyNotFoundException. The key name and JSON path are constants.
 */
using System.Collections.Generic;
using AlnoLor;
using AutoGen;

namespace AutoGen
{
	public class BoxStencilConfig : IConfig
	{
		public const string CONFIG_PATH = "Assets/data/config/BoxStencil.json";
		public  List<BoxStencil> _dataList;
		public  const string KEY_NAME = "BoxStencil";
		private  Dictionary<int, BoxStencil> _configMap;

		public void Init()
		{
			_configMap = new Dictionary<int, BoxStencil>();
			foreach (var item in _dataList)
			{
				_configMap[item.id] = item;
			}
		}

		public  List<BoxStencil> GetDataList()
		{
			return _dataList;
        }
		public  BoxStencil GetConfigById(int id)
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
