/*
 * Connects the Quality Check Task to its editor in the designer. Initialize takes the task's own
 * Data object and attaches the task host and the design-time connections. GetView then builds the
 * form over that same object, so Initialize must run first. New and Delete do nothing.
 */
using System;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;

namespace MELMETIX.SSIS.CustomTasks.QualityCheck {
  /// <summary>
  /// The user interface of the Quality Check Task: hands the task's data to its editor.
  /// </summary>
  public class QualityCheckUI : IDtsTaskUI {
    protected QualityCheckData data;

    public ContainerControl GetView() {
      return new QualityCheckForm(data);
    }

    public void Initialize(TaskHost taskHost, IServiceProvider serviceProvider) {
      // Connections come from the designer's connection service rather than from the task.
      IDtsConnectionService connectionService = (IDtsConnectionService)serviceProvider.GetService(typeof(IDtsConnectionService));
      data = ((QualityCheckTask)taskHost.InnerObject).Data;
      data.TaskHost = taskHost;
      data.Connections = connectionService.GetConnections();
    }

    public void New(IWin32Window parentWindow) {
    }

    public void Delete(IWin32Window parentWindow) {
    }
  }
}
