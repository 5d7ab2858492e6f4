/*
 * Supplies the SSIS designer dialog for creating and editing the Google Analytics connection
 * manager. The host calls Initialize first to hand over the connection manager and service
 * provider. New and Edit then pass these to a ConnectionUIForm shown modally, and the boolean each
 * returns tells whether that dialog closed with OK.
 */
using System;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;

namespace MELMETIX.SSIS.CustomTasks.ConnectionGoogleAnalytics
{
    public class ConnectionUI : IDtsConnectionManagerUI
    {
        /// <summary>
        /// Both fields stay null until Initialize runs, and New calls the service provider without
        /// a null check, so Initialize must come before New.
        /// </summary>
        private ConnectionManager _connectionManager = null;
        private IServiceProvider _serviceProvider = null;

        public void Help(IWin32Window parentWindow)
        {
        
        }

        public void Delete(IWin32Window parentWindow)
        {
            
        }

        public bool Edit(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArgs)
        {
            return EditSqlConnection(parentWindow);
        }

        public bool New(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArgs)
        {
            IDtsClipboardService clipService = (IDtsClipboardService)_serviceProvider.GetService(typeof(IDtsClipboardService));
            // While a paste is in progress no dialog is shown and creation reports success; if no
            // clipboard service is available, the dialog opens as usual.
            if (clipService != null && clipService.IsPasteActive)
            {
                return true;
            }
            else
            {
                return EditSqlConnection(parentWindow);
            }
        }

        /// <summary>
        /// Any dialog result other than OK, such as Cancel or closing the window, returns false;
        /// the form is disposed either way.
        /// </summary>
        private bool EditSqlConnection(IWin32Window parentWindow)
        {
            using (ConnectionUIForm connectionUIForm = new ConnectionUIForm())
            {
                connectionUIForm.Initialize(_connectionManager, _serviceProvider);

                if (connectionUIForm.ShowDialog(parentWindow) == System.Windows.Forms.DialogResult.OK)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        public void Initialize(ConnectionManager connectionManager, IServiceProvider serviceProvider)
        {
            _connectionManager = connectionManager;
            _serviceProvider = serviceProvider;
        }
    }
}
