using System.Collections.Generic;

namespace Fashion
{
	/// <summary>
	/// One fashion piece as the wardrobe shows it: its table row's values and, once owned, the
	/// time the server sent for it.
	/// </summary>
	public class FashionData
	{
		/// <summary>
		/// What a career sees of the piece.
		/// </summary>
		public class CareerData
		{
		}

		public int ID;
		public string fashionName;
		public FashionType FashionType;
		public WeaponType WeaponType;
		public int Quality;
		public int Icon;
		public string OriginDes;
		/// <summary>
		/// How the piece is gained (the table's type).
		/// </summary>
		public int gain;
		public int cost;
		public int limitTime;
		public int limitDays;
		public int sortNum;
		public int exchangeResID;
		public int battlePower;
		/// <summary>
		/// [race, sex] pairs the piece fits; empty for everyone.
		/// </summary>
		public int[][] race;
		/// <summary>
		/// The owned piece's time from the server; 0 when not owned.
		/// </summary>
		public int Time;
		public Dictionary<Career, CareerData> careerDate = new Dictionary<Career, CareerData>();
	}
}
