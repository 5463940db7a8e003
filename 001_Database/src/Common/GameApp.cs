using PelnoTra;

namespace Common
{
	/// <summary>
	/// Answers about the running game that belong to no single manager.
	/// </summary>
	public class GameApp : Singleton<GameApp>
	{
		/// <summary>
		/// True when the bike race the local player is in is his own: he leads the team that
		/// entered it, so he steers.
		/// </summary>
		public bool isOwnRace
		{
			get { return Singleton<BikeRaceManager>.Instance.IsLeader(LPersistentData.lpRoleId); }
		}
	}
}
