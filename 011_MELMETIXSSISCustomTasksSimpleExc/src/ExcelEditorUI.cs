/*
 * Initialize keeps the component metadata, and Edit passes it to a modal ExcelEditorUIForm, so
 * Initialize must run before Edit. Help, New and Delete do nothing.
 */
using System;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Pipeline.Design;

namespace MELMETIX.SSIS.CustomTasks.SimpleExcelDataReader
{
  public class ExcelEditorUI : IDtsComponentUI
  {
    public Connections Connections;
    public TaskHost TaskHost;
    private IDTSComponentMetaData100 md;

    #region IDtsComponentUI Members

    public void Help(IWin32Window parentWindow)
    {
      
    }

    public void New(IWin32Window parentWindow)
    {
      
    }

    public void Delete(IWin32Window parentWindow)
    {
      
    }

    public bool Edit(IWin32Window parentWindow, Variables vars, Connections cons)
    {
      using (ExcelEditorUIForm form = new ExcelEditorUIForm(md))
      {
        // Only an OK result returns true. The using block disposes the form on both paths.
        if (form.ShowDialog(parentWindow) == DialogResult.OK)
        {

          return true;
        }
        else
        {
          return false;
        }
      }
    }

    public void Initialize(IDTSComponentMetaData100 dtsComponentMetadata, IServiceProvider serviceProvider)
    {
      this.md = dtsComponentMetadata;
    }

    #endregion
  }
  }
