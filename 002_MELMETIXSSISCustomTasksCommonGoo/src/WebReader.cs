/*
 * Sends GET requests and always hands back a string body: either the server's reply or a JSON
 * error built by GoogleError.createJson, so callers can parse every result the same way. Get adds
 * the access token to the URL and calls DoRequest in a loop, waiting and retrying on 403, 500, 501
 * and the local 901 timeout code. It returns the last body once the error is not retryable or the
 * retries run out.
 */
using System;
using System.Net;
using System.IO;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Threading;
using DotNetOpenAuth.OAuth2;
using System.Reflection;

namespace MELMETIX.SSIS.CustomTasks.CommonGoogleAnalytics
{
    class WebReader
    {
        GoogleError _Error;
        public GoogleError Error
        {
            get { return _Error; }
            set { _Error = value; }
        }

        public WebReader()
        {

        }

        public string DoRequest(String url)
        {
            String request = url;
            String newjson = "";
            // The regex masks everything after oauth_token= up to the next "&", so the access
            // token is not written to the debug log.
            DebugLog.log(MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, Regex.Replace(request, "oauth_token=[^&]*", "oauth_token=***"));

            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
            // When this limit is hit, the WebException carries no Response and is mapped to code
            // 901 below.
            httpWebRequest.Timeout = 30000;//30 seconds
            httpWebRequest.Method = "GET";
            HttpWebResponse response = null;
            try
            {
                response = (HttpWebResponse)httpWebRequest.GetResponse();
                if (httpWebRequest.HaveResponse && response != null)
                {
                    using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                    {
                        newjson = reader.ReadToEnd();
                    }
                }
            }
            catch (WebException webEx)
            {
                // HTTP error statuses from the server throw here with a Response attached; that
                // body is returned as is, as long as it is valid JSON.
                if (webEx.Response != null)
                {
                    request = "WebException (Status)" + webEx.Status + " (Message)" + webEx.Message;
                    DebugLog.log(MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, request);

                    using (HttpWebResponse errorResponse = (HttpWebResponse)webEx.Response)
                    {
                        using (StreamReader reader = new StreamReader(errorResponse.GetResponseStream()))
                        {
                            newjson = reader.ReadToEnd();
                        }
                    }

                    try
                    {
                        // Parsed only to check that the body is JSON; a body that is not JSON is
                        // replaced by a 902 error that carries the original text.
                        JObject result = JObject.Parse(newjson);
                    }
                    catch
                    {
                        newjson = GoogleError.createJson(902, "Result not JSon: " + webEx.Message + " " + newjson, this.GetType().Name, "WebException: " + webEx.Status);
                    }

                }
                else
                {
                    // WebExceptionStatus.Timeout turns into "timeout" here. The resulting 901 is
                    // the only local code that Get retries.
                    if (webEx.Status.ToString().ToLower() == "timeout")
                    {
                        request = "WebException:Timeout (Status)" + webEx.Status + " (Message)" + webEx.Message;
                        DebugLog.log(MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, request);
                        newjson = GoogleError.createJson(901, webEx.Message, this.GetType().Name, "WebExceptionTimeOut: " + webEx.Status);

                    }
                    else
                    {
                        request = "WebException:ResponseNull (Status)" + webEx.Status + " (Message)" + webEx.Message;
                        DebugLog.log(MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, request);
                        // Get does not retry code 903, so this body is returned to the caller on
                        // the first attempt.
                        newjson = GoogleError.createJson(903, webEx.Message, this.GetType().Name, "WebException: " + webEx.Status);
                    }

                }
            }
            catch (Exception ex)
            {
                request = "Exception(Message)" + ex.Message;
                DebugLog.log(MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, request);
                newjson = GoogleError.createJson(902, ex.Message, this.GetType().Name, "Exception");
            }
            finally
            {
                // Closes the success response on every path. The error response is closed by its
                // own using block.
                if (response != null) response.Close();
                
            }
            return newjson;
            
        }

        public String Get(String url, IAuthorizationState state, String Request)
        {
            // Request is appended directly after the token, so it must start with its own "&".
            String request = url + "?oauth_token=" + state.AccessToken + Request;
            String rettes = null;
            int count = 0;
            // The count is shared across all retryable errors and each one returns on the attempt
            // where count reaches 11. So at most 11 requests are sent: about 1.1 s of waiting if
            // every reply is a 403, or about 110 s for 500, 501 or 901.
            while (rettes == null) {

                String newjson = this.DoRequest(request);
                
                try
                {
                    JObject testresponse = JObject.Parse(newjson);
                    if (testresponse.SelectToken("error") != null)
                    {
                        // If "code" or "message" is missing, the null access throws into the catch
                        // below, and the body is returned without a retry.
                        string errCode = testresponse.SelectToken("error").SelectToken("code").ToString();
                        string errMessage = testresponse.SelectToken("error").SelectToken("message").ToString();
                        JArray errors = (JArray)testresponse.SelectToken("error").SelectToken("errors");
                        string errReason = string.Empty;
                        // Only the last entry's reason is kept.
                        foreach (JToken o in errors)
                        {
                            errReason = (o.SelectToken("reason").ToString());
                        }
                        // The message is checked too, so a code that only appears inside the
                        // message text, for example "... 403 ...", still triggers a retry.
                        if (errCode == "403" || errMessage.IndexOf("403") > -1)
                        {
                            Thread.Sleep(100);
                            count++;
                            if (count > 10) rettes = newjson;
                        }
                        else if (errCode == "500" || errMessage.IndexOf("500") > -1 || errCode == "501" || errMessage.IndexOf("501") > -1)
                        {
                            Thread.Sleep(10000);
                            count++;
                            if (count > 10) rettes = newjson;
                        }
                        else if (errCode=="901")
                        {
                            Thread.Sleep(10000);
                            count++;
                            if (count > 10) rettes = newjson;
                        }
                        else
                        {
                            rettes = newjson;
                        }
                    }
                    else { rettes = newjson; }
                }
                catch (Exception)
                {
                    // Any body that can't be parsed or read as expected ends the loop and is
                    // returned unchanged.
                    rettes = newjson;
                }
            }
            return rettes;
        }


    }
}
