/*
 * Provides the design-time editor for the component: Initialize stores the component metadata and
 * service provider and fetches the connection service, and Edit later passes these, with the
 * designer's variables and connections, to the FormMain dialog. Initialize has to run before Edit,
 * because Edit reads only fields that Initialize fills.
 */
using System;
using System.Windows.Forms;

using Microsoft.SqlServer.Dts.Pipeline.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime.Design;

namespace MELMETIX.SSIS.CustomTasks.DataReaderGoogleAnalytics
{
	internal class TaskUI : IDtsComponentUI
	{
		private IDTSComponentMetaData100 metaData;
		private IServiceProvider serviceProvider;

		#region IDtsComponentUI Members

		IDtsVariableService _dtsVariableService;
		IDtsConnectionService _dtsConnectionService;
		/// <summary>
		/// Returns true only when the dialog closes with OK. Any other result, such as Cancel or
		/// the close box, returns false. The using block disposes the form once ShowDialog returns.
		/// </summary>
		bool IDtsComponentUI.Edit(IWin32Window parentWindow, Variables variables, Connections connections)
		{
			using (FormMain frmMain=new FormMain(metaData,serviceProvider,variables, connections, _dtsConnectionService))
			{
				if (frmMain.ShowDialog(parentWindow) == DialogResult.OK)
					return true;
				else
					return false;
			}
		}

		void IDtsComponentUI.Help(IWin32Window parentWindow)
		{
		}

		void IDtsComponentUI.Initialize(IDTSComponentMetaData100 dtsComponentMetadata, IServiceProvider serviceProvider)
		{			
			metaData = dtsComponentMetadata;
			this.serviceProvider = serviceProvider;

			_dtsVariableService = serviceProvider.GetService(typeof(IDtsVariableService)) as IDtsVariableService;
			// The as cast leaves the field null if the provider has no such service, and that null
			// is handed on to FormMain.
			_dtsConnectionService = serviceProvider.GetService(typeof(IDtsConnectionService)) as IDtsConnectionService;
			
		}

		void IDtsComponentUI.New(IWin32Window parentWindow)
		{
			
		}

		void IDtsComponentUI.Delete(IWin32Window parentWindow)
		{
			
		}

		#endregion
	}
}
