/*
 * Builds an id lookup over the ride rows in _dataList when Init runs, so Init must follow filling
 * _dataList. A repeated id keeps the later row, and an unknown id makes GetConfigById throw
 * KeyNotFoundException. Key and path are constants.
 */
using System.Collections.Generic;
using AlnoLor;
using AutoGen;

namespace AutoGen
{
	public class RideStencilConfig : IConfig
	{
		public const string CONFIG_PATH = "Assets/data/config/RideStencil.json";
		public List<RideStencil> _dataList;
		public const string KEY_NAME = "RideStencil";
		private Dictionary<int, RideStencil> _configMap;

		public void Init()
		{
			_configMap = new Dictionary<int, RideStencil>();
			foreach (var item in _dataList)
			{
				_configMap[item.id] = item;
			}
		}

		public List<RideStencil> GetDataList()
		{
			return _dataList;
		}
		public RideStencil GetConfigById(int id)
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
