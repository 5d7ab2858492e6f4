/*
 * Tests for the Google Analytics connection manager, driven through its editor form and its
 * runtime object. Each test loads the googleanalytics.xml sample package through Connection, which
 * hands the same StringWriter to Samples.Google and to the loader, so the test can read back what
 * was logged. The form tests tick and untick nodes in the account tree and click the OK or sign-in
 * buttons through Ui. They then check the tree, the status text and the profile list saved on
 * GAConnect. The other tests call AcquireConnection, Validate, RetrieveData and the internal
 * WebReader directly on the connection's inner object.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DtsHost;
using MELMETIX.SSIS.CustomTasks.CommonGoogleAnalytics;
using MELMETIX.SSIS.CustomTasks.ConnectionGoogleAnalytics;
using Microsoft.SqlServer.Dts.Runtime;
using Xunit;

namespace MELMETIX.Tests
{
	public class GoogleAnalyticsConnectionTests
	{
		/// <summary>
		/// Returns the manager named "GoogleAnalytics" from a freshly loaded package. The out SQL
		/// Server from Samples.Load is not used here.
		/// </summary>
		static ConnectionManager Connection(StringWriter output)
		{
			Samples.Google(output);
			SqlServerStandIn sqlServer;
			return Samples.Load("googleanalytics.xml", output, out sqlServer).Connections["GoogleAnalytics"];
		}

		/// <summary>
		/// Initializes the editor on the manager with a null second argument and shows it, so tree
		/// and text controls are populated before the test reads them. Callers own the form and
		/// dispose it.
		/// </summary>
		static ConnectionUIForm Open(ConnectionManager cm)
		{
			ConnectionUIForm form = new ConnectionUIForm();
			form.Initialize(cm, null);
			form.Show();
			return form;
		}

		[Fact]
		public void EditorShowsTheAccountsTreeDescribesATickedViewAndSavesTheSelection()
		{
			ConnectionManager cm = Connection(new StringWriter());
			using (ConnectionUIForm form = Open(cm))
			{
				TreeView tree = Ui.Get<TreeView>(form, "treeView1");
				// Top-level nodes are accounts; the second assertion shows the view saved in the
				// sample is already ticked under the first account.
				Assert.Equal(new[] { "Contoso Web", "Fabrikam" }, tree.Nodes.Cast<TreeNode>().Select(n => n.Text));
				Assert.Equal(new[] { "contoso.com - All Web Site Data" }, tree.Nodes[0].Nodes.Cast<TreeNode>().Where(n => n.Checked).Select(n => n.Text));
				// Selecting the second account first and then ticking a view under the first one
				// shows the description box follows the ticked view, not the selected node.
				tree.SelectedNode = tree.Nodes[1];
				tree.Nodes[0].Nodes[2].Checked = true;
				Assert.Equal("Account Name: Contoso Web\r\nWeb-Property Name: shop.contoso.com\r\nProfile Name: Shop", Ui.Get<TextBox>(form, "tbDiscription").Text);
				Ui.Click(form, "btnOK_Click");
				Assert.Equal(DialogResult.OK, form.DialogResult);
			}
			// The saved selection is the profile ids joined by commas: the one ticked at load
			// followed by the one ticked at 40.
			Assert.Equal("50001,50003", ((GAConnect)cm.InnerObject).SelectedProfiles);
		}

		[Fact]
		public void SigningInAgainShowsEachAccountOnce()
		{
			using (ConnectionUIForm form = Open(Connection(new StringWriter())))
			{
				// Clicking the change button and then supplying a new authorization code rebuilds
				// the tree; the same two names prove accounts are not appended a second time.
				Ui.Click(form, "btnChange_Click");
				form.GetAuth("4/stand-in-again");
				Assert.Equal(new[] { "Contoso Web", "Fabrikam" }, Ui.Get<TreeView>(form, "treeView1").Nodes.Cast<TreeNode>().Select(n => n.Text));
			}
		}

		[Fact]
		public void OkWithNoViewTickedIsRefused()
		{
			ConnectionManager cm = Connection(new StringWriter());
			using (ConnectionUIForm form = Open(cm))
			{
				// Unticks the only view that was ticked at load, so no view remains selected.
				Ui.Get<TreeView>(form, "treeView1").Nodes[0].Nodes[0].Checked = false;
				Ui.Click(form, "btnOK_Click");
				// A refused OK leaves DialogResult unchanged and writes the reason to the
				// right-hand status label.
				Assert.NotEqual(DialogResult.OK, form.DialogResult);
				Assert.Equal("Profile Required.", Ui.Get<ToolStripStatusLabel>(form, "tssright").Text);
			}
		}

		[Fact]
		public void ARefusedRefreshTokenShowsTheWarningPanel()
		{
			ConnectionManager cm = Connection(new StringWriter());
			((GAConnect)cm.InnerObject).RefreshToken = "1/revoked";
			using (ConnectionUIForm form = Open(cm))
			{
				GroupBox warning = Ui.Get<GroupBox>(form, "groupBox2");
				Assert.True(warning.Visible);
				Assert.Equal(2, warning.Controls.OfType<Button>().Count());
			}
		}

		[Fact]
		public void AcquireConnectionRefreshesTheTokenAndValidateNeedsOne()
		{
			StringWriter output = new StringWriter();
			GAConnect ga = (GAConnect)Connection(output).InnerObject;
			// AcquireConnection refreshes the access token from the saved refresh token and
			// carries the saved profile list into the returned OauthConnection.
			OauthConnection connection = (OauthConnection)ga.AcquireConnection(new OauthConnection());
			Assert.StartsWith("ya29.stand-in-", connection.state.AccessToken);
			Assert.Equal("50001", connection.SelectedProfiles);
			ConsoleEvents events = new ConsoleEvents { Out = output };
			Assert.Equal(DTSExecResult.Success, ga.Validate(events));
			ga.RefreshToken = "";
			Assert.Equal(DTSExecResult.Failure, ga.Validate(events));
			Assert.Contains("No refreshToken name specified (Please Refresh Credentials)", output.ToString());
		}

		[Fact]
		public void ARequestRefusedFor401IsRetriedWithTheRefreshedToken()
		{
			GAConnect ga = (GAConnect)Connection(new StringWriter()).InnerObject;
			OauthConnection connection = (OauthConnection)ga.AcquireConnection(new OauthConnection());
			// Overwriting the access token makes the first request get a 401. getdataJson must
			// refresh the token and repeat the request, leaving no error and the three rows.
			connection.state.AccessToken = "expired";
			RetrieveData data = new RetrieveData(connection, "https://www.googleapis.com/analytics/v3/data/ga?ids=ga:50001&dimensions=ga:country&metrics=ga:sessions&start-date=2024-01-01&end-date=2024-01-02") { GATracker = new Tracker() };
			data.getdataJson();
			Assert.Null(data.JsonResponseError);
			Assert.Equal(3, data.JsonResponseRows.Count);
			// Checks separately that a 401 authError body decodes to a message about invalid or
			// expired credentials.
			Assert.Contains("Invalid or expired credentials", GoogleError.DecodeError(GoogleError.create(401, "Invalid Credentials", "global", "authError")).ErrorMessage);
		}

		[Fact]
		public void AnEmptyReplyIsReturnedOnceInsteadOfRequestedAgain()
		{
			GAConnect ga = (GAConnect)Connection(new StringWriter()).InnerObject;
			OauthConnection connection = (OauthConnection)ga.AcquireConnection(new OauthConnection());
			// WebReader is not public, so it is found by name in the Template assembly and created
			// with non-public constructors allowed.
			object reader = System.Activator.CreateInstance(typeof(Template).Assembly.GetType("MELMETIX.SSIS.CustomTasks.CommonGoogleAnalytics.WebReader"), true);
			// Runs Get on a worker thread so a reader that keeps requesting after an empty reply
			// makes the test fail on the 10-second wait instead of hanging.
			System.Threading.Tasks.Task<object> get = System.Threading.Tasks.Task.Run(() => reader.GetType().GetMethod("Get").Invoke(reader, new object[] { "https://www.google-analytics.com/collect", connection.state, "" }));
			Assert.True(get.Wait(10000));
			Assert.Equal("", get.Result);
		}
	}
}
