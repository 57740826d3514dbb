/*
 * Builds a User from the session's current profile and data, giving each new User its own
 * NetActions, and so its own wait flag, over the shared session queue.
 */
using System.Collections.Generic;
using App.Net;

namespace App.Usr
{
	public class UserFactory
	{
		private readonly App.Net.Session session;
		private readonly IScheduler scheduler;

		public UserFactory(App.Net.Session session, IScheduler updateService)
		{
			this.session = session;
			this.scheduler = updateService;
		}

		public User Create()
		{
			return new User(session.UserProfile, session.Data, new NetActions(session.Queue), scheduler);
		}
	}
}
