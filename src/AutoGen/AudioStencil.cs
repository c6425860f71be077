/*
 * One row of audio configuration data; ID() returns the id field.
 */
using AlnoLor;

namespace AutoGen
{
	public class AudioStencil : IConfigItem
	{
		
		public int id;
		
		public string name;
		
		public int loop;
		
		public int priority;
		
		public string desc;

		public int ID()
		{
			return id;
		}
		
	}
}
