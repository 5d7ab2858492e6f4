/*
 * Reports usage as Measurement Protocol hits. Each public method builds its own hit parameters and
 * passes them to Send, which adds the protocol version, tracking id, client id, hit type, app name
 * and version, and every custom dimension set so far, then POSTs the form body. Custom dimensions
 * are per-instance state: a value set before a hit is included in that hit and in all later hits
 * from the same Tracker. Errors raised while posting are logged and not rethrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using MELMETIX.SSIS.CustomTasks.CommonGoogleAnalytics.Properties;

namespace MELMETIX.SSIS.CustomTasks.CommonGoogleAnalytics
{
    /// <summary>
    /// Usage hits, each posted as a Measurement Protocol hit to Google's collect address. A failed
    /// hit never fails the caller.
    /// </summary>
    public class Tracker
    {
        private const string CollectUrl = "https://www.google-analytics.com/collect";
        /// <summary>
        /// Keyed by parameter name (cd1 to cd6), so setting the same dimension twice keeps only the
        /// later value, and every key present is appended to each hit.
        /// </summary>
        private readonly Dictionary<string, string> customDimensions = new Dictionary<string, string>();

        public string cId { get; private set; }

        public Tracker()
        {
            // A new GUID per instance, so all hits from one Tracker share a client id, while two
            // Trackers report as two clients.
            cId = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// The setters only store values and send nothing themselves; the next hit carries them,
        /// and a null value goes out as an empty string.
        /// </summary>
        public void setQuotaUser(string quotaUser) { customDimensions["cd1"] = quotaUser; }
        public void setMaxResults(string maxResults) { customDimensions["cd2"] = maxResults; }
        public void setNumberOfDays(string numberOfDays) { customDimensions["cd3"] = numberOfDays; }
        public void setNumberOfRequestStrings(string numberOfRequestStrings) { customDimensions["cd4"] = numberOfRequestStrings; }
        public void setLooping(string looping) { customDimensions["cd5"] = looping; }
        public void setSampled(string sampled) { customDimensions["cd6"] = sampled; }

        public void ScreenView(string screenName)
        {
            Send("screenview", "cd=" + Uri.EscapeDataString(screenName));
        }

        public void ScreenView(string screenName, int rows, int requests)
        {
            // cm1 and cm2 are integers, so they are appended without escaping.
            Send("screenview", "cd=" + Uri.EscapeDataString(screenName) + "&cm1=" + rows + "&cm2=" + requests);
        }

        public void sendEvent(string category, string action, string label, string value)
        {
            Send("event", "ec=" + Uri.EscapeDataString(category) + "&ea=" + Uri.EscapeDataString(action) + "&el=" + Uri.EscapeDataString(label) + "&ev=" + Uri.EscapeDataString(value));
        }

        public void sendException(string description, int fatal)
        {
            Send("exception", "exd=" + Uri.EscapeDataString(description) + "&exf=" + fatal);
        }

        public void UserTimeing(string category, string variable, string label, string time)
        {
            Send("timing", "utc=" + Uri.EscapeDataString(category) + "&utv=" + Uri.EscapeDataString(variable) + "&utl=" + Uri.EscapeDataString(label) + "&utt=" + Uri.EscapeDataString(time));
        }

        private void Send(string hitType, string parameters)
        {
            // For a screen view this yields a body such as
            // "v=1&tid=...&cid=<guid>&t=screenview&an=...&av=...&cd=Main&cd1=...". The hit's own
            // parameters come before the custom dimensions.
            string body = "v=1&tid=" + Uri.EscapeDataString(Resources.TrackerWebProperty) + "&cid=" + cId + "&t=" + hitType
                + "&an=" + Uri.EscapeDataString(Resources.TrackerAppName) + "&av=" + Uri.EscapeDataString(Resources.TrackerAppVersion)
                + "&" + parameters + string.Concat(customDimensions.Select(d => "&" + d.Key + "=" + Uri.EscapeDataString(d.Value ?? "")));
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(CollectUrl);
                request.Method = "POST";
                // 5000 ms bounds how long the caller is held up if the collect address does not
                // answer.
                request.Timeout = 5000;
                request.ContentType = "application/x-www-form-urlencoded";
                byte[] data = Encoding.UTF8.GetBytes(body);
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }
                // Only the response's existence matters; it is closed at once so the connection is
                // released.
                request.GetResponse().Close();
            }
            catch (Exception ex)
            {
                // The message is recorded with the hit type and swallowed, so tracking never stops
                // the task's own work.
                DebugLog.log("Tracker", hitType, ex.Message);
            }
        }
    }
}
