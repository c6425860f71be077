/*
 * One row of box configuration holding reward, level and unlock cost fields, with num and odds
 * kept as strings; ID() returns id.
 */
using AlnoLor;

namespace AutoGen
{
	public class BoxStencil : IConfigItem
	{
		
		public int id;
		
		public string name;
		
		public string icon;
		
		public int level;
		
		public int reward_coin;
		
		public string reward_item;
		
		public string num;
		
		public string odds;
		
		public int unlock_time;
		
		public int unlock_coin;

		public int ID()
		{
			return id;
		}
		
	}
}
