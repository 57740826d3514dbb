/*
 * Keeps sound, push and blur settings in the data saver under the keys in OptionsDefs, and applies
 * the sound settings to Root's sound system. Init must run before any other member, because it
 * assigns the root field that the setters and IsBlur use. It writes defaults for missing keys and
 * otherwise applies the stored sound states. The setters apply and persist sound changes at once,
 * while push and blur are only stored.
 */
using App;
using Lib;

namespace App
{
	public class Options : IOptions 
	{
		private Root root;

		public Options ()
		{}

		public void Init()
		{
			root = Root.Instance;

			// On first run SFX defaults to on and is stored without calling MuteSfx, so the sound
			// system keeps whatever state it started in. Later runs mute it if the stored value is
			// false.
			if (!root.DataSaver.HasKey(OptionsDefs.Options.SfxEnabled))
			{
				root.DataSaver.Save(OptionsDefs.Options.SfxEnabled, true);
			}
			else
			{
                root.Sound.MuteSfx(!root.DataSaver.GetBool(OptionsDefs.Options.SfxEnabled));
			}
			if (!root.DataSaver.HasKey(OptionsDefs.Options.MusicEnabled))
			{
                root.DataSaver.Save(OptionsDefs.Options.MusicEnabled, true);
			}
            else
            {
                root.Sound.MuteMusic(!root.DataSaver.GetBool(OptionsDefs.Options.MusicEnabled));
            }

            // Push notifications default to on and blur to off; neither is applied here.
            if (!root.DataSaver.HasKey(OptionsDefs.Options.PushNotifEnabled))
            {
                root.DataSaver.Save(OptionsDefs.Options.PushNotifEnabled, true);
            }

            if (!root.DataSaver.HasKey(OptionsDefs.Options.BlurEnabled))
            {
                root.DataSaver.Save(OptionsDefs.Options.BlurEnabled, false);
            }
		}

        public void SetSfx (bool on)
        {
            root.Sound.MuteSfx(!on);
            root.DataSaver.Save(OptionsDefs.Options.SfxEnabled, on);

        }

        public void SetMusic(bool on)
        {
            root.Sound.MuteMusic(!on);
            root.DataSaver.Save(OptionsDefs.Options.MusicEnabled, on);
        }

        public void SetPushNotif(bool on)
        {
            root.DataSaver.Save(OptionsDefs.Options.PushNotifEnabled, on);
        }

        public void SetBlur(bool on)
        {
            root.DataSaver.Save(OptionsDefs.Options.BlurEnabled, on);
        }

        public bool IsBlur()
        {
            // Reads the stored flag directly; Init writes it when it is missing.
            return root.DataSaver.GetBool(OptionsDefs.Options.BlurEnabled);
        }
	}

    public static class OptionsDefs
    {
        public static class Options
        {
            /// <summary>
            /// Key strings shared by the data saver calls in Options.
            /// </summary>
            public static string SfxEnabled = "SfxEnabled";
            public static string MusicEnabled = "MusicEnabled";
            public static string PushNotifEnabled = "PushNotifEnabled";
            public static string BlurEnabled = "BlurEnabled";
            public static string UseFacebookPhoto = "UseFacebookPhoto";
        }

        public static class Windows
        {
            public static string UnitDetailStats = "UnitStats";
        }
    }
}
