/*
 * Prepares an ODBC query and output columns for an SSIS data-flow component. CreateSQLCommand
 * turns SQL with ? placeholders into literal SQL: each entry of a semicolon-separated mapping
 * names a variable ID, GetVariable finds that variable, GetParameterValueString formats its value
 * as a SQL literal, and ReplaceFirst puts it in place of the next ?. CreateColumnsFromDataTable
 * runs a command schema-only and maps each result column's .NET type with
 * DataRecordTypeToBufferType. It then adds, updates or removes output and external metadata
 * columns until they match the query.
 */
using System;
using System.Text;
using System.Data;
using System.Data.Odbc;
using System.Collections.Generic;
using System.Linq;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using DataType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType;

namespace MELMETIX.SSIS.CustomTasks.DataReaderNAVNative
{
    class DataReaderData
    {
        Connections connections; 
        /// <summary>
        /// Searched by VariableExists and GetVariable; the parameterless constructor leaves it
        /// null, so those lookups need one of the other constructors.
        /// </summary>
        Variables variables;
        /// <summary>
        /// The placeholder CreateSQLCommand replaces, one per mapping entry, from left to right.
        /// </summary>
        const Char paramChar = '?';

        public DataReaderData(Connections cons, Variables vars)
        {
            this.connections = cons;
            this.variables = vars;
        }

        public DataReaderData(Variables vars)
        {
            this.connections = null;
            this.variables = vars;
        }

        public DataReaderData()
        {
            
        }

        

        // Returns SQL value representation of variable's value
        public string GetParameterValueString(Variable variable)
        {
            string res = "";

                // The literal form depends on the variable's TypeCode; for example, a string
                // O'Brien becomes 'O''Brien', with the embedded quote doubled.
                switch (variable.DataType)
                {
                    case TypeCode.String:
                        res = "'" + variable.Value.ToString().Replace("'", "''") + "'";
                        break;
                    // Numbers are written with a point, whatever the machine's culture.
                    case TypeCode.Decimal:
                        res = Convert.ToString(variable.Value, System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    case TypeCode.Double:
                        res = Convert.ToString(variable.Value, System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    case TypeCode.Single:
                        res = Convert.ToString(variable.Value, System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    case TypeCode.DateTime:
                        {
                            // Access date format: {d 'YYYY-MM-DD'}
                            // And it has no MS precissions!
                            DateTime date = (DateTime)variable.Value;
                            // The s format gives YYYY-MM-DDTHH:MM:SS, so the first 10 characters
                            // are the date alone, which is then wrapped in the ODBC date escape.
                            String todString = String.Format("{0:s}", date);
                            todString = todString.Substring(0, 10);
                            res = "{d '" + todString + "'}";
                        }
                        break;

                    default:
                        // Integers, booleans and other types use plain ToString, so a boolean is
                        // written as True or False.
                        res = variable.Value.ToString();
                        break;
                }
            
            return res;
        }


        // Replaces first occurance of oldValue at or after start with newValue; start then points
        // past newValue, so an oldValue inside newValue is not replaced by the next call
        public string ReplaceFirst(string input, string oldValue, string newValue, ref int start)
        {
            // The search starts at start, which must lie between 0 and the input length; when no
            // match is found, both the input and start are returned unchanged.
            int pos = input.IndexOf(oldValue, start);
            if (pos < 0)
            {
                return input;
            }
            // start now points just past the inserted text in the new string; for example, with
            // input a=? and b=? and newValue 5, pos is 2 and start becomes 3, so the next call
            // finds the second ?.
            start = pos + newValue.Length;
            StringBuilder sb = new StringBuilder(input.Length - oldValue.Length + newValue.Length);
            sb.Append(input.Substring(0, pos));
            sb.Append(newValue);
            sb.Append(input.Substring(pos + oldValue.Length, input.Length - pos - oldValue.Length));
            return sb.ToString();
        }


        // Determines whether variable exists or not
        public Boolean VariableExists(string ID)
        {
            Boolean exists = false;

            // Checks every variable without stopping early; the result is true if any ID matches
            // exactly.
            VariableEnumerator varEnum = variables.GetEnumerator();
            while (varEnum.MoveNext())
            {
                if (varEnum.Current.ID == ID)
                {
                    exists = true;
                }
            }

            return exists;
        }


        // Returns variable by ID
        public Variable GetVariable(string ID)
        {
            // When several variables share an ID, the last one enumerated wins; when none matches,
            // null is returned.
            Variable lastVariable = null;
            foreach (Variable variable in variables)
            {
                if (variable.ID == ID)
                    lastVariable = variable;
            }
            return lastVariable;
        }

        

            /// <summary>
            /// Chooses the SSIS buffer type by the type's full name; any type not listed, such as a
            /// byte array, falls back to DT_WSTR.
            /// </summary>
            public DataType DataRecordTypeToBufferType(Type inputType)
            {
                switch (inputType.FullName)
                {
                    case "System.String":
                        return DataType.DT_WSTR;

                    case "System.Byte":
                        return DataType.DT_UI1;

                    case "System.DateTime":
                        return DataType.DT_DBTIMESTAMP;

                    // CreateColumnsFromDataTable later caps the precision and scale of DT_NUMERIC
                    // columns.
                    case "System.Decimal":
                        return DataType.DT_NUMERIC;

                    case "System.Guid":
                        return DataType.DT_GUID;

                    case "System.Int16":
                        return DataType.DT_I2;

                    case "System.Int32":
                        return DataType.DT_I4;

                    case "System.Int64":
                        return DataType.DT_I8;

                    case "System.Boolean":
                        return DataType.DT_BOOL;

                    case "System.Single":
                        return DataType.DT_R4;

                    case "System.Double":
                        return DataType.DT_R8;

                    case "System.UInt16":
                        return DataType.DT_UI2;

                    case "System.UInt32":
                        return DataType.DT_UI4;

                    case "System.UInt64":
                        return DataType.DT_UI8;

                    default:
                        return DataType.DT_WSTR;
                }
            }

            public DataType ConvertBufferDataTypeToFitManaged(DataType dt, ref bool isLong)
            {
                return dt;
            }

            // This is a basic methods that will defined the columns on the outputs
            public void CreateColumnsFromDataTable(IDTSOutput100 output, OdbcCommand queryCommand)
            {
                // Names of every schema column, used after the first loop to find output columns
                // the query no longer returns.
                List<String> columns = new List<String>();

                // Use a datareader to get column info
                OdbcDataReader dtReader = queryCommand.ExecuteReader(CommandBehavior.SchemaOnly);
                // Use a datatable to store the schema
                DataTable dtSchema = dtReader.GetSchemaTable();
                // Close the connection
                queryCommand.Connection.Close();

                // For each column in the schema
                foreach (DataRow dr in dtSchema.Rows)
                {
                    // Each row of the schema table describes one result column through its
                    // ColumnName, DataType, NumericPrecision and NumericScale fields.
                    columns.Add((string)dr["ColumnName"]);
                    bool isLong = false;
                    DataType convertedDT = this.DataRecordTypeToBufferType((Type)dr["DataType"]);
                    convertedDT = ConvertBufferDataTypeToFitManaged(convertedDT, ref isLong);
                    int Length = 0;
                    // Precision and scale are unboxed with an Int16 cast; for DT_WSTR and DT_STR
                    // the code treats NumericPrecision as the column length.
                    int Precision = (Int16)dr["NumericPrecision"];
                    int Scale = (Int16)dr["NumericScale"];
                    // The code page comes from the schema table's locale; only the DT_STR and
                    // DT_NTEXT case keeps it, and every other case sets it to 0.
                    int codepage = dtSchema.Locale.TextInfo.ANSICodePage;
                    // Clears the properties a type does not use and caps numeric ones; for
                    // example, a decimal with precision 50 and scale 10 becomes DT_NUMERIC with
                    // precision 38 and scale 6.
                    switch (convertedDT)
                    {
                        case DataType.DT_WSTR:
                            // For example, a string column with NumericPrecision 30 becomes
                            // DT_WSTR of length 30.
                            Length = Precision;
                            codepage = 0;
                            Scale = 0;
                            Precision = 0;
                            break;
                        case DataType.DT_BYTES:
                            Precision = 0;
                            Scale = 0;
                            codepage = 0;
                            break;
                        case DataType.DT_NUMERIC:
                            Length = 0;
                            codepage = 0;
                            if (Precision > 38)
                                Precision = 38;
                            if (Scale > 6)
                                Scale = 6;
                            break;
                        case DataType.DT_DECIMAL:
                            Length = 0;
                            Precision = 0;
                            codepage = 0;
                            break;
                        case DataType.DT_STR:
                        case DataType.DT_NTEXT:
                            Length = Precision;
                            Precision = 0;
                            Scale = 0;
                            break;
                        default:
                            Length = 0;
                            Precision = 0;
                            codepage = 0;
                            Scale = 0;
                            break;

                    }


                    // Existing output columns are matched by exact, case-sensitive name.
                    Boolean found = false;

                    // We search our columns collection for this one
                    foreach (IDTSOutputColumn100 outputcol in output.OutputColumnCollection)
                    {
                        // If it exists
                        if (outputcol.Name == (string)dr["ColumnName"])
                        {
                            found = true;
                            // And its definition is different from the one of the ExternalMetada
                            if (outputcol.DataType != convertedDT ||
                                outputcol.Length != Length ||
                                outputcol.Precision != Precision ||
                                outputcol.Scale != Scale ||
                                outputcol.CodePage != codepage
                                )
                            {
                                // We make it reflect the new one.
                                outputcol.SetDataTypeProperties(
                                        convertedDT,
                                        Length,
                                        Precision,
                                        Scale,
                                        codepage);

                                // The linked external metadata column is given the new length,
                                // precision, scale and type, so it describes the same column as
                                // the output column.
                                IDTSExternalMetadataColumn100 x = output.ExternalMetadataColumnCollection.FindObjectByID(outputcol.ExternalMetadataColumnID);
                                x.Precision = outputcol.Precision;
                                x.Length = outputcol.Length;
                                x.DataType = outputcol.DataType;
                                x.Scale = outputcol.Scale;
                            }
                        }
                    }

                    // A new column gets its own external metadata column, linked through
                    // ExternalMetadataColumnID, so later runs can update or remove the pair
                    // together.
                    if (!found)
                    {
                        // Create Column...
                        IDTSOutputColumn100 outputCol = output.OutputColumnCollection.New();
                        IDTSExternalMetadataColumn100 ec = output.ExternalMetadataColumnCollection.New();

                        outputCol.Name = (string)dr["ColumnName"];
                        outputCol.SetDataTypeProperties(
                                convertedDT,
                                Length,
                                Precision,
                                Scale,
                                codepage);

                        ec.Name = outputCol.Name;
                        ec.Precision = outputCol.Precision;
                        ec.Length = outputCol.Length;
                        ec.DataType = outputCol.DataType;
                        ec.Scale = outputCol.Scale;

                        outputCol.ExternalMetadataColumnID = ec.ID;
                    }

                }

                // Check for old column and remove

                // Create a list for IDTSOutputColumn100 types
                List<IDTSOutputColumn100> deleteList = new List<IDTSOutputColumn100>();

                // For each column in the output
                foreach (IDTSOutputColumn100 outputcol in output.OutputColumnCollection)
                {
                    Boolean found = false;
                    // If it is found in the schema, we mark it as found
                    foreach (String columnName in columns)
                    {
                        if (outputcol.Name == columnName)
                        {
                            found = true;
                            break;
                        }
                    }
                    // Else we add it to the delete list
                    if (!found)
                    {
                        // Stale columns are only collected here and removed in the next loop, so
                        // the collection is not changed while it is being enumerated.
                        deleteList.Add(outputcol);
                    }
                }

                // For All columns in the delete list
                foreach (IDTSOutputColumn100 outputCol in deleteList)
                {
                    // We remove them
                    output.ExternalMetadataColumnCollection.RemoveObjectByID(outputCol.ExternalMetadataColumnID);
                    // The external metadata column was removed just before this, through the ID
                    // stored on the output column, so both columns of the pair go.
                    output.OutputColumnCollection.RemoveObjectByID(outputCol.ID);
                }

            }

            
            /// <summary>
            /// In each non-empty mapping entry, the text from the first { to the first } inclusive
            /// is the variable ID; for example, x{ABC}y looks up {ABC}. Entries are applied in
            /// order to successive ? marks.
            /// </summary>
            public string CreateSQLCommand(string SQL, string parameterMapping)
            {
                // done carries the search position from one ReplaceFirst call to the next, so a ?
                // inside an inserted string value is not taken as the next placeholder.
                int done = 0;
                foreach (string map in parameterMapping.Split(';'))
                {
                    // Empty entries, such as the one after a trailing semicolon, are skipped.
                    if (map != "")
                    {
                        Variable variable = GetVariable(map.Substring(map.IndexOf('{'), map.IndexOf('}') - map.IndexOf('{') + 1));
                        // An entry with no ? left to replace leaves the SQL unchanged, and any ?
                        // marks beyond the number of entries stay in the SQL.
                        SQL = this.ReplaceFirst(SQL, paramChar.ToString(), GetParameterValueString(variable), ref done);
                    }
                }

                return SQL;
            }
        }
    }
