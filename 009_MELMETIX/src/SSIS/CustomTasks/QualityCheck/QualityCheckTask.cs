/*
 * Exposes the quality-check settings as an SSIS control-flow task. The DtsTask attribute registers
 * its display name, editor UI type and icon. Validation, execution and XML persistence all go
 * through one QualityCheckData instance.
 */
using System;
using Microsoft.SqlServer.Dts.Runtime;
using System.Xml;

namespace MELMETIX.SSIS.CustomTasks.QualityCheck {
  [DtsTask(DisplayName = "MELMETIX Quality Check Task", Description = "Provides simplified click-based management of scripts for updating single column and referential integrity checks to ensure table level data quality", UITypeName = "MELMETIX.SSIS.CustomTasks.QualityCheck.QualityCheckUI, MELMETIX.SSIS.CustomTasks.QualityCheck, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=b6b85507b4a69d15", IconResource = "MELMETIX.SSIS.CustomTasks.QualityCheck.Resources.SSIS.ico")]
  public class QualityCheckTask : Task, IDTSComponentPersist {

    #region Properties
      public QualityCheckData Data;
    #endregion

    #region Public
    /// <summary>
    /// Every new task starts with one value named Default (-1, '-', 'n/a', 'Unknown', 1970-01-01),
    /// which update columns and the empty check can reference; EmptyValue is not set to it here.
    /// </summary>
    public QualityCheckTask() {
      Data = new QualityCheckData();
      QualityCheckValue value = new QualityCheckValue();
      Data.Values.Add(value);
      value.Name = "Default";
      value.NumericValue = -1;
      value.ByteValue = "-";
      value.ShortValue = "n/a";
      value.LongValue = "Unknown";
      value.DateValue = new DateTime(1970, 1, 1);
    }

    /// <summary>
    /// Checks only that a connection manager ID is set; whether that manager exists or connects is
    /// not tested.
    /// </summary>
    public override DTSExecResult Validate(Connections connections, VariableDispenser variableDispenser, IDTSComponentEvents componentEvents, IDTSLogging log) {
      if (string.IsNullOrEmpty(Data.ConnectionManagerId)) {
        componentEvents.FireError(0, "Quality Check Task", "A Connection Manager must be selected", "", 0);
        return DTSExecResult.Failure;
      }
      return DTSExecResult.Success;
    }

    /// <summary>
    /// Data.Connections is assigned from the runtime before Data.Execute, because the connection
    /// manager lookup searches it. The returned result is the base Execute's outcome, and
    /// exceptions from Data.Execute propagate to the caller.
    /// </summary>
    public override DTSExecResult Execute(Connections connections, VariableDispenser variableDispenser, IDTSComponentEvents componentEvents, IDTSLogging log, object transaction) {
      DTSExecResult result = base.Execute(connections, variableDispenser, componentEvents, log, transaction);
      if (result == DTSExecResult.Success) {
        Data.Connections = connections;
        Data.Execute(componentEvents);
      }
      return result;
    }
    #endregion
    
    #region LoadFromXML/SaveToXML
      /// <summary>
      /// Persistence is handed entirely to Data; infoEvents is not used.
      /// </summary>
      public void LoadFromXML(XmlElement node, IDTSInfoEvents infoEvents) {
        Data.LoadFromXml(node);
      }

      public void SaveToXML(XmlDocument doc, IDTSInfoEvents infoEvents) {
        Data.SaveToXml(doc);
      }
    #endregion
  }
}
