using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace MELMETIX.SSIS.CustomTasks.CommonGoogleAnalytics
{
    /// <summary>
    /// A goal of a view, read from the Management API.
    /// </summary>
    public class Goal
    {
        public string id { get; set; }
        public string name { get; set; }
        public JToken JsonResponseError { get; set; }

        /// <summary>
        /// The profile a goal filter belongs to.
        /// </summary>
        public class filter
        {
            public string profileId { get; set; }
        }

        /// <summary>
        /// The goals at url (a view's goals address); on a Google error one Goal carrying it.
        /// </summary>
        public static List<Goal> get(OauthConnection connection, string url)
        {
            List<Goal> goals = new List<Goal>();
            JObject result = JObject.Parse(new WebReader().Get(url, connection.state, ""));
            if (result.SelectToken("error") != null)
            {
                goals.Add(new Goal { JsonResponseError = result.SelectToken("error") });
            }
            else if (result.SelectToken("items") != null)
            {
                foreach (JToken item in result.SelectToken("items"))
                {
                    goals.Add(new Goal { id = (string)item.SelectToken("id"), name = (string)item.SelectToken("name") });
                }
            }
            return goals;
        }
    }
}
