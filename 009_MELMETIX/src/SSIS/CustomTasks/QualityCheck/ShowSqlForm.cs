using System.Windows.Forms;

namespace MELMETIX.SSIS.CustomTasks.QualityCheck
{
  /// <summary>
  /// Shows the statements the task would run.
  /// </summary>
  public partial class ShowSqlForm : Form
  {
    public ShowSqlForm(string Sql)
    {
      InitializeComponent();

      this.txtSql.Text = (Sql ?? "").Replace("\r\n", "\n").Replace("\n", "\r\n");
    }
  }
}
