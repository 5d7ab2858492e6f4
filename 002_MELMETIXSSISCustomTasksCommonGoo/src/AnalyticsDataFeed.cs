using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using MELMETIX.SSIS.CustomTasks.CommonGoogleAnalytics.Properties;
using DotNetOpenAuth.OAuth2;

namespace MELMETIX.SSIS.CustomTasks.CommonGoogleAnalytics
{
    public class AnalyticsDataFeed
    {
        #region properties

        private List<Query> _finalQueries;
        public List<Query> finalQueries
        {
            get { return _finalQueries; }
            set { _finalQueries = value; }
        }

        private OauthConnection _myConnection;
        /// <summary>
        /// OAuth Connection to Google
        /// </summary>
        public OauthConnection MyConnection
        {
            get { return _myConnection; }
            set { _myConnection = value; }
        }

        private List<Dimension> _dimensions;
        public List<Dimension> Dimensions
        {
            get { return _dimensions; }
            set { _dimensions = value; }
        }

        private List<Mesure> _mesures;
        public List<Mesure> Mesures
        {
            get { return _mesures; }
            set { _mesures = value; }
        }

        private String _startDate;
        public String StartDate
        {
            get { return _startDate; }
            set { _startDate = value; }
        }

        private String _endDate;
        public String EndDate
        {
            get { return _endDate; }
            set { _endDate = value; }
        }

        private String _Loopfilters;
        /// <summary>
        /// The filters for the full loop type dimensions
        /// </summary>
        public String LoopFilters
        {
            get { return _Loopfilters; }
        }

        private LoopField _FinalLoopField;
        public LoopField FinalLoopField
        {
            get { return _FinalLoopField; }
            set { _FinalLoopField = value; }
        }

        public JToken _JsonResponseError;
        public JToken JsonResponseError
        {
            get { return _JsonResponseError; }
            set { _JsonResponseError = value; }
        }

        public Boolean FeedDone;

        public class Query
        {
            private string _ProfileId = String.Empty;
            public String ProfileId
            {
                get { return _ProfileId; }
                set { _ProfileId = value; }
            }

            private String _Query = String.Empty;
            public String MainQuery
            {
                get { return _Query; }
                set { _Query = value; }
            }

            public string GoalFilter { get; set; }

            private List<Column> _Columns = new List<Column>();
            public List<Column> Columns
            {
                get { return _Columns; }
                set { _Columns = value; }
            }

            /// <summary>
            /// Returns the column names joined by commas in column order, or an empty string when
            /// there are no columns.
            /// </summary>
            public String exportColumns
            {
                get
                {
                    string ret = string.Empty;
                    foreach (Column o in Columns)
                    {
                        if (string.IsNullOrEmpty(ret))
                            ret = o.name;
                        else
                            ret += "," + o.name;
                    }
                    return ret;
                }
            }
        }
        #endregion

        private String _request;
        public String request
        {
            get { return _request; }
            set { _request = value; }
        }

        private String _maxResults;
        /// <summary>
        /// How many rows to export for each requested combination
        /// </summary>
        public String maxResults
        {
            get { return _maxResults; }
            set { _maxResults = value; }
        }

        private String _NrOfDaysToLoopBy;
        /// <summary>
        /// How many days to make one request with date dimensions
        /// </summary>
        public String NrOfDaysToLoopBy
        {
            get { return _NrOfDaysToLoopBy; }
            set { _NrOfDaysToLoopBy = value; }
        }

        public static String GetPropertynrOfDaysToLoopOver()
        {
            return Resources.NrOfDaysToLoopBy;
        }

        public static String GetPropertymaxResults()
        {
            return Resources.maxResults;
        }

        public AnalyticsDataFeed()
        {
            // Both dates default to the smallest DateTime, formatted as yyyy-MM-dd. Init or the
            // caller is expected to overwrite them before GetDateList parses them.
            StartDate = DateTime.MinValue.ToString("yyyy-MM-dd");
            EndDate = DateTime.MinValue.ToString("yyyy-MM-dd");
            MyConnection = new OauthConnection();
            Dimensions = new List<Dimension>();
            Mesures = new List<Mesure>();
            maxResults = Resources.maxResults;
            NrOfDaysToLoopBy = Resources.NrOfDaysToLoopBy;
        }

        /// <summary>
        /// Creates a data feed for the given period, connection, dimensions and measures. Dimensions beyond 7 are moved to the loop filters.
        /// </summary>
        /// <param name="pStartDate">Start date (yyyy-MM-dd)</param>
        /// <param name="pEndDate">End date (yyyy-MM-dd)</param>
        /// <param name="pConnection">The OAuth connection</param>
        /// <param name="pDimensions">The selected dimensions</param>
        /// <param name="pMesures">The selected measures</param>
        /// <returns>The prepared AnalyticsDataFeed object</returns>
        public static AnalyticsDataFeed Init(String pStartDate, String pEndDate, OauthConnection pConnection, String pDimensions, String pMesures)
        {
            AnalyticsDataFeed ret = new AnalyticsDataFeed();
            ret.StartDate = pStartDate;
            ret.EndDate = pEndDate;
            ret.MyConnection = pConnection;
            ret.Mesures = Mesure.GetListRunTime(pMesures);
            List<Dimension> dims = Dimension.GetListRunTime(pDimensions);
            //Make sure the dimensionlist is no longer than 7
            if (dims.Count > 7)
            {
                //First add the ones that does not have the possibility of setting up as loop field
                ret._dimensions = dims.Where(a => a.Loopable == false).ToList();
                //Then add the loopable ones until we have 7
                List<Dimension> loopableDims = dims.Where(a => a.Loopable == true).ToList();
                // Non-loopable dimensions are never moved to the loop filters, so the request
                // keeps all of them. Loopable ones are then taken in their original order until
                // the list holds 7; if the non-loopable ones already number 7 or more, none are
                // added.
                while (ret._dimensions.Count < 7)
                {
                    Dimension notLoopable = loopableDims.First();
                    ret._dimensions.Add(notLoopable);
                    loopableDims.Remove(notLoopable);
                }
                //The reamining loopable dimensions are added to the loopfilterarray
                ret._Loopfilters = Dimension.GetDataFeedString(loopableDims);
                //If no dimensions are left, we need to add 1 loopable dimension back again
                if (ret._dimensions.Count == 0)
                {
                    //add the firs able to loop dimensions back again
                    ret._dimensions = (new List<Dimension>
                    {
                        dims.Where(a=>a.Loopable == true).First()
                    });

                    //but we remove that dimension from the loopstring again so we don't get the same value twice in the dimesion list
                    ret._Loopfilters = ret._Loopfilters.Replace(ret._dimensions.First().APIName, "");
                }
            }
            else
            {
                // With 7 or fewer dimensions all of them go straight into the request, and an
                // empty loop filter string means no looping.
                ret._dimensions = dims;
                ret._Loopfilters = "";
            }
            return ret;
        }

        public List<String> GetDateList()
        {
            String sdate = this.StartDate;
            String edate = this.EndDate;

            // Both dates must be exactly yyyy-MM-dd; ParseExact throws on any other shape.
            DateTime dStartDate = DateTime.ParseExact(sdate, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
            DateTime dEndDate = DateTime.ParseExact(edate, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
            int dateInterval = 0; //0 = entire interval with one request
            // NumberStyles.Any with the invariant culture accepts values such as " 7 ". Anything
            // that does not parse falls back to 0, which means one request for the whole period.
            Boolean IntervalSucces = Int32.TryParse(this.NrOfDaysToLoopBy, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out dateInterval);
            if (IntervalSucces == false) dateInterval = 0; //if we could not parse the value, then do the entire interval in one request without date dividing
            List<String> dates = new List<String>();
            //when start and end is same date or interval is set to 0 then we will not devide the interval into multiple request
            if (dStartDate == dEndDate || dateInterval == 0)
            {
                // Each entry is a query-string fragment without a leading '&'; getRequeststrings
                // adds the separator.
                dates.Add("start-date=" + StartDate + "&end-date=" + EndDate);
            }
            else
            {
                TimeSpan ts = dEndDate - dStartDate;
                // The range includes both ends. For example, start and end one day apart give 2
                // days, not 1.
                int days = Convert.ToInt32(ts.TotalDays + 1); //we need to add one to the difference as we want to return 1 day if we want to get yesterdays values.
                // Splits the range into full chunks plus a remainder. For example, 10 days with an
                // interval of 3 give Xdays = 3 and mod = 1, so the chunks are 3, 3, 3 and 1 day
                // long.
                int Xdays = days / dateInterval; // x days if dateinterval=3 then
                int mod = days % dateInterval; // and xx days
                int index = 0; //index of how many times we did a run in the loop below.
                DateTime d1 = dStartDate; //dStartDate cannot be modified so we create a copy to use and change
                DateTime d2;
                for (; index < Xdays; ++index)
                {
                    // Each chunk starts from the original start date, so no chunk depends on the
                    // previous one. Chunk i covers days i*interval through i*interval+interval-1.
                    d1 = dStartDate.AddDays(index * dateInterval);
                    d2 = d1.AddDays(dateInterval - 1);
                    dates.Add("start-date=" + d1.ToString("yyyy-MM-dd") + "&end-date=" + d2.ToString("yyyy-MM-dd"));
                }
                if (mod > 0)
                {
                    // index equals Xdays after the loop, so the remainder chunk starts right after
                    // the last full chunk and ends on the end date.
                    d1 = dStartDate.AddDays(index * dateInterval);
                    d2 = d1.AddDays(mod - 1);
                    dates.Add("start-date=" + d1.ToString("yyyy-MM-dd") + "&end-date=" + d2.ToString("yyyy-MM-dd"));
                }
            }
            return dates;
        }



        /// <summary>
        /// Creates all the request strings we need ot get the requested data
        /// </summary>
        /// <returns></returns>
        public static AnalyticsDataFeed getRequeststrings(AnalyticsDataFeed myfeed, Tracker GATracker)
        {
            myfeed.finalQueries = new List<Query>();
            //Build up the base URL with the dimensions on basis of the dimensions chosen
            List<String> URLBase = new List<String>();
            URLBase.Add("quotaUser=" + myfeed._myConnection.quotaUser);
            URLBase.Add("max-results=" + myfeed.maxResults);
            URLBase.Add("samplingLevel=HIGHER_PRECISION");
            URLBase.Add("dimensions=" + Dimension.GetDataFeedString(myfeed.Dimensions));
            // The shared part of every request URL. The profile ids, metrics, filters and dates
            // are appended per query below.
            String url = Resources.CoreReportingAPIURL + "?" + String.Join("&", URLBase.ToArray());
            List<Column> dimensionList = new List<Column>();
            //For each dimension add the column
            foreach (Dimension d in myfeed.Dimensions)
            {
                Column newcol = new Column();
                newcol.columnType = "DIMENSION";
                newcol.dimension = d;
                newcol.dataType = d.DataType;
                newcol.displayName = d.Name;
                newcol.name = d.APIName;
                newcol.type = "ROW";
                newcol.requestName = d.APIName;
                newcol.setSystemType();
                dimensionList.Add(newcol);
            } 
            // Filters are built per profile from the loop filter dimensions. The result is checked
            // before any other work, so an error stops the whole build.
            List<LoopField> filters = LoopField.BuildFilters(myfeed, GATracker);

            //if we have an error, we have a distinct filter which reurns an error
            if (filters.Count == 1  &&  filters.FirstOrDefault().JsonResponseError != null)
            {
                myfeed.finalQueries = new List<Query>();
                myfeed.JsonResponseError = filters.FirstOrDefault().JsonResponseError;
                return myfeed;
            }

            
            List<Mesure> goalMesures = new List<Mesure>();
            // Goal metrics are recognised by the placeholder "goalXX" in their API name, compared
            // case-insensitively. They are expanded once per goal, while all other metrics are
            // requested once per profile.
            goalMesures = myfeed.Mesures.Where(a => a.APIName.ToString().ToLower().Contains("goalxx")).ToList();

            List<Mesure> otherMesures = new List<Mesure>();
            otherMesures = myfeed.Mesures.Where(a => !a.APIName.ToString().ToLower().Contains("goalxx")).ToList();
    
            //First add any other metrics we are asking on:    
            String otherMesuresNames = "";
            List<Column> mesureList = new List<Column>();
            foreach (Mesure m in otherMesures)
            {
                Column newcol = new Column();
                newcol.columnType = "MESURE";
                newcol.mesure = m;
                newcol.dataType = m.DataType;
                newcol.displayName = m.Name;
                newcol.type = "ROW";
                newcol.requestName = m.APIName;
                newcol.name = m.APIName;
                newcol.setSystemType();
                // Comma-joined metric names. For example, m1 and m2 give "m1,m2", and no other
                // metrics gives "".
                otherMesuresNames += otherMesuresNames.Length == 0 ? m.APIName : "," + m.APIName;
                mesureList.Add(newcol);
            }

            //When goal metrics are requested, the profiles are loaded through the connection
            List<Profile> profiles;
            // Only goal metrics need the connection passed in here, since each profile's goals are
            // fetched through it below.
            if (goalMesures.Count > 0)
            {
                profiles = Profile.GetProfileList(myfeed.MyConnection.SelectedProfiles, myfeed.MyConnection);
            }
            else
                profiles = Profile.GetProfileList(myfeed.MyConnection.SelectedProfiles);

            //for each profile we have we need to add it as a parameter to the query
            List<Query> queries = new List<Query>();
            foreach (Profile prof in profiles)
            {
                //Add the profile properties as a dimension
                Column profileIdCol = new Column();
                profileIdCol.name = "ProfileId";
                profileIdCol.displayName = "profileId";
                profileIdCol.columnType = "PROFILEID";
                profileIdCol.dataType = "STRING";
                profileIdCol.type = "SYSTEM";
                profileIdCol.setSystemType();
                profileIdCol.staticValue = prof.id;
                List<Column> profileCols = new List<Column>();
                profileCols.Add(profileIdCol);
                profileCols.AddRange(dimensionList);
                profileCols.AddRange(mesureList);

                //the filters to be used for each goal and bool for goals defined for this profile
                List<Goal.filter> goalfilters = new List<Goal.filter>();

                //Create a query with default columns
                List<Query> newQueries = new List<Query>();
                // Starts with '&' because it is appended directly after the base URL's query
                // string.
                String profgoalquery = "&ids=" + prof.RequestId + "&metrics=" + otherMesuresNames;

                if (goalMesures.Count > 0)
                {
                    //get all the Goals in the profile if not already set
                    if (prof.Goals.Count == 0)
                    {
                        // Goals are loaded only once per profile, and a profile that already has
                        // goals is not queried again. A single goal carrying a JSON error means
                        // loading failed, so the whole build stops with that error.
                        prof.getGoals(myfeed.MyConnection);
                        if (prof.Goals.Count == 1 && prof.Goals.FirstOrDefault().JsonResponseError != null)
                        {
                            myfeed.finalQueries = new List<Query>();
                            myfeed.JsonResponseError = prof.Goals.FirstOrDefault().JsonResponseError;
                            return myfeed;
                        }
                        

                    }
                        foreach (Goal mygoal in prof.Goals)
                        {
                        //only goals with a numeric id are used
                        int intResult;
                        // Goal ids that do not parse as integers are skipped entirely, so such a
                        // goal produces no query.
                        if (Int32.TryParse(mygoal.id, out intResult))
                        {
                            Goal.filter filter = new Goal.filter();
                            filter.profileId = prof.id;
                            Column goalIdCol = new Column();
                            goalIdCol.name = "GoalNumber";
                            goalIdCol.displayName = "GoalNumber";
                            goalIdCol.columnType = "GOALNUMBER";
                            goalIdCol.dataType = "STRING";
                            goalIdCol.type = "SYSTEM";
                            goalIdCol.staticValue = mygoal.id;
                            goalIdCol.setSystemType();

                            Column goalName = new Column();
                            goalName.name = "GoalName";
                            goalName.displayName = "GoalName";
                            goalName.columnType = "GOALNAME";
                            goalName.dataType = "STRING";
                            goalName.type = "SYSTEM";
                            goalName.staticValue = mygoal.name;
                            goalName.setSystemType();

                            //we add the profileinfo to the query
                            Query newquery = new Query();
                            newquery.ProfileId = prof.id;
                            newquery.Columns.AddRange(profileCols);
                            newquery.Columns.Add(goalIdCol);
                            newquery.Columns.Add(goalName);

                            //we power thourh the goal metirces we are looking at and add the column and create filter
                            List<String> mesuresnames = new List<String>();
                            foreach (Mesure gm in goalMesures)
                            {
                                // The placeholder XX is replaced by the goal id. For example,
                                // ga:goalXXCompletions with goal 4 becomes ga:goal4Completions.
                                // The column name keeps the placeholder so every goal maps to the
                                // same output column.
                                mesuresnames.Add(gm.APIName.Replace("XX", mygoal.id));
                                Column newcol = new Column();
                                newcol.columnType = "MESURE";
                                newcol.mesure = gm;
                                newcol.dataType = gm.DataType;
                                newcol.name = gm.APIName;
                                // The display name drops both the placeholder and the "ga:"
                                // prefix. For example, ga:goalXXCompletions becomes
                                // goalCompletions.
                                newcol.displayName = gm.APIName.Replace("XX", "").Replace("ga:", "");
                                newcol.requestName = gm.APIName.Replace("XX", mygoal.id);
                                newcol.type = "ROW";
                                newcol.setSystemType();
                                newquery.Columns.Add(newcol);

                                //we sum all the filters for all goals in one
                                if (newquery.GoalFilter != null)
                                    newquery.GoalFilter += "," + gm.APIName.Replace("XX", mygoal.id) + ">0";
                                else
                                    newquery.GoalFilter += gm.APIName.Replace("XX", mygoal.id) + ">0";
                            }

                            //add the goal metrices to the request
                            if (otherMesuresNames == "")
                                newquery.MainQuery = profgoalquery + String.Join(",", mesuresnames.ToArray());
                            else
                                newquery.MainQuery = profgoalquery + "," + String.Join(",", mesuresnames.ToArray());
                            //we only add the filters which match a goal in a profile
                            newQueries.Add(newquery);

                            //and add them to the list we use to make request distinct for profiles
                            goalfilters.Add(filter);
                            }
                        }
                }
                else
                {
                    //We don't look at goals
                    //we add the profileinfo to the query
                    Query newquery = new Query();
                    newquery.ProfileId = prof.id;
                    newquery.Columns.AddRange(profileCols);
                    newquery.MainQuery = profgoalquery;
                    newQueries.Add(newquery);
                }

                //and we make combinations with the specified distinct filters to filter out differences in profiles regadless if we look at goals
                if (filters.Where(a => a.ProfileId == prof.id).Count() > 0)
                {
                    foreach (LoopField l in filters.Where(a => a.ProfileId == prof.id))
                    {
                        //filter, on this profile
                        foreach (Query oldq in newQueries.Where(a => a.ProfileId == prof.id))
                        {
                            //add the two columns to each query
                            Query newq = new Query();
                            newq.ProfileId = oldq.ProfileId;
                            newq.Columns.AddRange(oldq.Columns);
                            newq.Columns.AddRange(l.Columns);
                            newq.MainQuery = url + oldq.MainQuery + "&filters=" + l.Filters;
                            queries.Add(newq);

                        }
                    }
                }
                else
                {
                    //update and create new query due to the goals is split between profiles but no distinct dimension is selected
                    foreach (Query oldq in newQueries.Where(a => a.ProfileId == prof.id))
                    {
                        Query newq = new Query();
                        newq.ProfileId = oldq.ProfileId;
                        newq.Columns.AddRange(oldq.Columns);
                        newq.MainQuery = url + oldq.MainQuery;
                        // GoalFilter is set only on goal queries, so plain profile queries get no
                        // filters parameter.
                        if (oldq.GoalFilter != null)
                        {
                            newq.MainQuery = newq.MainQuery + "&filters=" + oldq.GoalFilter;
                        }
                        queries.Add(newq);
                    }
                }
            }

            //we use datelooping to do multiple requests with date intervals not entire period in once
            foreach (String date in myfeed.GetDateList())
            {
                //we can have multiple goals and the dimensions are already added to the goals. We just need to add each goal
                foreach (Query q in queries)
                {
                    //add the dimensions we need
                    Query newq = new Query();
                    newq.ProfileId = q.ProfileId;
                    newq.Columns.AddRange(q.Columns);
                    // The date fragment is appended last, after any filters.
                    newq.MainQuery =q.MainQuery + "&" + date;
                    myfeed.finalQueries.Add(newq);
                }
            }

            return myfeed;
        }
    }
}
