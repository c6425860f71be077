/*
 * One player character row; ShopManager tests unlock_type against the numb threshold to unlock it,
 * and UI_BuyItem shows cost_coin as its coin price.
 */
using AlnoLor;

namespace AutoGen
{
	public class PlayerStencil : IConfigItem
	{
		
		public int id;
		
		public string name;
		
		public string icon_str;
		
		public string model_path;
		
		public string intro;
		
		public int unlock_type;
		
		public int numb;
		
		public int cost_coin;
		
		public int group;
		
		public int swing_audio;
		
		public int move_audio;
		
		public int move2_audio;
		
		public int dead_audio;

		public int ID()
		{
			return id;
		}
		
	}
}
