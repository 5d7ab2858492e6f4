/*
 * Wraps the period table settings as an SSIS task. Validate only checks that a connection manager
 * ID is set. Execute runs the base task first and then lets PeriodData do the work with the
 * run-time connections. Package loading and saving go straight to PeriodData's XML methods, so
 * PeriodData is the task's one piece of state.
 */
using System;
using System.Xml;
using Microsoft.SqlServer.Dts.Runtime;

namespace MELMETIX.SSIS.CustomTasks.PeriodTable
{
    /// <summary>
    /// SSIS task that builds a period (date) table in SQL Server. Its editor is opened by
    /// double clicking on the task.
    /// </summary>
    [DtsTask(
    DisplayName = "MELMETIX Period Table Task",
    Description = "Creates and fills a period table with one row per date and formatted date columns",
    UITypeName = "MELMETIX.SSIS.CustomTasks.PeriodTable.PeriodTableUI, MELMETIX.SSIS.CustomTasks.PeriodTable, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=787d85345114c88c",
    IconResource = "MELMETIX.SSIS.CustomTasks.PeriodTable.Resources.PeriodTable.ico"
    )]
    public class PeriodTableTask : Task, IDTSComponentPersist
    {
        /// <summary>
        /// Starts as a new PeriodTableData and is read by Validate, Execute and persistence; the
        /// editor replaces it on OK.
        /// </summary>
        public PeriodTableData PeriodData;

        public PeriodTableTask()
        {
            PeriodData = new PeriodTableData();
        }

        /// <summary>
        /// A connection manager must be selected.
        /// </summary>
        public override DTSExecResult Validate(Connections connections, VariableDispenser variableDispenser, IDTSComponentEvents componentEvents, IDTSLogging log)
        {
            // Only emptiness is checked here, not whether the ID names an existing connection.
            if (String.IsNullOrEmpty(PeriodData.ConnectionManagerId))
            {
                // Reported with error code 0, and validation then fails.
                componentEvents.FireError(0, "Period Table Task", "A Connection Manager must be selected", "", 0);
                return DTSExecResult.Failure;
            }

            return DTSExecResult.Success;
        }

        public override DTSExecResult Execute(Connections connections, VariableDispenser variableDispenser, IDTSComponentEvents componentEvents, IDTSLogging log, object transaction)
        {
            // The period table work runs only when the base result is Success; any other result is
            // returned unchanged.
            DTSExecResult result = base.Execute(connections, variableDispenser, componentEvents, log, transaction);

            if (result == DTSExecResult.Success)
            {
                // PeriodData.Execute is given only the event sink, so the run-time connections
                // reach it through this field, which must be set first.
                PeriodData.Connections = connections;
                // A false return turns the whole result into Failure.
                if (!PeriodData.Execute(componentEvents))
                {
                    result = DTSExecResult.Failure;
                }
            }

            return result;
        }

        public void LoadFromXML(XmlElement node, IDTSInfoEvents infoEvents)
        {
            PeriodData.LoadFromXml(node);
        }

        public void SaveToXML(XmlDocument doc, IDTSInfoEvents infoEvents)
        {
            PeriodData.SaveToXml(doc);
        }
    }
}
