using System;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;

namespace MELMETIX.SSIS.CustomTasks.Enumeration {
    /// <summary>
    /// The EnumerationUI is used for the user interface code to compliment the EnumerationTask
    /// </summary>
    public class EnumerationUI : IDtsTaskUI 
	{
		protected EnumerationData data;

		/// <summary> 
		/// Get the windows forms view for the IDtsTaskUI ineterface
		/// </summary>
		/// <returns>The windows forms view.</returns>
		public ContainerControl GetView() 
		{
			// Each call builds a new form over the same task data, and the form works on its own
			// copy.
			return new EnumerationForm(data);
		}

		/// <summary>
		/// Initialize the EnumerationUI so that the object has a reference to the connection services and the task
		/// </summary>
		/// <param name="taskHost">reference to the taskhost</param>
		/// <param name="serviceProvider">reference to the connection services</param>
		public void Initialize(TaskHost taskHost, System.IServiceProvider serviceProvider) {
            IDtsConnectionService connectionService = (IDtsConnectionService)serviceProvider.GetService(typeof(IDtsConnectionService));
			// This is the task's own EnumData object, not a copy.
			data = ((EnumerationTask)taskHost.InnerObject).EnumData;

			// The form lists connection managers from Connections and writes the result back
			// through TaskHost.InnerObject, so both must be set before GetView.
			data.TaskHost = taskHost;
			data.Connections = connectionService.GetConnections();
		}

		/// <summary>
		/// Event handler for new events.
		/// </summary>
		/// <param name="parentWindow">The parent windows of the form</param>
		public void New(IWin32Window parentWindow) {
		}

		/// <summary>
		/// Event handler for delete events
		/// </summary>
		/// <param name="parentWindow">The parent windows of the form</param>
		public void Delete(IWin32Window parentWindow) {
		}
	}

}
