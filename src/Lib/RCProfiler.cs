/*
 * Times named sections of code with stopwatches kept in a dictionary by name. It records each
 * stopped section's elapsed milliseconds in a second dictionary, then writes that record to a file
 * or mails it. A section is timed by calling StartMeasure and then StopMeasure with the same name.
 * SetMail must run before SendLog, or SendLog only logs an error. Every public method carries
 * Conditional("PROFILER"), so calls to them are dropped at compile time unless the calling code
 * defines that symbol.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Lib
{
	/// <summary>
	/// Provides tools for measuring time. 
	/// </summary>
    public static class RCProfiler
    {
	    private static IDataSaver dataSaver;
        /// <summary>
        /// Running stopwatches by section name; an entry stays here until StopMeasure removes it.
        /// </summary>
        static Dictionary<string, System.Diagnostics.Stopwatch> stopWatches = new Dictionary<string, System.Diagnostics.Stopwatch>();
        /// <summary>
        /// Last elapsed milliseconds per section name; a later stop of the same name replaces the
        /// earlier value rather than adding to it.
        /// </summary>
        static Dictionary<string, long> logs = new Dictionary<string, long>();
        /// <summary>
        /// Stays null until SetMail runs, and SendLog checks it before sending.
        /// </summary>
        static Mail mail = null;

        /// <summary>
        /// Holds the date, device and version that SendLog puts in the mail subject.
        /// </summary>
        private class Log
        {
            public string Date;
            public string Device;
            public string Version;
            public Log()
            {
            }

            public string ToString()
            {
                // Joins the fields with single spaces in the order date, device, version.
                return Date + " " + Device + " " + Version;
            }

        }

        [Conditional("PROFILER")]
        public static void DataSaver(IDataSaver dataSaver)
        {
            RCProfiler.dataSaver = dataSaver;
        }

        [Conditional("PROFILER")]
        public static void SetMail(string userName, string password, string smtp, string host, int port)
        {
            Mail.SmtpServerInfo smtpInfo = new Mail.SmtpServerInfo()
            {
                Smtp = smtp,
                Host = host,
                Port = port,
            };
            mail = Mail.CreateClient(smtpInfo, new Mail.CredentialInfo()
            {
                UserName = userName,
                Password = password
            });
        }

        /// <summary>
        /// Unity's built in profiler.
        /// </summary>
        /// <param name="enabled">If set to <c>true</c> enabled.</param>
        [Conditional("PROFILER")]
        public static void UnityProfilerEnabled(bool enabled)
        {
            UnityEngine.Profiler.enabled = enabled;
        }

        [Conditional("PROFILER")]
        public static void UnityProfilerSetLogFile(string filename)
        {
            UnityEngine.Profiler.logFile = filename;
        }

        [Conditional("PROFILER")]
        public static void UnityProfilerSampleStart(string name)
        {
        }

        [Conditional("PROFILER")]
        public static void UnityProfilerSampleEnd()
        {
        }

        /// <summary>
        /// Wrapper to create and start a Stopwatch with a key
        /// </summary>
        /// <param name="name">Name.</param>
        [Conditional("PROFILER")]
        public static void StartMeasure(string name)
        {
            Stopwatch stopWatch = new Stopwatch();
            // Dictionary.Add throws if the name is already present, so a name must be stopped with
            // remove left true before it can be started again.
            stopWatches.Add(name, stopWatch);
            stopWatch.Start();
        }

        /// <summary>
        /// StopMeasuring using the keyword
        /// </summary>
        /// <param name="name">Name.</param>
        [Conditional("PROFILER")]
        public static void StopMeasure(string name, bool remove = true, bool saveToLog = true)
        {
            System.Diagnostics.Stopwatch stopWatch = null;
            // TryGetValue leaves stopWatch null when the name is missing, which the next check
            // turns into a logged error instead of an exception.
            stopWatches.TryGetValue(name, out stopWatch);
            if (stopWatch == null)
            {
                Dbg.Log.Error("RCProfiler.StopMeasure() no Stopwatch named " + name + " found");
                return;
            }
            stopWatch.Stop();
            // With remove false the stopped stopwatch stays in the dictionary, so a later
            // StopMeasure of that name records the same elapsed time again.
            if (remove)
            {
                stopWatches.Remove(name);
            }
            if (saveToLog)
            {
                if(logs.ContainsKey(name))
                {
                    // Overwrites the old value, so timing one name twice keeps only the second
                    // duration: 40 ms and then 25 ms leaves 25.
                    logs[name] = stopWatch.ElapsedMilliseconds;
                }
                else
                {
                    logs.Add(name, stopWatch.ElapsedMilliseconds);
                }
            }
        }

        [Conditional("PROFILER")]
        public static void ClearLog()
        {
            logs.Clear();
        }

        [Conditional("PROFILER")]
        public static void SaveLog()
        {
            // Only the millisecond record is written here, without the header that GetLogHeader
            // builds for mail.
            string val = IOUtils.Serialize(logs);
            IOUtils.Save(val, "RCProfilerOutput.log");
        }

        private static Log GetLogHeader()
        {
            // Built fresh on each call, so the date is the day of sending, and the version is the
            // version and the bundle code joined by a colon.
            Log header = new Log()
            {
                Device = new DeviceInfo().Name,
                Date = DateTime.Now.ToString("yyyy-MM-dd"),
                Version = Version_Platform.Version()+":"+Version_Platform.BundleCode()
            };
            return header;
        }

        [Conditional("PROFILER")]
        public static void SendLog(string email)
        {
            if (mail != null)
            {
                Log header = GetLogHeader();
                // The subject carries the header, and the body is the serialized millisecond
                // record.
                mail.Send("RCProfiler result for " + header.ToString(), IOUtils.Serialize(logs), email);
            }
			else
			{
				Dbg.Log.Error("RCProfiler.SendLog() mail is no set!");
			}
        }
    }
}
