namespace App.Db
{
	using System.Collections.Generic;

	/// <summary>
	/// Zero fields mean that currency is not charged; Items is always created, so it is empty,
	/// never null, on a new Cost.
	/// </summary>
	public class Cost
	{
		public Cost()
		{
			this.Items = new Dictionary<string, int>();
		}
		
		/// <summary>
		/// Amount of soft currency.
		/// </summary>
		public int Soft; 
		
		public int Hard;

		public int Medals;

		/// <summary>
		/// If cost is about stamina.
		/// </summary>
		public int Stamina;
		
		/// <summary>
		/// If cost is about pvp stamina.
		/// </summary>
		public int PvpStamina;
		
		/// <summary>
		/// Key: item id, value: amount of items.
		/// </summary>
		public Dictionary<string, int> Items;
	}
}
