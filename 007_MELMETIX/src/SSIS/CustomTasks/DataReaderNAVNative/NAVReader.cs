using System;
using System.Data;
using System.Collections;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using DataTable = System.Data.DataTable;
using System.Data.Odbc;

namespace MELMETIX.SSIS.CustomTasks.DataReaderNAVNative {
    /// <summary>
    /// UITypeName must match the editor type and this assembly's name, version and key token, or
    /// the designer cannot load the editor.
    /// </summary>
    [DtsPipelineComponent(DisplayName = "MELMETIX DataReader for Dynamics NAV Native",
    Description = "Provides data import from Microsoft Dynamcis NAV Native with parameter support. " +
    "Includes built-in automatic handling of data values allowed in NAV Native but not in SQL Server",
    ComponentType = ComponentType.SourceAdapter,
    UITypeName = "MELMETIX.SSIS.CustomTasks.DataReaderNAVNative.SQLEditorUI, MELMETIX.SSIS.CustomTasks.DataReaderNAVNative, " +
    "Version=1.0.0.0, Culture=neutral, PublicKeyToken=787d85345114c88c",
    IconResource = "MELMETIX.SSIS.CustomTasks.DataReaderNAVNative.Resources.SSIS.ico")]
    public class NAVReader : PipelineComponent {
        //We use the readerData for handling the parameter mapping. It's used in ReinitializeMetaData
        //to create the output columns from the result of the command
        //The readerData is also used in PreExecute to create an executable command with values that is either
        //the value of the mapped variable, or a value set in the SQLCommand custom property
        private DataReaderData readerData;

        //This is the variables from the package, used for parameter mapping and injected into the readerData
        //which will get the value of the variable
        private IDTSVariables100 variables;

        //The SQLcommand with values inserted - created from the SQLCommand and variables  in PreExecute
        private string executableSQLCommand;

        //The ODBC connection acquired in AcquireConnections and closed in ReleaseConnections
        private OdbcConnection odbcConnection;

        //Column metadata collected from the Output Columns
        private ArrayList columnInformation;

        private IDTSVariables100 GetVariablesFromParameterMapping(string parameterMapping) {
            bool getVariablesSucceed = true;
            // With an empty mapping no variables are locked and GetVariables is not called.
            if (parameterMapping != "") {
                string[] parameters = parameterMapping.Split(';');
                foreach (string parameter in parameters) {
                    if (parameter != "") {
                        try {
                            // The variable name passed on is the text from the first '{' to the
                            // first '}', braces included. For example, "{User::From}" is taken
                            // from an entry containing that text.
                            VariableDispenser.LockForRead(parameter.Substring(parameter.IndexOf('{'),
                                parameter.IndexOf('}') - parameter.IndexOf('{') + 1));
                        } catch (System.Runtime.InteropServices.COMException) {
                            // If any variable cannot be locked, no variables are returned. Callers
                            // then run the SqlCommand text as it stands, without inserting
                            // parameter values.
                            variables = null;
                            getVariablesSucceed = false;
                            break;
                        }
                    }
                }
                // GetVariables is called only after every listed variable was locked for read.
                if (getVariablesSucceed) {
                    VariableDispenser.GetVariables(out variables);
                }
            }
            // When the mapping is empty, nothing is locked and the field is returned as it already
            // is.
            return variables;
        }

        public override void ProvideComponentProperties() {
            // Reset the component.
            RemoveAllInputsOutputsAndCustomProperties();
            // Runtime connections are cleared separately so that a reset leaves exactly one
            // connection entry.
            ComponentMetaData.RuntimeConnectionCollection.RemoveAll();

            // Create the output and its custom property.
            ComponentMetaData.OutputCollection.New().Name = "Output";

            //Add a connection manager - this is used to get a connection in AcquireConnections
            ComponentMetaData.RuntimeConnectionCollection.New().Name = "IDbConnection";

            // Create the custom properties.
            IDTSCustomProperty100 property = ComponentMetaData.CustomPropertyCollection.New();
            // The property names "SqlCommand" and "ParameterMapping" are looked up by string
            // elsewhere in this class, so they must stay identical.
            property.Name = "SqlCommand";
            property.Value = "";

            property = ComponentMetaData.CustomPropertyCollection.New();
            property.Name = "ParameterMapping";
            property.Value = "";
        }

        public override void AcquireConnections(object transaction) {
            //Get the connection manager
            if (ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManager != null) {
                ConnectionManager cm = DtsConvert.ToConnectionManager(
                    ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManager);
                
                //We expect an ADO.NET connection manager
                ConnectionManagerAdoNet adoConMgr = cm.InnerObject as ConnectionManagerAdoNet;
                if (adoConMgr == null) {
                    throw new Exception("The ConnectionManager " + cm.Name + " is not an ADO.NET connection.");
                }

                //Get the ODBC connection object from the ConnectionManagerADONet.
                try {
                    // The "as" cast leaves the field null for a non-ODBC connection. A failed
                    // connect is swallowed, so an error shows up later when the connection is
                    // used.
                    odbcConnection = ((IDTSConnectionManager100)adoConMgr).AcquireConnection(transaction) as OdbcConnection;
                } catch (Exception) {
                    //This will fail if the connection fails, so the connection is left unset
                }                
            }
        }

        public override void ReleaseConnections() {
            //Just release the connection
            if (odbcConnection != null && odbcConnection.State != ConnectionState.Closed)
            {
                try
                {
                    // Errors on close are ignored so that releasing connections never fails the
                    // package.
                    odbcConnection.Close();
                }
                catch (Exception)
                {}
            }
        }

        public override void PreExecute() {
            //Get the variables from package with Locking for Read
            variables = GetVariablesFromParameterMapping(ComponentMetaData.CustomPropertyCollection["ParameterMapping"].Value.ToString());

            //Create the SQLCommand either using:
            // - The variables with that were locked for read
            // - Or via the ParameterMapping and the command specified in the SQLCommand
            if (variables != null) {
                //Put the variables into the DataReaderData
                readerData = new DataReaderData(DtsConvert.ToVariables(variables));

                //Create the command with values for the parameters from the variables
                executableSQLCommand = readerData.CreateSQLCommand(ComponentMetaData.CustomPropertyCollection["SqlCommand"].Value.ToString(),
                    ComponentMetaData.CustomPropertyCollection["ParameterMapping"].Value.ToString());
                variables.Unlock();
            } else {
                executableSQLCommand = ComponentMetaData.CustomPropertyCollection["SqlCommand"].Value.ToString();
            }

            //Build a collection with column names and buffer column index cache
            //This saves a lookup loop for each execution of the OnInputProcessRow
            columnInformation = new ArrayList();
            IDTSOutput100 output = ComponentMetaData.OutputCollection[0];
            foreach (IDTSOutputColumn100 column in output.OutputColumnCollection) {
                ColumnInfo colInfo;
                // The buffer column position is found through the lineage ID because buffer order
                // can differ from output column order.
                colInfo.BufferColumnIndex = BufferManager.FindColumnByLineageID(output.Buffer, column.LineageID);
                colInfo.ColumnName = column.Name;
                columnInformation.Add(colInfo);
            }
        }

        /// <summary>
        /// This is a value type, so a default instance has BufferColumnIndex 0 and a null
        /// ColumnName.
        /// </summary>
        private struct ColumnInfo {
            public int BufferColumnIndex;
            public string ColumnName;
        }

        public override void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers) {
            //This is the main processing of the component. NAV is queried and data is put into the output buffers
            IDTSOutput100 output = ComponentMetaData.OutputCollection[0];

            //There is a single output, so we use buffers[0]
            PipelineBuffer pipelineBuffer = buffers[0];
            
            ConnectionManager cm = DtsConvert.ToConnectionManager(ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManager);
            // This opens its own connection from the connection manager instead of using the field
            // filled in AcquireConnections. That connection is closed at the end of this method.
            IDbConnection con = (IDbConnection)cm.AcquireConnection(null);
            IDbCommand cmd = con.CreateCommand();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = executableSQLCommand;
            // A timeout of 0 means the command waits without limit, since long NAV queries are
            // expected.
            cmd.CommandTimeout = 0;

            // SequentialAccess means each column must be read in ascending order and only once.
            // The loop below calls GetValue once per column, in index order.
            IDataReader reader = cmd.ExecuteReader(CommandBehavior.SequentialAccess);

            //Hardcoded minimum date - set in SQL Server
            DateTime minValidDate = new DateTime(1753, 1, 1);

            //Get column metadata and cache information
            ColumnInfo[] columnNameToBufferColumnIndex = null;
            while (reader.Read()) {
                //When processing very first row, get the column meta used for adding the data to the output buffer
                if (columnNameToBufferColumnIndex == null) {
                    // The name-to-column map is built on the first row only and reused for every
                    // later row. When the query returns no rows it is never built and only the end
                    // of the rowset is sent.
                    columnNameToBufferColumnIndex = new ColumnInfo[reader.FieldCount];

                    //Get output column order
                    for (int index = 0; index < reader.FieldCount; index++) {
                        ColumnInfo columnInfo = FindOutputColumnIndex(reader.GetName(index));
                        columnNameToBufferColumnIndex[index] = columnInfo;
                    }
                }

                //Add a new output buffer row. Set NULL or value for all columns.
                //For extra safety, we do a range check on DateTimes and convert from the odbc
                //DataReader to allow for easier conversions.
                pipelineBuffer.AddRow();
                for (int index = 0; index < reader.FieldCount; index++) {
                    ColumnInfo columnInfo = columnNameToBufferColumnIndex[index];

                    // -1 comes from FindOutputColumnIndex when no output column has exactly this
                    // name, compared case-sensitively. That result column is read but not written
                    // to the buffer.
                    if (columnInfo.BufferColumnIndex != -1) {
                        try {
                            //When NAV returns 0 for datetimes, it is not handle by the odbc driver. It only provides the year
                            //and returns 01-01-0001. Even Navision / NAV have the minimum date of 01-01-1753, so rather than adding
                            //complexitiy to the reader, we instead let 01-01-0001 pass through and catch it here to use the 01-01-1753
                            //safe date in the SQL Server Database.
                            object val = reader.GetValue(index);
                            // A database NULL is written as a buffer NULL rather than converted.
                            if (val == DBNull.Value) {
                                pipelineBuffer.SetNull(columnInfo.BufferColumnIndex);
                            } else {
                                if (val is DateTime) {
                                    //Validating ranges access both date and time values, but we are only interested in validating the date part
                                    DateTime dt = (DateTime)val;
                                    // Only the date part is checked. A NAV zero date reaches here
                                    // as 0001-01-01, so its year of 1 is below 1753 and the value
                                    // becomes 1753-01-01 with a warning. A date like 2020-05-17
                                    // 23:59 passes through unchanged.
                                    if (dt.Year < 1753 || dt.Year > 9999) {
                                        ComponentMetaData.FireWarning(0, "MELMETIX Data Reader for NAV Native", "0: Date value out of range in column " + reader.GetName(index) + " was converted to " + minValidDate.ToString(), "", 0);
                                        // SetDateTime is used so the buffer receives a DateTime
                                        // typed value for the replacement.
                                        pipelineBuffer.SetDateTime(columnInfo.BufferColumnIndex, minValidDate);
                                    } else {
                                        //Use DateTime from odbc driver - it contains valid values
                                        pipelineBuffer[columnInfo.BufferColumnIndex] = val;
                                    }
                                } else {
                                    //The value is not a DateTime, so it is passed through as it is
                                    pipelineBuffer[columnInfo.BufferColumnIndex] = val;
                                }
                            }
                        } catch {
                            //Reading or setting the value failed, so DateTime columns get the minimum date and a warning
                            if (reader.GetFieldType(index) == Type.GetType("System.DateTime")) {
                                //Fire warning and save
                                ComponentMetaData.FireWarning(0, "MELMETIX Data Reader for NAV Native", "1: Date value out of range in column " + reader.GetName(index) + " was converted to " + minValidDate.ToString(), "", 0);
                                // Only columns the reader reports as DateTime get the minimum date
                                // after a failure. Every other failed column is written as NULL.
                                pipelineBuffer.SetDateTime(columnInfo.BufferColumnIndex, minValidDate);
                            } else {
                                //No conversion to make, so set NULL and say so
                                ComponentMetaData.FireWarning(0, "MELMETIX Data Reader for NAV Native", "Value in column " + reader.GetName(index) + " could not be read and was set to NULL", "", 0);
                                pipelineBuffer.SetNull(columnInfo.BufferColumnIndex);
                            }
                        }
                    }
                }
            }
            // Downstream components wait for this call, so it must run even when no rows were
            // added.
            pipelineBuffer.SetEndOfRowset();
            reader.Close();
            con.Close();
        }

        private ColumnInfo FindOutputColumnIndex(string ColumnName)
        {
            //Must return both the case sensetive column name and the index of the column in the Output Columns
            //REASON: It might happen that the package designer needs to update the columns in the DataFlow Task
            //In doing so the Columns in the Output Columns could get a hard-coded result column order/name ties
            //to a specific result column from the SqlCommand or a Table. This order must be respected an can't be
            //decided by the actual output from the dataflow select.
            //If the package designer decides to update the columns later, the table could easily have changed name
            //in uppercase/lowercase and other SQL Server tools like the Integration Services wizard will make changes
            //not taking these rules into account. It then becomes really important that this component does NOT
            //depend on the column order, but instead on uppercase/lowercase spelling of the column rather than
            //the order. The Integration Service wizard itself does a select * very then often.

            int index = 0;
            // The fields are overwritten below in both the found and not-found branches.
            ColumnInfo returnValue = default(ColumnInfo);
            bool foundColumn = false;

            foreach (IDTSOutputColumn100 column in ComponentMetaData.OutputCollection[0].OutputColumnCollection) {
                if (column.Name == ColumnName) {
                    // The loop counts the column's position in OutputColumnCollection; its buffer
                    // index is the one PreExecute looked up by lineage ID.
                    returnValue.BufferColumnIndex = ((ColumnInfo)columnInformation[index]).BufferColumnIndex;
                    returnValue.ColumnName = column.Name;
                    foundColumn = true;
                    break;
                }
                index++;
            }

            //If no output column has the exact name
            if (!foundColumn) {
                returnValue.BufferColumnIndex = -1;
                returnValue.ColumnName = ColumnName;
            }

            return returnValue;
        }

        public override void ReinitializeMetaData() {
            //Get the variables from package with Locking for Read
            variables = GetVariablesFromParameterMapping(ComponentMetaData.CustomPropertyCollection["ParameterMapping"].Value.ToString());

            //Create the SQLCommand either using:
            // - The variables with that were locked for read
            // - Or via the ParameterMapping and the command specified in the SQLCommand
            if (variables != null) {
                //Put the variables into the DataReaderData
                readerData = new DataReaderData(DtsConvert.ToVariables(variables));

                //Create the command with values for the parameters from the variables
                executableSQLCommand = readerData.CreateSQLCommand(ComponentMetaData.CustomPropertyCollection["SqlCommand"].Value.ToString(),
                    ComponentMetaData.CustomPropertyCollection["ParameterMapping"].Value.ToString());
                variables.Unlock();
            } else {
                // Without mapped variables an empty DataReaderData is used, so the columns come
                // from the raw SqlCommand.
                readerData = new DataReaderData();
                executableSQLCommand = ComponentMetaData.CustomPropertyCollection["SqlCommand"].Value.ToString();
            }
            
            //Create a connection that is entirely sequential, don't use AcquireConnections
            ConnectionManager cm = DtsConvert.ToConnectionManager(ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManager);
            // The cast throws if the manager does not hand back an OdbcConnection, so metadata
            // refresh needs an ODBC-backed ADO.NET manager.
            OdbcConnection con = (OdbcConnection)cm.AcquireConnection(null);

            //Create a command for executing an arbitrary SQL Command
            OdbcCommand cmd = new OdbcCommand();
            cmd.Connection = con;
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = executableSQLCommand;
            cmd.CommandTimeout = 0;
            
            //Create output columns based on datatable column names
            IDTSOutput100 output = ComponentMetaData.OutputCollection[0];
            // Output columns are rebuilt from the result shape of this command. Renaming result
            // columns changes the names matched in FindOutputColumnIndex.
            readerData.CreateColumnsFromDataTable(output, cmd);
        }

        public override DTSValidationStatus Validate() {
            // Validation starts as valid and is only downgraded by the variable check below.
            DTSValidationStatus returnStatus = DTSValidationStatus.VS_ISVALID;

            //We now get variables with a locking for read - we should check if they exist
            variables = GetVariablesFromParameterMapping(ComponentMetaData.CustomPropertyCollection["ParameterMapping"].Value.ToString());
            // The component is broken only when a mapping is set and locking its variables failed.
            // An empty mapping is always valid here.
            if (ComponentMetaData.CustomPropertyCollection["ParameterMapping"].Value.ToString() != "" && variables == null) {
                returnStatus = DTSValidationStatus.VS_ISBROKEN;
            }
            if (variables != null) {
                variables.Unlock();
            }

            return returnStatus;
        }
    }
}
