/*
 * Fetches Google Analytics report data over an OAuth connection, one JSON page per getdataJson
 * call. Each call picks the URI to send: a pending Rerun comes first, then the nextLink kept from
 * the previous response, then the main request URL. It appends the current access token, and it
 * first refreshes the connection if the token expires within five minutes. processResponse parses
 * the reply into the public JsonResponse fields, which both the caller and the next call read. On
 * an error reply the failed URI is kept in Rerun, and HandelErrors retries by calling getdataJson
 * again after a growing sleep, so retries nest as recursion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DotNetOpenAuth.Messaging;
using Newtonsoft.Json.Linq;

namespace MELMETIX.SSIS.CustomTasks.CommonGoogleAnalytics
{
    /// <summary>
    /// Class used to retrieve data from GoogleAnalytics This is a 3 stage process
    /// ---------------------------------------------------------------------------
    /// 1. Create the connection.
    /// 
    /// 2. Create an instance of retrieveData and pass the connection and the request URL to it _retrieveData = new RetrieveData(_myConnection, RequestURL);
    /// 
    /// 3. Call the class to retrieve the results - _retrieveData.getdataJson();
    /// 
    /// The code will manage the follow on links.
    /// </summary>
    public class RetrieveData
    {
        /// <summary>
        /// These fields hold the last parsed response and persist between calls. An error reply
        /// updates only JsonResponseError, so the other fields keep the previous page's values.
        /// </summary>
        public JToken JsonResponseError;
        public JToken JsonResponseFilters;
        public JArray JsonResponseRows;
        public string JsonResponseSelfLink;
        public string JsonResponseNextLink;
        public string JsonResponseContainsSampledData;
        public JToken JsonResponseProfileId;
        public JArray JsonResponseColumnHeaders;
        public JToken JsonResponseDimensions;
        public JToken JsonResponseMetrics;
        public JToken JsonResponseStartIndex;
        public JToken JsonResponseMaxResults;
        public JToken JsonResponseStartDate;
        public JToken JsonResponseEndDate;

        // If the Response requires a rerun thwn this is set to what was the last result.
        public string Rerun = null;

        /// <summary>
        /// totalResults is the response's count for the whole query, while _RowsReturned counts
        /// only the rows in the current page.
        /// </summary>
        private int _totalResults = 0;
        private int _RowsReturned = 0;
        private int _resultsCount = 0;

        public OauthConnection _myConnection { get; set; }

        private string _RequestURL { get; set; }

        public string RequestURL
        {
            get
            {
                return _RequestURL;
            }
        }

        public int totalResults
        {
            get
            {
                return _totalResults;
            }
            set
            {
                _totalResults = value;
            }
        }

        public int RowsReturned
        {
            get
            {
                return _RowsReturned;
            }
            set
            { 
                _RowsReturned = value;
            }
        }

        public int resultsCount
        {
            get
            {
                return _resultsCount;
            }
            set
            {
                _resultsCount = value;
            }
        }

        /// <summary>
        /// Built once, from the first response that has columnHeaders, and reused for every later
        /// page of this instance.
        /// </summary>
        private List<Column> _ResultColumns = new List<Column>();
        /// <summary>
        /// List of columns returned in the retrieved data
        /// </summary>
        public List<Column> ResultColumns
        {
            get
            {
                return _ResultColumns;
            }
        }

        /// <summary>
        /// Holds the full URI last sent, token included; Rerun is derived from it with the token
        /// removed.
        /// </summary>
        private string _RequestedURI = "";

        public string RequestedURI
        {
            get
            {
                return _RequestedURI;
            }
        }

        /// <summary>
        /// A successful request does not clear this counter; only resetSleepCounter does. Retries
        /// used on earlier pages therefore reduce the budget left for later ones.
        /// </summary>
        private int _RetrySleepCounter = 0;
        /// <summary>
        /// Number of time we have gone around the loop
        /// </summary>
        public int RetrySleepCounter
        {
            get
            {
                return _RetrySleepCounter;
            }
        }

        /// <summary>
        /// Seconds to sleep before the next retry: 0 for the first, then 1, 2, 4, 8, 16 and 32,
        /// doubling after each sleep.
        /// </summary>
        private int _RetrySleepTimer = 0;

        public int RetrySleepTimer
        {
            get
            {
                return _RetrySleepTimer;
            }
        }

        public string isSampled
        {
            get
            {
                // Only the exact text False counts as not sampled, and a JSON false casts to that
                // string. A missing field gives null, which is labelled as sampled.
                if (JsonResponseContainsSampledData == "False")
                {
                    return " [Not SampledData]";
                }
                else
                {
                    return " [SampledData]";
                }
            }
        }

        public Tracker GATracker { get; set; }

        /// <summary>
        /// Builds a one-line bracketed summary of the last page for the tracker log line. GATracker
        /// must be set, since its cId is read.
        /// </summary>
        private string BuildTrackerLabel()
        {
            StringBuilder _TrackerLabel = new StringBuilder();
            _TrackerLabel.Append(string.Format("[cID: {0}]", GATracker.cId));
            _TrackerLabel.Append(string.Format("[{0} - {1}]", JsonResponseStartDate, JsonResponseEndDate));
            _TrackerLabel.Append(string.Format("[ProfileId: {0}]", JsonResponseProfileId));
            _TrackerLabel.Append(string.Format("[Dimensions: {0}]", JsonResponseDimensions));
            _TrackerLabel.Append(string.Format("[Metrics: {0}]", JsonResponseMetrics));
            if (JsonResponseFilters != null)
            {
                _TrackerLabel.Append(string.Format("[Filters: {0}]", JsonResponseFilters));
            }
            else
            {
                _TrackerLabel.Append(string.Format("[Filters: None]"));
            }
            _TrackerLabel.Append(string.Format("{0}", isSampled));
            _TrackerLabel.Append(string.Format("[StartIndex: {0}]", JsonResponseStartIndex));
            _TrackerLabel.Append(string.Format("[MaxRows: {0}]", JsonResponseMaxResults));
            _TrackerLabel.Append(string.Format("[TotalResultsPage: {0}]", RowsReturned));
            _TrackerLabel.Append(string.Format("[TotalResultsRequest: {0}]", totalResults));
            return _TrackerLabel.ToString();
        }

        /// <param name="myconnection"></param>
        /// <param name="RequestURL"></param>
        public RetrieveData(OauthConnection myconnection, string RequestURL)
        {
            // Rerun, NextLink and the retry counters start empty, so the first getdataJson call
            // sends the main request URL.
            totalResults = 0;
            resultsCount = 0;
            _myConnection = myconnection;
            _RequestURL = RequestURL;
        }

        public void resetSleepCounter()
        {
            // Returns the retry budget and the backoff to their starting values: no retries used
            // and no sleep before the first retry.
            _RetrySleepCounter = 0;
            _RetrySleepTimer = 0;
        }

        public void getdataJson()
        {
            string RequestType = "Request";
            string TrackerLabel = "MainLink";
            string TrackerMessageUrl = "";
            WebReader webReader = null;

            string responseString = null;

            //Get the current - connection
            if (DateTime.UtcNow.Add(new TimeSpan(0, 5, 0)) >= _myConnection.state.AccessTokenExpirationUtc)
            {
                // Refreshing five minutes before expiry keeps the token from lapsing during the
                // request. The connection held here is replaced by the one returned.
                _myConnection = OauthConnection.ConnectionRefresh(_myConnection);
            }

            //There has been an issue with the connection so we are going to return it and report the issue.
            if (_myConnection.Error != null)
            {
                // Returns before any request is sent, with error code 101. Rerun and the other
                // response fields stay as they were.
                JsonResponseError = GoogleError.create(101,"Connection Error: " + _myConnection.Error.DisplayMessage, "RetrieveData", "getdataJson");
                return;
            }
            
            _RequestedURI = string.Empty;

            // Precedence: a pending rerun wins over the next link, and the next link wins over the
            // main request. Rerun holds the failed URI without its token, so the current token is
            // appended again.
            if (Rerun != null)
            {
                // Only the token was stripped from Rerun, so a rerun of a next-link request still
                // carries its samplingLevel and quotaUser parameters.
                TrackerLabel = "ReRun";  
                TrackerMessageUrl = _RequestURL; 
                
                // set the Rerun link which was the last one we tried.
                _RequestedURI = Rerun + "&oauth_token=" + _myConnection.state.AccessToken;
                DebugLog.log(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "Re-running previous link: ");
            }
            else if (string.IsNullOrEmpty(JsonResponseNextLink))
            {
                 TrackerLabel = "MainLink";
                 TrackerMessageUrl = _RequestURL;
                
                // Set up a new request - using the query built
                DebugLog.log(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "New Query processing: ");
                // The main request gets only the token appended; samplingLevel and quotaUser are
                // added on next-link requests alone.
                _RequestedURI = _RequestURL + "&oauth_token=" + _myConnection.state.AccessToken;
            }
            else
            {
                TrackerLabel = "NextLink";
                // Example: a nextLink ending in start-index=1001 is sent with the current token,
                // samplingLevel=HIGHER_PRECISION and the connection's quotaUser appended.
                TrackerMessageUrl = JsonResponseNextLink;

                //Send the next link we have in the loop
                _RequestedURI = JsonResponseNextLink + "&oauth_token=" + _myConnection.state.AccessToken + "&samplingLevel=HIGHER_PRECISION&quotaUser=" + _myConnection.quotaUser;
                DebugLog.log(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "Sending Next link: ");
            }

            webReader = new WebReader();
            // The raw reply goes straight to processResponse, which also turns a parse failure
            // into an error token. The single error check below therefore covers both cases.
            responseString = webReader.DoRequest(_RequestedURI);

            if(this.GATracker == null){
                DebugLog.log(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "*************Tracker is null*************");
            }

            processResponse(responseString);
            // The reply is written to the JSON debug file after parsing, and only when the main
            // log file exists.
            DebugLog.logJson(responseString);

            if (JsonResponseError != null)
            {
                DebugLog.log(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name, System.Reflection.MethodBase.GetCurrentMethod().Name, 
                    RequestType + " - " + TrackerLabel + " - " + TrackerMessageUrl + " - Error -" + _RowsReturned.ToString());
                DebugLog.log(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "Error - attempting to handle it.");
                // Store the URI that failed, less its token, so the retry sends the same page with
                // the token current then. It must be set before HandelErrors, because the retry
                // re-enters getdataJson.
                Rerun = System.Text.RegularExpressions.Regex.Replace(RequestedURI, "&oauth_token=[^&]*", "");
                // The boolean result is ignored here. After return, JsonResponseError reflects the
                // last attempt, and a nested retry that succeeded has already cleared Rerun.
                HandelErrors();
            }
            else
            {
                // A start-index other than 1 means a later page, so the tracker line calls it
                // NextLink even when it came from a rerun.
                if ((string)JsonResponseStartIndex != "1") { TrackerLabel = "NextLink"; }
                DebugLog.log(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name, System.Reflection.MethodBase.GetCurrentMethod().Name, 
                    "TRACKER: " + RequestType + " - " + TrackerLabel + " - " + BuildTrackerLabel() + _RowsReturned.ToString());
                DebugLog.log(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "Rows Returned: " + RowsReturned);
                // Clearing Rerun lets the next call follow JsonResponseNextLink. When that link is
                // null, another call would send the main request again, so the caller must stop
                // once it is empty.
                Rerun = null;

            }
        }

        /// <summary>
        /// Depending upon the error type we are going to retry the request
        /// </summary>
        public bool HandelErrors()
        {
            // The tracker calls and the nested getdataJson all run inside this try. An error whose
            // decoded RetryType is empty is not retried and falls through to return false.
            try
            {

                // Get the error message 
                GoogleError myError = GoogleError.DecodeError(JsonResponseError);

                //We have matched with a dictionary error so we should be able to retry it.
                if (myError.RetryType != "")
                {

                    // An OauthRetry error refreshes the connection before retrying. getdataJson
                    // refreshes on its own only when the expiry time is near, not when the token
                    // is rejected.
                    if(myError.RetryType == "OauthRetry"){
                        this.GATracker.sendException("Authentication token is invalid or has expired. We refresh it", 0);
                        _myConnection = OauthConnection.ConnectionRefresh(_myConnection);
                    }

                    // The check comes before the increment, so counter values 0 through 6 each
                    // allow a retry. That gives up to seven retries, sleeping 0+1+2+4+8+16+32 = 63
                    // seconds in all.
                    if (_RetrySleepCounter <= 6)
                    {
                        //Increment the retry counter
                        _RetrySleepCounter++;
                        // Sleeps for the current timer before doubling it, so the first retry is
                        // immediate.
                        System.Threading.Thread.Sleep(_RetrySleepTimer * 1000);
                        string TrackerLabel = "Retrying";
                        DebugLog.log(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name, System.Reflection.MethodBase.GetCurrentMethod().Name, TrackerLabel);
                        _RetrySleepTimer = _RetrySleepTimer == 0 ? 1 : _RetrySleepTimer * 2;
                        // Re-entering getdataJson sends the Rerun URI. If that fails again, the
                        // nested call runs HandelErrors itself, so each further retry is one level
                        // deeper in the call stack.
                        getdataJson();
                        this.GATracker.sendEvent("request", "retry", "", "0");
                        
                        // Checked after the nested call returns, so true means the final attempt
                        // in the chain succeeded.
                        if (JsonResponseError == null)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }

                    }
                    else
                    {
                        // Overwrites the retryMessage that processResponse placed on this error
                        // token.
                        JsonResponseError["retryMessage"] = "Unable to get results after 6 retries stopping.";
                        return false;
                    }
                }
            }
            catch(Exception ex) {
                // Exceptions are only logged; the method then returns false and leaves
                // JsonResponseError as it was.
                DebugLog.log(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Take the raw response process the headers, rows as required
        /// </summary>
        /// <param name="response"></param>
        public void processResponse(string response)
        {
            // Step names the stage being parsed, so a failure reads, for example, "Error Parsing:
            // TotalResults -" followed by the exception message.
            string Step = string.Empty;
            try
            {
                Step = "Response";
                // A null or non-object reply throws here and is reported under Step Response.
                JObject RawResponse = JObject.Parse(response);

                Step = "Error message";
                JsonResponseError = RawResponse.SelectToken("error");
                if (JsonResponseError != null)
                {
                    // SelectToken returns the token inside the parsed tree, so this note also
                    // appears on JsonResponseError. HandelErrors may overwrite it.
                    RawResponse["error"]["retryMessage"] = ("No retry possible for this error.");
                }
                else
                {

                    Step = "Rows";
                    // The cast expects rows to be an array; a response without rows counts as zero
                    // rows.
                    JsonResponseRows = (JArray)RawResponse.SelectToken("rows");
                    if (JsonResponseRows != null)
                    {
                        RowsReturned = JsonResponseRows.Count();
                    }
                    else
                    {
                        RowsReturned = 0;
                    }

                    Step = "SelfLink";
                    JsonResponseSelfLink = (string)RawResponse.SelectToken("selfLink");

                    Step = "NextLink";
                    // Becomes null when the response has no nextLink, and that null is what the
                    // next getdataJson call checks.
                    JsonResponseNextLink = (string)RawResponse.SelectToken("nextLink");

                    Step = "containsSampledData";
                    JsonResponseContainsSampledData = (string)RawResponse.SelectToken("containsSampledData");

                    Step = "Query";
                    // Without a query block, only Filters and ProfileId are cleared. Dimensions,
                    // metrics, dates, start-index and max-results keep their earlier values.
                    if (RawResponse.SelectToken("query") != null)
                    {
                        Step = "Query Filters";
                        JsonResponseFilters = RawResponse.SelectToken("query").SelectToken("filters");

                        Step = "Query IDs";
                        JsonResponseProfileId = RawResponse.SelectToken("query").SelectToken("ids");

                        Step = "Query dimensions";
                        JsonResponseDimensions = RawResponse.SelectToken("query").SelectToken("dimensions");

                        Step = "Query metrics";
                        JsonResponseMetrics = RawResponse.SelectToken("query").SelectToken("metrics");

                        Step = "Query startDate";
                        JsonResponseStartDate = RawResponse.SelectToken("query").SelectToken("start-date");

                        Step = "Query end Date";
                        JsonResponseEndDate = RawResponse.SelectToken("query").SelectToken("end-date");

                        Step = "Query startIndex";
                        JsonResponseStartIndex = RawResponse.SelectToken("query").SelectToken("start-index");

                        Step = "Query max-results";
                        JsonResponseMaxResults = RawResponse.SelectToken("query").SelectToken("max-results");
                    }
                    else
                    {
                        JsonResponseFilters = null;
                        JsonResponseProfileId = null;
                    }
                    Step = "columnHeaders";
                    JsonResponseColumnHeaders = (JArray)RawResponse.SelectToken("columnHeaders");

                    if (JsonResponseColumnHeaders != null)
                    {
                        // Create the columns 
                        if (_ResultColumns == null || _ResultColumns.Count == 0)
                        {
                            // Column.getList receives the profile id and filters read above, so
                            // the query block must be parsed before the column headers.
                            _ResultColumns = Column.getList(JsonResponseProfileId, JsonResponseFilters, JsonResponseColumnHeaders);
                        }
                    }

                    Step = "TotalResults";
                    if (RawResponse.SelectToken("totalResults") != null)
                    {
                        // The value is cast to a string and then parsed, so a JSON number such as
                        // 25000 gives 25000. A non-numeric value throws and is reported under Step
                        // TotalResults.
                        totalResults = int.Parse((string)RawResponse.SelectToken("totalResults"));
                    }
                    else
                    {
                        totalResults = 0;
                    }
                }
            }
            catch(Exception ex)
            {
                // Any exception becomes a code 101 error token. getdataJson then treats it like an
                // error reply and retries it only if its decoded RetryType is not empty.
                JsonResponseError = GoogleError.create(101,"Error Parsing: " + Step + " - " + ex.Message, "RetrieveData", "processResponse");
                DebugLog.log(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name, System.Reflection.MethodBase.GetCurrentMethod().Name, " Error parsing the Json");
            }

        }
    }
}
