/*
 * One row of ride configuration, with position, rotation and scale kept as strings; ID() returns
 * id.
 */
using AlnoLor;

namespace AutoGen
{
	public class RideStencil : IConfigItem
	{

		public int id;

		public string name;

		public string position;

		public string rotation;

		public string scale;

		public string icon_str;

		public string model_path;

		public int ID()
		{
			return id;
		}

	}
}
