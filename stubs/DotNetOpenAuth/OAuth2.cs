// Replacement for DotNetOpenAuth's OAuth2 client (not served): the members the Google Analytics parts
// call, doing the real authorization URL and token requests (authorization code and refresh token
// grants) to the endpoints of their AuthorizationServerDescription.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;
using DotNetOpenAuth.Messaging;
using Newtonsoft.Json.Linq;

namespace DotNetOpenAuth.Messaging
{
	/// <summary>An OAuth2 endpoint refused a request.</summary>
	public class ProtocolException : Exception
	{
		public ProtocolException(string message) : base(message) { }
	}
}

namespace DotNetOpenAuth.OAuth2
{
	public enum ProtocolVersion { V20 }

	public interface IAuthorizationState
	{
		Uri Callback { get; set; }
		string RefreshToken { get; set; }
		string AccessToken { get; set; }
		DateTime? AccessTokenExpirationUtc { get; set; }
		DateTime? AccessTokenIssueDateUtc { get; set; }
		HashSet<string> Scope { get; }
	}

	public class AuthorizationState : IAuthorizationState
	{
		public AuthorizationState(IEnumerable<string> scopes = null)
		{
			Scope = new HashSet<string>(scopes ?? Enumerable.Empty<string>());
		}

		public Uri Callback { get; set; }
		public string RefreshToken { get; set; }
		public string AccessToken { get; set; }
		public DateTime? AccessTokenExpirationUtc { get; set; }
		public DateTime? AccessTokenIssueDateUtc { get; set; }
		public HashSet<string> Scope { get; private set; }
	}

	public class AuthorizationServerDescription
	{
		public Uri AuthorizationEndpoint { get; set; }
		public Uri TokenEndpoint { get; set; }
		public ProtocolVersion ProtocolVersion { get; set; }
	}

	public class UserAgentClient
	{
		readonly AuthorizationServerDescription server;

		public UserAgentClient(AuthorizationServerDescription authorizationServer) { server = authorizationServer; }

		public string ClientIdentifier { get; set; }
		public string ClientSecret { get; set; }

		/// <summary>The address of the consent page for this client, its scopes and callback.</summary>
		public Uri RequestUserAuthorization(IAuthorizationState authorization)
		{
			string query = "response_type=code&client_id=" + Uri.EscapeDataString(ClientIdentifier ?? "")
				+ "&redirect_uri=" + Uri.EscapeDataString(authorization.Callback == null ? "" : authorization.Callback.ToString())
				+ "&scope=" + Uri.EscapeDataString(string.Join(" ", authorization.Scope));
			return new Uri(server.AuthorizationEndpoint + (server.AuthorizationEndpoint.Query == "" ? "?" : "&") + query);
		}

		/// <summary>Exchanges the code in the response address for tokens (authorization code grant).</summary>
		public IAuthorizationState ProcessUserAuthorization(Uri response, IAuthorizationState authorization)
		{
			string code = HttpUtility.ParseQueryString(response.Query)["code"];
			if (string.IsNullOrEmpty(code))
				throw new ProtocolException("The response carries no authorization code.");
			Token(authorization, "grant_type=authorization_code&code=" + Uri.EscapeDataString(code)
				+ "&redirect_uri=" + Uri.EscapeDataString(authorization.Callback == null ? "" : authorization.Callback.ToString()));
			return authorization;
		}

		/// <summary>Gets a new access token for the state's refresh token (refresh token grant).</summary>
		public bool RefreshToken(IAuthorizationState authorization)
		{
			Token(authorization, "grant_type=refresh_token&refresh_token=" + Uri.EscapeDataString(authorization.RefreshToken ?? ""));
			return true;
		}

		void Token(IAuthorizationState authorization, string grant)
		{
			string body = grant + "&client_id=" + Uri.EscapeDataString(ClientIdentifier ?? "") + "&client_secret=" + Uri.EscapeDataString(ClientSecret ?? "");
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(server.TokenEndpoint);
			request.Method = "POST";
			request.ContentType = "application/x-www-form-urlencoded";
			byte[] data = Encoding.UTF8.GetBytes(body);
			using (Stream stream = request.GetRequestStream())
				stream.Write(data, 0, data.Length);
			string text;
			try
			{
				using (WebResponse response = request.GetResponse())
				using (StreamReader reader = new StreamReader(response.GetResponseStream()))
					text = reader.ReadToEnd();
			}
			catch (WebException ex) when (ex.Response != null)
			{
				using (StreamReader reader = new StreamReader(ex.Response.GetResponseStream()))
					throw new ProtocolException("Error occurred while sending a direct message or getting the response. " + reader.ReadToEnd());
			}
			JObject reply = JObject.Parse(text);
			authorization.AccessToken = (string)reply["access_token"];
			if (reply["refresh_token"] != null)
				authorization.RefreshToken = (string)reply["refresh_token"];
			authorization.AccessTokenIssueDateUtc = DateTime.UtcNow;
			authorization.AccessTokenExpirationUtc = reply["expires_in"] != null ? DateTime.UtcNow.AddSeconds((int)reply["expires_in"]) : (DateTime?)null;
		}
	}
}
