/*
 * One id, data and desc configuration row; ID() returns id.
 */
using AlnoLor;

namespace AutoGen
{
	public class Disperse : IConfigItem
	{
		
		public int id;
		
		public int data;
		
		public string desc;

		public int ID()
		{
			return id;
		}
		
	}
}
