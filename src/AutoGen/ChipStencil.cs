/*
 * One row of chip configuration, linked by rideid; ID() returns id.
 */
using AlnoLor;

namespace AutoGen
{
	public class ChipStencil : IConfigItem
	{
		
		public int id;
		
		public string icon;
		
		public string name;
		
		public int rideid;
		
		public int value;
		
		public int money;

		public int ID()
		{
			return id;
		}
		
	}
}
