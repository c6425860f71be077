/*
 * Indexes the player rows in _dataList by id when Init runs, so Init must follow filling
 * _dataList. A repeated id keeps the later row, and GetConfigById throws KeyNotFoundException for
 * a missing id. GetDataList returns the list itself in config order, which ShopManager uses to
 * build the shop.
 */
using System.Collections.Generic;
using AlnoLor;
using AutoGen;

namespace AutoGen
{
	public class PlayerStencilConfig : IConfig
	{
		public const string CONFIG_PATH = "Assets/data/config/PlayerStencil.json";
		public  List<PlayerStencil> _dataList;
		public  const string KEY_NAME = "PlayerStencil";
		private  Dictionary<int, PlayerStencil> _configMap;

		public void Init()
		{
			_configMap = new Dictionary<int, PlayerStencil>();
			foreach (var item in _dataList)
			{
				_configMap[item.id] = item;
			}
		}

		public  List<PlayerStencil> GetDataList()
		{
			return _dataList;
        }
		public  PlayerStencil GetConfigById(int id)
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
