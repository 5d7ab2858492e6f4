/*
 * Builds a flat list of Account objects from an AccountSummary fetched with the connection's
 * state, and attaches to each account the profiles of all its web properties. When the summary's
 * item list is null, the result is a single Account that carries only the Google error, not an
 * empty list. Each Profile keeps its web property's name and id and a goals URL, so the account,
 * web property and profile levels survive the flattening.
 */
using System.Collections.Generic;
using System.Data.OleDb;
using System.Linq.Expressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MELMETIX.SSIS.CustomTasks.CommonGoogleAnalytics
{
//Added for Oauth impelementation
public class Account
    {

        public AccountSummary _AccountSummary;
        public bool noAccounts;


        private string _id;

        public string id
        {
            get { return _id; }
            set { _id = value; }
        }
        private string _username;

        public string username
        {
            get { return _username; }
            set { _username = value; }
        }
        private string _name;

        public string name
        {
            get { return _name; }
            set { _name = value; }
        }
        public string webpropertiesUrl;
        public List<string> profileUrls;
        public GoogleError RequestErrorFromGoogle;

        /// <summary>
        /// Starts as an empty list so GetAccounts can add profiles without a null check; the
        /// error-only Account also keeps this empty list.
        /// </summary>
        public List<Profile> profiles = new List<Profile>();

        public static List<Account> GetAccounts(OauthConnection myConnection)
        {
            AccountSummary _AccountSummary = new AccountSummary(myConnection.state);
            List<Account> myAccounts = new List<Account>();
            // A null item list yields one entry whose name and id stay null and whose
            // RequestErrorFromGoogle holds the summary's error; an empty but non-null list yields
            // an empty result.
            if (_AccountSummary.Accounts.items == null)
            {
                myAccounts.Add(new Account
                {
                    RequestErrorFromGoogle=_AccountSummary.RequestErrorFromGoogle
                });
            }
            else
            {
                foreach (AccountSummary.Item actItem in _AccountSummary.Accounts.items)
                {
                    // Every account built in one call gets the connection's quotaUser as its
                    // username.
                    Account myAct = new Account
                    {
                        name = actItem.name,
                        id = actItem.id,
                        username = myConnection.quotaUser
                    };
                    // Null web properties or profiles are skipped, so the account is still added,
                    // just with fewer or no profiles.
                    if (actItem.webProperties != null)
                    {
                        foreach (AccountSummary.WebProperty webProp in actItem.webProperties)
                        {
                            if (webProp.profiles != null)

                            {
                                foreach (AccountSummary.Profile profile in webProp.profiles)
                                {
                                    // For account 123, web property UA-123-1 and profile 456 this
                                    // gives
                                    // .../accounts/123/webproperties/UA-123-1/profiles/456/goals.
                                    string ChildLink = string.Format("https://www.googleapis.com/analytics/v3/management/accounts/{0}/webproperties/{1}/profiles/{2}/goals", actItem.id, webProp.id, profile.id);
                                    myAct.profiles.Add(new Profile
                                    {
                                        name = profile.name,
                                        id = profile.id,
                                        childhref = ChildLink,
                                        webPropertyName = webProp.name,
                                        webPropertyID = webProp.id,
                                        accountId = actItem.id
                                    });
                                }

                            }

                        }
                    }
                    myAccounts.Add(myAct);
                }
            }
            return myAccounts;
        }
    }

}
