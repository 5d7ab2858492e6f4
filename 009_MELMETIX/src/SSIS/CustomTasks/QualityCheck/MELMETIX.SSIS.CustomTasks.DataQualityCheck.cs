/*
 * Builds and runs SQL statements that repair data quality in one table: updates replace null (and,
 * for string types, empty) column values with a default, and an insert adds rows for key values
 * that appear in related tables but are missing from this table. QualityCheckValue holds one
 * default per value type, and QualityCheckUpdateColumn turns a column plus its type into one
 * update statement. QualityCheckTable combines its update columns, key columns and relations. It
 * either returns the whole script from Sql or runs each statement through the SSIS connection
 * manager in Execute, reporting row counts as progress events. QualityCheckRelationTable maps this
 * table's key columns onto columns of a related table for the insert-select.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Runtime;
using System.Data.SqlClient;
using MELMETIX.Corelib;

namespace MELMETIX.SSIS.CustomTasks.QualityCheck
{
    ////////////////////////////////////////////////////////////////////////
    // QualityCheckValue
    ////////////////////////////////////////////////////////////////////////
    public class QualityCheckValue
    {
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        protected string name = "New Value";
        /// <summary>
        /// Each value type has its own field with its own default; only the field that matches the
        /// ValueType chosen by the caller is read.
        /// </summary>
        public int NumericValue = -1;
        public string ByteValue = "-";
        public string ShortValue = "n/a";
        public string LongValue = "Unknown";
        public DateTime DateValue = new DateTime(1980, 1, 1);

        /// <summary>
        /// Formats the field for the given type and appends the type in parentheses, e.g.
        /// NumericValue 5 gives "5 (Numeric)"; a type outside the five cases gives an empty string.
        /// </summary>
        public string DisplayText(QualityCheckValueType ValueType)
        {
            switch (ValueType)
            {
                case QualityCheckValueType.Numeric:
                    return NumericValue.ToString() + " (Numeric)";
                case QualityCheckValueType.Byte:
                    return ByteValue + " (Byte)";
                case QualityCheckValueType.Short:
                    return ShortValue + " (Short)";
                case QualityCheckValueType.Long:
                    return LongValue + " (Long)";
                case QualityCheckValueType.Date:
                    return DateValue.ToShortDateString() + " (Date)";
            }

            return "";
        }
    }



    ////////////////////////////////////////////////////////////////////////
    // QualityCheckUpdateColumn
    ////////////////////////////////////////////////////////////////////////
    public class QualityCheckUpdateColumn
    {
        public String Name;
        public QualityCheckValue Value;
        /// <summary>
        /// Selects which field of Value is written and whether empty strings count as missing.
        /// </summary>
        public QualityCheckValueType ValueType;

        /// <summary>
        /// Table and column names are double-quoted through StringEx.Quote, which doubles any
        /// embedded double quote. With table Cust, column City, type Short, value "n/a" and no
        /// command, the result is: update "Cust" set "City" = 'n/a' where "City" is null or "City"
        /// = '';
        /// </summary>
        public string Sql(string Table, SqlCommand Command, string ParamName)
        {
            string S = "";
            // Numeric values are written unquoted. Dates are written as yyyymmdd with zero
            // padding, so the default 1 Jan 1980 becomes '19800101', which convert style 112
            // reads.
            if (ValueType == QualityCheckValueType.Numeric)
                S = string.Format("update {0} set {1} = {2} where {1} is null", StringEx.Quote(Table, '"'), StringEx.Quote(Name, '"'), Value.NumericValue.ToString());
            else if (ValueType == QualityCheckValueType.Date)
                S = string.Format("update {0} set {1} = convert(datetime, {2}, 112) where {1} is null", StringEx.Quote(Table, '"'), StringEx.Quote(Name, '"'), StringEx.Quote(Value.DateValue.Year.ToString().PadLeft(4, '0') + Value.DateValue.Month.ToString().PadLeft(2, '0') + Value.DateValue.Day.ToString().PadLeft(2, '0'), '\''));
            else if (ValueType == QualityCheckValueType.Byte)
            {
                // Without a command, the string is inlined as a single-quoted literal with
                // embedded quotes doubled.
                if (Command == null)
                    S = string.Format("update {0} set {1} = {2} where {1} is null or {1} = ''", StringEx.Quote(Table, '"'), StringEx.Quote(Name, '"'), StringEx.Quote(Value.ByteValue, '\''));
                else
                {
                    S = string.Format("update {0} set {1} = @{2} where {1} is null or {1} = ''", StringEx.Quote(Table, '"'), StringEx.Quote(Name, '"'), ParamName);
                    // The parameter name must match the @ placeholder above and be unique within
                    // the command, so the caller picks ParamName; Execute passes "Param" plus the
                    // column index.
                    Command.Parameters.Add(string.Format("@{0}", ParamName), System.Data.SqlDbType.NVarChar, 4000).Value = Value.ByteValue;
                }
            }
            else if (ValueType == QualityCheckValueType.Short)
            {
                if (Command == null)
                    S = string.Format("update {0} set {1} = {2} where {1} is null or {1} = ''", StringEx.Quote(Table, '"'), StringEx.Quote(Name, '"'), StringEx.Quote(Value.ShortValue, '\''));
                else
                {
                    S = string.Format("update {0} set {1} = @{2} where {1} is null or {1} = ''", StringEx.Quote(Table, '"'), StringEx.Quote(Name, '"'), ParamName);
                    Command.Parameters.Add(string.Format("@{0}", ParamName), System.Data.SqlDbType.NVarChar, 4000).Value = Value.ShortValue;
                }
            }
            else if (ValueType == QualityCheckValueType.Long)
            {
                if (Command == null)
                    S = string.Format("update {0} set {1} = {2} where {1} is null or {1} = ''", StringEx.Quote(Table, '"'), StringEx.Quote(Name, '"'), StringEx.Quote(Value.LongValue, '\''));
                else
                {
                    S = string.Format("update {0} set {1} = @{2} where {1} is null or {1} = ''", StringEx.Quote(Table, '"'), StringEx.Quote(Name, '"'), ParamName);
                    Command.Parameters.Add(string.Format("@{0}", ParamName), System.Data.SqlDbType.NVarChar, 4000).Value = Value.LongValue;
                }
            }

            // Every statement gets the terminator, so a ValueType that matches no branch yields
            // just ";".
            S += ";\n\n";

            return S;
        }
    }

    ////////////////////////////////////////////////////////////////////////
    // QualityCheckTable
    ////////////////////////////////////////////////////////////////////////
    public class QualityCheckTable
    {
        public QualityCheckTable()
        {
            // The lists start empty here, so callers can add to them without null checks.
            KeyColumns = new List<string>();
            UpdateColumns = new List<QualityCheckUpdateColumn>();
            Relations = new List<QualityCheckRelationTable>();
        }

        public string Name;
        public List<string> KeyColumns;
        public List<QualityCheckUpdateColumn> UpdateColumns;
        /// <summary>
        /// When true, Sql and Execute skip the update statements and produce only the referential
        /// insert.
        /// </summary>
        public bool ReferentialOnly;
        public List<QualityCheckRelationTable> Relations;

        /// <summary>
        /// Returns the update columns whose names match no key column, ignoring case; these supply
        /// the non-key values of inserted rows. Keys [Id] and updates [Id, Name] give [Name].
        /// </summary>
        public List<QualityCheckUpdateColumn> GetReferentialUpdateColumns()
        {
            List<QualityCheckUpdateColumn> Result = new List<QualityCheckUpdateColumn>();
            foreach (QualityCheckUpdateColumn Column in UpdateColumns)
            {
                bool FoundKeyColumn = false;
                foreach (string KeyColumn in KeyColumns)
                    if (string.Compare(KeyColumn, Column.Name, true) == 0)
                        FoundKeyColumn = true;

                if (!FoundKeyColumn)
                    Result.Add(Column);
            }

            return Result;
        }

        /// <summary>
        /// Builds one insert whose source is a union of selects, one per relation, each taking the
        /// distinct key values from the related table that have no matching row here. Returns an
        /// empty string when there are no relations.
        /// </summary>
        protected string ReferentialSql(SqlCommand Command)
        {
            string S = "";

            if (Relations.Count > 0)
            {
                // The column list is the keys followed by the referential columns, the same order
                // the select lists use below.
                S += string.Format("insert into {0} (", StringEx.Quote(Name, '"'));
                for (int i = 0; i < KeyColumns.Count; i++)
                {
                    if (i > 0)
                        S += ", ";

                    S += StringEx.Quote(KeyColumns[i], '"');
                }

                List<QualityCheckUpdateColumn> ReferentialColumns = GetReferentialUpdateColumns();
                foreach (QualityCheckUpdateColumn Column in ReferentialColumns)
                    S += string.Format(", {0}", StringEx.Quote(Column.Name, '"'));

                S += ")\n";

                for (int i = 0; i < Relations.Count; i++)
                {
                    if (i > 0)
                        S += "\nunion\n";

                    QualityCheckRelationTable Relation = Relations[i];

                    S += "select distinct ";
                    for (int j = 0; j < KeyColumns.Count; j++)
                    {
                        if (j > 0)
                            S += ", ";

                        // Every key column needs a mapped ToColumn in each relation;
                        // GetRelatedKeyColumn returns null otherwise, and StringEx.Quote then
                        // throws NullReferenceException when it iterates over it.
                        S += string.Format("\"a\".{0}", StringEx.Quote(Relation.GetRelatedKeyColumn(KeyColumns[j]), '"'));
                    }

                    // k counts referential columns from 1, and i is the relation index, so
                    // parameter names are unique across the whole union: the second relation's
                    // first string column becomes @R1Param1.
                    int k = 0;
                    foreach (QualityCheckUpdateColumn Column in ReferentialColumns)
                    {
                        k++;
                        // Numeric and Date values are always inlined, even when a command is
                        // supplied.
                        if (Column.ValueType == QualityCheckValueType.Numeric)
                            S += string.Format(", {0}", Column.Value.NumericValue.ToString());
                        else if (Column.ValueType == QualityCheckValueType.Byte)
                        {
                            if (Command == null)
                                S += string.Format(", {0}", StringEx.Quote(Column.Value.ByteValue, '\''));
                            else
                            {
                                S += string.Format(", @R{0}Param{1}", i.ToString(), k.ToString());
                                Command.Parameters.Add(string.Format("@R{0}Param{1}", i.ToString(), k.ToString()), System.Data.SqlDbType.NVarChar, 4000).Value = Column.Value.ByteValue;
                            }
                        }
                        else if (Column.ValueType == QualityCheckValueType.Short)
                        {
                            if (Command == null)
                                S += string.Format(", {0}", StringEx.Quote(Column.Value.ShortValue, '\''));
                            else
                            {
                                S += string.Format(", @R{0}Param{1}", i.ToString(), k.ToString());
                                Command.Parameters.Add(string.Format("@R{0}Param{1}", i.ToString(), k.ToString()), System.Data.SqlDbType.NVarChar, 4000).Value = Column.Value.ShortValue;
                            }
                        }
                        else if (Column.ValueType == QualityCheckValueType.Long)
                        {
                            if (Command == null)
                                S += string.Format(", {0}", StringEx.Quote(Column.Value.LongValue, '\''));
                            else
                            {
                                S += string.Format(", @R{0}Param{1}", i.ToString(), k.ToString());
                                Command.Parameters.Add(string.Format("@R{0}Param{1}", i.ToString(), k.ToString()), System.Data.SqlDbType.NVarChar, 4000).Value = Column.Value.LongValue;
                            }
                        }
                        else if (Column.ValueType == QualityCheckValueType.Date)
                            S += string.Format(", convert(datetime, {0}, 112)", StringEx.Quote(Column.Value.DateValue.Year.ToString().PadLeft(4, '0') + Column.Value.DateValue.Month.ToString().PadLeft(2, '0') + Column.Value.DateValue.Day.ToString().PadLeft(2, '0'), '\''));
                    }
                    S += "\n";

                    // Alias a is the related table and b is this table.
                    S += string.Format("from {0} a left outer join {1} b on ", StringEx.Quote(Relation.Name, '"'), StringEx.Quote(Name, '"'));
                    for (int j = 0; j < KeyColumns.Count; j++)
                    {
                        if (j > 0)
                            S += " and ";

                        S += string.Format("a.{0} = b.{1}", StringEx.Quote(Relation.GetRelatedKeyColumn(KeyColumns[j]), '"'), StringEx.Quote(KeyColumns[j], '"'));
                    }
                    S += "\n";

                    // Needs at least one key column, because KeyColumns[0] throws on an empty
                    // list. A related row with no match here leaves all b columns null, so testing
                    // the first key finds it.
                    S += string.Format("where b.{0} is null", StringEx.Quote(KeyColumns[0], '"'));
   
                }

                S += ";\n\n";
            }

            return S;
        }

        /// <summary>
        /// Update statements are always built with literals here, while the referential part adds
        /// parameters to Command when one is given, so the returned text must be run with that same
        /// command.
        /// </summary>
        public string Sql(SqlCommand Command)
        {
            string S = "";

            if (!ReferentialOnly)
                foreach (QualityCheckUpdateColumn Column in UpdateColumns)
                    S += Column.Sql(Name, null, null);

            S += ReferentialSql(Command);

            return S;
        }

        /// <summary>
        /// Does nothing when there is no connection manager. The acquired connection is cast to
        /// SqlConnection, and CommandTimeout 0 removes the time limit. Each update runs as its own
        /// statement before the insert, with a progress event for each.
        /// </summary>
        public void Execute(QualityCheckData Data, Microsoft.SqlServer.Dts.Runtime.IDTSComponentEvents componentEvents)
        {
            bool fireAgain = true;

            if (Data.ConnectionManager != null)
            {
                SqlConnection ImportConnection = (SqlConnection)Data.ConnectionManager.AcquireConnection(null);
                SqlCommand Command = new SqlCommand();
                Command.Connection = ImportConnection;
                Command.CommandTimeout = 0;

                try
                {
                    if (!ReferentialOnly)
                        for (int i = 0; i < UpdateColumns.Count; i++)
                        {
                            // Clearing leaves only the parameter for the current column on the
                            // shared command.
                            Command.Parameters.Clear();
                            Command.CommandText = UpdateColumns[i].Sql(Name, Command, "Param" + i.ToString());
                            int RowCount = Command.ExecuteNonQuery();
                            if (RowCount > 0)
                                componentEvents.FireProgress(string.Format("{0} rows updated for column \"{1}\"", RowCount.ToString(), UpdateColumns[i].Name), 0, 0, 0, Name, ref fireAgain);
                            else
                                componentEvents.FireProgress(string.Format("No updates for column \"{0}\"", UpdateColumns[i].Name), 0, 0, 0, Name, ref fireAgain); 

                        }

                    Command.Parameters.Clear();
                    // Parameters from the last update are cleared first, since ReferentialSql adds
                    // its own to the same command; an empty result means there are no relations
                    // and nothing is run.
                    Command.CommandText = ReferentialSql(Command);
                    if (Command.CommandText != "")
                    {
                        int RowCount = Command.ExecuteNonQuery();
                        if (RowCount > 0)
                            componentEvents.FireProgress(string.Format("{0} rows inserted", RowCount.ToString()), 0, 0, 0, Name, ref fireAgain);
                        else
                            componentEvents.FireProgress("No rows inserted", 0, 0, 0, Name, ref fireAgain); 
                    }
                }
                finally
                {
                    // Released whether or not a statement failed.
                    Command.Dispose();
                    Data.ConnectionManager.ReleaseConnection(ImportConnection);
                }
            }
        }
    }

    ////////////////////////////////////////////////////////////////////////
    // QualityCheckRelation
    ////////////////////////////////////////////////////////////////////////
    public class QualityCheckRelationKeyPair
    {
        /// <summary>
        /// FromColumn names a key column of the checked table, and ToColumn names the matching
        /// column in the related table.
        /// </summary>
        public string FromColumn;
        public string ToColumn;
    }

    public class QualityCheckRelationTable
    {
        public QualityCheckRelationTable()
        {
            KeyPairs = new List<QualityCheckRelationKeyPair>();
        }

        /// <summary>
        /// Seeds one pair per key column with FromColumn set and ToColumn left null for the caller
        /// to fill.
        /// </summary>
        public QualityCheckRelationTable(List<string> KeyColumns)
            : this()
        {

            foreach (string KeyColumn in KeyColumns)
            {
                QualityCheckRelationKeyPair NewKeyPair = new QualityCheckRelationKeyPair();
                NewKeyPair.FromColumn = KeyColumn;
                KeyPairs.Add(NewKeyPair);
            }
        }

        public string Name;
        public List<QualityCheckRelationKeyPair> KeyPairs;

        /// <summary>
        /// Matches FromColumn case-insensitively, returns the first match's ToColumn, and returns
        /// null when no pair matches.
        /// </summary>
        public string GetRelatedKeyColumn(string FromColumn)
        {
            string Result = null;

            foreach (QualityCheckRelationKeyPair KeyPair in KeyPairs)
                if (string.Compare(KeyPair.FromColumn, FromColumn, true) == 0)
                {
                    Result = KeyPair.ToColumn;
                    break;
                }

            return Result;

        }
    }

    
}
