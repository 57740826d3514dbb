/*
 * Produces a new UserProfile through one parameterless Create call.
 */
using App.Usr.Data;

namespace App.Usr {
	public interface IUserProfileFactory {
		UserProfile Create ();
	}
}
