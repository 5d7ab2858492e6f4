/*
 * Defines an SSIS connection manager that holds an OAuth2 refresh token, a selected profiles
 * string and a quota user for Google Analytics. Validate fails the package when no refresh token
 * is set. AcquireConnection takes an OauthConnection from the caller and gives it the stored
 * refresh token. It then refreshes the connection through OauthConnection.ConnectionRefresh,
 * copies the quota user and profiles onto the result and returns it. ReleaseConnection does
 * nothing.
 */
using System;
using DotNetOpenAuth.OAuth2;
using Microsoft.SqlServer.Dts.Runtime;

namespace MELMETIX.SSIS.CustomTasks.ConnectionGoogleAnalytics
{
    [DtsConnection (ConnectionType = "MELMETIX - Google Analytics",
                    DisplayName = "MELMETIX Connect for Google Analytics",
                    Description = "Connection Manager for Google Analytics",
                    UITypeName = "MELMETIX.SSIS.CustomTasks.ConnectionGoogleAnalytics.ConnectionUI,MELMETIX.SSIS.CustomTasks.ConnectionGoogleAnalytics,Version="
                   + "1.0.0.0"
                   + ",Culture=neutral,PublicKeyToken=" + "8207fbb6daa48619")]

    public class GAConnect : ConnectionManagerBase
    {
        public UserAgentClient provider;
        private IAuthorizationState state = new AuthorizationState(new[] { "https://www.googleapis.com/auth/analytics.readonly" });
        private string _refreshToken = string.Empty;
        private string _selectedProfiles = string.Empty;
        private string _quotaUser = string.Empty;

        public GAConnect() : base() 
        { 
        
        }

        public string RefreshToken
        {
            get { return _refreshToken; }

            set { _refreshToken = value; }
        }

        public string SelectedProfiles
        {
            get { return _selectedProfiles; }

            set { _selectedProfiles = value; }
        }

        public string quotaUser
        {
            get { return _quotaUser; }
            set { _quotaUser = value; }
        }

        public override DTSExecResult Validate(IDTSInfoEvents infoEvents)
        {
            // Null and empty tokens are both rejected, with one error event raised before Failure
            // is returned.
            if (string.IsNullOrEmpty(_refreshToken))
            {
                infoEvents.FireError(0, "Oath2ConnectionManager (GoogleAnalytics)", "No refreshToken name specified (Please Refresh Credentials)", string.Empty, 0);
                return DTSExecResult.Failure;
            }
            return DTSExecResult.Success;
        }

        public override object AcquireConnection(object Connection) 
        {
            // Connection must be an OauthConnection: any other type throws InvalidCastException at
            // the cast below, and a null argument fails when its state is assigned.
            MELMETIX.SSIS.CustomTasks.CommonGoogleAnalytics.OauthConnection oauth = new CommonGoogleAnalytics.OauthConnection();
            oauth = (CommonGoogleAnalytics.OauthConnection)Connection;
            oauth.state.RefreshToken = RefreshToken;
            // The object returned by the refresh, not the one passed in, is the one that receives
            // the quota user and profiles and goes back to the caller.
            oauth = CommonGoogleAnalytics.OauthConnection.ConnectionRefresh(oauth);

            oauth.quotaUser = quotaUser;

            oauth.SelectedProfiles = SelectedProfiles;

            return oauth;
        }

        public override void ReleaseConnection(object connection)
        {

        }

        public void SetEncryptedPassword(string plainPassword)
        {
        }
    }
}
