/*
 * Holds one analytics profile (id, names, owning account and property, goals link) plus static
 * helpers that find profiles in a list of accounts or turn a comma-separated id string into
 * profiles. Ids appear in two forms: bare in id, and with a "ga:" prefix in RequestId and in the
 * joined feed string. Goals load lazily through getGoals, which fetches by childhref, so childhref
 * must be set before that call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace MELMETIX.SSIS.CustomTasks.CommonGoogleAnalytics
{
    public class Profile
    {
        private string _id;
        private string _webPropertyName;
        private string _accountId;
        private string _webPropertyID;
        private string _name;
        private String _childhref;
        /// <summary>
        /// Starts empty, and getGoals treats an empty list as not yet loaded, so a profile that
        /// really has no goals is fetched again on each call.
        /// </summary>
        private List<Goal> _Goals = new List<Goal>();

        public string id
        {
            get { return _id; }
            set { _id = value; }
        }
        public string RequestId
        {
            get { return "ga:" + _id; }
        }
        public string webPropertyName
        {
            get { return _webPropertyName; }
            set { _webPropertyName = value; }
        }
        public string accountId
        {
            get { return _accountId; }
            set { _accountId = value; }
        }
        public string webPropertyID
        {
            get { return _webPropertyID; }
            set { _webPropertyID = value; }
        }
        public string name
        {
            get { return _name; }
            set { _name = value; }
        }

        public List<Goal> Goals
        {
            get { return _Goals; }

        }

        public string childhref
        {
            get { return _childhref; }
            set { _childhref = value; }
        }


        public Profile()
        {
            id = "";
            name = "";

        }

        /// <summary>
        /// Scans accounts in order and returns the first profile whose name or id equals
        /// ProfileName. With no match it returns a new Profile with empty id and name, never null.
        /// </summary>
        public static Profile Find(List<Account> MyAccounts, string ProfileName)
        {
            Profile _profile = new Profile();
            foreach (Account acc in MyAccounts)
            {
                foreach (Profile prof in acc.profiles)
                {
                    if ((prof.name == ProfileName || prof.id == ProfileName))
                    {
                        return prof;
                    }
                }
            }

            return _profile;
        }

        /// <summary>
        /// Gives every id a "ga:" prefix and joins them with commas, e.g. ids 123 and 456 give
        /// "ga:123,ga:456"; an empty list gives an empty string.
        /// </summary>
        public static string GetDataFeedString(List<Profile> myProfiles)
        {
            string Ret = "";
            foreach (Profile p in myProfiles)
            {
                Ret = (Ret == "") ? "ga:" + p.id : Ret + ",ga:" + p.id;

            }
            return Ret;
        }

        /// <summary>
        /// Splits on commas without trimming, so "1, 2" yields ids "1" and " 2", and an empty input
        /// yields one profile with an empty id. The profiles carry only an id.
        /// </summary>
        public static List<Profile> GetProfileList(string myProfiles)
        {
            List<Profile> Ret = new List<Profile>();
            string[] _Splitter = System.Text.RegularExpressions.Regex.Split(myProfiles, ",");
            foreach (string d in _Splitter)
            {
                Profile tmpProfile = new Profile();
                tmpProfile.id = d;
                Ret.Add(tmpProfile);
            }
            return Ret;
        }

        /// <summary>
        /// Resolves each id against the accounts fetched from the connection and returns the full
        /// profile objects in input order. Ids found in no account are dropped, and repeated ids
        /// appear repeatedly.
        /// </summary>
        public static List<Profile> GetProfileList(string myProfiles, OauthConnection myConnection)
        {
            List<Profile> toret = new List<Profile>();
            List<Account> accs = Account.GetAccounts(myConnection);
            string[] _Splitter = Regex.Split(myProfiles, ",");
            Profile p;
            foreach (string d in _Splitter)
            {
                Account acc = accs.Where(a => a.profiles.Exists(b => b.id == d)).FirstOrDefault();
                p = (acc == null) ? null : acc.profiles.Where(a => a.id == d).FirstOrDefault();
                if (p != null)
                {
                    toret.Add(p);    
                }                
                p = null;                
            }

            return toret;
        }

        public void getGoals(OauthConnection pConnection)
        {            
                if (_Goals.Count == 0)
                {
                    // Pauses 200 ms before every goals fetch.
                    System.Threading.Thread.Sleep(200);
                    _Goals = Goal.get(pConnection, childhref);
                }
        }
    }
}
