/*
 * Design-time editor entry for the pipeline component: Initialize keeps the component metadata,
 * and Edit later uses it to open the configuration form, returning true only when that form closes
 * with OK.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Pipeline.Design;
using Microsoft.SqlServer.Dts.Runtime;

namespace MELMETIX.SSIS.CustomTasks.QualityCheckPipeline
{
    class QualityCheckPipelineUI : IDtsComponentUI
    {
        private IDTSComponentMetaData100 md;
        private QualityCheckPipelineData data;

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
            // Checks the first input's virtual columns; with none, the form would have nothing to
            // list, so a message is shown and false is returned without opening it.
            if (md.InputCollection[0].GetVirtualInput().VirtualInputColumnCollection.Count == 0)
            {
                MessageBox.Show("This component has no available input columns.\r\nTo correct the problem, connect an output with available columns from another component to the input of this component.");
                return false;
            }

            DialogResult result;
            using (QualityCheckPipelineUIForm form = new QualityCheckPipelineUIForm(vars, md))
            {
                result = form.ShowDialog(parentWindow);
            }
            // The form writes the ColumnData property itself on OK, so only the dialog result is
            // passed back here.
            if (result == DialogResult.OK)
                return true;
            else
                return false;
        }

        public void Initialize(IDTSComponentMetaData100 dtsComponentMetadata, IServiceProvider serviceProvider)
        {
            md = dtsComponentMetadata;
        }
    }


}
