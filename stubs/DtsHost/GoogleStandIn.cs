// Stand-in for Google: a loopback HTTP server for the sign-in (consent page and token endpoint, a
// plain stand-in) and a small working Analytics replacement (account summaries, goals, and data/ga
// computed from its own data file), with Google's error shape. It logs what it is sent, measurement
// hits on /collect included.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json.Linq;

namespace DtsHost
{
	public class GoogleStandIn
	{
		public TextWriter Out = Console.Out;
		public int Port;
		readonly JObject data;
		readonly HashSet<string> refreshTokens, accessTokens = new HashSet<string>();
		HttpListener listener;
		int issued;

		/// <summary>The data file: refreshTokens, accounts (webProperties, profiles, goals) and rows (profile, date, dimensions, metrics).</summary>
		public GoogleStandIn(string dataFile)
		{
			data = JObject.Parse(File.ReadAllText(dataFile));
			refreshTokens = new HashSet<string>(data["refreshTokens"].Select(t => (string)t));
		}

		/// <summary>Listens on the port; 0 picks a free one (HttpListener cannot).</summary>
		public void Start(int port)
		{
			if (port == 0)
			{
				System.Net.Sockets.TcpListener probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			Port = port;
			listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			new Thread(() =>
			{
				while (listener.IsListening)
				{
					HttpListenerContext context;
					try { context = listener.GetContext(); } catch { return; }
					ThreadPool.QueueUserWorkItem(_ => Serve(context));
				}
			}) { IsBackground = true }.Start();
		}

		/// <summary>Sends Google's https addresses to this stand-in (WebRequest prefix registration).</summary>
		public void Redirect()
		{
			foreach (string prefix in new[] { "https://accounts.google.com/", "https://www.googleapis.com/", "https://www.google-analytics.com/" })
				WebRequest.RegisterPrefix(prefix, new Redirection(this));
		}

		class Redirection : IWebRequestCreate
		{
			readonly GoogleStandIn google;
			public Redirection(GoogleStandIn google) { this.google = google; }
			public WebRequest Create(Uri uri) { return WebRequest.CreateHttp("http://127.0.0.1:" + google.Port + uri.PathAndQuery); }
		}

		void Serve(HttpListenerContext context)
		{
			string body = new StreamReader(context.Request.InputStream).ReadToEnd();
			string path = context.Request.Url.AbsolutePath;
			lock (Out)
				Out.WriteLine("Google: " + context.Request.HttpMethod + " " + System.Text.RegularExpressions.Regex.Replace(context.Request.Url.PathAndQuery, "oauth_token=[^&]*", "oauth_token=***") + (body != "" && path == "/collect" ? " " + body : ""));
			int status = 200;
			string type = "application/json";
			string reply;
			// Analytics calls are accepted only with an access token in the oauth_token query
			// parameter; Google also takes it in an Authorization: Bearer header.
			try
			{
				if (path == "/o/oauth2/auth")
				{
					// The code is issued at once, with no sign-in or consent step, whereas
					// Google's page waits for a signed-in user to approve access.
					string code = "4/stand-in-" + Interlocked.Increment(ref issued);
					type = "text/html";
					reply = "<html><head><title>Success code=" + code + "</title></head><body><input id=\"code\" value=\"" + code + "\"></body></html>";
				}
				else if (path == "/o/oauth2/token")
					reply = Token(HttpUtility.ParseQueryString(body), ref status);
				else if (path == "/collect")
					reply = "";
				else if (!accessTokens.Contains(context.Request.QueryString["oauth_token"] ?? ""))
					reply = Error(status = 401, "authError", "Invalid Credentials");
				else if (path == "/analytics/v3/management/accountSummaries")
					reply = AccountSummaries();
				else if (path.StartsWith("/analytics/v3/management/accounts/") && path.EndsWith("/goals"))
					reply = Goals(path.Split('/')[9], ref status);
				else if (path == "/analytics/v3/data/ga")
					reply = Report(context.Request.QueryString, ref status);
				else
					reply = Error(status = 404, "notFound", "Not Found");
			}
			catch (Exception ex)
			{
				reply = Error(status = 400, "invalidParameter", ex.Message);
			}
			byte[] bytes = Encoding.UTF8.GetBytes(reply);
			context.Response.StatusCode = status;
			context.Response.ContentType = type;
			context.Response.ContentLength64 = bytes.Length;
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}

		static string Error(int code, string reason, string message)
		{
			return new JObject(new JProperty("error", new JObject(
				new JProperty("errors", new JArray(new JObject(new JProperty("domain", "global"), new JProperty("reason", reason), new JProperty("message", message)))),
				new JProperty("code", code), new JProperty("message", message)))).ToString();
		}

		string Token(System.Collections.Specialized.NameValueCollection form, ref int status)
		{
			string refresh = form["refresh_token"];
			if (form["grant_type"] == "authorization_code" && (form["code"] ?? "").StartsWith("4/stand-in-"))
				lock (refreshTokens)
					refreshTokens.Add(refresh = "1/refresh-" + form["code"].Substring(11));
			else if (form["grant_type"] != "refresh_token" || !refreshTokens.Contains(refresh ?? ""))
			{
				status = 400;
				return "{\"error\": \"invalid_grant\", \"error_description\": \"Token has been expired or revoked.\"}";
			}
			// Access tokens are kept for as long as the process runs, so the 3600-second
			// expires_in is never enforced; Google's tokens lapse after an hour.
			string access = "ya29.stand-in-" + Guid.NewGuid().ToString("N");
			lock (accessTokens)
				accessTokens.Add(access);
			JObject reply = new JObject(new JProperty("access_token", access), new JProperty("token_type", "Bearer"), new JProperty("expires_in", 3600));
			if (form["grant_type"] == "authorization_code")
				reply.Add("refresh_token", refresh);
			return reply.ToString();
		}

		string AccountSummaries()
		{
			JArray items = new JArray(data["accounts"].Select(a => new JObject(
				new JProperty("id", a["id"]), new JProperty("kind", "analytics#accountSummary"), new JProperty("name", a["name"]),
				new JProperty("webProperties", new JArray(a["webProperties"].Select(w => new JObject(
					new JProperty("kind", "analytics#webPropertySummary"), new JProperty("id", w["id"]), new JProperty("name", w["name"]),
					new JProperty("profiles", new JArray(w["profiles"].Select(p => new JObject(
						new JProperty("kind", "analytics#profileSummary"), new JProperty("id", p["id"]), new JProperty("name", p["name"]), new JProperty("type", "WEB"))))))))))));
			return new JObject(new JProperty("kind", "analytics#accountSummaries"), new JProperty("username", "stand-in@example.com"),
				new JProperty("totalResults", items.Count), new JProperty("startIndex", 1), new JProperty("itemsPerPage", 1000), new JProperty("items", items)).ToString();
		}

		JToken Profile(string id)
		{
			return data["accounts"].SelectMany(a => a["webProperties"]).SelectMany(w => w["profiles"]).FirstOrDefault(p => (string)p["id"] == id);
		}

		string Goals(string profileId, ref int status)
		{
			// Only the profile id from the path is looked up, and the account and web property ids
			// are ignored, whereas Google refuses ids that do not belong together.
			JToken profile = Profile(profileId);
			if (profile == null)
				return Error(status = 403, "insufficientPermissions", "User does not have sufficient permissions for this profile.");
			// Every goal is reported active, whereas Google reports each goal's own state.
			JArray items = new JArray((profile["goals"] ?? new JArray()).Select(g => new JObject(new JProperty("id", g["id"]), new JProperty("kind", "analytics#goal"), new JProperty("name", g["name"]), new JProperty("active", true))));
			return new JObject(new JProperty("kind", "analytics#goals"), new JProperty("totalResults", items.Count), new JProperty("items", items)).ToString();
		}

		/// <summary>Rows of the view between the dates that pass the filters, grouped by the dimensions, metrics summed, paged.</summary>
		string Report(System.Collections.Specialized.NameValueCollection q, ref int status)
		{
			string profileId = (q["ids"] ?? "").Replace("ga:", "");
			if (Profile(profileId) == null)
				return Error(status = 403, "insufficientPermissions", "User does not have any Google Analytics account.");
			DateTime start = DateTime.ParseExact(q["start-date"], "yyyy-MM-dd", CultureInfo.InvariantCulture);
			DateTime end = DateTime.ParseExact(q["end-date"], "yyyy-MM-dd", CultureInfo.InvariantCulture);
			string[] dimensions = (q["dimensions"] ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
			string[] metrics = (q["metrics"] ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
			// Refused as Google refuses them: no metric, too many, or ones the data does not hold.
			if (metrics.Length == 0)
				return Error(status = 400, "required", "Required parameter: metrics");
			if (dimensions.Length > 7 || metrics.Length > 10)
				return Error(status = 400, "badRequest", "Requested too many " + (dimensions.Length > 7 ? "dimensions." : "metrics."));
			string[] unknown = dimensions.Where(d => d != "ga:date" && !data["rows"].Any(r => r["dimensions"][d] != null)).ToArray();
			if (unknown.Length > 0)
				return Error(status = 400, "badRequest", "Unknown dimension(s): " + string.Join(", ", unknown));
			unknown = metrics.Where(m => !data["rows"].Any(r => r["metrics"][m] != null)).ToArray();
			if (unknown.Length > 0)
				return Error(status = 400, "badRequest", "Unknown metric(s): " + string.Join(", ", unknown));
			int startIndex = int.Parse(q["start-index"] ?? "1");
			// No upper bound is put on max-results, whereas Google caps it at 10,000.
			int maxResults = int.Parse(string.IsNullOrEmpty(q["max-results"]) ? "1000" : q["max-results"]);
			Func<JToken, string, string> dim = (r, d) => d == "ga:date" ? ((string)r["date"]).Replace("-", "") : (string)r["dimensions"][d] ?? "(not set)";
			Func<JToken, string, decimal> met = (r, m) => (decimal?)r["metrics"][m] ?? 0;
			IEnumerable<JToken> rows = data["rows"].Where(r => (string)r["profile"] == profileId)
				.Where(r => { DateTime d = DateTime.ParseExact((string)r["date"], "yyyy-MM-dd", CultureInfo.InvariantCulture); return d >= start && d <= end; });
			// filters: ";" is AND, "," is OR; "==" and "!=" on dimensions, ">" on metrics.
			if (!string.IsNullOrEmpty(q["filters"]))
				foreach (string and in System.Text.RegularExpressions.Regex.Split(q["filters"], @"(?<!\\);"))
				{
					string[] any = System.Text.RegularExpressions.Regex.Split(and, @"(?<!\\),");
					rows = rows.Where(r => any.Any(f =>
					{
						// Only ==, != and > are understood here. Any other operator falls to the >
						// branch and fails there with a 400, while Google also accepts <, >=, <=,
						// =~, !~, =@ and !@.
						string[] eq = f.Split(new[] { "==" }, 2, StringSplitOptions.None), ne = f.Split(new[] { "!=" }, 2, StringSplitOptions.None), gt = f.Split('>');
						Func<string, string> unescape = v => v.Replace(@"\,", ",").Replace(@"\;", ";").Replace(@"\\", @"\");
						if (eq.Length == 2) return dim(r, eq[0]) == unescape(eq[1]);
						if (ne.Length == 2) return dim(r, ne[0]) != unescape(ne[1]);
						return met(r, gt[0]) > decimal.Parse(gt[1], CultureInfo.InvariantCulture);
					})).ToList();
				}
			// Rows are always sorted by their dimension values and the sort parameter is ignored.
			// ga:bounceRate is averaged over the rows, whereas Google derives it from bounces and
			// sessions.
			List<JArray> grouped = rows.GroupBy(r => string.Join("\u0001", dimensions.Select(d => dim(r, d))))
				.Select(g => new JArray(dimensions.Select(d => (object)dim(g.First(), d)).Concat(metrics.Select(m => (object)(m == "ga:bounceRate" ? g.Average(r => met(r, m)) : g.Sum(r => met(r, m))).ToString(CultureInfo.InvariantCulture)))))
				.OrderBy(r => string.Join("\u0001", r.Take(dimensions.Length).Select(v => (string)v)), StringComparer.Ordinal).ToList();
			List<JArray> page = grouped.Skip(startIndex - 1).Take(maxResults).ToList();
			JObject query = new JObject(new JProperty("start-date", q["start-date"]), new JProperty("end-date", q["end-date"]), new JProperty("ids", q["ids"]),
				new JProperty("dimensions", q["dimensions"] ?? ""), new JProperty("metrics", new JArray(metrics)), new JProperty("start-index", startIndex), new JProperty("max-results", maxResults));
			if (!string.IsNullOrEmpty(q["filters"]))
				query.Add("filters", q["filters"]);
			// Every metric but ga:bounceRate is typed INTEGER, whereas Google gives each metric
			// its own type.
			JObject reply = new JObject(new JProperty("kind", "analytics#gaData"), new JProperty("query", query), new JProperty("itemsPerPage", maxResults),
				new JProperty("totalResults", grouped.Count), new JProperty("containsSampledData", false),
				new JProperty("profileInfo", new JObject(new JProperty("profileId", profileId))),
				new JProperty("columnHeaders", new JArray(dimensions.Select(d => new JObject(new JProperty("name", d), new JProperty("columnType", "DIMENSION"), new JProperty("dataType", "STRING")))
					.Concat(metrics.Select(m => new JObject(new JProperty("name", m), new JProperty("columnType", "METRIC"), new JProperty("dataType", m == "ga:bounceRate" ? "PERCENT" : "INTEGER")))))));
			if (startIndex - 1 + page.Count < grouped.Count)
			{
				string next = "https://www.googleapis.com/analytics/v3/data/ga?ids=" + HttpUtility.UrlEncode(q["ids"]) + "&dimensions=" + HttpUtility.UrlEncode(q["dimensions"] ?? "")
					+ "&metrics=" + HttpUtility.UrlEncode(q["metrics"]) + "&start-date=" + q["start-date"] + "&end-date=" + q["end-date"]
					+ (string.IsNullOrEmpty(q["filters"]) ? "" : "&filters=" + HttpUtility.UrlEncode(q["filters"])) + "&start-index=" + (startIndex + page.Count) + "&max-results=" + maxResults;
				reply.Add("nextLink", next);
			}
			if (page.Count > 0)
				reply.Add("rows", new JArray(page));
			return reply.ToString();
		}
	}
}
