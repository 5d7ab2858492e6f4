using System;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Pipeline.Design;

//Supporting Packages
using System.Data.Odbc;

namespace MELMETIX.SSIS.CustomTasks.DataReaderNAVNative
{
    /// <summary>
    /// Designer UI for the component. Only Initialize and Edit do any work.
    /// </summary>
    public class SQLEditorUI : IDtsComponentUI
    {

        #region Private Variables

        private IDTSComponentMetaData100 md;
        public Connections Connections;
        public TaskHost TaskHost;
        #endregion

        #region IDtsComponentUI

        //Display the help file associated with this component
        public void Help(IWin32Window parentWindow)
        {
            //Nothing to do here
        }

        //Creates a new instance of this component    
        public void New(IWin32Window parentWindow)
        {
            //Nothing to do here
        }

        //Deletes a new instance of this component   
        public void Delete(IWin32Window parentWindow)
        {
            //Nothing to do here
        }

        //Displays the SQL Command Editing Window for the component
        #region Edit
        public bool Edit(IWin32Window parentWindow, Variables vars, Connections cons)
        {
            // md comes from Initialize, so Initialize must run before Edit.
            using (SQLEditorUIForm form = new SQLEditorUIForm(cons, vars, md))
            {
                // Returns true only when the form closed with OK, after validation passed and the
                // properties were written. Cancel or closing the window returns false.
                if (form.ShowDialog(parentWindow) == System.Windows.Forms.DialogResult.OK)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        #endregion

        //Sets the initial metadata for the component when added to the data flow
        public void Initialize(IDTSComponentMetaData100 dtsComponentMetadata, IServiceProvider serviceProvider)
        {
            // Kept for later Edit calls, which pass it to the form.
            md = dtsComponentMetadata;
        }

        #endregion

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1806:DoNotIgnoreMethodResults", MessageId = "System.Windows.Forms.DialogResult.Equals(System.Object)")]
        public SQLEditorUI()
        {
        }
    }

}
