/*
 * Implements an SSIS synchronous transform that replaces NULL cells, and for text columns also
 * empty or whitespace-only strings, with a replacement value set per column. At design time the
 * column settings live in QualityCheckPipelineData and are saved as XML in the hidden ColumnData
 * property. Replacement values are held in the local culture's format in memory and in invariant
 * format in the XML. PreExecute must run before ProcessInput: it rebuilds the settings from the
 * XML against the current virtual input, drops entries whose columns are gone, and resolves each
 * entry's buffer index, data type and invariant replacement value. ProcessInput then rewrites
 * matching cells in place row by row, while DataTypeHandler supplies type grouping, value checks
 * and the culture conversions.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Globalization;
using System.Collections;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using System.Windows.Forms;

namespace MELMETIX.SSIS.CustomTasks.QualityCheckPipeline
{
    /// <summary>
    /// Result carrier: isError false with null text means success. ValidateAndCleanLoadedColumnData
    /// fills it, and PreExecute turns a set error into a warning.
    /// </summary>
    public class ErrorObject
    {
        public bool isError;
        public string errorText;
        public ErrorObject()
        {
            this.isError = false;
            this.errorText = null;
        }

        public void setError(bool IsError, string ErrorText)
        {
            this.isError = IsError;
            this.errorText = ErrorText;
        }
        
    }

    [DtsPipelineComponent(
         DisplayName = "MELMETIX Quality Check Transformation",
         Description = "Provides simplified click-based management for updating pipeline columns to ensure data level quality",
         UITypeName = "MELMETIX.SSIS.CustomTasks.QualityCheckPipeline.QualityCheckPipelineUI, " + "MELMETIX.SSIS.CustomTasks.QualityCheckPipeline, " + "Version=1.0.0.0, Culture=Neutral, PublicKeyToken=1909459b721807fa",
         IconResource = "MELMETIX.SSIS.CustomTasks.QualityCheckPipeline.Resources.SSIS.ico",
         ComponentType = ComponentType.Transform)]
    public class QualityCheckPipeline : PipelineComponent
    {
        /// <summary>
        /// Starts as a placeholder with no virtual input. PreExecute replaces it with one bound to
        /// the input's current columns before any rows arrive.
        /// </summary>
        public QualityCheckPipelineData Data;
        private System.Collections.ArrayList m_ColumnIndexList = new System.Collections.ArrayList();

        public QualityCheckPipeline()
        {
            this.Data = new QualityCheckPipelineData(null);
        }

        /// <summary>
        /// Resets the component to one input, one output and the ColumnData property. Setting
        /// SynchronousInputID makes the output share the input's buffer, so ProcessInput edits rows
        /// in place rather than copying them to a new buffer.
        /// </summary>
        public override void ProvideComponentProperties()
        {
            base.RemoveAllInputsOutputsAndCustomProperties();
            base.ComponentMetaData.RuntimeConnectionCollection.RemoveAll();
            base.ComponentMetaData.UsesDispositions = false;
            base.ComponentMetaData.ValidateExternalMetadata = true;

            //Define custom properties
            IDTSCustomProperty100 ColumnData = base.ComponentMetaData.CustomPropertyCollection.New();
            ColumnData.Name = "ColumnData";
            ColumnData.Value = "";
            // NOTBROWSABLE keeps the raw XML out of the property grid.
            ColumnData.TypeConverter = "NOTBROWSABLE";

            //Define component input
            IDTSInput100 input = base.ComponentMetaData.InputCollection.New();
            input.Name = "Input";
            // No external metadata is kept, so the columns come straight from the upstream
            // component.
            input.ExternalMetadataColumnCollection.RemoveAll();
            input.ExternalMetadataColumnCollection.IsUsed = false;

            //Define output
            IDTSOutput100 output = base.ComponentMetaData.OutputCollection.New();
            output.Name = "Output";
            output.ExclusionGroup = 0;
            output.SynchronousInputID = input.ID;
            output.ExternalMetadataColumnCollection.RemoveAll();
            output.ExternalMetadataColumnCollection.IsUsed = false;

        }

        /// <summary>
        /// Binds the saved settings to the runtime buffer. Every item ends up with a buffer index,
        /// data type and invariant replacement value, which ProcessInput reads for each row.
        /// </summary>
        public override void PreExecute()
        {
            IDTSInput100 input = ComponentMetaData.InputCollection[0];
            IDTSInputColumnCollection100 inputCols = input.InputColumnCollection;
            IDTSVirtualInput100 virtualInput =
            ComponentMetaData.InputCollection[0].GetVirtualInput();

            this.Data = new QualityCheckPipelineData(virtualInput);

            // An empty property means nothing is configured. The loop below then has no items, and
            // ProcessInput passes every row through unchanged.
            if (ComponentMetaData.CustomPropertyCollection["ColumnData"].Value.ToString() != "")
            {
                Data.ReadFromXML((ComponentMetaData.CustomPropertyCollection["ColumnData"].Value.ToString()));
                // Must follow ReadFromXML. It drops entries whose column names are no longer in
                // the virtual input and fills LineageID for the rest, which the loop below needs.
                ErrorObject myError = Data.ValidateAndCleanLoadedColumnData();
                if (myError.isError)
                {
                    // Raised as a warning rather than an error, so execution goes on with the
                    // entries that remain.
                    ComponentMetaData.FireWarning(0, "MELMETIX Quality Check Transformation", myError.errorText, "", 0);
                }
            }

            foreach (QualityCheckDataItem item in this.Data.QualityCheckItems)
            {
                // The buffer column index is looked up by lineage ID, and ProcessInput addresses
                // cells only through this index.
                item.RuntimeColumnID = this.BufferManager.FindColumnByLineageID(input.Buffer, item.LineageID);
                item.RuntimeDataType = Data.GetVirtualInputColumn(item.Column).DataType;
                // Value is held in the local culture's format. Converting it once here to
                // invariant form lets ProcessInput parse it with InvariantCulture. For example,
                // under a German culture "1,5" becomes "1.5".
                item.RuntimeValue = MELMETIX.SSIS.CustomTasks.QualityCheckPipeline.DataTypeHandler.GetInvariantFormatValue(MELMETIX.SSIS.CustomTasks.QualityCheckPipeline.DataTypeHandler.GetMainType(Data.GetVirtualInputColumn(item.Column).DataType),item.Value);
            }
        }

        /// <summary>
        /// Every item replaces a NULL whatever its condition, since all three conditions include
        /// NULL. The NullOrEmpty and whitespace conditions also look at non-null text cells.
        /// RuntimeValue is converted for each matching cell, so a value that does not convert to
        /// the column's type throws at that point.
        /// </summary>
        public override void ProcessInput(int inputID, PipelineBuffer buffer)
        {
            while (buffer.NextRow())
            {
                for(int i = 0; i < this.Data.QualityCheckItems.Count; i++)
                {
                    if (buffer.IsNull(this.Data.QualityCheckItems[i].RuntimeColumnID))
                    {
                        switch (this.Data.QualityCheckItems[i].RuntimeDataType)
                        {
                            case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_R4: //4
                                break;
                            case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_BOOL: //11
                                // Convert.ToBoolean accepts the "True" and "False" that
                                // GetInvariantFormatValue produces for parsed booleans.
                                buffer.SetBoolean(this.Data.QualityCheckItems[i].RuntimeColumnID, Convert.ToBoolean(this.Data.QualityCheckItems[i].RuntimeValue, CultureInfo.InvariantCulture));
                                break;
                            case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_I1: //16
                                break;
                            case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_UI1: //17
                                break;
                            case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIME: //134
                                break;
                            case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_STR: //129
                            case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_WSTR: //130
                                buffer.SetString(this.Data.QualityCheckItems[i].RuntimeColumnID, this.Data.QualityCheckItems[i].RuntimeValue);
                                break;
                            case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_I4: //3
                                buffer.SetInt32(this.Data.QualityCheckItems[i].RuntimeColumnID, Convert.ToInt32(this.Data.QualityCheckItems[i].RuntimeValue, CultureInfo.InvariantCulture));
                                break;
                            case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_I2: //2
                                buffer.SetInt16(this.Data.QualityCheckItems[i].RuntimeColumnID, Convert.ToInt16(this.Data.QualityCheckItems[i].RuntimeValue, CultureInfo.InvariantCulture));
                                break;
                            case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_I8: //20
                                buffer.SetInt64(this.Data.QualityCheckItems[i].RuntimeColumnID, Convert.ToInt64(this.Data.QualityCheckItems[i].RuntimeValue, CultureInfo.InvariantCulture));
                                break;
                            case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_UI4: //19
                                buffer.SetUInt32(this.Data.QualityCheckItems[i].RuntimeColumnID, Convert.ToUInt32(this.Data.QualityCheckItems[i].RuntimeValue, CultureInfo.InvariantCulture));
                                break;
                            case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_UI2: //18
                                buffer.SetUInt16(this.Data.QualityCheckItems[i].RuntimeColumnID, Convert.ToUInt16(this.Data.QualityCheckItems[i].RuntimeValue, CultureInfo.InvariantCulture));
                                break;
                            case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_UI8: //21
                                buffer.SetUInt64(this.Data.QualityCheckItems[i].RuntimeColumnID, Convert.ToUInt64(this.Data.QualityCheckItems[i].RuntimeValue, CultureInfo.InvariantCulture));
                                break;
                            case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_CY: //6
                            case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DECIMAL: //14
                            case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_NUMERIC: //131
                                    // Currency, decimal and numeric columns all convert through
                                    // decimal from the invariant text.
                                    buffer.SetDecimal(this.Data.QualityCheckItems[i].RuntimeColumnID, Convert.ToDecimal(this.Data.QualityCheckItems[i].RuntimeValue, CultureInfo.InvariantCulture));
                                break;
                            case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_R8: //5
                                buffer.SetDouble(this.Data.QualityCheckItems[i].RuntimeColumnID, Convert.ToDouble(this.Data.QualityCheckItems[i].RuntimeValue, CultureInfo.InvariantCulture));
                                break;
                            case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DATE: //7
                            case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_FILETIME: //64
                            case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIMESTAMP: //135
                            case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBDATE: //133
                                // For date columns RuntimeValue is "yyyy-MM-dd" when the local
                                // value parsed, for example "1900-01-01", which InvariantCulture
                                // reads.
                                buffer.SetDateTime(this.Data.QualityCheckItems[i].RuntimeColumnID, Convert.ToDateTime(this.Data.QualityCheckItems[i].RuntimeValue, CultureInfo.InvariantCulture));
                                break;
                            
                        }

                    }
                    else
                    {
                        // A non-null cell is changed only under the two string conditions.
                        if (this.Data.QualityCheckItems[i].Type.Type != QualityCheckTypeEnum.Null)
                        {
                            // Non-text columns are offered only the Null condition by
                            // QualityCheckValidTypes, and this test also keeps GetString away from
                            // them.
                            if (this.Data.QualityCheckItems[i].RuntimeDataType == Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_STR || this.Data.QualityCheckItems[i].RuntimeDataType == Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_WSTR)
                            {
                                if (this.ReplaceString(this.Data.QualityCheckItems[i].Type.Type, buffer.GetString(this.Data.QualityCheckItems[i].RuntimeColumnID)))
                                {
                                    // Uses the same replacement text as the NULL case above.
                                    buffer.SetString(this.Data.QualityCheckItems[i].RuntimeColumnID, this.Data.QualityCheckItems[i].RuntimeValue);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Decides whether a non-null string counts as missing. For example, " \t" is true under
        /// NullEmptyOrWhitespace and false under NullOrEmpty, and "" is true under both. The Null
        /// condition always gives false.
        /// </summary>
        private bool ReplaceString(QualityCheckTypeEnum checkType, string value)
        {
            if (checkType == QualityCheckTypeEnum.NullEmptyOrWhitespace)
            {
                if (value == String.Empty) return true;
                // Char.IsWhiteSpace also counts tabs, line breaks and Unicode spaces, not only the
                // space character.
                for (int i = 0; i < value.Length; i++)
                {
                    if (!Char.IsWhiteSpace(value[i])) return false;
                }
                return true;
            }
            else if (checkType == QualityCheckTypeEnum.NullOrEmpty && value == String.Empty)
            {
                return true;
            }
            return false;
        }
        

        /// <summary>
        /// Drops input columns that no longer exist upstream. The designer calls this after
        /// Validate returns VS_NEEDSNEWMETADATA.
        /// </summary>
        public override void ReinitializeMetaData()
        {
            base.ReinitializeMetaData();
            base.ComponentMetaData.RemoveInvalidInputColumns();
        }

        public override DTSValidationStatus Validate()
        {
            if (!base.ComponentMetaData.AreInputColumnsValid)
            {
                return DTSValidationStatus.VS_NEEDSNEWMETADATA;
            }
            else if (base.ComponentMetaData.InputCollection[0].GetVirtualInput().VirtualInputColumnCollection.Count == 0)
            {
                // An input with no upstream columns is reported as a warning and also asks for new
                // metadata.
                base.ComponentMetaData.FireWarning(0, "MELMETIX Quality Check Transformation", "This component has no available input columns", "", 0);
                return DTSValidationStatus.VS_NEEDSNEWMETADATA;
            }
            return DTSValidationStatus.VS_ISVALID; ;
        }
    } //Quality Check Pipeline

    /// <summary>
    /// Holds the per-column settings plus the lookups that the UI and the runtime use to map names
    /// to virtual input columns, types, defaults and allowed conditions.
    /// </summary>
    public class QualityCheckPipelineData
    {
        public List<QualityCheckDataItem> QualityCheckItems;
        /// <summary>
        /// Index 0 must stay the Null condition, because QualityCheckValidTypes offers only that
        /// entry to non-text columns.
        /// </summary>
        public List<QualityCheckType> QualityCheckTypes;
        /// <summary>
        /// Must be non-null before any column lookup, since every lookup iterates its column
        /// collection.
        /// </summary>
        public IDTSVirtualInput100 VirtualInput;
        public DoubleStringList TypeInfosList;

        public QualityCheckPipelineData(IDTSVirtualInput100 virtualInput)
        {
            QualityCheckItems = new List<QualityCheckDataItem>();

            QualityCheckTypes = new List<QualityCheckType>();
            QualityCheckTypes.Add(new QualityCheckType("NULL", QualityCheckTypeEnum.Null));
            QualityCheckTypes.Add(new QualityCheckType("NULL or Empty", QualityCheckTypeEnum.NullOrEmpty));
            QualityCheckTypes.Add(new QualityCheckType("NULL, Empty or Whitespace", QualityCheckTypeEnum.NullEmptyOrWhitespace));

            VirtualInput = virtualInput;
        }

        /// <summary>
        /// Default values per main type, all in the local culture's format like item.Value. Boolean
        /// gives "False", and Date is 1 January 1900 as a short date of the culture that is current
        /// when the class first loads.
        /// </summary>
        private static string BooleanTypeDefault = (false).ToString();
        private static string FloatTypeDefault = "-1";
        private static string IntegerTypeDefault = "-1";
        private static string TextTypeDefault = "n/a";
        private static string DateTypeDefault = new DateTime(1900,1,1).ToShortDateString();

        #region Load/Save routines
        /// <summary>
        /// Replaces the current items with those in XML written by CreateXML. VirtualInput must be
        /// set, because each replacement value is converted from invariant to local form using its
        /// column's type. A column missing from the input keeps its text unchanged.
        /// </summary>
        public void ReadFromXML(string EncodedData)
        {
            QualityCheckItems = new List<QualityCheckDataItem>();

            XmlDocument myXML = new XmlDocument();
            // A null resolver keeps the parser from fetching any external DTD or entity.
            myXML.XmlResolver = null;
            myXML.InnerXml = EncodedData;

            XmlNodeList columnNodeList = myXML.SelectNodes("qualitycheckpipelinedata/columns/column");
            foreach (XmlNode columnNode in columnNodeList)
            {
                //Add an entry to the list
                QualityCheckDataItem itemData = new QualityCheckDataItem();
                itemData.Column = columnNode.Attributes["name"].Value;
                // The condition attribute holds the enum name. An unknown name leaves Type null.
                itemData.Type = GetTypeByEnumName(columnNode.Attributes["condition"].Value);
                itemData.Value = DataTypeHandler.GetLocalizedValue(GetColumnMainType(itemData.Column), columnNode.Attributes["replacevalue"].Value);
                QualityCheckItems.Add(itemData);
            }
        }

        /// <summary>
        /// Builds, for example, &lt;qualitycheckpipelinedata&gt;&lt;columns&gt;&lt;column
        /// name="City" condition="NullOrEmpty" replacevalue="n/a"
        /// /&gt;&lt;/columns&gt;&lt;/qualitycheckpipelinedata&gt;. replacevalue is written in
        /// invariant form, so the saved package reads the same under any culture.
        /// </summary>
        public string CreateXML()
        {
            XmlDocument outputDoc = new XmlDocument();
            XmlNode RootNode = outputDoc.CreateElement("qualitycheckpipelinedata");
            XmlNode ColumnsNode = outputDoc.CreateElement("columns");
            outputDoc.AppendChild(RootNode);
            RootNode.AppendChild(ColumnsNode);
            foreach (QualityCheckDataItem item in QualityCheckItems)
            {
                XmlNode columnNode = outputDoc.CreateElement("column");
                XmlAttribute nameAttribute = outputDoc.CreateAttribute("name");
                nameAttribute.Value = item.Column;
                XmlAttribute conditionAttribute = outputDoc.CreateAttribute("condition");
                conditionAttribute.Value = item.Type.Type.ToString();
                XmlAttribute replaceAttribute = outputDoc.CreateAttribute("replacevalue");
                replaceAttribute.Value = DataTypeHandler.GetInvariantFormatValue(GetColumnMainType(item.Column), item.Value);
                columnNode.Attributes.Append(nameAttribute);
                columnNode.Attributes.Append(conditionAttribute);
                columnNode.Attributes.Append(replaceAttribute);
                ColumnsNode.AppendChild(columnNode);
            }

            return outputDoc.InnerXml;
        }

        /// <summary>
        /// Matches the display name, such as "NULL or Empty", with case-sensitive comparison, and
        /// returns null when nothing matches. GetTypeByEnumName below matches the enum name as
        /// stored in the XML instead.
        /// </summary>
        public QualityCheckType GetTypeByName(string name)
        {
            foreach (QualityCheckType type in QualityCheckTypes)
            {
                if (type.Name == name)
                {
                    return type;
                }
            }
            return null;
        }

        public QualityCheckType GetTypeByEnumName(string enumName)
        {
            foreach (QualityCheckType type in QualityCheckTypes)
            {
                if (type.Type.ToString() == enumName)
                {
                    return type;
                }
            }
            return null;
        }
        #endregion

        /// <summary>
        /// The index advances only past kept items, because RemoveAt shifts later items down. For
        /// [A, B, C] with B missing, i stays 1 after B is removed, so C is checked next.
        /// </summary>
        public ErrorObject ValidateAndCleanLoadedColumnData()
        {
            ErrorObject myError = new ErrorObject();
            myError.setError(false, null);

            //Update LineageID's
            int i = 0;
            string notExistErrorCols = null;
            while (i < QualityCheckItems.Count)
            {
                IDTSVirtualInputColumn100 column = GetVirtualInputColumn(QualityCheckItems[i].Column);
                if (column == null)
                {
                    if (notExistErrorCols == null)
                    {
                        notExistErrorCols = QualityCheckItems[i].Column;
                    }
                    else
                    {
                        notExistErrorCols = notExistErrorCols + ", " + QualityCheckItems[i].Column;
                    }
                    QualityCheckItems.RemoveAt(i);
                }
                else
                {
                    // The lineage ID is taken fresh from the current virtual input column on every
                    // load.
                    QualityCheckItems[i].LineageID = column.LineageID;
                    i++;
                }
            }

            //Check if LineageIDs where found, i.e. component inputs where updated
            if (notExistErrorCols != null)
            {
                // Removed names are joined with ", " after a fixed lead-in, for example
                // "...removed:" followed by "B, D".
                notExistErrorCols = "The following column references were not found in the input columns available and have been removed:\n\r\n\r" + notExistErrorCols;
                myError.setError(true, notExistErrorCols);
            }
            return myError;
        }

        /// <summary>
        /// Linear search by exact, case-sensitive name. It returns true at the first match.
        /// </summary>
        public bool VirtualInputColumnsExists(string columnName)
        {
            foreach (IDTSVirtualInputColumn100 col in VirtualInput.VirtualInputColumnCollection)
            {
                if (col.Name == columnName)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same search as above but returns the column itself. Null means no column of that name is
        /// in the input.
        /// </summary>
        public IDTSVirtualInputColumn100 GetVirtualInputColumn(string columnName)
        {
            foreach (IDTSVirtualInputColumn100 col in VirtualInput.VirtualInputColumnCollection)
            {
                if (col.Name == columnName)
                {
                    return col;
                }
            }
            return null;
        }

        /// <summary>
        /// Builds a line such as "Name: Amount. Data Type: &lt;display name&gt; [DT_NUMERIC].
        /// Precision: 18. Scale: 2." Zero length, precision or scale is left out, and an unknown
        /// column gives "".
        /// </summary>
        public string GetColumnInfoString(string columnName)
        {
            IDTSVirtualInputColumn100 col = GetVirtualInputColumn(columnName);
            if (col != null)
            {
                //We have a choosen input column, display data type info
                string infoText = "Name: " + columnName + ". ";
                infoText = infoText + "Data Type: " + DataTypeHandler.DataTypeDisplayName(col.DataType,true) + ". ";
                infoText += col.Length > 0 ? "Length: " + col.Length.ToString() + ". " : "";
                infoText += col.Precision > 0 ? "Precision: " + col.Precision.ToString() + ". " : "";
                infoText += col.Scale > 0 ? "Scale: " + col.Scale.ToString() + ". " : "";
                return infoText;
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Returns None both for a column that is not in the input and for a type that GetMainType
        /// does not map.
        /// </summary>
        public DataTypeHandler.MainType GetColumnMainType(string columnName)
        {
            IDTSVirtualInputColumn100 col = GetVirtualInputColumn(columnName);
            if (col != null)
            {
                return DataTypeHandler.GetMainType(col.DataType);
            }
            else
            {
                return DataTypeHandler.MainType.None;
            }
        }

        /// <summary>
        /// Text columns get all three conditions. These are returned as the shared
        /// QualityCheckTypes list itself, so changing the result changes that list. Other mapped
        /// types get only Null, and a missing or unmapped column gets an empty list.
        /// </summary>
        public List<QualityCheckType> QualityCheckValidTypes(string columnName)
        {
            List<QualityCheckType> validTypes = new List<QualityCheckType>();
            DataTypeHandler.MainType columnDataType = GetColumnMainType(columnName);
            if (columnDataType == DataTypeHandler.MainType.TextType)
            {
                validTypes = this.QualityCheckTypes;
            }
            else if (columnDataType != DataTypeHandler.MainType.None)
            {
                validTypes.Add(this.QualityCheckTypes[0]);
            }
            return validTypes;
        }

        /// <summary>
        /// Returns "" for a column that is missing or whose type is unmapped.
        /// </summary>
        public string GetDefaultValue(string columnName)
        {
            string value = "";
            switch (GetColumnMainType(columnName))
            {
                case DataTypeHandler.MainType.BooleanType:
                    value = BooleanTypeDefault;
                    break;
                case DataTypeHandler.MainType.TextType:
                    value = TextTypeDefault;
                    break;
                case DataTypeHandler.MainType.FloatType:
                    value = FloatTypeDefault;
                    break;
                case DataTypeHandler.MainType.IntegerType:
                    value = IntegerTypeDefault;
                    break;
                case DataTypeHandler.MainType.DateType:
                    value = DateTypeDefault;
                    break;
            }
            return value;
        }
    }//QualityCheckData

    /// <summary>
    /// Column, Type and Value are the saved settings, with Value in local form. LineageID is set by
    /// ValidateAndCleanLoadedColumnData and the Runtime fields by PreExecute. ValueType is set only
    /// through the four-argument constructor and is not written to the XML.
    /// </summary>
    public class QualityCheckDataItem
    {
        public QualityCheckType Type { get; set; }
        public QualityCheckValueTypeEnum ValueType { get; set; }
        public string Column { get; set; } //The name of the column
        public string Value { get; set; }
        public int LineageID { get; set; }
        public int RuntimeColumnID { get; set; }
        public DataType RuntimeDataType { get; set; }
        public string RuntimeValue { get; set; }

        public QualityCheckDataItem()
        {

        }

        public QualityCheckDataItem(QualityCheckType type, QualityCheckValueTypeEnum valueType, string column, string value)
        {
            this.Type = type;
            this.ValueType = valueType;
            this.Column = column;
            this.Value = value;
        }
    }

    /// <summary>
    /// Pairs a display name shown to the user with the enum value stored in the XML and tested at
    /// runtime.
    /// </summary>
    public class QualityCheckType
    {
        public string Name { get; set; }
        public QualityCheckTypeEnum Type { get; set; }

        public QualityCheckType(string name, QualityCheckTypeEnum type)
        {
            this.Name = name;
            this.Type = type;
        }
    }

    public static class DataTypeHandler
    {
        private static DoubleStringList TypeInfosList; 

        /// <summary>
        /// Groups SSIS types into the categories used by the UI and the conversions. Any other
        /// type, such as DT_R4, DT_I1, DT_UI1 or DT_DBTIME, maps to None, so such columns get no
        /// condition from QualityCheckValidTypes.
        /// </summary>
        public static MainType GetMainType(DataType type)
        {
            MainType infoType = MainType.None;

        switch (type)
        {
            case DataType.DT_STR:
            case DataType.DT_WSTR:
                infoType = MainType.TextType;
                break;
            case DataType.DT_BOOL:
                infoType = MainType.BooleanType;
                break;
            case DataType.DT_CY:
            case DataType.DT_DECIMAL:
            case DataType.DT_NUMERIC:
            case DataType.DT_R8:
                infoType = MainType.FloatType;
                break;
            case DataType.DT_I2:
            case DataType.DT_I4:
            case DataType.DT_UI2:
            case DataType.DT_UI4:
            case DataType.DT_I8:
            case DataType.DT_UI8:
                infoType = MainType.IntegerType;
                break;
            case DataType.DT_DATE:
            case DataType.DT_FILETIME:
            case DataType.DT_DBTIMESTAMP:
            case DataType.DT_DBDATE:
                infoType = MainType.DateType;
                break;
        }

        return infoType;
        }

        /// <summary>
        /// Checks a replacement value typed in the local culture. Text accepts anything including
        /// "", None accepts nothing, and the other types must parse under current-culture rules.
        /// For example, "70000" fails for DT_I2.
        /// </summary>
        public static bool ValidValue(DataType dataType, string value)
        {
            bool returnValue = true;
            switch (GetMainType(dataType))
            {
                case MainType.TextType:
                    returnValue = true;
                    break;
                case MainType.None:
                    returnValue = false;
                    break;
                case MainType.IntegerType:
                    // The value must convert to the column's own integer type, as ProcessInput
                    // converts it: an unsigned column takes no -1, a 16-bit one nothing beyond
                    // its range.
                    try
                    {
                        Convert.ChangeType(value, dataType == DataType.DT_I2 ? typeof(short) : dataType == DataType.DT_UI2 ? typeof(ushort) : dataType == DataType.DT_UI4 ? typeof(uint) : dataType == DataType.DT_I8 ? typeof(long) : dataType == DataType.DT_UI8 ? typeof(ulong) : typeof(int));
                    }
                    catch (Exception)
                    {
                        returnValue = false;
                    }
                    break;
                case MainType.FloatType:
                    double doubleValue;
                    // All four float types, decimal, currency and numeric included, are checked by
                    // parsing as double.
                    returnValue = double.TryParse(value, out doubleValue);
                    break;
                case MainType.DateType:
                    DateTime dateValue;
                    returnValue = DateTime.TryParse(value, out dateValue);
                    break;
                case MainType.BooleanType:
                    bool boolValue;
                    returnValue = bool.TryParse(value, out boolValue);
                    break;
            }
            return returnValue;
        }

        /// <summary>
        /// Turns a local-culture value into the form that ProcessInput and CreateXML read with
        /// invariant rules. Under a German culture "1,5" becomes "1.5" and "31.12.1999" becomes
        /// "1999-12-31". Unparsable values, and integer or text values, pass through unchanged.
        /// </summary>
        public static string GetInvariantFormatValue(MainType mainType, string value)
        {


            string returnValue = value;
            switch (mainType)
            {
                case MainType.FloatType:
                    double doubleValue;
                    if (double.TryParse(value, out doubleValue))
                    {
                        returnValue = doubleValue.ToString(CultureInfo.InvariantCulture);
                    }
                    break;
                case MainType.DateType:
                    DateTime dateValue;
                    if (DateTime.TryParse(value, out dateValue))
                    {
                        returnValue = dateValue.ToString("yyyy-MM-dd");
                    }

                    break;
                case MainType.BooleanType:
                    bool boolValue;
                    if (bool.TryParse(value, out boolValue))
                    {
                        // bool.ToString gives "True" or "False", so "true" comes back as "True".
                        returnValue = boolValue.ToString();
                    }
                    break;
                default:
                    returnValue = value;
                    break;
            }
            return returnValue;
        }

        /// <summary>
        /// Reverses GetInvariantFormatValue: it reads the stored invariant text and returns the
        /// current culture's form, for example "1999-12-31" as the local short date. Unparsable
        /// values are returned as given.
        /// </summary>
        public static string GetLocalizedValue(MainType mainType, string value)
        {
            string returnValue = value;
            switch (mainType)
            {
                case MainType.FloatType:
                    double doubleValue;
                    // Any invariant number is read, a leading sign included, so a stored "-1.5"
                    // is shown in the local form.
                    if (double.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out doubleValue))
                    {
                        returnValue = doubleValue.ToString();
                    }
                    break;
                case MainType.DateType:
                    DateTime dateValue;
                    if (DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out dateValue))
                    {
                        returnValue = dateValue.ToShortDateString();
                    }

                    break;
                case MainType.BooleanType:
                    bool boolValue;
                    if (bool.TryParse(value, out boolValue))
                    {
                        returnValue = boolValue.ToString();
                    }
                    break;
                default:
                    returnValue = value;
                    break;
            }
            return returnValue;
        }

        public enum MainType
        {
            None,
            BooleanType,
            TextType,
            FloatType,
            IntegerType,
            DateType
        }

        /// <summary>
        /// Builds the lookup on first use from the SSIS Application's DataTypeInfos, capitalizing
        /// the first letter of each type name, then matches on the enum name. With includeEnumName
        /// the result looks like "&lt;Name&gt; [DT_I4]", and an unmatched type gives "Unknown".
        /// </summary>
        public static string DataTypeDisplayName(DataType type, bool includeEnumName)
        {
            string returnText = "Unknown";
            if (TypeInfosList == null)
            {
                TypeInfosList = new DoubleStringList();
                Microsoft.SqlServer.Dts.Runtime.DataTypeInfos datatypeinfos = (new Microsoft.SqlServer.Dts.Runtime.Application()).DataTypeInfos;
                foreach (Microsoft.SqlServer.Dts.Runtime.DataTypeInfo typeinfo in datatypeinfos)
                {
                    TypeInfosList.AddItem(typeinfo.TypeEnumName,typeinfo.TypeName.Substring(0,1).ToUpper() + typeinfo.TypeName.Substring(1));
                }
            }

            foreach (DoubleStringListItem item in TypeInfosList.Items)
            {
                if (item.String1 == type.ToString())
                {
                    returnText = includeEnumName ? item.String2 + " [" + item.String1 + "]" : item.String2;
                    break;
                }
            }

            return returnText;
        }
    }//DataTypeHandler

    /// <summary>
    /// Ordered list of string pairs. DataTypeHandler stores the enum name in String1 and the
    /// display name in String2.
    /// </summary>
    public class DoubleStringList
    {
        public List<DoubleStringListItem> Items;

        public DoubleStringList()
        {
            this.Items = new List<DoubleStringListItem>();
        }

        public void AddItem(string str1, string str2)
        {
            Items.Add(new DoubleStringListItem(str1, str2));
        }
    }



    public class DoubleStringListItem
    {
        public string String1 { get; set; }
        public string String2 { get; set; }
        public DoubleStringListItem(string str1, string str2)
        {
            this.String1 = str1;
            this.String2 = str2;
        }
    }


}
