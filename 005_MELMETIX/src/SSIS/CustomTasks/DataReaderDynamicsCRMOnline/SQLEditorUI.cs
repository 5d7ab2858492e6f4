/*
 * Designer hook named by the component's UITypeName. Initialize stores the component metadata, and
 * Edit opens SQLEditorUIForm modally on it and returns true only when the dialog closes with OK.
 * Help, New and Delete do nothing.
 */
using System;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Runtime;
using Wrapper100 = Microsoft.SqlServer.Dts.Pipeline.Wrapper;


namespace MELMETIX.SSIS.CustomTasks.DataReaderDynamicsCRMOnline
{
    //
    // Designer class
    //
    public class SQLEditorUI : Microsoft.SqlServer.Dts.Pipeline.Design.IDtsComponentUI
    {
        /// <summary>
        /// Set in Initialize and handed to the form in Edit, so Initialize must run before Edit.
        /// </summary>
        private Wrapper100.IDTSComponentMetaData100 md;
        public Microsoft.SqlServer.Dts.Runtime.Connections Connections;
        public Microsoft.SqlServer.Dts.Runtime.TaskHost TaskHost;

        //disable help
        public void Help(System.Windows.Forms.IWin32Window parentWindow)
        {
            return;

        }

        //not needed
        public void New(IWin32Window parentWindow)
        {
            return;
        }

        //not needed
        public void Delete(IWin32Window parentWindow)
        {
            return;
        }

        //Show modal dialog
        public bool Edit(IWin32Window parentWindow, Microsoft.SqlServer.Dts.Runtime.Variables vars, Microsoft.SqlServer.Dts.Runtime.Connections cons)
        {

            DialogResult SEUIFresult;
            // The form is disposed when the block ends and only its dialog result is kept, since
            // its edits go straight into the metadata.
            using (SQLEditorUIForm SEUIF = new SQLEditorUIForm(cons, vars, md))
            {
                SEUIFresult = SEUIF.ShowDialog(parentWindow);
            }

            if (SEUIFresult == DialogResult.OK)
            {
                return true;
            }
            else
                return false;

        }

        public void Initialize(Wrapper100.IDTSComponentMetaData100 dtsComponentMetadata, IServiceProvider serviceProvider)
        {
            md = dtsComponentMetadata;

        }
    }

}
