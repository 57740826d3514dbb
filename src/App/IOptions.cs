/*
 * Toggles sfx, music, notifications and blur; only blur can be read back.
 */
namespace App
{
	public interface IOptions
	{
		void	SetSfx	(bool on);
		void	SetMusic(bool on);
		void	SetPushNotif(bool on);
		void	SetBlur(bool on);

		bool	IsBlur ();
	}
}
