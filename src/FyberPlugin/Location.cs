/*
 * Longitude and latitude stored as doubles, with no range checks.
 */
namespace FyberPlugin
{
	public class Location
	{
		public Location()
		{
		}

		public double Long
		{
			get;
			set;
		}

		public double Lat
		{
			get;
			set;
		}
	}
}
