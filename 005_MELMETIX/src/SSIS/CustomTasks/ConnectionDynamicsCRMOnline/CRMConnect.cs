using System;
using Microsoft.SqlServer.Dts.Runtime;

namespace MELMETIX.SSIS.CustomTasks.ConnectionDynamicsCRMOnline
{
    /// <summary>
    /// Connection Manager for Dynamics CRM Online: hands out the CRM service for its connection string.
    /// </summary>
    [DtsConnection(ConnectionType = "MELMETIX - Dynamics CRM Online",
                   DisplayName = "MELMETIX Connect for Dynamics CRM Online",
                   Description = "Connection Manager for Dynamics CRM Online")]
    public class CRMConnect : ConnectionManagerBase
    {
        public override object AcquireConnection(object txn)
        {
            return new CRMLib.CRMService(ConnectionString);
        }

        public override void ReleaseConnection(object connection)
        {
        }
    }
}
