/*
 * SSIS source component that reads rows of one CRM entity and writes them to its single output.
 * ProvideComponentProperties creates the output, one runtime connection and the string properties
 * Entity, Attributes, BatchSize and Criteria, and ReinitializeMetaData turns the selected
 * attributes into output columns through DataReaderData. At run time AcquireConnections must set
 * service before PreExecute, which reads the properties and fetches attribute metadata.
 * PrimeOutput then requests page after page, converts each returned item to its column's .NET type
 * and writes it into the buffer. Column types come from DataTypeExtension.GetDataType both when
 * columns are built and when rows are converted.
 */
using System;
using System.Collections.Generic;
using Microsoft.SqlServer.Dts.Pipeline;
using IDTSExternalMetadataColumn100 = Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSExternalMetadataColumn100;
using IDTSOutputColumn100 = Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutputColumn100;



using MELMETIX.SSIS.CustomTasks.ConnectionDynamicsCRMOnline;
using ConvertToDataType = MELMETIX.SSIS.CustomTasks.DataReaderDynamicsCRMOnline.DataTypeExtension;
using ConnectionManager = Microsoft.SqlServer.Dts.Runtime.ConnectionManager;
using Wrapper100 = Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace MELMETIX.SSIS.CustomTasks.DataReaderDynamicsCRMOnline
{
    [DtsPipelineComponent(DisplayName = "MELMETIX DataReader for Dynamics CRM Online",
        Description = "MELMETIX DataReader Source for Microsoft Dynamcis CRM Online",
        ComponentType = Microsoft.SqlServer.Dts.Pipeline.ComponentType.SourceAdapter,
               UITypeName = "MELMETIX.SSIS.CustomTasks.DataReaderDynamicsCRMOnline.SQLEditorUI, MELMETIX.SSIS.CustomTasks.DataReaderDynamicsCRMOnline, Version=1.0.0.0, Culture=neutral, PublicKeyToken=787d85345114c88c",
        IconResource = "MELMETIX.SSIS.CustomTasks.DataReaderDynamicsCRMOnline.Resources.SSIS.ico")]
    public class CRMOnlineReader : PipelineComponent
    {
        #region "Global vars"
        /// <summary>
        /// Shared helper for parsing the Attributes string, looking up attribute metadata and
        /// building output columns.
        /// </summary>
        private DataReaderData readerData;
        /// <summary>
        /// Logical names parsed from the Attributes property, sent to the service as the fields to
        /// return.
        /// </summary>
        private List<String> attributes;
        private CRMLib.IFilter filter;
        /// <summary>
        /// The Criteria property passed to GetData as it is, in its semicolon-separated
        /// "attribute,operator,value" form.
        /// </summary>
        private String stringFilter;
        private String entity;

        /// <summary>
        /// Rows per page requested from the service; BatchSize must hold an integer by PreExecute,
        /// because Convert.ToInt32 throws FormatException on the empty default.
        /// </summary>
        private int batchSize;
        /// <summary>
        /// Set by AcquireConnections and used by PreExecute and PrimeOutput, so a CRM connection
        /// manager must be assigned to the first runtime connection.
        /// </summary>
        private CRMLib.ICRMService service;
        /// <summary>
        /// One ColumnInfo per output column, collected in PreExecute in output column order.
        /// </summary>
        private System.Collections.ArrayList columnInformation;

        /// <summary>
        /// Metadata for every attribute of the entity, loaded in PreExecute; FindOutputColumnIndex
        /// reads column types from it, so PrimeOutput needs PreExecute to have run first.
        /// </summary>
        private CRMLib.ICRMAttribute[] attributeMetaData;

        #endregion

        //Constructor
        public CRMOnlineReader()
        {
            //Initialize
            this.readerData = new DataReaderData();
        }

        /// <summary>
        /// Where one output column sits in the buffer and how its values are converted; a
        /// BufferColumnIndex of -1 marks a name with no output column.
        /// </summary>
        private struct ColumnInfo
        {
            public int BufferColumnIndex;
            public String ColumnName;
            public Type ColumnType;
            public int Length;
        }

        /// <summary>
        /// Resets the component to one output named Output, one runtime connection and four custom
        /// properties whose values all start as empty strings.
        /// </summary>
        public override void ProvideComponentProperties()
        {
            //Remove default outputs, inputs and custom properties
            //This also resets the component to disconnected state.
            base.RemoveAllInputsOutputsAndCustomProperties();
            //Remove connection managers
            base.ComponentMetaData.RuntimeConnectionCollection.RemoveAll();
            //Create a new output
            Wrapper100.IDTSOutput100 output = base.ComponentMetaData.OutputCollection.New();
            output.Name = "Output";

            //Create a connection manager to the source DB
            Wrapper100.IDTSRuntimeConnection100 connection = base.ComponentMetaData.RuntimeConnectionCollection.New();
            // This connection at index 0 is the one AcquireConnections, ReinitializeMetaData and
            // the editor form all read.
            connection.Name = "IDbConnection";

            //Create custom properties
            Wrapper100.IDTSCustomProperty100 customProperty_customQuery = base.ComponentMetaData.CustomPropertyCollection.New();
            customProperty_customQuery.Name = "Entity";
            customProperty_customQuery.Value = "";

            Wrapper100.IDTSCustomProperty100 customProperty_attributes = base.ComponentMetaData.CustomPropertyCollection.New();
            customProperty_attributes.Name = "Attributes";
            customProperty_attributes.Value = "";

            Wrapper100.IDTSCustomProperty100 customProperty_batchSize = base.ComponentMetaData.CustomPropertyCollection.New();
            customProperty_batchSize.Name = "BatchSize";
            customProperty_batchSize.Value = "";

            Wrapper100.IDTSCustomProperty100 customProperty_criteria = base.ComponentMetaData.CustomPropertyCollection.New();
            customProperty_criteria.Name = "Criteria";
            customProperty_criteria.Value = "";
        }

        /// <summary>
        /// Converts the assigned connection manager to its CRM connection object and keeps the
        /// service it returns; when no manager is assigned, service is left as it was.
        /// </summary>
        public override void AcquireConnections(object transaction)
        {
            //Obtain a CRM connection from an existing connection manager
            if (base.ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManager != null)
            {
                ConnectionManager cm = Microsoft.SqlServer.Dts.Runtime.DtsConvert.ToConnectionManager(base.ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManager);
                CRMConnect conn = cm.InnerObject as CRMConnect;
                if (conn == null)
                {
                    throw (new Exception("The ConnectionManager " + cm.Name + " is not a Dynamics CRM Online connection."));
                }
                else
                {
                    // The as cast leaves service null when the connection returns something other
                    // than an ICRMService.
                    service = conn.AcquireConnection(null) as CRMLib.ICRMService;
                }
            }
        }

        public override void ReleaseConnections()
        {
        }

        public override void PreExecute()
        {
            //this will be called once before each execution
            //obtain properties
            this.entity = base.ComponentMetaData.CustomPropertyCollection["Entity"].Value.ToString();
            // An empty Attributes value yields an empty list.
            this.attributes = this.readerData.GetAttributesFromList(base.ComponentMetaData.CustomPropertyCollection["Attributes"].Value.ToString());

            string batchSizeString = base.ComponentMetaData.CustomPropertyCollection["BatchSize"].Value.ToString();
            this.stringFilter = base.ComponentMetaData.CustomPropertyCollection["Criteria"].Value.ToString();
            this.batchSize = System.Convert.ToInt32(batchSizeString);
            // Fetched once per execution; GetAttributeMetadata searches this array by logical name
            // for each column.
            this.attributeMetaData = service.GetAllAttributes(entity);

            this.columnInformation = new System.Collections.ArrayList();
            Wrapper100.IDTSOutput100 output = base.ComponentMetaData.OutputCollection[0];
            foreach (IDTSOutputColumn100 column in output.OutputColumnCollection)
            {
                ColumnInfo columnData = new ColumnInfo();
                // The buffer position is looked up by lineage ID because it need not match the
                // column's place in the output collection.
                columnData.BufferColumnIndex = BufferManager.FindColumnByLineageID(output.Buffer, column.LineageID);
                columnData.ColumnName = column.Name;

                // Each output column name must be a logical name in this array; otherwise
                // GetAttributeMetadata returns null and reading its DataType throws.
                CRMLib.ICRMAttribute attributeMetadata = readerData.GetAttributeMetadata(attributeMetaData, columnData.ColumnName);
                // A null type from GetDataType (for example "Virtual") leaves ColumnType null, so
                // such columns fall through to the generic branch, which leaves them NULL.
                columnData.ColumnType = ConvertToDataType.GetDataType(attributeMetadata.DataType);
                if (columnData.ColumnType == typeof(string))
                {
                    // String columns take their maximum length from the CRM metadata.
                    columnData.Length = attributeMetadata.DataType.Length;
                }
                this.columnInformation.Add(columnData);
            }
        }

        /// <summary>
        /// Fills the single output page by page: each pass fetches one page and adds a buffer row
        /// per result, and the loop ends when the service reports no more records.
        /// </summary>
        public override void PrimeOutput(Int32 outputs, Int32[] outputIDs, PipelineBuffer[] buffers)
        {
            Wrapper100.IDTSOutput100 output = base.ComponentMetaData.OutputCollection[0];
            PipelineBuffer buffer = buffers[0];

            bool moreRecords = true;
            // The first request sends page 1 with a null cookie; each later one sends the next
            // page number with the previous result's cookie, so page 2 goes out with page 1's
            // cookie.
            int pageNo = 1;
            CRMLib.IResultQuery results;
            // Warn user if length too small in external columns!!!
            String PagingCookie = null;
            while (moreRecords)
            {
                Boolean fireAgain = true;
                results = service.GetData(attributes.ToArray(), entity, batchSize, pageNo, stringFilter, PagingCookie);
                int rowNo = 1;
                foreach (CRMLib.IResult result in results.Results)
                {
                    buffer.AddRow();
                    foreach (CRMLib.IResultItem item in result.Items)
                    {
                        // Looked up by name for every item; the index is the column's buffer index,
                        // found by its lineage ID.
                        ColumnInfo columnInfo = FindOutputColumnIndex(item.ColumnName);
                        // Items whose name matches no output column are skipped, so their values
                        // are dropped.
                        if (columnInfo.BufferColumnIndex != -1)
                        {
                            Object valueToSet = null;
                            if (columnInfo.ColumnType == typeof(System.Guid))
                            {
                            // The item's text is parsed as a Guid; text in another format throws
                            // FormatException.
                            valueToSet = new System.Guid(item.Value.ToString());
                            }
                            else if (columnInfo.ColumnType == typeof(decimal) || columnInfo.ColumnType == typeof(double) || columnInfo.ColumnType == typeof(float))
                            {
                                // en-US formatting makes a dot the decimal separator whatever the
                                // machine's culture, so "1234.5" converts to 1234.5.
                                System.Globalization.NumberFormatInfo governmentNumberFormat =
                                System.Globalization.CultureInfo.CreateSpecificCulture("en-us").NumberFormat;
                                valueToSet = Convert.ChangeType(item.Value.ToString(), columnInfo.ColumnType, governmentNumberFormat);
                            }
                            else if(columnInfo.ColumnType == typeof(Boolean) || columnInfo.ColumnType == typeof(bool))
                            {
                                // Any value other than "1" becomes false.
                                valueToSet = (item.Value == "1") ? true : false;
                            }
                            else if (columnInfo.ColumnType == typeof(string))
                            {
                                // Length here is the output column's length from
                                // FindOutputColumnIndex; with a length of 100, a 150-character
                                // value raises an information event and keeps its first 100
                                // characters.
                                if (item.Value.ToString().Length > columnInfo.Length)
                                {
                                    // The event is raised once for each truncated value, so a long
                                    // run can produce many messages.
                                    ComponentMetaData.FireInformation(0, "MELMETIX Data Reader for CRM Online: " + ComponentMetaData.Name, "Data was truncated for column " + columnInfo.ColumnName, "", 0, ref fireAgain);
                                    valueToSet = Convert.ChangeType(item.Value.ToString().Substring(0, columnInfo.Length), columnInfo.ColumnType);
                                }
                                else
                                {
                                    valueToSet = Convert.ChangeType(item.Value.ToString(), columnInfo.ColumnType);
                                }
                            }
                            else
                            {
                            // Types such as int, Int64 and DateTime go through Convert.ChangeType,
                            // which parses with the current culture.
                            valueToSet = columnInfo.ColumnType == null ? null : Convert.ChangeType(item.Value.ToString(), columnInfo.ColumnType);
                        }
                            if (valueToSet == null)
                            {
                            buffer.SetNull(columnInfo.BufferColumnIndex);
                        }
                            else
                            { 
                                buffer[columnInfo.BufferColumnIndex] = valueToSet;
                            }
                        }
                    }
                    rowNo++;
                }
                // The result says whether another page exists and supplies the cookie needed to
                // request it.
                moreRecords = results.MoreRecords;
                PagingCookie = results.PagingCookie;
                pageNo++;
            }
            // Called once after the last page so downstream components see the rowset as complete.
            buffer.SetEndOfRowset();
        }

        /// <summary>
        /// Finds an output column by exact, case-sensitive name in a linear scan and recomputes its
        /// buffer index, length and type on every call; when nothing matches, BufferColumnIndex is
        /// -1 and ColumnType stays null.
        /// </summary>
        private ColumnInfo FindOutputColumnIndex(String ColumnName)
        {
            int colIndex = 0;
            ColumnInfo returnValue = new ColumnInfo();
            Boolean columnFound = false;

            foreach (Wrapper100.IDTSOutputColumn100 outputColumn in ComponentMetaData.OutputCollection[0].OutputColumnCollection)
            {
                if (outputColumn.Name == ColumnName)
                {
                    returnValue.BufferColumnIndex = BufferManager.FindColumnByLineageID(ComponentMetaData.OutputCollection[0].Buffer, outputColumn.LineageID);
                    returnValue.ColumnName = outputColumn.Name;
                    returnValue.Length = outputColumn.Length;
                    // Needs attributeMetaData from PreExecute and an attribute with the same
                    // logical name as the column.
                    returnValue.ColumnType = ConvertToDataType.GetDataType(readerData.GetAttributeMetadata(attributeMetaData, returnValue.ColumnName).DataType);
                    columnFound = true;
                    break;
                }
                colIndex++;
            }

            if (columnFound == false)
            {
                returnValue.BufferColumnIndex = -1;
                returnValue.ColumnName = ColumnName;
            }

            return returnValue;
        }

        /// <summary>
        /// Rebuilds the output columns from the current Entity and Attributes values, using a
        /// service object taken from the connection manager here rather than the one kept by
        /// AcquireConnections.
        /// </summary>
        public override void ReinitializeMetaData()
        {
            this.entity = base.ComponentMetaData.CustomPropertyCollection["Entity"].Value.ToString();
            this.attributes = this.readerData.GetAttributesFromList(base.ComponentMetaData.CustomPropertyCollection["Attributes"].Value.ToString());

            ConnectionManager cm = Microsoft.SqlServer.Dts.Runtime.DtsConvert.ToConnectionManager(base.ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManager);
            // This direct cast throws InvalidCastException when the connection returns something
            // other than an ICRMService.
            CRMLib.ICRMService service = (CRMLib.ICRMService)cm.AcquireConnection(null);
            CRMLib.ICRMAttribute[] attributesMetaData = service.GetAllAttributes(entity);

            //fill external columns collection (metadata)
            Wrapper100.IDTSOutput100 output = base.ComponentMetaData.OutputCollection[0];
            // Updates columns that already match, adds new ones with paired external metadata
            // columns and removes those whose names are no longer selected, so the output holds
            // exactly the selected attributes.
            readerData.CreateColumnsFromDataTable(output, attributesMetaData, attributes);
        }

        /// <summary>
        /// Reports the component valid without looking at its properties, columns or connection.
        /// </summary>
        public override Wrapper100.DTSValidationStatus Validate()
        {
            Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSValidationStatus returnValue = Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSValidationStatus.VS_ISVALID;
            

            return returnValue;
        }
    }
}
