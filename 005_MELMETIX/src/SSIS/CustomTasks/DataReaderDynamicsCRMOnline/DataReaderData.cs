using System;
using System.Collections.Generic;
using Microsoft.SqlServer.Dts.Runtime;
using IDTSOutput100 = Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutput100;
using IDTSOutputColumn100 = Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutputColumn100;
using Wrapper100 = Microsoft.SqlServer.Dts.Pipeline.Wrapper;

using IDTSExternalMetadataColumn100 = Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSExternalMetadataColumn100;

namespace MELMETIX.SSIS.CustomTasks.DataReaderDynamicsCRMOnline
{
    /// <summary>
    /// This object only serves as a container for data reader functions, all functions only require inputs and returns a result
    /// </summary>
    class DataReaderData
    {
        #region "Constructors"
        /// <summary>
        /// Keeps the package connections and variables; the parameterless constructor leaves both
        /// null.
        /// </summary>
        public DataReaderData(Microsoft.SqlServer.Dts.Runtime.Connections cons, Variables vars)
        {
            connections = cons;
            variables = vars;
        }

        #endregion

        #region "privates"
        // Field name for dynamically generated query parameters
        const char paramChar = '?';

        // Connections collection
        private Microsoft.SqlServer.Dts.Runtime.Connections connections;

        // Variable collection from SSIS
        private Microsoft.SqlServer.Dts.Runtime.Variables variables;
        #endregion

        /// <summary>
        /// Empty constructor (for initialization purposes)
        /// </summary>
        public DataReaderData()
        {

        }

        /// <summary>
        /// Retrieves a list of attribute names from a semicolon seperated list
        /// </summary>
        /// <param name="attributesString">Semicolon seperated string with wanted attribute names</param>
        /// <returns>List of attribute names</returns>
        public List<string> GetAttributesFromList(string attributesString)
        {
            List<string> returnValue = new List<string>();

            //only do this when something was selected
            if (attributesString != "")
            {
                //split the list based on the semicolons
                foreach (string attribute in attributesString.Split(';'))
                {
                    // Names are kept exactly as stored, without trimming or removing duplicates.
                    if (attribute != "")
                    {
                        //add attribute name to list
                        returnValue.Add(attribute);
                    }
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Retrieves a filter object from a semicolon seperated string with criteria
        /// </summary>
        /// <param name="criteriaString">Semicolon seperated string with criteria</param>
        /// <returns>Filter object as often used</returns>
        public CRMLib.IFilter getFilterFromList(string criteriaString)
        {
            //declare returnvalue
            CRMLib.IFilter returnValue = null;

            //only do this when a non-empty filter was passed
            if (criteriaString != "")
            {
                //initialize filter object
                returnValue = new CRMLib.Filter();
                returnValue.DisplayType = "And";
                returnValue.InternalType = "and";

                //initialize empty list of filters
                List<CRMLib.ICondition> conditionList = new List<CRMLib.ICondition>();

                //split filters on the semicolons
                foreach (string filterString in criteriaString.Split(';'))
                {
                    //check if filter is filled
                    if (filterString != "")
                    {
                        // Each item needs at least three comma parts or the indexing below throws;
                        // a value containing a comma is cut at that comma.
                        string[] filterParts = filterString.Split(',');
                        CRMLib.ICondition condition = new CRMLib.Condition();
                        condition.ColumnLogicalName = filterParts[0];
                        condition.ColumnValue = filterParts[2];
                        // The display operator is always "="; only InternalOperator carries the
                        // chosen operator.
                        condition.DisplayOperator = "=";
                        condition.InternalOperator = filterParts[1];

                        //add filter to filter list
                        conditionList.Add(condition);
                    }
                }
                returnValue.Conditions = conditionList.ToArray();
            }

            return returnValue;
        }

        /// <summary>
        /// Converts a datatype to a buffer datatype, based on just a datatype and used for flow control
        /// </summary>
        /// <param name="inputType">Datatype of the field to be converted</param>
        /// <returns>The converted datatype for output flow</returns>
        public Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType DataRecordTypeToBufferType(Type inputType)
        {
            Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType typeReturnValue;

            // A null type throws here, so callers must pass a resolved type.
            switch (inputType.FullName)
            {
                case "System.String":
                    typeReturnValue = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_WSTR;
                    break;

                case "System.Byte":
                    typeReturnValue = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_UI1;
                    break;

                case "System.DateTime":
                    typeReturnValue = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIMESTAMP;
                    break;

                case "System.Decimal":
                    typeReturnValue = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_NUMERIC;
                    break;

                case "System.Guid":
                    typeReturnValue = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_GUID;
                    break;

                case "System.Int16":
                    typeReturnValue = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_I2;
                    break;

                case "System.Int32":
                    typeReturnValue = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_I4;
                    break;

                case "System.Int64":
                    typeReturnValue = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_I8;
                    break;

                case "System.Boolean":
                    typeReturnValue = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_BOOL;
                    break;

                case "System.Single":
                    typeReturnValue = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_R4;
                    break;

                case "System.Double":
                    typeReturnValue = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_R8;
                    break;

                case "System.UInt16":
                    typeReturnValue = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_UI2;
                    break;

                case "System.UInt32":
                    typeReturnValue = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_UI4;
                    break;

                case "System.UInt64":
                    typeReturnValue = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_UI8;
                    break;

                default:
                    //default value is string
                    typeReturnValue = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_WSTR;
                    break;
            }
            return typeReturnValue;
        }

        /// <summary>
        /// Converts a buffer datatype (for SSIS flow) to a datatype that managed .NET can deal with
        /// </summary>
        /// <param name="dt">The datatype to be converted</param>
        /// <param name="isLong">Reference for information whether type is long and will thus need a blob column</param>
        /// <returns>Buffer datatype that can be used by .NET</returns>
        public Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType ConvertBufferDataTypeToFitManaged(Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType dt, ref bool isLong)
        {
            return dt;
        }

        /// <summary>
        /// Linear search by exact, case-sensitive logical name; returns null when absent, which
        /// callers dereference without checking.
        /// </summary>
        public CRMLib.ICRMAttribute GetAttributeMetadata(CRMLib.ICRMAttribute[] attributeMetaData, String attributeName)
        {
            CRMLib.ICRMAttribute returnValue = null;
            foreach (CRMLib.ICRMAttribute attribute in attributeMetaData)
            {
                if (attribute.LogicalName == attributeName)
                {
                    returnValue = attribute;
                    break;
                }
            }
            return returnValue;
        }

        #region Table Creation
        /// <summary>
        /// This method creates an external metadata columns and output columns collections based on the attribute metadata
        /// column data is based on the selected attributes of the data reader
        /// </summary>
        /// <param name="output">Reference to the output object of the component</param>
        /// <param name="attributesMetaData">The metadata of all attributes of the entity</param>
        /// <param name="selectedAttributes">The names of the selected attributes</param>

        public void CreateColumnsFromDataTable(Wrapper100.IDTSOutput100 output, CRMLib.ICRMAttribute[] attributesMetaData, List<string> selectedAttributes)
        {
            // Holder of the External IDs so they could be deleted at the end
            List<string> AttributeNames = new List<string>();
            // Go through all columns
            foreach (string attributeName in selectedAttributes)
            {
                AttributeNames.Add(attributeName);
                Boolean isLong = false;
                CRMLib.ICRMAttribute attributeMetadata = GetAttributeMetadata(attributesMetaData, attributeName);
                // A selected attribute whose CRM type maps to null throws inside
                // DataRecordTypeToBufferType.
                Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType dataType = DataRecordTypeToBufferType(DataTypeExtension.GetDataType(attributeMetadata.DataType));
                dataType = ConvertBufferDataTypeToFitManaged(dataType, ref isLong);

                int len = attributeMetadata.DataType.Length;
                // String lengths are capped at 4000, e.g. 10000 becomes 4000, 100 stays 100.
                len = (len < 4000 ? (len) : 4000);
                int precision = attributeMetadata.DataType.Precision;
                int scale = attributeMetadata.DataType.Scale;
                int codePage = 0;
                switch (dataType)
                {
                    case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_STR:
                    case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_TEXT:
                    case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_WSTR:
                        {
                            precision = 0;
                            scale = 0;
                            codePage = 0;
                            break;
                        }
                    case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_NUMERIC:
                        {
                            len = 0;
                            codePage = 0;
                            // Precision is capped at 38 and scale at 6.
                            precision = (precision > 38 ? 38 : precision);
                            scale = (scale > 6 ? 6 : scale);
                            break;
                        }
                    case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DECIMAL:
                        {
                            len = 0;
                            precision = 0;
                            codePage = 0;
                            break;
                        }
                    case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_BYTES:
                        {
                            precision = 0;
                            scale = 0;
                            codePage = 0;
                            break;
                        }
                    // Fixed-width types carry no length, precision, scale or code page.
                    default:
                        {
                            len = 0;
                            precision = 0;
                            scale = 0;
                            codePage = 0;
                            break;
                        }
                }

                // Mark if match is found
                Boolean match = false;

                // Match External columns
                foreach (Wrapper100.IDTSOutputColumn100 outputColumn in output.OutputColumnCollection)
                {
                    if (outputColumn.Name == attributeName)
                    {
                        // There is a match, marking...
                        match = true;

                        // Now update the output if necessary
                        if (outputColumn.DataType != dataType || outputColumn.Length != len || outputColumn.Precision != precision || outputColumn.Scale != scale || outputColumn.CodePage != codePage)
                        {
                            outputColumn.SetDataTypeProperties(dataType, len, precision, scale, codePage);
                            // Assumes every output column was linked to an external column when it
                            // was created below.
                            Wrapper100.IDTSExternalMetadataColumn100 metadataColumn = output.ExternalMetadataColumnCollection.FindObjectByID(outputColumn.ExternalMetadataColumnID);
                            metadataColumn.Precision = outputColumn.Precision;
                            metadataColumn.Length = outputColumn.Length;
                            metadataColumn.DataType = outputColumn.DataType;
                            metadataColumn.Scale = outputColumn.Scale;

                        }

                    }
                }

                // No match is found, then it must be added
                if (!match)
                {
                    Wrapper100.IDTSOutputColumn100 colNew = output.OutputColumnCollection.New();
                    Wrapper100.IDTSExternalMetadataColumn100 colMetaNew = output.ExternalMetadataColumnCollection.New();

                    // Map the names
                    colNew.Name = attributeName;
                    colNew.SetDataTypeProperties(dataType, len, precision, scale, codePage);

                    // Map names
                    colMetaNew.Name = colNew.Name;
                    colMetaNew.Precision = colNew.Precision;
                    colMetaNew.Length = colNew.Length;
                    colMetaNew.DataType = colNew.DataType;
                    colMetaNew.Scale = colNew.Scale;

                    // Map External IDs
                    colNew.ExternalMetadataColumnID = colMetaNew.ID;

                }
            }

            // Removing obsolete columns
            {
                List<Wrapper100.IDTSOutputColumn100> removeThese = new List<Wrapper100.IDTSOutputColumn100>();
                foreach (Wrapper100.IDTSOutputColumn100 outputColumn in output.OutputColumnCollection)
                {
                    Boolean exists = false;
                    foreach (string attributeName in AttributeNames)
                    {
                        if (outputColumn.Name == attributeName)
                        {
                            exists = true;
                            break;
                        }
                    }
                    if (!exists)
                    {
                        removeThese.Add(outputColumn);
                    }
                }

                foreach (Wrapper100.IDTSOutputColumn100 column in removeThese)
                {
                    // The external column goes first, while the output column still holds its ID.
                    output.ExternalMetadataColumnCollection.RemoveObjectByID(column.ExternalMetadataColumnID);
                    output.OutputColumnCollection.RemoveObjectByID(column.ID);
                }
            }
        }
        #endregion

    }
}
