/*
 * Indexes the audio rows in _dataList by id for GetConfigById. Init must run after _dataList is
 * filled, and a repeated id keeps the later row. Afterwards, an id absent from the map throws
 * KeyNotFoundException. The key name and JSON load path are constants.
 */
using System.Collections.Generic;
using AlnoLor;
using AutoGen;

namespace AutoGen
{
	public class AudioStencilConfig : IConfig
	{
		public const string CONFIG_PATH = "Assets/data/config/AudioStencil.json";
		public  List<AudioStencil> _dataList;
		public  const string KEY_NAME = "AudioStencil";
		private  Dictionary<int, AudioStencil> _configMap;

		public void Init()
		{
			_configMap = new Dictionary<int, AudioStencil>();
			foreach (var item in _dataList)
			{
				_configMap[item.id] = item;
			}
		}

		public  List<AudioStencil> GetDataList()
		{
			return _dataList;
        }
		public  AudioStencil GetConfigById(int id)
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
