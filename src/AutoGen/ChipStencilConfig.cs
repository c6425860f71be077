/*
 * Maps each chip row in _dataList to its id when Init runs, so Init must come after _dataList is
 * filled. Duplicate ids keep the later row, and GetConfigById throws KeyNotFoundException for an
 * id the map lacks. The key and JSON path are fixed constants.
 */
using System.Collections.Generic;
using AlnoLor;
using AutoGen;

namespace AutoGen
{
	public class ChipStencilConfig : IConfig
	{
		public const string CONFIG_PATH = "Assets/data/config/ChipStencil.json";
		public  List<ChipStencil> _dataList;
		public  const string KEY_NAME = "ChipStencil";
		private  Dictionary<int, ChipStencil> _configMap;

		public void Init()
		{
			_configMap = new Dictionary<int, ChipStencil>();
			foreach (var item in _dataList)
			{
				_configMap[item.id] = item;
			}
		}

		public  List<ChipStencil> GetDataList()
		{
			return _dataList;
        }
		public  ChipStencil GetConfigById(int id)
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
