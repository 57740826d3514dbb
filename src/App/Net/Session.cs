/*
 * Holds per-session client state for the networking layer: the user id and session key, both
 * cached in fields and persisted when they change, an offset between the local and server clocks,
 * and references to the session's data, user, queue, PVP connection and boot sequences. Other code
 * raises network errors, world version changes and user desyncs through the Fire methods, which
 * pass them to subscribers of the matching events. A world version change also prompts the player
 * to restart unless a subscriber cancels it.
 */
using UnityEngine;
using App.Ui;

namespace App.Net
{
    public class Session
    {
        private string userId;
        private System.TimeSpan timeOffset;
        private string sessionKey = string.Empty;

        /// <summary>
        /// Loads the stored user key at construction, so UserId has a value before any assignment.
        /// </summary>
        public Session()
        {
            userId = UserSerializer.ReadUserKey();
        }

        public event System.Action<NetError> OnNetError;
        public event System.Action<string, WorldChangeHandling> OnNewWorldVersion;
        public event System.Action OnUserDesync;

        public string UserId
        {
            get { return userId; }
            set
            {
                // Persists only when the value changes, so assigning the same id again skips the
                // write.
                if (userId != value)
                {
                    UserSerializer.SaveUserKey(value);
                    userId = value;
                }
            }
        }

        public string SessionKey
        {
            get {
                // Empty means not yet loaded: the key is read from the data saver on first access
                // and cached. If nothing is stored, empty is returned and the lookup repeats on
                // the next read.
                if (sessionKey == string.Empty)
                {
                    Lib.IDataSaver dataSaver = Root.instance.DataSaver;
                    if (dataSaver.HasKey("sessionKey"))
                    {
                        sessionKey = dataSaver.GetString("sessionKey");
                    }
                }
                return sessionKey;
            }
            set
            {
                if (sessionKey != value)
                {
                    Root.instance.DataSaver.Save("sessionKey", value);
                    sessionKey = value;
                }
            }
        }

        public App.Db.IData Data { get; set; }
        
        public App.Usr.Data.UserProfile UserProfile { get; set; }

        public UserUpdater UserUpdater { get; set; }

        public ServerQueue Queue { get; set; }

        public App.Usr.User User { get; set; }

        public PvpServerConnection PvpServerConnection { get; set; }

        public BootSequence BootSequence { get; set; }
        public BootSequence ResumeSequence { get; set; }

        public void SetServerTime(System.DateTime server)
        {
            System.DateTime local = System.DateTime.UtcNow;
            // The offset is local minus server. With local 12:00:05 and server 12:00:00 it is +5
            // s, so a server time of 12:10:00 maps to 12:10:05 locally.
            timeOffset = local - server;
        }

        public System.DateTime ServerTimeToLocalTime(System.DateTime serverTime)
        {
            return serverTime.Add(timeOffset);
        }

        public long ServerTimeToLocalTime(long serverTime)
        {
            // The offset is rounded up to whole milliseconds, so 5000.4 ms adds 5001. The long is
            // therefore read as a millisecond value.
            return serverTime + (int)System.Math.Ceiling(timeOffset.TotalMilliseconds);
        }

        public void Start()
        {
            if (BootSequence != null)
                BootSequence.Boot();
        }

        public void FireNetError(NetError error)
        {
            if (OnNetError != null)
                OnNetError(error);
        }

        public void FireWorldUpdate(string version)
        {
            var handling = new WorldChangeHandling();
            // With no subscribers nothing happens, not even the restart prompt.
            if (OnNewWorldVersion != null)
            {
                // All subscribers share one handling object, and the prompt is shown unless
                // CancelRestart is true after they have all run.
                OnNewWorldVersion(version, handling);

                if (!handling.CancelRestart)
                {
                    // Shows the version-changed text and passes Root.instance.Restart to the
                    // message box as its callback.
                    UiMessageBox.OpenMessage(string.Empty
                                     , Root.instance.Text.GetText("STR_WARNING_VERSION_CHANGED")
                                     , Root.instance.Restart
                                     , true
                                     , MessageController.FontType.NORMAL); 
                }
            }
        }

        public void FireUserDesync()
        {
            if (OnUserDesync != null)
                OnUserDesync();
        }

        public class WorldChangeHandling
        {
            public bool CancelRestart { get; set; }
        }
    }
}
