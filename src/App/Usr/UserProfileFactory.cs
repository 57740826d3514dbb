/*
 * Create returns a new, empty UserProfile. The private helpers build a level-1 card stored in a
 * team set's OwnedCards under its id, and a customization with the SummonerMale body.
 */
using App.Db;
using App.Usr.Data;

using App.Net;

namespace App.Usr
{
	public class UserProfileFactory : IUserProfileFactory
	{
		private Session session;
		private int unitIdCounter = 1;

		public UserProfileFactory(Session session)
		{
			this.session = session;
		}

		public UserProfile Create()
		{
			return new UserProfile();
		}

		CardInfo AddNewUnit(CardTeams teams, string definitionId, byte stars, string unitId, bool hidden = false)
		{
			var info = new CardInfo();
			info.DefinitionId = definitionId;
			info.Id = unitId;
			info.Level = 1;

			// An existing card with the same id is replaced.
			teams.OwnedCards[unitId] = info;

			return info;
		}

		CustomizationConfig CreateDefaultAvatar()
		{
			var config = new CustomizationConfig();

			config.BodyId = "SummonerMale";
			return config;
		}
	} 
}
