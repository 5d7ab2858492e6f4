/*
 * Edits the Google Analytics source component's custom properties. The constructor lists
 * connection managers of the Google Analytics type and preselects the one already bound, or the
 * only one. It then loads the dates and paging values, using AnalyticsDataFeed defaults where none
 * are stored, and builds the field tree from a Template seeded with the stored lists. On OK,
 * CheckedTemplate gathers the ticked leaves and the inputs are checked in a fixed order. Only when
 * every check passes are the connection, the properties and systemColumns written and
 * ReinitializeMetaData called.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using MELMETIX.SSIS.CustomTasks.CommonGoogleAnalytics;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;

namespace MELMETIX.SSIS.CustomTasks.DataReaderGoogleAnalytics
{
	/// <summary>
	/// Editor of the Google Analytics source: the connection, the dates, the dimensions and metrics
	/// of the request (checked against the template rules), days per request and rows per page.
	/// </summary>
	public partial class FormMain : Form
	{
		private const string ConnectionType = "MELMETIX - Google Analytics";
		private IDTSComponentMetaData100 metaData;
		private Variables variables;

		public FormMain(IDTSComponentMetaData100 md, IServiceProvider serviceProvider, Variables vars, Connections cons, IDtsConnectionService connectionService)
		{
			InitializeComponent();

			metaData = md;
			variables = vars;

			cbxConnection.DisplayMember = "Name";
			foreach (ConnectionManager cm in cons)
			{
				if (cm.CreationName == ConnectionType)
				{
					cbxConnection.Items.Add(cm);
					// IDs are compared ignoring case, so the component's stored connection is
					// found whatever the casing of its GUID.
					if (string.Compare(cm.ID, md.RuntimeConnectionCollection[0].ConnectionManagerID, true) == 0)
					{
						cbxConnection.SelectedItem = cm;
					}
				}
			}
			// With no match and exactly one candidate, that one is chosen. With two or more,
			// nothing is selected and OK reports the missing connection.
			if (cbxConnection.SelectedIndex == -1 && cbxConnection.Items.Count == 1)
			{
				cbxConnection.SelectedIndex = 0;
			}

			txtStartDate.Text = Property("StartDate");
			txtEndDate.Text = Property("EndDate");
			// Only an empty stored value falls back to the default; a stored "0" is kept.
			txtDays.Text = Property("nrOfDaysToLoopOver") != "" ? Property("nrOfDaysToLoopOver") : AnalyticsDataFeed.GetPropertynrOfDaysToLoopOver();
			txtMaxRows.Text = Property("MaxRows") != "" ? Property("MaxRows") : AnalyticsDataFeed.GetPropertymaxResults();

			// The stored comma-separated lists seed a Template, from which buildTreeView makes the
			// tree's top nodes.
			Template template = new Template();
			if (Property("Dimensions") != "")
			{
				template.addDimension(Property("Dimensions"));
			}
			if (Property("Mesures") != "")
			{
				template.addMesure(Property("Mesures"));
			}
			treeFields.Nodes.AddRange(Template.buildTreeView(template));
		}

		private string Property(string name)
		{
			// Convert.ToString turns a null value into "", which is why callers test against "".
			return Convert.ToString(metaData.CustomPropertyCollection[name].Value);
		}

		/// <summary>
		/// The template of the ticked dimensions and metrics.
		/// </summary>
		private Template CheckedTemplate()
		{
			Template template = new Template();
			// Only third-level nodes (category, then group, then field) are read, and a node
			// counts only if its Tag is "Dimension" or "Metric"; its Text is handed to the
			// template as the name.
			foreach (TreeNode category in treeFields.Nodes)
			{
				foreach (TreeNode group in category.Nodes)
				{
					foreach (TreeNode field in group.Nodes)
					{
						if (field.Checked && (string)field.Tag == "Dimension")
						{
							template.addDimension(field.Text);
						}
						else if (field.Checked && (string)field.Tag == "Metric")
						{
							template.addMesure(field.Text);
						}
					}
				}
			}
			return template;
		}

		/// <summary>
		/// A date is a yyyy-MM-dd date or the name of a DateTime package variable.
		/// </summary>
		private bool ValidDate(string value)
		{
			DateTime date;
			// A literal must match yyyy-MM-dd exactly. Otherwise the value must contain "::" after
			// at least one character, as in "User::Start", and equal the qualified name of a
			// DateTime variable. With no variables, only literals pass.
			return DateTime.TryParseExact(value, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out date)
				|| (value.IndexOf("::") > 0 && variables != null && variables.Cast<Variable>().Any(v => v.QualifiedName == value && v.DataType == TypeCode.DateTime));
		}

		private void btnOk_Click(object sender, EventArgs e)
		{
			int number;
			Template template = CheckedTemplate();
			ValidateTemplate valid = ValidateTemplate.validate(template);
			string error = null;
			if (cbxConnection.SelectedIndex == -1)
			{
				error = "Please select a Google Analytics connection.";
			}
			else if (!ValidDate(txtStartDate.Text) || !ValidDate(txtEndDate.Text))
			{
				error = "Start and end date must be a date (yyyy-MM-dd) or a DateTime variable.";
			}
			else if (!valid.isValid)
			{
				error = valid.Message.ToString();
			}
			else if (!int.TryParse(txtDays.Text, out number) || number < 0 || !int.TryParse(txtMaxRows.Text, out number) || number < 1)
			{
				error = "Days per request and rows per page must be whole numbers.";
			}
			if (error != null)
			{
				MessageBox.Show(this, error, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				// On any error the dialog stays open and nothing has been written to the
				// component.
				return;
			}

			// The output columns as Task and dtsColumn read them: the view id, the dimensions, the
			// metrics, and the goal number and name when goal metrics are chosen.
			List<string> systemColumns = new List<string> { "profileId" };
			// Dimension ga:date with metric ga:sessions gives "profileId,ga:date,ga:sessions";
			// goal metrics add GoalNumber and GoalName at the end.
			systemColumns.AddRange(template.Dimensions.Select(d => d.APIName));
			systemColumns.AddRange(template.Mesures.Select(m => m.APIName));
			if (template.ContainsGoals)
			{
				systemColumns.Add("GoalNumber");
				systemColumns.Add("GoalName");
			}

			ConnectionManager connection = (ConnectionManager)cbxConnection.SelectedItem;
			// Both the ID and the object are set, so the runtime connection refers to the chosen
			// manager.
			metaData.RuntimeConnectionCollection[0].ConnectionManagerID = connection.ID;
			metaData.RuntimeConnectionCollection[0].ConnectionManager = connection;

			// Properties go through the design-time wrapper, and ReinitializeMetaData is called
			// after every property is set so it sees the new values.
			CManagedComponentWrapper designTimeInstance = metaData.Instantiate();
			designTimeInstance.SetComponentProperty("StartDate", txtStartDate.Text);
			designTimeInstance.SetComponentProperty("EndDate", txtEndDate.Text);
			designTimeInstance.SetComponentProperty("Dimensions", string.Join(",", template.Dimensions.Select(d => d.APIName)));
			designTimeInstance.SetComponentProperty("Mesures", string.Join(",", template.Mesures.Select(m => m.APIName)));
			designTimeInstance.SetComponentProperty("nrOfDaysToLoopOver", txtDays.Text);
			designTimeInstance.SetComponentProperty("MaxRows", txtMaxRows.Text);
			designTimeInstance.SetComponentProperty("systemColumns", string.Join(",", systemColumns));
			designTimeInstance.ReinitializeMetaData();

			// Setting DialogResult closes the modal dialog with OK, telling the caller the edits
			// were applied.
			DialogResult = DialogResult.OK;
		}
	}
}
