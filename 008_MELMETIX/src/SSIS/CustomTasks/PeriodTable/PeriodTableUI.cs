/*
 * Provides the design-time editor for the period table task. Initialize takes the PeriodTableData
 * held by the task, then gives it the task host and the package's connections. GetView passes that
 * same object to the form, so Initialize must run before GetView.
 */
using System;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using System.Windows.Forms;
using MELMETIX.SSIS.CustomTasks.PeriodTable;

namespace MELMETIX.SSIS.CustomTasks.PeriodTable
{
	public class PeriodTableUI : IDtsTaskUI
	{
		protected PeriodTableData periodData;

		/// <summary>
		/// Creates the UI
		/// </summary>
		public ContainerControl GetView()
		{
			return new PeriodTableForm(periodData);
		}

		/// <summary>
		/// Initializes the UI setup
		/// </summary>
		public void Initialize(TaskHost taskHost, IServiceProvider serviceProvider)
		{
			// The connection list comes from the designer's connection service and is kept for the
			// form to use.
			Microsoft.SqlServer.Dts.Runtime.Design.IDtsConnectionService dtsConnectionService = (Microsoft.SqlServer.Dts.Runtime.Design.IDtsConnectionService)serviceProvider.GetService(typeof(Microsoft.SqlServer.Dts.Runtime.Design.IDtsConnectionService));

			// Setup period data
			periodData = (taskHost.InnerObject as PeriodTableTask).PeriodData;
			periodData.TaskHost = taskHost;
			periodData.Connections = dtsConnectionService.GetConnections();
		}

		/// <summary>
		/// New and Delete take no action for this task.
		/// </summary>
		public void New(IWin32Window parentWindow)
		{
			return;
		}

		public void Delete(IWin32Window parentWindow)
		{
			return;
		}
	}
}
