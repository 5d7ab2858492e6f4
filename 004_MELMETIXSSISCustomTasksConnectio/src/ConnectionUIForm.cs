/*
 * Runs a dialog that signs a user in to Google Analytics through OAuth and saves the token and the
 * chosen profiles into an SSIS connection manager. Initialize loads the stored values into
 * myConnection and hooks GetTitle to the embedded browser. When the form is shown, authenticate
 * either refreshes a saved token or sends the browser to the consent page, and GetTitle reads each
 * loaded page's title to pick up a granted code or a denial. Once sign-in succeeds, ShowAccounts
 * fetches the accounts, buildtree turns them into a checkable tree, and OK writes the checked
 * profile ids back. showWeb, showProfiles and showWarning switch between three overlapping panels,
 * each showing one panel and hiding the other two.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Runtime;
using MELMETIX.SSIS.CustomTasks.CommonGoogleAnalytics;
using System.Linq;


namespace MELMETIX.SSIS.CustomTasks.ConnectionGoogleAnalytics
{
    public partial class ConnectionUIForm : Form
    {
        public ConnectionManager _connectionManager;
        public IServiceProvider _serviceProvider;
        /// <summary>
        /// Points to the most recently constructed instance, because the constructor overwrites it
        /// each time.
        /// </summary>
        public static ConnectionUIForm _ConnectionUIForm;

        /// <summary>
        /// Holds the whole OAuth state and the profile selection. authenticate, GetAuth and several
        /// click handlers replace it with a new object, so never keep a reference to an older one.
        /// </summary>
        public OauthConnection myConnection = new OauthConnection();
        /// <summary>
        /// Shared by ShowAccounts, which fills it, buildtree, which draws it, and setDescription,
        /// which looks names up in it by id.
        /// </summary>
        private List<MELMETIX.SSIS.CustomTasks.CommonGoogleAnalytics.Account> accounts = new List<MELMETIX.SSIS.CustomTasks.CommonGoogleAnalytics.Account>();

        public ConnectionUIForm()
        {
            InitializeComponent();
            _ConnectionUIForm = this;
            // Spring makes the right label take the strip's leftover width, so its MiddleRight
            // text sits at the far edge.
            tssright.Spring = true;
            // Clears the placeholder label text that the designer sets.
            wrightRight("");
            wrightLeft("");
        }

        
        /// <summary>
        /// Must run before the form is shown, because the Shown handler calls authenticate, which
        /// depends on the values loaded here.
        /// </summary>
        public void Initialize(ConnectionManager connectionManager, IServiceProvider serviceProvider)
        {
            _connectionManager = connectionManager;
            _serviceProvider = serviceProvider;

            groupBox2.Visible = false;
            groupBox1.Visible = false;
            webBrowser1.Visible = false;
            // Reads the stored values into myConnection before any sign-in step uses them.
            ConfigureControlsFromConnectionManager();
           
            // From here on, every page the browser finishes loading drives the sign-in flow
            // through GetTitle.
            webBrowser1.DocumentCompleted +=
                new WebBrowserDocumentCompletedEventHandler(GetTitle);
        }
        
        
        private void ConfigureControlsFromConnectionManager()
        {

            string s;

            s = _connectionManager.Properties["RefreshToken"].GetValue(_connectionManager).ToString();
            // An empty stored value leaves myConnection's own default in place instead of
            // overwriting it.
            if (!String.IsNullOrEmpty(s))
            {
                myConnection.state.RefreshToken = s;
            }

            s = _connectionManager.Properties["SelectedProfiles"].GetValue(_connectionManager).ToString();
            if (!String.IsNullOrEmpty(s))
            {
                myConnection.SelectedProfiles = s;
            }

            s = _connectionManager.Properties["quotaUser"].GetValue(_connectionManager).ToString();
            if (!String.IsNullOrEmpty(s))
            {
                myConnection.quotaUser = s;
            }

           

        }

        /// <summary>
        /// Returns an empty string on success, or a message for the first missing piece. Nothing is
        /// written to the connection manager unless both the refresh token and at least one profile
        /// are present.
        /// </summary>
        private string ConfigureConnectionManagerFromControls()
        {
            string errorstring = string.Empty;
            if (string.IsNullOrEmpty(myConnection.state.RefreshToken))
            {
                errorstring = "Authorization required.";
                return errorstring;
            }

            if (string.IsNullOrEmpty(myConnection.SelectedProfiles))
            {
                errorstring = "Profile Required.";
                return errorstring;
            }

            _connectionManager.Properties["RefreshToken"].SetValue(this._connectionManager, myConnection.state.RefreshToken);
            _connectionManager.Properties["SelectedProfiles"].SetValue(this._connectionManager, myConnection.SelectedProfiles);
            _connectionManager.Properties["quotaUser"].SetValue(this._connectionManager, myConnection.quotaUser);

            return errorstring;
        }


        private void GetTitle(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            // The event can fire for frames inside a page, so the handler waits until the whole
            // document is complete.
            if (((WebBrowser)sender).ReadyState == WebBrowserReadyState.Complete)
            {
                // The title is lowercased only for matching. The code itself is cut from the
                // original-case title below.
                string title = ((WebBrowser)sender).DocumentTitle.ToLower();

                if (title.IndexOf("success code=") > -1)
                {
                    webBrowser1.Visible = false;
                    // For example, a title of "Success code=abc" gives "abc". The full code is
                    // then read from the page, starting where this text first appears after the
                    // id="code" marker and ending at the next double quote.
                    string Code =webBrowser1.DocumentTitle.Replace("Success code=", "");


                    string html = ((WebBrowser)sender).DocumentText;
                    int codeindex = html.IndexOf("id=\"code\"");
                    codeindex = html.IndexOf(Code, codeindex);
                    int Endindex = html.IndexOf('"', codeindex);

                    Code = html.Substring(codeindex, Endindex - codeindex);

                    wrightRight("User Granted Authorization .. Processing");
                    // Exchanges the code for tokens. Success leads on to the account list.
                    GetAuth(Code);
                }
                else if (title.IndexOf("denied error=") > -1)
                {
                    wrightLeft("User denied Authorization.");
                    // After a denial, the flow starts again with a fresh connection object.
                    myConnection = new OauthConnection();
                    authenticate();
                }
                else
                {
                    // Any other page, such as the consent page itself, is simply shown so the user
                    // can act on it.
                    showWeb();
                }
            }
        }

        #region//ConnectionUIForm event requests

        public void wrightRight(string pStatus)
        {
            tssright.Text = pStatus;
            // Refresh repaints the form straight away, so the message appears even while a
            // blocking network call holds the UI thread.
            this.Refresh();
        }

        public void wrightLeft(string pInfo)
        {
            
            tssleft.Text = pInfo;
            this.Refresh();
        }

        public void authenticate()
        {
            // A saved refresh token lets the user skip the browser. Without one, the user goes
            // through the consent page.
            if (!string.IsNullOrEmpty(myConnection.state.RefreshToken))
            {
                wrightLeft("Please Wait.");
                wrightRight("Refreshing Authentication..");

                GAConnect ga = new GAConnect();
                try
                {
                    // The access token is cleared first, so the refresh has to fetch a new one.
                    myConnection.state.AccessToken = "";
                    myConnection = OauthConnection.ConnectionRefresh(myConnection);


                    // Failures may come back in Error instead of being thrown. Thrown exceptions
                    // are handled by the catch below.
                    if (myConnection.Error != null)
                    {
                        wrightLeft("Error: Renew Authentication");
                        wrightRight(myConnection.Error.DisplayMessage);
                        showWarning("Error: Renew Authentication ");
                    }
                    else
                    {
                        wrightLeft("Authentication Acquired");
                        wrightRight("");
                        ShowAccounts();

                    }
                }
                catch(Exception e)
                {
                    wrightLeft("AcquireConnection Failed");
                    wrightRight(e.Message);
                    showWarning("AcquireConnection Failed" + e.Message);
                }
            }
            else
            {
                wrightRight("Allow Access to your Google Analytics.");
                wrightLeft("");
                myConnection = OauthConnection.RequestAuth();
                // Navigating is as far as this branch goes. GetTitle carries the flow on once the
                // page loads.
                webBrowser1.Url = myConnection.authURI;
            }
        }

        public void GetAuth(string AuthCode)
        {
            wrightLeft("Please Wait.");
            wrightRight("Processing user authentication...");
            // The exchange runs on the UI thread, so the wait cursor is the only sign that work is
            // in progress.
            System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
            myConnection = OauthConnection.ProcessUserAuthorization(myConnection, AuthCode);
            System.Windows.Forms.Cursor.Current = Cursors.Arrow;

            if ((myConnection.Error ) != null)
            {
                wrightLeft("Error: Error ProcessUserAuthorization");
                wrightRight(myConnection.Error.DisplayMessage);
                showWarning("Error ProcessUserAuthorization");
            }
            else
            {
                ShowAccounts();
            }
        }


        public void ShowAccounts()
        {
            accounts = new List<MELMETIX.SSIS.CustomTasks.CommonGoogleAnalytics.Account>();

            try
            {
                wrightLeft("Please Wait.");
                wrightRight("Requesting user account list.");

                System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
                // Errors from Google come back inside the first account instead of being thrown.
                accounts = Account.GetAccounts(myConnection);

                // If the list comes back empty, First throws, and the catch below reports it as a
                // warning.
                if (accounts.First().RequestErrorFromGoogle != null)
                {
                    wrightLeft("Error from Google");
                    wrightRight(accounts.First().RequestErrorFromGoogle.ErrorReason);

                    string WarningText = "";
                    // This one reason gets a longer explanation. Every other reason shows Google's
                    // own display message.
                    if (accounts.First().RequestErrorFromGoogle.ErrorReason == "insufficientPermissions")
                    {
                        wrightRight("Check Google Analytics.");
                        WarningText = "The current authenticated user does not have access to any Google analytics accounts. Check Google analytics to ensure that this user has access to the desired account(s) or use a different Google Analytics Account.";
                    }
                    else
                    {
                        wrightRight("Check Google Analytics.");
                        WarningText = accounts.First().RequestErrorFromGoogle.DisplayMessage;
                    }
                    showWarning(WarningText);

                }
                else
                {
                    // The tree is built before the panel is shown, so checked profiles and
                    // expanded accounts appear at once.
                    buildtree();
                    showProfiles();
                    wrightLeft("");
                    wrightRight(accounts.Count + " Accounts found.");
                }
                System.Windows.Forms.Cursor.Current = Cursors.Arrow;
            }
            catch (Exception ex)
            {
                showWarning("Error ShowAccounts:" + ex.Message);
                wrightLeft("Error ShowAccounts:");
                wrightRight(ex.Message);
                return;
            }
        }


        private void Refresh_Click(object sender, EventArgs e)
        {
            // The tree is emptied first, so the old accounts are not left on screen while the new
            // sign-in runs.
            treeView1.Nodes.Clear();
            wrightLeft("Please Wait.");
            wrightRight("Refreshing credentials.");
            //Refreshes the credentials
            myConnection = new OauthConnection();
            // The new connection object drops the token and selection loaded from the connection
            // manager.
            authenticate();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // The selection is rebuilt from the tree, joining checked profile tags with commas.
            // For example, checked profiles tagged 111 and 222 give "111,222". Only the second
            // level of the tree is scanned, so account nodes never add an id.
            myConnection.SelectedProfiles = "";
            try
            {
                foreach (TreeNode n in treeView1.Nodes)
                {
                    foreach (TreeNode node in n.Nodes)
                    {
                        if (node.Checked)
                        {
                            if (myConnection.SelectedProfiles == "")
                            {
                                myConnection.SelectedProfiles = node.Tag.ToString();
                            }
                            else
                            {
                                myConnection.SelectedProfiles += "," + node.Tag.ToString();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                wrightLeft("Error save:");
                wrightRight(ex.Message);
            }
            
            {


                // On a validation error, the dialog stays open with the message in the status
                // strip.
                String errorstring = ConfigureConnectionManagerFromControls();
                if (errorstring != "")
                {
                    wrightLeft("Error save:");
                    wrightRight(errorstring);
                    return;
                }
                // Setting DialogResult on a modal form closes it and returns OK to the caller.
                this.DialogResult = DialogResult.OK;
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        private void ConnectionUIForm_Shown(object sender, EventArgs e)
        {

            authenticate();
            
        }

        private void btnChange_Click(object sender, EventArgs e)
        {
            myConnection = new OauthConnection();
            authenticate();
        }

        private void btnGoogleAnalytics_Click(object sender, EventArgs e)
        {
            // Opens the site in the default browser, then restarts sign-in with a fresh
            // connection.
            System.Diagnostics.Process.Start("http://www.google.com/analytics/");
            myConnection = new OauthConnection();
            authenticate();
        }

        #endregion
        #region//tree

        public void showWeb()
        {
            groupBox2.Visible = false;
            groupBox1.Visible = false;
            // The three panels share the same location, so exactly one must be visible at a time.
            webBrowser1.Show();
            webBrowser1.Visible = true;
        }
       
        public void showProfiles()
        {
            webBrowser1.Visible = false;
            groupBox2.Visible = false;
            groupBox1.Visible = true;
        }

        public void showWarning(string Warning)
        {
            tbWarning.Text = Warning;
            webBrowser1.Visible = false;
            groupBox1.Visible = false;
            groupBox2.Visible = true;
            
        }

        /// <summary>
        /// One root node per account, with its profiles as children, each tagged with its id.
        /// Profiles already saved start checked, and their account is expanded. The nodes of an
        /// earlier sign-in are cleared first.
        /// </summary>
        public void buildtree()
        {
            Boolean found =false;
            treeView1.Nodes.Clear();
            try
            {
                foreach (MELMETIX.SSIS.CustomTasks.CommonGoogleAnalytics.Account account in accounts)
                {
                    // Overwritten for each account, so after the loop quotaUser holds the username
                    // of the last account in the list.
                    myConnection.quotaUser = account.username;
                    TreeNode[] Profiles = new TreeNode[account.profiles.Count()];
                    int i = 0;
                    // Exact matching on the split ids: with "111,222" saved, a profile whose id is
                    // 222 starts checked.
                    string[] selectedIds = myConnection.SelectedProfiles.Split(',');
                    foreach (MELMETIX.SSIS.CustomTasks.CommonGoogleAnalytics.Profile profile in account.profiles)
                    {
                        Profiles[i] = new TreeNode(profile.webPropertyName + " - " + profile.name);
                        Profiles[i].Tag = profile.id;
                        Profiles[i].ToolTipText = account.name + " - " + profile.webPropertyName + " - " + profile.name;
                        // Setting Checked here raises AfterCheck before the node is in the tree.
                        // tree1_AfterCheck then treats it as a root, and with no children it only
                        // clears the description.
                        if (selectedIds.Contains(profile.id))
                        {
                            Profiles[i].Checked = true;
                            found = true;
                        }
                        i++;
                    }
                    TreeNode Account =  new TreeNode(account.name, Profiles);
                    Account.Tag = account.id;
                    if(found)
                    {
                        Account.Expand();
                        // The flag is reset so that only accounts with their own saved profiles
                        // get expanded.
                        found = false;
                    }
                    treeView1.Nodes.Add(Account);
                }
                
                

            }
            catch (Exception ex)
            {
                  wrightLeft("Error BuildTree: ");
                  wrightRight(ex.Message);
                  showWarning("Error BuildTree: " + ex.Message);
                  return;
            }
        }

        private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            

            // Selecting an account copies its checked state to all of its profiles.
            if (e.Node.Parent == null)
            {
                foreach (TreeNode ChildNode in e.Node.Nodes)
                {
                    ChildNode.Checked = e.Node.Checked;
                }
                tbDiscription.Text = "";
                return;
            }
            if (e.Node.Parent != null)
            {
                // Clicking a profile's text toggles its checkbox. That raises AfterCheck, which
                // also calls setDescription.
                e.Node.Checked = e.Node.Checked ? false : true;
                setDescription(e.Node);
                return;
            }

            
        }

        /// <summary>
        /// Shows the names for the given profile node. Any lookup failure, such as an id not found,
        /// leaves the box empty instead of raising an error.
        /// </summary>
        public void setDescription(TreeNode node)
        {
            tbDiscription.Text = "";
            try
            {
                // Matches the account through the parent node's Tag, which buildtree set to the
                // account id.
                Account account = accounts.Where(a => a.id == node.Parent.Tag.ToString()).FirstOrDefault();
                Profile profile = account.profiles.Where(a => a.id == node.Tag.ToString()).FirstOrDefault();
                tbDiscription.AppendLine("Account Name: " + account.name);
                tbDiscription.AppendLine("Web-Property Name: " + profile.webPropertyName);
                tbDiscription.AppendLine("Profile Name: " + profile.name);
            }
            catch
            {
                tbDiscription.Text = "";
            }
        }

        private void tree1_AfterCheck(object sender, TreeViewEventArgs e)
        {
            // Checking or unchecking an account pushes that state to each profile. Each child
            // assignment re-enters this handler and shows that profile's description, then the box
            // is cleared.
            if (e.Node.Parent == null)
            {
                foreach (TreeNode ChildNode in e.Node.Nodes)
                {
                    ChildNode.Checked = e.Node.Checked;
                }
                tbDiscription.Text = "";
                return;
            }

            setDescription(e.Node);
        }

        #endregion

    }
    public static class WinFormsExtensions
    {
        /// <summary>
        /// The first value goes in without a line break, and later ones are separated by CRLF. For
        /// example, "A" then "B" gives "A\r\nB".
        /// </summary>
        public static void AppendLine(this TextBox source, string value)
        {
            if (source.Text.Length == 0)
            {
                source.Text = value;
            }
            else
            {
                source.AppendText("\r\n" + value);
            }
        }
    }
}
