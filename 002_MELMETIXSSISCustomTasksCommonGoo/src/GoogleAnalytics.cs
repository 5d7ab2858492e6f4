/*
 * Handles OAuth 2.0 sign-in to Google with the read-only Analytics scope, reads account summaries
 * and a profile's e-commerce flag from the Analytics management API, checks the dimension and
 * metric counts of a report template, and turns Google error JSON into readable messages with a
 * retry hint. OauthConnection builds the authorization URL, trades the returned code (which
 * GetAuthCode can read from a WebBrowser page) for tokens, and refreshes the access token. Its
 * IAuthorizationState is then handed to AccountSummary and isEcommerceEnabled to authorize their
 * requests. OAuth failures are not thrown but stored as error JSON made by GoogleError.create, and
 * read back through the Error property, which runs GoogleError.DecodeError. The code needs
 * RequestAuth and then ProcessUserAuthorization before any request, and ConnectionRefresh needs a
 * refresh token already in the state.
 */
using System;
using System.Net;
using System.Text;
using System.Windows.Forms;
using System.Collections.Generic;

using DotNetOpenAuth.OAuth2;
using DotNetOpenAuth.Messaging;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Security.Cryptography;

using System.Data;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Mail;
using System.IO;

namespace MELMETIX.SSIS.CustomTasks.CommonGoogleAnalytics
{
    /// <summary>
    /// Holds one decoded Google error: the code, message and reason read from the JSON, a rewritten
    /// message, and a RetryType of "Retry", "OauthRetry" or empty. Values are set only through
    /// DecodeError, since every field except the retry message is private and has no setter.
    /// </summary>
    public class GoogleError
    {
        private string _Code = string.Empty;
        private string _Message = string.Empty;
        private string _Reason = string.Empty;
        private string _RetryType = string.Empty;
        private string _RetryMessage = string.Empty;

        public string ErrorCode
        {
            get { return _Code; }
        }
        public string ErrorMessage
        {
            get { return _Message; }
        }
        public string ErrorReason
        {
            get { return _Reason; }
        }
        public string RetryType
        {
            get { return _RetryType; }
        }
        public string RetryMessage
        {
            get
            {
                return _RetryMessage;
            }
            set
            {
                _RetryMessage = value;
            }
        }
        /// <summary>
        /// Puts the reason in front of the message with a space between. For reason "quotaExceeded"
        /// and message "X" it gives "quotaExceeded X". With an empty reason the message is returned
        /// unchanged.
        /// </summary>
        public string DisplayMessage
        {
            get
            {
                string message = _Message;
                if (_Reason != "")
                {
                    message = _Reason + " " + message;
                }
                return message;
            }
        }


        #region Creating Json For showing error messages
        /// <summary>
        /// These three classes follow Google's error layout
        /// {"error":{"errors":[{domain,reason,message}],"code","message"}}. The lower-case property
        /// names become the JSON keys as written, so an error built here can be read by DecodeError
        /// the same way as a real response.
        /// </summary>
        public class Error2
        {
            public string domain { get; set; }
            public string reason { get; set; }
            public string message { get; set; }
        }

        public class Error
        {
            public List<Error2> errors { get; set; }
            public int code { get; set; }
            public string message { get; set; }
        }

        public class RootObject
        {
            public Error error { get; set; }
        }

        /// <summary>
        /// Return a string token 
        /// If reason is expected, use token.SelectToken("reason");
        /// always use token.SelectToken("message");
        /// always use token.SelectToken("code");
        /// </summary>
        /// <param name="pErrorMessage"></param>
        /// <param name="pErrorCode"></param>
        /// <param name="pDomain"></param>
        /// <param name="pReason"></param>
        /// <returns></returns>
        /// 

        public static JToken create(int pErrorCode, string pErrorMessage, string pDomain, string pReason)
        {
            // Only the single entry in the errors list carries the reason; the top level has none.
            // DecodeError therefore finds the reason in its errors-array branch.
            Error2 error2 = new Error2()
            {
                domain = pDomain,
                message = pErrorMessage,
                reason = pReason
            };
            List<Error2> i_Error2 = new List<Error2>();
            i_Error2.Add(error2);

            Error myError = new Error()
            {
                code = pErrorCode,
                errors = i_Error2,
                message = pErrorMessage
            };
            RootObject rootObject = new RootObject() { error = myError };
            string stringJsonObject = JsonConvert.SerializeObject(rootObject);
            // The object is serialized and parsed again so the result is a JToken that SelectToken
            // can query. Selecting "error" returns the inner object that DecodeError expects,
            // without the outer wrapper.
            JObject obj = JObject.Parse(stringJsonObject);


            JToken error = obj.SelectToken("error");

            return error;

        }
        /// <summary>
        /// Builds the same structure as create, but returns the complete text including the outer
        /// wrapper. For example, createJson(101, "m", "d", "r") gives
        /// {"error":{"errors":[{"domain":"d","reason":"r","message":"m"}],"code":101,"message":"m"}}.
        /// </summary>
        public static string createJson(int pErrorCode, string pErrorMessage, string pDomain, string pReason)
        {
            Error2 error2 = new Error2()
            {
                domain = pDomain,
                message = pErrorMessage,
                reason = pReason
            };
            List<Error2> i_Error2 = new List<Error2>();
            i_Error2.Add(error2);

            Error myError = new Error()
            {
                code = pErrorCode,
                errors = i_Error2,
                message = pErrorMessage
            };
            RootObject rootObject = new RootObject() { error = myError };
            string stringJsonObject = JsonConvert.SerializeObject(rootObject);
            return stringJsonObject;

        }
        #endregion

        #region Decoding the error to something to read
        /// <summary>
        /// Define type of error
        /// </summary>
        /// <param name="jToken"></param>
        /// <returns></returns>
        public static GoogleError DecodeError(JToken jToken)
        {
            // A null token means no error was recorded. The Error property of OauthConnection
            // relies on this, so it yields null until an error has been stored.
            if (jToken == null)
            {
                // No error message found
                return null;
            }
            GoogleError error = new GoogleError();
            // The code is read as a string even when the JSON holds a number, so 401 becomes
            // "401". Every check below compares strings.
            error._Code = (string)jToken.SelectToken("code");
            error._Message = (string)jToken.SelectToken("message");
            error._Reason = "";
            // The reason is looked up at the top level first. Only if none is there does the code
            // look in the errors array, and the loop stops at the first entry that has a reason,
            // so later entries are ignored.
            if (jToken.SelectToken("reason") != null)
            {
                // Some errors has the reason on this level
                error._Reason = (string)jToken.SelectToken("reason");
            }
            else if (jToken.SelectToken("errors") != null)
            {
                // If not, then it has to be in this node
                foreach (JObject errorsChildrens in jToken.SelectToken("errors"))
                {
                    if (errorsChildrens.SelectToken("reason") != null)
                    {
                        error._Reason = (string)errorsChildrens.SelectToken("reason");
                        break;
                    }
                }
            }
            else
            {
                error._Reason = "";
            }
            // retryMessage is not part of Google's layout. AccountSummary adds it to the token
            // before decoding.
            if (jToken.SelectToken("retryMessage") != null)
            {
                error.RetryMessage = (string)jToken.SelectToken("retryMessage");
            }

            #region Definition of RetryType, Message to display in creating table function

            // This matches "400" anywhere in the code or the message, and it runs before every
            // other check. A 403 whose message contains "400", for example, ends here with an
            // empty RetryType.
            if (error._Code.IndexOf("400") != -1 || error._Message.IndexOf("400") != -1)
            {
                error._Message = "Google responded with Error: 400 - " + error._Message;
                error._RetryType = "";
                return error;
            }
            // This must come before the general 401 check, which would also match. Only the exact
            // message "Login Required" gets plain "Retry" instead of "OauthRetry".
            if (error._Code == "401" && error.ErrorMessage == "Login Required")
            {
                // This really means "Unauthorized"
                error._Message = "Google responded with Error: " + error._Code + " - " + error.ErrorMessage + " No retry posible";
                error._RetryType = "Retry";
                return error;
            }
            // Any other 401 is marked "OauthRetry", which tells the caller to refresh the token
            // before trying again, as the message text states.
            if (error._Code == "401")
            {//https://developers.google.com/analytics/devguides/config/mgmt/v3/errors
                error._Message = "Google responded with Error: 401 - " + error._Reason + " Invalid or expired credentials. Refreshing the token and trying again.";
                error._RetryType = "OauthRetry";
                return error;
            }
            // For a 403, the reason decides the outcome. Permission, user-rate and quota reasons
            // get "Retry", while dailyLimitExceeded and any reason not listed get an empty
            // RetryType.
            if (error._Code == "403")
            {
                // What is the reason for this error - can only handle Permissions and Quotas
                if (error._Reason != "")
                {
                    switch (error._Reason)
                    {
                        case "insufficientPermissions":
                            // Google Response: 403 - insufficientPermissions The user does not have sufficient permissions for the entity specified in the query. 
                            error._Message = "Google responded with Error: 403 - " + error._Reason + " The user does not have sufficient permissions for the entity specified in the query.";
                            error._RetryType = "Retry";
                            return error;
                        case "dailyLimitExceeded":
                            // Google Response: 403 - dailyLimitExceeded The specific reason is that Google Analytics management API Daily quota Limit, project or profile Quota based on your Google Developers Console project ID or the Analytics Account Profile ID.
                            error._Message = "Google responded with Error: 403 - " + error._Reason + " You have exceeded the daily quota (either per project or per profile). Try again tomorrow.";
                            error._RetryType = "";
                            return error;
                        case "userRateLimitExceeded":
                            // userRateLimitExceeded
                            error._Message = "Google responded with Error: 403 - " + error._Reason + " User rate limit has been exceeded. Waiting and trying again.";
                            error._RetryType = "Retry";
                            return error;
                        case "quotaExceeded":
                            // quotaExceeded
                            error._Message = "Google responded with Error: 403 - " + error._Reason + " User rate limit has been exceeded. Waiting and trying again.";
                            error._RetryType = "Retry";
                            return error;
                        default:
                            // Default
                            error._Message = "Google responded with Error: 403 - System UnHandled Reason(" + error._Reason + "): " + error._Message;
                            error._RetryType = "";
                            return error;
                    }
                }
                else
                {
                    // A 403 with no reason at all is reported with Google's own message and is not
                    // retried.
                    error._Message = "Google responded with Error: 403: " + error._Message;
                    error._RetryType = "";
                    return error;
                }
            }

            // Codes 503, 500, 999 and 901 are all marked "Retry". For 999 the message uses the 503
            // text.
            if (error._Code == "503")
            {
                error._Message = "Google responded with Error: 503 - " + error._Reason + " Server returned an error.";
                error._RetryType = "Retry";
                return error;
            }

            if (error._Code == "500")
            {
                error._Message = "Google responded with Error: 500 - " + error._Reason + " " + error._Message;
                error._RetryType = "Retry";
                return error;
            }
            if (error._Code == "999")
            {
                error._Message = "Google responded with Error: 503 - " + error._Reason + " Server returned an error.";
                error._RetryType = "Retry";
                return error;
            }
            if (error._Code == "901")
            {
                error._Message = "Google responded with Error: 901 - " + error._Reason + " Server returned an error.";
                error._RetryType = "Retry";
                return error;
            }

            #endregion

            // we have an error we don't have an exception for, by default we return error response with unhandled meassage
            error._Message = "Google responded with Error: " + error._Code + " " + error._Message;
            error._RetryType = "";
            return error;
        }
        #endregion


    }
    #region Retrieve Account Summaries
    /// <summary>
    /// Fetching happens in the constructor: it sends one request for all account summaries and
    /// deserializes the tree of accounts, web properties and profiles into Accounts. If the
    /// response has no items, the decoded error is stored in RequestErrorFromGoogle instead.
    /// </summary>
    public class AccountSummary
    {
        /// <summary>
        /// This stays null while the response contains items. Otherwise it holds DecodeError of the
        /// "error" node, which is also null if the response has no such node.
        /// </summary>
        public GoogleError RequestErrorFromGoogle;

        public class RootObject
        {
            public string kind { get; set; }
            public string username { get; set; }
            public int totalResults { get; set; }
            public int startIndex { get; set; }
            public int itemsPerPage { get; set; }
            public List<Item> items { get; set; }
        }

        public class Profile
        {
            public string kind { get; set; }
            public string id { get; set; }
            public string name { get; set; }
            public string type { get; set; }
        }

        public class WebProperty
        {
            public string kind { get; set; }
            public string id { get; set; }
            public string name { get; set; }
            public string internalWebPropertyId { get; set; }
            public string level { get; set; }
            public string websiteUrl { get; set; }
            public List<Profile> profiles { get; set; }
        }

        public class Item
        {
            public string id { get; set; }
            public string kind { get; set; }
            public string name { get; set; }
            public List<WebProperty> webProperties { get; set; }
        }

        public RootObject Accounts { get; set; }

        /// <summary>
        /// Retrieves the account summaries available with the given authorization.
        /// </summary>
        /// <param name="state"></param>
        public AccountSummary(IAuthorizationState state)
        {
            string URL = "https://www.googleapis.com/analytics/v3/management/accountSummaries";
            WebReader customRequestReader = new WebReader();
            string jsonStringResult = customRequestReader.Get(URL, state, "");
            // The response is parsed a second time as a JObject so that the error node can be
            // edited. RootObject has no error property, so deserializing it drops that part.
            JObject obj = JObject.Parse(jsonStringResult);

            Accounts = JsonConvert.DeserializeObject<RootObject>(jsonStringResult);

            // A missing items list is taken as failure. An empty list that is present in the JSON
            // deserializes to a non-null list and is not treated as an error.
            if (Accounts.items == null)
            {
                JToken error = obj.SelectToken("error");
                if (error != null)
                {
                    // The token held in error points to this same node inside obj, so adding
                    // retryMessage here makes it visible to DecodeError on the next line.
                    obj["error"]["retryMessage"] = "No retry possible for this error.";
                }

                RequestErrorFromGoogle = GoogleError.DecodeError(error);

            }
        }

        #region Checking for eCommerce tracking
        /// <summary>
        /// Mirrors the management API profile resource. Of its fields, only eCommerceTracking is
        /// read.
        /// </summary>
        public class ProfileGetResponse
        {
            public string id { get; set; }

            public string kind { get; set; }

            public string selfLink { get; set; }

            public string accountId { get; set; }

            public string webPropertyId { get; set; }

            public string internalWebPropertyId { get; set; }

            public string name { get; set; }

            public string currency { get; set; }

            public string timezone { get; set; }

            public string websiteUrl { get; set; }

            public string siteSearchQueryParameters { get; set; }

            public bool stripSiteSearchQueryParameters { get; set; }

            public string type { get; set; }

            public class Permissions
            {
                public List<string> effective { get; set; }
            }

            public Permissions permissions { get; set; }

            public string created { get; set; }

            public string updated { get; set; }

            public bool eCommerceTracking { get; set; }


            public class ParentLink
            {
                public string type { get; set; }

                public string href { get; set; }
            }

            public ParentLink parentLink { get; set; }


            public class ChildLink
            {
                public string type { get; set; }

                public string href { get; set; }
            }

            public ChildLink childLink { get; set; }
        }

        /// <summary>
        /// Used only to pull Google's error message out of a response body that does not
        /// deserialize as a profile.
        /// </summary>
        public class ErrorResponse
        {
            public class Error2
            {
                public string domain { get; set; }

                public string reason { get; set; }

                public string message { get; set; }

                public string locationType { get; set; }

                public string location { get; set; }
            }

            public class Error
            {
                public List<Error2> errors { get; set; }

                public int code { get; set; }

                public string message { get; set; }
            }

            public Error error { get; set; }
        }

        /// <summary>
        /// Requests one profile, passing the access token in the query string, and returns true
        /// only when eCommerceTracking is true. Any failure is rethrown as an Exception whose
        /// message is "ProfileGetWebException" or "ProfileGetException", with the cause as the
        /// inner exception.
        /// </summary>
        public static bool isEcommerceEnabled(IAuthorizationState state, string accountid, string wpId, string profileId)
        {
            try
            {
                WebRequest request = WebRequest.Create(string.Format(
                    @"https://www.googleapis.com/analytics/v3/management/accounts/{0}/webproperties/{1}/profiles/{2}?access_token={3}"
                    , accountid, wpId, profileId, state.AccessToken));
                request.Credentials = CredentialCache.DefaultCredentials;

                ((HttpWebRequest)request).UserAgent = "MELMETIX Google Analytics SSIS";
                // GetResponse throws a WebException for HTTP error statuses. Those go to the
                // WebException catch below, and their error body is never parsed.
                WebResponse response = request.GetResponse();
                string responseFromServer;
                try
                {
                    // The status text and the full response body are written to the console before
                    // parsing.
                    Console.WriteLine(((HttpWebResponse)response).StatusDescription);
                    Stream dataStream = response.GetResponseStream();
                    StreamReader reader = new StreamReader(dataStream);
                    responseFromServer = reader.ReadToEnd();
                    Console.WriteLine(responseFromServer);
                    reader.Close();
                }
                finally
                {
                    // Closing in finally frees the response even if reading the stream throws.
                    response.Close();
                }

                try
                {
                    // If deserialization throws, the body is read as an ErrorResponse and Google's
                    // message is thrown. That exception then reaches the general catch below, so
                    // it ends up wrapped a second time under "ProfileGetException".
                    var resultaat = JsonConvert.DeserializeObject<ProfileGetResponse>(responseFromServer);

                    if (resultaat.eCommerceTracking)
                    {
                        return true;
                    }
                }
                catch (Exception)
                {
                    var errorResponse = JsonConvert.DeserializeObject<ErrorResponse>(responseFromServer);
                    throw new Exception("ProfileGetException", new Exception(errorResponse.error.message));
                }

            }
            catch (WebException wex)
            {
                throw new Exception("ProfileGetWebException", wex);
            }
            catch (Exception ex)
            {
                throw new Exception("ProfileGetException", ex);
            }
            // Reached only when the profile was parsed and eCommerceTracking is false.
            return false;    
        }
        #endregion
    }
    #endregion

    /// <summary>
    /// Checks a Template against query limits. It collects one readable line per broken rule in
    /// Message, and a matching letter, "D" for dimensions or "M" for metrics, in errorType.
    /// </summary>
    public class ValidateTemplate
    {
        private bool _Valid;
        private System.Text.StringBuilder _Message;
        private string _errorType;

        public bool isValid
        {
            get { return _Valid; }
            set { _Valid = value; }
        }
        public System.Text.StringBuilder Message
        {
            get { return _Message; }
            set { _Message = value; }
        }
        public string errorType
        {
            get { return _errorType; }
            set { _errorType = value; }
        }
        /// <summary>
        /// A new instance starts out valid. validate can only set isValid to false, never back to
        /// true.
        /// </summary>
        public ValidateTemplate()
        {
            _Valid = true;
            _Message = new System.Text.StringBuilder();
            _errorType = "";
        }
        public static ValidateTemplate validate(Template MyTemplate)
        {

            // This local builder shadows the field name. It gathers one letter per broken rule,
            // each on its own line. For example, an empty dimension string plus 11 metrics gives
            // "D" and "M" on separate lines, and the same letter can appear more than once.
            System.Text.StringBuilder _errorType = new System.Text.StringBuilder();
            ValidateTemplate _validtemplate = new ValidateTemplate();
            // Check  ------- Dimensions
            if (MyTemplate.DimensionsStr == "")
            {
                _validtemplate.isValid = false;
                _validtemplate.Message.AppendLine("A request must supply at least one dimension.");
                _errorType.AppendLine("D");
            }
            // Check  ------- Metrics
            if (MyTemplate.MesuresStr == "")
            {
                _validtemplate.isValid = false;
                _validtemplate.Message.AppendLine("A request must supply at least one metric.");
                _errorType.AppendLine("M");
            }

            // Check combinations of dimensions

            if (MyTemplate.ContainsGoals && MyTemplate.Dimensions.Count() > 7)
            {
                _validtemplate.isValid = false;
                _validtemplate.Message.AppendLine("You can supply a maximum of 7 dimensions in a query.");
                _errorType.AppendLine("D");

            }
            else
            {
                // split dimensions between loop and none-loop and see if any piles will cause an error
                if (MyTemplate.Dimensions.Where(a => !a.Loopable).Count() > 7)
                {
                    int maxdim = 7;

                    maxdim = maxdim + MyTemplate.Dimensions.Where(a => a.Loopable).Count();

                    _validtemplate.isValid = false;
                    _validtemplate.Message.AppendLine("You can supply a maximum of " + maxdim.ToString() + " dimensions in a query.");
                    _errorType.AppendLine("D");
                }
            }
            // Check combinations of metrics
            if (MyTemplate.Mesures.Count > 10)
            {
                _validtemplate.isValid = false;
                _validtemplate.Message.AppendLine("You can supply a maximum of 10 metrics for any query.");
                _errorType.AppendLine("M");
            }
            _validtemplate.errorType = _errorType.ToString();
            return _validtemplate;
        }
    }

    /// <summary>
    /// Holds the OAuth state and the DotNetOpenAuth client for one user. The static methods take an
    /// instance, change it in place and return it. Failures are stored in JsonResponseError and
    /// exposed through Error instead of being thrown.
    /// </summary>
    public class OauthConnection
    {
        #region attributes
        private const string _ClientId = "YOUR_CLIENT_ID.apps.googleusercontent.com";
        private const string _Secret = "YOUR_CLIENT_SECRET";
        private const string _apiKey = "YOUR_API_KEY";

        /// <summary>
        /// The out-of-band redirect makes Google show the authorization code on its own page
        /// instead of redirecting. That page title is what GetAuthCode reads.
        /// </summary>
        private const string _OutOfBandCallbackUrl = "urn:ietf:wg:oauth:2.0:oob";

        private const string _GoogleApisAnalyticsURL = "https://www.googleapis.com/auth/analytics.readonly";
        private const string _AuthorizationEndpoint = "https://accounts.google.com/o/oauth2/auth";
        private const string _TokenEndpoint = "https://accounts.google.com/o/oauth2/token";
        #endregion

        #region Proporties
        public string ClientId
        {
            get { return _ClientId; }
        }
        public string Secret
        {
            get { return _Secret; }
        }
        public string ApiKey
        {
            get { return _apiKey; }
        }

        /// <summary>
        /// Set to an empty string by the constructor; nothing else in this class reads or changes
        /// it.
        /// </summary>
        public string SelectedProfiles
        {
            get { return _selectedProfiles; }
            set { _selectedProfiles = value; }
        }
        private string _selectedProfiles;

        public string quotaUser
        {
            get { return _quotaUser; }
            set { _quotaUser = value; }
        }
        private string _quotaUser;

        /// <summary>
        /// Set by RequestAuth to the address the user must open to grant access.
        /// </summary>
        public Uri authURI
        {
            get { return _authURI; }
            set { _authURI = value; }
        }

        private Uri _authURI;

        public IAuthorizationState state
        {
            get { return _state; }
            set { _state = value; }
        }
        private IAuthorizationState _state;
        /// <summary>
        /// Rebuilt with the same endpoints and client credentials by each static method before use.
        /// </summary>
        public UserAgentClient provider;
        #endregion

        #region Error Proporties
        /// <summary>
        /// Contains any response errors on JsonResponseError 
        /// </summary>
        private JToken JsonResponseError;

        /// <summary>
        /// DecodeError runs on every read. Nothing in this class clears JsonResponseError, so a
        /// stored error keeps being reported across later calls on the same instance.
        /// </summary>
        public GoogleError Error
        {
            get
            {
                return GoogleError.DecodeError(JsonResponseError);
            }
        }
        #endregion


        #region Constructor
        /// <summary>
        /// Empty tokens and DateTime.MinValue dates mark the state as having no tokens yet. Until
        /// authorization succeeds, ConnectionRefresh finds no refresh token.
        /// </summary>
        public OauthConnection()
        {
            // Contructor Regions:

            #region Oauth 2.0
            state = new AuthorizationState(
                new string[] { _GoogleApisAnalyticsURL });
            state.Callback = new Uri(_OutOfBandCallbackUrl);
            state.RefreshToken = "";
            state.AccessToken = "";
            state.AccessTokenExpirationUtc = DateTime.MinValue;
            state.AccessTokenIssueDateUtc = DateTime.MinValue;

            var desctipt = new AuthorizationServerDescription()
            {
                AuthorizationEndpoint = new Uri(_AuthorizationEndpoint),
                ProtocolVersion = ProtocolVersion.V20,
                TokenEndpoint = new Uri(_TokenEndpoint)
            };

            provider = new UserAgentClient(desctipt)
            {
                ClientIdentifier = ClientId,
                ClientSecret = Secret,
            };

            SelectedProfiles = "";
            #endregion
            #region quotaUser
            try
            {
                // quotaUser becomes the physical address of the first network interface that is
                // up, or null if none is up. If listing the interfaces throws, a UTC time stamp in
                // the format yyyyMMddHmm is used instead, where H has no leading zero, so 9:05
                // ends in "905".
                _quotaUser = NetworkInterface.GetAllNetworkInterfaces()
                .Where(nic => nic.OperationalStatus == OperationalStatus.Up)
            .Select(nic => nic.GetPhysicalAddress().ToString()).FirstOrDefault();
            }
            catch (Exception)
            {
                _quotaUser = DateTime.UtcNow.ToString("yyyyMMddHmm");
            }
            #endregion
        }
        #endregion

        /// <summary>
        /// Replaces the state with a fresh one holding no tokens, as the constructor does. The
        /// provider, quotaUser and any stored error are kept.
        /// </summary>
        public static OauthConnection ResetCredentials(OauthConnection connection)
        {
            connection.state = new AuthorizationState(
                 new string[] { OauthConnection._GoogleApisAnalyticsURL });
            connection.state.Callback = new Uri(OauthConnection._OutOfBandCallbackUrl);
            connection.state.RefreshToken = "";
            connection.state.AccessToken = "";
            connection.state.AccessTokenExpirationUtc = DateTime.MinValue;
            connection.state.AccessTokenIssueDateUtc = DateTime.MinValue;
            return connection;
        }

        #region Methods
        /// <summary>
        /// Creating authintacation URL 
        /// </summary>
        /// <returns></returns>
        public static OauthConnection RequestAuth()
        {
            // Starts from a new connection, so any earlier tokens are gone. The returned instance
            // carries both authURI and the state that ProcessUserAuthorization must later receive.
            OauthConnection connection = new OauthConnection();
            connection.state.Callback = new Uri(_OutOfBandCallbackUrl);
            var desctipt = new AuthorizationServerDescription()
            {
                AuthorizationEndpoint = new Uri(_AuthorizationEndpoint),
                ProtocolVersion = ProtocolVersion.V20,
                TokenEndpoint = new Uri(_TokenEndpoint)
            };

            connection.provider = new UserAgentClient(desctipt)
            {
                ClientIdentifier = connection.ClientId,
                ClientSecret = connection.Secret,
            };

            connection.authURI = connection.provider.RequestUserAuthorization(connection.state);
            return connection;
        }

        /// <summary>
        /// Refreshes AccessToken
        /// </summary>
        public static OauthConnection ConnectionRefresh(OauthConnection connection)
        {
            // Only a non-empty refresh token is sent to Google. An exception from the library is
            // stored with code 101 and reason "RefreshToken". An empty token stores a
            // "Refresh-Token missing" error, and a null token matches neither branch, so the
            // connection is returned unchanged.
            if (!string.IsNullOrEmpty(connection.state.RefreshToken))
            {
                // connect to server
                connection.state.Callback = new Uri(_OutOfBandCallbackUrl);

                var desctipt = new AuthorizationServerDescription()
                {
                    AuthorizationEndpoint = new Uri(_AuthorizationEndpoint),
                    ProtocolVersion = ProtocolVersion.V20,
                    TokenEndpoint = new Uri(_TokenEndpoint)
                };
                connection.provider = new UserAgentClient(desctipt)
                {
                    ClientIdentifier = connection.ClientId,
                    ClientSecret = connection.Secret,
                };

                connection.state.Callback = new Uri(_OutOfBandCallbackUrl);
                try
                {
                    connection.provider.RefreshToken(connection.state);
                }
                catch (Exception ex)
                {
                    // Error response from google
                    connection.JsonResponseError = GoogleError.create(101, ex.Message, "OauthConnection", "RefreshToken");
                }


            }
            else if (connection.state.RefreshToken == "")
            {
                // if refreshToken is empty this error is thrown
                connection.JsonResponseError = GoogleError.create(101, "Error: Unable to connect to Google. Refresh-Token missing.", "OauthConnection", "ConnectionRefresh");
            }

            return connection;
        }
        /// <summary>
        /// Success Auth
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="AuthCode"></param>
        public static OauthConnection ProcessUserAuthorization(OauthConnection connection, string AuthCode)
        {
            connection.state.Callback = new Uri(_OutOfBandCallbackUrl);

            var desctipt = new AuthorizationServerDescription()
            {
                AuthorizationEndpoint = new Uri(_AuthorizationEndpoint),
                ProtocolVersion = ProtocolVersion.V20,
                TokenEndpoint = new Uri(_TokenEndpoint)
            };

            connection.provider = new UserAgentClient(desctipt)
            {
                ClientIdentifier = connection.ClientId,
                ClientSecret = connection.Secret
            };

            try
            {
                // The code is placed in the "code" query parameter of a callback-style URI, so the
                // library reads it as if it had come from a redirect. If the library returns null,
                // that null is already in connection.state when the exception is caught and
                // stored.
                connection.state = connection.provider.ProcessUserAuthorization(new Uri("http://melmetix.com/?code=" + AuthCode), connection.state);

                
                if (connection.state == null)
                {
                    throw new Exception("Authenticaton failed.  Please try again.");
                }
            }
            catch (Exception ex)
            {
                // Error response from google
                connection.JsonResponseError = GoogleError.create(101, ex.Message, "OauthConnection", "ProcessUserAuthorization");
            }

            return connection;
        }

        /// <summary>
        /// Get the Authentication code
        /// </summary>
        /// <param name="myWebBrowser"></param>
        /// <returns></returns>
        public static string GetAuthCode(WebBrowser myWebBrowser)
        {
            // Works only after Google's out-of-band page has loaded. The title text after "Success
            // code=" is used as a prefix: the code finds id="code" in the page HTML, looks for
            // that prefix after it, and takes characters up to the next double quote as the full
            // code. A "Denied Error=" title gives "Access Denied", and any other title gives an
            // empty string.
            string authCode = "";
            if (myWebBrowser.DocumentTitle.IndexOf("Success code=") > -1)
            {
                // parse the page to get the code
                authCode = myWebBrowser.DocumentTitle.Replace("Success code=", "");
                string pagetext = myWebBrowser.DocumentText;

                int counter = pagetext.IndexOf("id=\"code\"");
                counter = pagetext.IndexOf(authCode, counter);
                int endqoute = pagetext.IndexOf('"', counter);
                authCode = pagetext.Substring(counter, endqoute - counter);

            }
            else if (myWebBrowser.DocumentTitle.IndexOf("Denied Error=") > -1)
            {
                authCode = "Access Denied";
            }

            return authCode;
        }
        #endregion
    }

}
