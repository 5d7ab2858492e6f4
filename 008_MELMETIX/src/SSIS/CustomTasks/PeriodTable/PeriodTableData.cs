/*
 * Builds and fills a date ("period") table in SQL Server from task settings held in public fields.
 * The constructor sets defaults and loads per-language month and day names from an embedded XML
 * resource. SaveToXml and LoadFromXml persist the settings, and Copy clones them with fresh
 * translation and column objects. Execute runs a chain of steps gated by one success flag: find
 * the connection, drop and recreate the table, read distinct dates from the input columns,
 * optionally add each missing day of a span, insert every row in one batch through OPENXML, and
 * index the date column. Each output value comes from FormatDate, which replaces '#' keywords in a
 * column's format with parts of the date, using the translation Execute chose.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Data;

using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime;
using System.Data.SqlClient;

using MELMETIX.Corelib;

namespace MELMETIX.SSIS.CustomTasks.PeriodTable
{
    /// <summary>
    /// Settings are public fields that callers read and write directly. executionTranslation is
    /// only assigned in Execute, and FormatDateKeyword dereferences it, so the formatting methods
    /// have to run after Execute has picked a translation.
    /// </summary>
    public class PeriodTableData
    {
        /// <summary>
        /// Matched exactly, with case, against each translation's Language in Execute. If no
        /// translation has this name, CustomTranslation is used.
        /// </summary>
        public string Language = "English";

        /// <summary>
        /// TaskHost and Connections are references that Copy passes unchanged to the clone, so both
        /// instances share them.
        /// </summary>
        public TaskHost TaskHost;
        public Connections Connections;
        /// <summary>
        /// Looked up case-insensitively against each connection manager's ID by the
        /// ConnectionManager property.
        /// </summary>
        public string ConnectionManagerId;

        /// <summary>
        /// The same object is also the last element of Translations, so setting Language to
        /// "Custom" selects it. Copy keeps that identity in the clone.
        /// </summary>
        public PeriodTableTranslation CustomTranslation;
        public List<PeriodTableTranslation> Translations;
        /// <summary>
        /// Each entry names a column and its table. Their non-null values are read as dates in
        /// Execute.
        /// </summary>
        public List<PeriodTableInputColumn> InputColumns;

        /// <summary>
        /// When true, Execute also writes a row for each day from the span start to the span end
        /// that is not already among the input dates.
        /// </summary>
        public bool SpanDates;
        /// <summary>
        /// Date mode uses SpanFromDate, Months mode counts SpanFromMonths back from now, and any
        /// other mode takes the earliest input date.
        /// </summary>
        public PeriodTableSpanMode SpanFromMode;
        public DateTime SpanFromDate;
        public int SpanFromMonths;
        /// <summary>
        /// Date mode uses SpanToDate, Months mode counts SpanToMonths forward from now, and any
        /// other mode takes the latest input date.
        /// </summary>
        public PeriodTableSpanMode SpanToMode;
        public DateTime SpanToDate;
        public int SpanToMonths;

        public string PeriodTableName;
        /// <summary>
        /// The date column is the first column of the table. OutputColumns follow in list order,
        /// and the same order is used in CREATE TABLE, the XML row attributes and the insert column
        /// list.
        /// </summary>
        public PeriodTableOutputColumn DateColumn;
        public List<PeriodTableOutputColumn> OutputColumns;

        /// <summary>
        /// Chosen at the start of Execute and read by FormatDateKeyword for month and day names.
        /// </summary>
        private PeriodTableTranslation executionTranslation;
        /// <summary>
        /// Holds one Regex per keyword, built on first use and reused for every later date this
        /// instance formats. A new instance, including one made by Copy, starts with an empty
        /// cache.
        /// </summary>
        protected Dictionary<string, Regex> RegExCache = new Dictionary<string, Regex>();

        /// <summary>
        /// Sets the defaults: a span from 1 Jan 1980 to 36 months after now, and five output
        /// columns. For 15 May 2024 those columns give 2024, 2, "Q2", 5 and the translated name of
        /// May.
        /// </summary>
        public PeriodTableData()
        {
            InputColumns = new List<PeriodTableInputColumn>();

            SpanFromDate = new DateTime(1980, 1, 1);
            SpanFromMode = PeriodTableSpanMode.Date;
            SpanFromMonths = 0;

            // SpanToDate is only read in Execute when SpanToMode is Date. With the Months default
            // it is the 36 months below that take effect.
            SpanToDate = DateTime.Now.AddYears(3);
            SpanToMode = PeriodTableSpanMode.Months;
            SpanToMonths = 36;

            OutputColumns = new List<PeriodTableOutputColumn>();

            PeriodTableOutputColumn oc;
            oc = new PeriodTableOutputColumn();
            oc.Name = "YearNumber";
            oc.ColumnType = PeriodTableOutputColumnType.Numeric;
            oc.Format = "#YYYY";
            OutputColumns.Add(oc);

            oc = new PeriodTableOutputColumn();
            oc.Name = "QuarterNumber";
            oc.ColumnType = PeriodTableOutputColumnType.Numeric;
            oc.Format = "#Q";
            OutputColumns.Add(oc);

            oc = new PeriodTableOutputColumn();
            oc.Name = "QuarterName";
            oc.ColumnType = PeriodTableOutputColumnType.Text;
            oc.Format = "Q#Q";
            OutputColumns.Add(oc);

            oc = new PeriodTableOutputColumn();
            oc.Name = "MonthNumber";
            oc.ColumnType = PeriodTableOutputColumnType.Numeric;
            oc.Format = "#M";
            OutputColumns.Add(oc);

            oc = new PeriodTableOutputColumn();
            oc.Name = "MonthName";
            oc.ColumnType = PeriodTableOutputColumnType.Text;
            oc.Format = "#Mmmm";
            OutputColumns.Add(oc);

            // Build the date column
            DateColumn = new PeriodTableOutputColumn();
            DateColumn.Name = "TheDate";
            DateColumn.ColumnType = PeriodTableOutputColumnType.Date;

            // Load translations from embedded resource
            Stream translationsStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(@"MELMETIX.SSIS.CustomTasks.PeriodTable.Resources.Translations.xml");
            // The resource is parsed again each time an instance is constructed, including inside
            // Copy.
            XmlDocument translationsDoc = new XmlDocument();
            translationsDoc.Load(translationsStream);
            // Load reads the whole stream, so it can be closed before the nodes are walked.
            translationsStream.Close();
            // Each language element under the translations root becomes one
            // PeriodTableTranslation.
            XmlNodeList translationsNodes = translationsDoc.SelectNodes("/translations/language");
            Translations = new List<PeriodTableTranslation>();

            PeriodTableTranslation tr;
            foreach (XmlNode translationNode in translationsNodes)
            {
                // Days runs Monday at index 0 to Sunday at index 6. FormatDateKeyword relies on
                // this order when it maps DayOfWeek to an index.
                tr = new PeriodTableTranslation();
                tr.Language = translationNode.Value("@name");
                tr.Months[0] = translationNode.Value("january/text()");
                tr.Months[1] = translationNode.Value("february/text()");
                tr.Months[2] = translationNode.Value("march/text()");
                tr.Months[3] = translationNode.Value("april/text()");
                tr.Months[4] = translationNode.Value("may/text()");
                tr.Months[5] = translationNode.Value("june/text()");
                tr.Months[6] = translationNode.Value("july/text()");
                tr.Months[7] = translationNode.Value("august/text()");
                tr.Months[8] = translationNode.Value("september/text()");
                tr.Months[9] = translationNode.Value("october/text()");
                tr.Months[10] = translationNode.Value("november/text()");
                tr.Months[11] = translationNode.Value("december/text()");
                tr.Days[0] = translationNode.Value("monday/text()");
                tr.Days[1] = translationNode.Value("tuesday/text()");
                tr.Days[2] = translationNode.Value("wednesday/text()");
                tr.Days[3] = translationNode.Value("thursday/text()");
                tr.Days[4] = translationNode.Value("friday/text()");
                tr.Days[5] = translationNode.Value("saturday/text()");
                tr.Days[6] = translationNode.Value("sunday/text()");
                Translations.Add(tr);
            }

            // The custom entry is appended after all resource languages. Execute's search does not
            // stop at the first hit, so for a duplicated name the later entry wins.
            CustomTranslation = new PeriodTableTranslation();
            CustomTranslation.Language = "Custom";
            Translations.Add(CustomTranslation);
        }

        /// <summary>
        /// Searches Connections on every access and returns the first manager whose ID equals
        /// ConnectionManagerId, ignoring case. It returns null when none matches or the collection
        /// is empty. Execute reads it twice: once to acquire the connection and once to release it.
        /// </summary>
        public ConnectionManager ConnectionManager
        {
            get
            {
                ConnectionManager cm = null;

                foreach (ConnectionManager conn in Connections)
                {
                    // The third argument true makes the comparison ignore case.
                    if (String.Compare(conn.ID, ConnectionManagerId, true) == 0)
                    {
                        cm = conn;
                        break;
                    }
                }

                return cm;
            }
        }

        /// <summary>
        /// Returns a clone built through the constructor. Translations, input columns, output
        /// columns and the date column are copied through their own Copy methods, while TaskHost
        /// and Connections are shared. executionTranslation is not carried over, so the clone has
        /// none until its own Execute runs.
        /// </summary>
        public PeriodTableData Copy()
        {
            PeriodTableData data = new PeriodTableData();

            data.TaskHost = TaskHost;
            data.Connections = Connections;
            data.ConnectionManagerId = ConnectionManagerId;

            data.Language = Language;
            {
                // The constructor of the clone already loaded the resource languages and its own
                // custom entry. Clearing them keeps the list from doubling, and the reference
                // comparison below repoints data.CustomTranslation to the copy of this instance's
                // custom entry.
                data.Translations.Clear();
                PeriodTableTranslation tr;
                foreach (PeriodTableTranslation trOrg in Translations)
                {
                    tr = trOrg.Copy();
                    data.Translations.Add(tr);

                    if (trOrg == CustomTranslation)
                    {
                        data.CustomTranslation = tr;
                    }
                }
            }

            // The clone's InputColumns starts empty from its constructor, so appending copies
            // gives the same list.
            foreach (PeriodTableInputColumn ic in InputColumns)
            {
                data.InputColumns.Add(ic.Copy());
            }
            
            data.SpanDates = SpanDates;
            data.SpanFromMode = SpanFromMode;
            data.SpanFromDate = SpanFromDate;
            data.SpanFromMonths = SpanFromMonths;
            data.SpanToMode = SpanToMode;
            data.SpanToDate = SpanToDate;
            data.SpanToMonths = SpanToMonths;

            data.PeriodTableName = PeriodTableName;
            {
                // The clone's constructor added the five default columns. Clearing first keeps it
                // to exactly this instance's columns.
                data.OutputColumns.Clear();
                PeriodTableOutputColumn oc;
                foreach (PeriodTableOutputColumn ocOrg in OutputColumns)
                {
                    oc = ocOrg.Copy();
                    data.OutputColumns.Add(oc);
                }
                data.DateColumn = DateColumn.Copy();
            }

            return data;
        }

        /// <summary>
        /// Returns true only if every step succeeds. Each step runs inside an if (bContinue) block,
        /// and a failing step fires an error and clears the flag, so all later steps are skipped.
        /// The connection release at the end runs either way.
        /// </summary>
        public bool Execute(IDTSComponentEvents ComponentEvents)
        {
            bool bContinue = true;
            bool bFireAgain = true;
            // Counts rows written into the XML, input dates and generated span days together.
            // Reported in the final progress event.
            int Inserted = 0;
            // Distinct non-null values from all input columns. It stays empty when there are no
            // input columns, so only span rows, if enabled, are written.
            List<DateTime> Dates = new List<DateTime>();

            // Initialize
            ComponentEvents.FireProgress("Initializing", 0, 0, 0, "Period Table", ref bFireAgain);
            SqlConnection Conn = null;
            SqlCommand Cmd = null;
            object acquired = null;

            // Acquire connection
            try
            {
                // A non-SQL connection makes the cast throw. A missing connection manager makes
                // the property return null, so the call throws. The catch-all reports both as the
                // same error.
                acquired = ConnectionManager.AcquireConnection(null);
                Conn = (SqlConnection)acquired;
            }
            catch
            {
                ComponentEvents.FireError(-1, "Period Table", "Proper connection type (SqlConnection) was not detected", null, 0);
                bContinue = false;
            }

            // Create command and get translation
            if (bContinue)
            {
                // One command is reused for every statement below. CommandTimeout 0 lets the long
                // insert run without a time limit. Its parameter collection later receives
                // @bulkdata.
                Cmd = new SqlCommand();
                Cmd.Connection = Conn;
                Cmd.CommandTimeout = 0;

                // Starts from the custom translation and overwrites it with each translation whose
                // name equals Language.
                executionTranslation = CustomTranslation;
                foreach (PeriodTableTranslation tr in Translations)
                {
                    if (tr.Language == Language)
                    {
                        executionTranslation = tr;
                    }
                }
            }

            // Drop table if it exists
            if (bContinue)
            {
                // GetSchema("Tables") lists the tables visible through the connection. The name
                // check ignores case and schema, and the break limits it to at most one drop.
                DataTable schema = Conn.GetSchema("Tables");
                foreach (DataRow Row in schema.Rows)
                {
                    if (String.Compare(PeriodTableName, Row["TABLE_NAME"].ToString(), true) == 0)
                    {
                        ComponentEvents.FireProgress("Dropping table " + PeriodTableName, 0, 0, 0, "Period Table", ref bFireAgain);
                        // The name goes inside double quotes, and EscapeIdentifier doubles any
                        // quote in it so it cannot close the identifier early.
                        Cmd.CommandText = "drop table \"" + EscapeIdentifier(PeriodTableName) + "\"";

                        try
                        {
                            Cmd.ExecuteNonQuery();
                        }
                        catch {
							// A failed drop stops the run before the table would be created again.
							ComponentEvents.FireError(-1, "Period Table", "Error dropping table " + PeriodTableName, null, 0);
							bContinue = false;
						}

                        break;
                    }
                }

            }

            // Create new table
            if (bContinue)
            {
                ComponentEvents.FireProgress("Creating Period Table", 0, 0, 0, "Period Table", ref bFireAgain);

                // With the defaults the statement declares "TheDate" datetime, then YearNumber
                // int, QuarterNumber int, QuarterName nvarchar(50), MonthNumber int and MonthName
                // nvarchar(50), all nullable. Any column type other than Numeric becomes
                // nvarchar(50).
                string sql = "create table \"" + EscapeIdentifier(PeriodTableName) + "\" (\r\n";
                StringCollection columns = new StringCollection();
                columns.Add("\"" + EscapeIdentifier(DateColumn.Name) + "\" \"datetime\" NULL");
                foreach (PeriodTableOutputColumn oc in OutputColumns)
                {
                    if (oc.ColumnType == PeriodTableOutputColumnType.Numeric)
                    {
                        columns.Add("\"" + EscapeIdentifier(oc.Name) + "\" \"int\" NULL");

                    }
                    else
                    {
                        columns.Add("\"" + EscapeIdentifier(oc.Name) + "\" \"nvarchar\" (50) NULL");
                    }
                }
                // Puts a comma after every column except the last, and a line break after each.
                for (int i = 0; i < columns.Count; i++)
                {
                    sql += columns[i];
                    if (i < columns.Count - 1)
                    {
                        sql += ",";
                    }
                    sql += "\r\n";
                }
                sql += ")\r\n";

                try
                {
                    Cmd.CommandText = sql;
                    Cmd.ExecuteNonQuery();
                    
                }
                catch (Exception ex)
                {
                    // The SQL Server message is added to the error text so the failing definition
                    // can be identified.
                    ComponentEvents.FireError(-1, "Period Table", "Error creating table " + PeriodTableName + ": " + ex.Message, null, 0);
                    bContinue = false;
                }
            }

            // Select distinct dates from string columns
            if (bContinue)
            {
                if (InputColumns.Count > 0)
                {
                    ComponentEvents.FireProgress("Selecting from input tables", 0, 0, 0, "Period Table", ref bFireAgain);
                    string sql = "";
                    for (int i = 0; i < InputColumns.Count; i++)
                    {
                        // One SELECT DISTINCT per input column, joined by UNION, which also
                        // removes duplicates across columns. Two columns a in t1 and b in t2 give
                        // "select distinct "a" from "t1" where "a" is not null union select
                        // distinct "b" from "t2" where "b" is not null".
                        sql += "select distinct \"" + EscapeIdentifier(InputColumns[i].Name) + "\" from \"" + EscapeIdentifier(InputColumns[i].Table) + "\" where \"" + EscapeIdentifier(InputColumns[i].Name) + "\" is not null";
                        if (i < InputColumns.Count - 1)
                        {
                            sql += " union \r\n";
                        }
                    }

                    // Stays null when ExecuteReader throws. The read loop is guarded by bContinue,
                    // so it is never used in that case.
                    SqlDataReader Reader = null;
                    try
                    {
                        Cmd.CommandText = sql;
                        Reader = Cmd.ExecuteReader();
                    }
                    catch (Exception ex)
                    {
                        ComponentEvents.FireError(-1, "Period Table", "Error selecting from input tables: " + ex.Message, null, 0);
                        bContinue = false;
                    }

                    if (bContinue)
                    {
                        while (Reader.Read())
                        {
                            // Each value is unboxed as DateTime, so the input columns have to hold
                            // date/time values for the cast to succeed.
                            Dates.Add((DateTime)Reader[0]);
                        }
                        // An open SqlDataReader keeps the connection busy, so it is closed before
                        // Cmd runs the insert.
                        Reader.Close();
                    }

                }
            }

            int j;
            DateTime SpanStartDate, SpanEndDate;
            // The loop body runs exactly once. Each block inside still checks bContinue, so a
            // failure skips the rest.
            do   // One pass in this loop
            {
                // Insert into the table with string XML
                if (bContinue)
                {
                    // The rows are collected as one XML document in memory: a bulkdata root with
                    // one dateEntry element per row.
                    StringBuilder stringData = new StringBuilder();
                    StringWriter sw = new StringWriter(stringData);
                    XmlWriter writer = new XmlTextWriter(sw);

                    // Write data
                    writer.WriteStartElement("bulkdata");
                    {
                        // Input dates are written as read, time of day included.
                        foreach (DateTime Date in Dates)
                        {
                            WriteXmlRow(writer, Date);
                            Inserted++;
                        }

                        // Span dates?
                        if (SpanDates)
                        {
                            // Starts at now. In the mode that searches the input dates, it only
                            // moves earlier, so if every input date is later than now the start
                            // stays at today. Inputs 2010-03-01 and 2012-07-15 give a start of
                            // 2010-03-01.
                            SpanStartDate = DateTime.Now;
                            if (SpanFromMode == PeriodTableSpanMode.Date)
                            {
                                SpanStartDate = SpanFromDate;
                            }
                            else if (SpanFromMode == PeriodTableSpanMode.Months)
                            {
                                DateTime Start = DateTime.Now;
                                // Example: SpanFromMonths 12 on 2024-05-15 10:00 gives 2023-05-15
                                // 10:00, which the next step turns into midnight.
                                SpanStartDate = Start.AddMonths(-SpanFromMonths);
                            }
                            else
                            {
                                for (j = 0; j < Dates.Count; j++)
                                {
                                    if (DateTime.Compare(Dates[j], SpanStartDate) < 0)
                                    {
                                        SpanStartDate = Dates[j];
                                    }
                                }
                            }
                            // Drops the time of day so the generated days fall at midnight.
                            SpanStartDate = new DateTime(SpanStartDate.Year, SpanStartDate.Month, SpanStartDate.Day);

                            // Starts at now and, when searching the input dates, only moves later.
                            // With the example inputs above and a run in 2024, the end stays at
                            // today because no input is later.
                            SpanEndDate = DateTime.Now;
                            if (SpanToMode == PeriodTableSpanMode.Date)
                            {
                                SpanEndDate = SpanToDate;
                            }
                            else if (SpanToMode == PeriodTableSpanMode.Months)
                            {
                                DateTime End = DateTime.Now;
                                // With the default 36 months, a run on 2024-05-15 ends the span at
                                // 2027-05-15.
                                SpanEndDate = End.AddMonths(SpanToMonths);
                            }
                            else
                            {
                                for (j = 0; j < Dates.Count; j++)
                                {
                                    if (DateTime.Compare(Dates[j], SpanEndDate) > 0)
                                    {
                                        SpanEndDate = Dates[j];
                                    }
                                }
                            }
                            SpanEndDate = new DateTime(SpanEndDate.Year, SpanEndDate.Month, SpanEndDate.Day);

                            // Insert missing values
                            // Days already read from the inputs are skipped. The comparison is
                            // exact, so only input values at midnight match a generated day.
                            for (DateTime Date = SpanStartDate; Date <= SpanEndDate; Date = Date.AddDays(1))
                            {
                                // Linear search over all input dates for each generated day, so
                                // the work grows with days times inputs. If the start is after the
                                // end, the loop writes nothing.
                                bool FoundDate = false;
                                for (j = 0; j < Dates.Count; j++)
                                {
                                    if (DateTime.Compare(Dates[j], Date) == 0)
                                    {
                                        FoundDate = true;
                                        break;
                                    }
                                }
                                if (FoundDate == false)
                                {
                                    WriteXmlRow(writer, Date);
                                    Inserted++;
                                }
                            }
                        }
                    }
                    // Closes the bulkdata root that the OPENXML row pattern expects.
                    writer.WriteEndElement();

                    // Rubbish cleanup
                    writer.Close();
                    // Closing the XmlWriter flushes the pending output into sw. stringData still
                    // holds the text after sw is closed.
                    sw.Close();

                    // Execute
                    try
                    {
                        // The whole XML travels as one parameter, so all rows go in with a single
                        // statement.
                        Cmd.CommandText = GetBulkInsertStatement(Cmd, stringData);
                        Cmd.ExecuteNonQuery();
                    }
                    catch (Exception ex)
                    {
                        ComponentEvents.FireError(-1, "Period Table", "Error inserting into " + PeriodTableName + ": " + ex.Message, null, 0);
                        bContinue = false;
                    }
                }

                // Progress report
                if (bContinue)
                {
                    // Sent once, after the insert, with 100 as the percentage and the number of
                    // rows written.
                    ComponentEvents.FireProgress("Inserting into " + PeriodTableName + " (" + Inserted.ToString() + ")", 100, Inserted, 0, "Period Table", ref bFireAgain);
                }

                // Build index
                if (bContinue)
                {
                    // Bracket quoting is used here, with EscapeBracketIdentifier doubling any
                    // closing bracket in the names. The table was created in this run, so the
                    // index name IdxDate is new on it.
                    string index = "create index [IdxDate] on [" + EscapeBracketIdentifier(PeriodTableName) + "]([" + EscapeBracketIdentifier(DateColumn.Name) + "])";
                    try
                    {
                        Cmd.CommandText = index;
                        Cmd.ExecuteNonQuery();
                    }
                    catch
                    {
                        ComponentEvents.FireError(-1, "Period Table", "Error creating index on " + PeriodTableName, null, 0);
                        bContinue = false;
                    }

                }

            } while (false);

            // Cleanup: what was acquired is released; an id that matches no connection manager has
            // already been reported above.
            if (ConnectionManager != null)
            {
                // The property searches Connections again. The object obtained at acquisition is
                // passed back.
                ConnectionManager.ReleaseConnection(acquired);
            }
            return bContinue;
        }

        /// <summary>
        /// Doubles each double quote so the name can sit inside a double-quoted identifier. For
        /// example, a"b becomes a""b, which is written as "a""b". A null name is returned as null.
        /// </summary>
        protected static string EscapeIdentifier(string name)
        {
            return name == null ? name : name.Replace("\"", "\"\"");
        }

        /// <summary>
        /// Doubles each closing bracket for use inside [ ], so x]y becomes x]]y, written [x]]y].
        /// </summary>
        protected static string EscapeBracketIdentifier(string name)
        {
            return name == null ? name : name.Replace("]", "]]");
        }

        /// <summary>
        /// Fills a DataRow in the same layout as the table: the date text at index 0, then each
        /// output column at i + 1.
        /// </summary>
        protected void FillDataRow(DataRow row, DateTime date)
        {
            row[0] = date.ToString(@"yyyy-MM-dd HH\:mm\:ss.fff");
            for (int i = 0; i < OutputColumns.Count; i++)
            {
                if (OutputColumns[i].ColumnType == PeriodTableOutputColumnType.Numeric)
                {
                    Int32 val;
                    // TryParse leaves 0 when the formatted text is not an integer. A Numeric
                    // column with format "Q#Q" would give "Q2" and store 0.
                    Int32.TryParse(FormatDate(date, OutputColumns[i].Format), out val);
                    row[i + 1] = val;
                }
                else
                {
                    row[i + 1] = FormatDate(date, OutputColumns[i].Format);
                }
            }
        }

        /// <summary>
        /// Writes one dateEntry element whose attributes are named after the table columns. OPENXML
        /// with flag 1 reads attributes, and its WITH table layout maps them to columns by those
        /// names.
        /// </summary>
        protected void WriteXmlRow(XmlWriter writer, DateTime date)
        {
            writer.WriteStartElement("dateEntry");
            // The colons are escaped so they stay ':' whatever the culture's time separator. The
            // text has the yyyy-mm-dd hh:mi:ss.mmm shape that convert with style 21 reads back.
            writer.WriteAttributeString(DateColumn.Name, date.ToString(@"yyyy-MM-dd HH\:mm\:ss.fff"));

            for (int i = 0; i < OutputColumns.Count; i++)
            {
                if (OutputColumns[i].ColumnType == PeriodTableOutputColumnType.Numeric)
                {
                    Int32 val;
                    Int32.TryParse(FormatDate(date, OutputColumns[i].Format), out val);
                    // Numeric columns are written as integer text, 0 when the formatted value did
                    // not parse.
                    writer.WriteAttributeString(OutputColumns[i].Name, val.ToString());
                }
                else
                {
                    writer.WriteAttributeString(OutputColumns[i].Name, FormatDate(date, OutputColumns[i].Format));
                }
            }

            writer.WriteEndElement();
        }

        protected string GetBulkInsertStatement(SqlCommand Cmd, StringBuilder sb)
        {
            // Add string as command parameter to make it override the max length of varchar
            Cmd.Parameters.AddWithValue("@bulkdata", sb.ToString());

            // Read strings from command parameter into temp table
            String statement = "SET NOCOUNT ON \r\n";
            statement += "DECLARE @xmlDoc INT \r\n";
            statement += "EXEC sp_xml_preparedocument @xmlDoc OUTPUT, @bulkdata \r\n";

            // Insert data
            statement += "insert into \"" + EscapeIdentifier(PeriodTableName) + "\" (";
            statement += "\"" + EscapeIdentifier(DateColumn.Name) + "\"";
            foreach (PeriodTableOutputColumn oc in OutputColumns)
            {
                statement += ", \"" + EscapeIdentifier(oc.Name) + "\"";
            }
            statement += ")\r\n";
            // The date column goes through convert with style 21. With the defaults the select
            // reads: select convert(datetime,"TheDate",21), "YearNumber", "QuarterNumber",
            // "QuarterName", "MonthNumber", "MonthName".
            statement += string.Format("select convert(datetime,\"{0}\",21)", EscapeIdentifier(DateColumn.Name));
            for (int i = 0; i < OutputColumns.Count; i++)
            {
                statement += (string.Format(", \"{0}\"", EscapeIdentifier(OutputColumns[i].Name)));
            }
            statement += " FROM OPENXML (@xmlDoc, '/bulkdata/dateEntry', 1) WITH \"" + EscapeIdentifier(PeriodTableName)  + "\" \r\n";

            return statement;
        }


        protected string GetInsertStatement(DateTime Date, SqlCommand Cmd)
        {
            string Statement = "insert into \"" + EscapeIdentifier(PeriodTableName) + "\" (";
            Statement += "\"" + EscapeIdentifier(DateColumn.Name) + "\"";
            foreach (PeriodTableOutputColumn oc in OutputColumns)
            {
                Statement += ", \"" + EscapeIdentifier(oc.Name) + "\"";
            }
            Statement += ")\r\n";
            Statement += "values (";
            Statement += "convert(datetime, '" + Date.ToString(@"yyyy-MM-dd HH\:mm\:ss.fff") + "', 21)";
            // Parameters are created on the first call only. Later calls on the same command just
            // set new values.
            if (Cmd.Parameters.Count == 0)
            {
                for (int i = 0; i < OutputColumns.Count; i++)
                {
                    if (OutputColumns[i].ColumnType == PeriodTableOutputColumnType.Numeric)
                    {
                        Cmd.Parameters.Add("Param" + i.ToString(), SqlDbType.Int);
                    }
                    else
                    {
                        Cmd.Parameters.Add("Param" + i.ToString(), SqlDbType.NVarChar);
                    }
                }
            }

            for (int j = 0; j < OutputColumns.Count; j++)
            {
                Statement += ", @Param" + j.ToString();

                if (OutputColumns[j].ColumnType == PeriodTableOutputColumnType.Numeric)
                {
                    Int32 val;
                    Int32.TryParse(FormatDate(Date, OutputColumns[j].Format), out val);
                    Cmd.Parameters[j].Value = val;
                }
                else
                {
                    Cmd.Parameters[j].Value = FormatDate(Date, OutputColumns[j].Format);
                }
            }
            Statement += ")\r\n";
            return Statement;
        }

        /// <summary>
        /// Replaces every supported keyword in a fixed order, and the order matters. Longer
        /// keywords run before their prefixes, so "#YYYY" is not consumed by "#YY", "#MMMM" runs
        /// before "#MMM", "#MM" and "#M", and "#DDY" runs before "#DD" and "#D". Text without
        /// keywords is returned unchanged. For May, "Q#Q" gives "Q2".
        /// </summary>
        protected string FormatDate(DateTime Date, string Format)
        {
            string NewFormat = Format;
            NewFormat = FormatDateKeyword(Date, "#YYYY", NewFormat);
            NewFormat = FormatDateKeyword(Date, "#YY", NewFormat);
            NewFormat = FormatDateKeyword(Date, "#WYYYS", NewFormat);
            NewFormat = FormatDateKeyword(Date, "#WYS", NewFormat);
            NewFormat = FormatDateKeyword(Date, "#WYYY", NewFormat);
            NewFormat = FormatDateKeyword(Date, "#WY", NewFormat);
            NewFormat = FormatDateKeyword(Date, "#Q", NewFormat);
            NewFormat = FormatDateKeyword(Date, "#MMMM", NewFormat);
            NewFormat = FormatDateKeyword(Date, "#Mmmm", NewFormat);
            NewFormat = FormatDateKeyword(Date, "#mmmm", NewFormat);
            NewFormat = FormatDateKeyword(Date, "#MMM", NewFormat);
            NewFormat = FormatDateKeyword(Date, "#Mmm", NewFormat);
            NewFormat = FormatDateKeyword(Date, "#mmm", NewFormat);
            NewFormat = FormatDateKeyword(Date, "#MM", NewFormat);
            NewFormat = FormatDateKeyword(Date, "#M", NewFormat);
            NewFormat = FormatDateKeyword(Date, "#WWS", NewFormat);
            NewFormat = FormatDateKeyword(Date, "#WS", NewFormat);
            NewFormat = FormatDateKeyword(Date, "#WW", NewFormat);
            NewFormat = FormatDateKeyword(Date, "#W", NewFormat);
            NewFormat = FormatDateKeyword(Date, "#DDY", NewFormat);
            NewFormat = FormatDateKeyword(Date, "#DDDW", NewFormat);
            NewFormat = FormatDateKeyword(Date, "#Dddw", NewFormat);
            NewFormat = FormatDateKeyword(Date, "#dddw", NewFormat);
            NewFormat = FormatDateKeyword(Date, "#DDW", NewFormat);
            NewFormat = FormatDateKeyword(Date, "#Ddw", NewFormat);
            NewFormat = FormatDateKeyword(Date, "#ddw", NewFormat);
            NewFormat = FormatDateKeyword(Date, "#DD", NewFormat);
            NewFormat = FormatDateKeyword(Date, "#DW", NewFormat);
            NewFormat = FormatDateKeyword(Date, "#DY", NewFormat);
            NewFormat = FormatDateKeyword(Date, "#D", NewFormat);
            return NewFormat;
        }

        /// <summary>
        /// Replaces each occurrence of one keyword, optionally followed by up to three {offset}
        /// groups. Each offset is digits with an optional sign and suffix: M shifts the month, D
        /// shifts the day, and no suffix is a plain number added to the numeric result. For
        /// 2024-05-15, "#YYYY{-1}" gives "2023" and "#Mmmm{1M}" gives June's translated name. A
        /// later group of the same kind replaces an earlier one instead of adding to it.
        /// </summary>
        protected string FormatDateKeyword(DateTime Date, string Keyword, string Format)
        {
            string NewFormat = Format;

            Regex rex;
            if (RegExCache.ContainsKey(Keyword))
            {
                rex = RegExCache[Keyword];
            }
            else
            {
                // The pattern accepts several signs or suffixes, such as "+-1" or "5MM".
                // Int32.Parse only succeeds with one optional sign and at most one suffix, and
                // throws FormatException otherwise.
                rex = new Regex(Keyword + @"(\{([\+\-]*\d+[MD]*)\})?(\{([\+\-]*\d+[MD]*)\})?(\{([\+\-]*\d+[MD]*)\})?");
                RegExCache.Add(Keyword, rex);
            }

            // The matches are found in the text as it was before the loop. Each pass replaces the
            // first remaining occurrence in NewFormat, which is the current match because the
            // earlier ones are already gone, and computes the value from that match's own offsets.
            for (Match match = rex.Match(NewFormat); match.Success; match = match.NextMatch())
            {
                int dayOffset = 0;
                int monthOffset = 0;
                int yearOffset = 0;
                string OffsetString;
                if (match.Groups[2].Value != "")
                {
                    OffsetString = match.Groups[2].Value;
                    if (OffsetString.EndsWith("M"))
                    {
                        monthOffset = Int32.Parse(OffsetString.Substring(0, OffsetString.Length - 1));
                    }
                    else if (OffsetString.EndsWith("D"))
                    {
                        dayOffset = Int32.Parse(OffsetString.Substring(0, OffsetString.Length - 1));
                    }
                    else
                    {
                        yearOffset = Int32.Parse(OffsetString);
                    }
                }
                if (match.Groups[4].Value != "")
                {
                    OffsetString = match.Groups[4].Value;
                    if (OffsetString.EndsWith("M"))
                    {
                        monthOffset = Int32.Parse(OffsetString.Substring(0, OffsetString.Length - 1));
                    }
                    else if (OffsetString.EndsWith("D"))
                    {
                        dayOffset = Int32.Parse(OffsetString.Substring(0, OffsetString.Length - 1));
                    }
                    else
                    {
                        yearOffset = Int32.Parse(OffsetString);
                    }
                }
                if (match.Groups[6].Value != "")
                {
                    OffsetString = match.Groups[6].Value;
                    if (OffsetString.EndsWith("M"))
                    {
                        monthOffset = Int32.Parse(OffsetString.Substring(0, OffsetString.Length - 1));
                    }
                    else if (OffsetString.EndsWith("D"))
                    {
                        dayOffset = Int32.Parse(OffsetString.Substring(0, OffsetString.Length - 1));
                    }
                    else
                    {
                        yearOffset = Int32.Parse(OffsetString);
                    }
                }

                DateTime FormatDate = Date;
                // The day shift is applied before the month shift. For 2024-01-31, {1D}{1M} gives
                // 1 Feb and then 1 Mar. {1M} alone gives 29 Feb, because AddMonths clamps to the
                // last day of the month.
                if (dayOffset != 0)
                {
                    FormatDate = FormatDate.AddDays(dayOffset);
                }
                if (monthOffset != 0)
                {
                    FormatDate = FormatDate.AddMonths(monthOffset);
                }

                int year = FormatDate.Year;
                int month = FormatDate.Month;
                int day = FormatDate.Day;
                // 4 is the default, which covers months 10 to 12, the cases the switch does not
                // list.
                int quarter = 4;

                switch (month)
                {
                    case 1:
                    case 2:
                    case 3:
                        quarter = 1;
                        break;
                    case 4:
                    case 5:
                    case 6:
                        quarter = 2;
                        break;
                    case 7:
                    case 8:
                    case 9:
                        quarter = 3;
                        break;
                }

                // Month names are indexed 0 to 11, hence month - 1.
                string mon = executionTranslation.Months[month - 1];
                // DayOfWeek runs Sunday 0 to Saturday 6. Subtracting one and mapping -1 to 6 gives
                // Monday 0 to Sunday 6, the order of Days.
                int dowIndex = (int)FormatDate.DayOfWeek - 1;

                if (dowIndex == -1)
                {
                    dowIndex = 6;
                }

                string dow = executionTranslation.Days[dowIndex];
                // The year the week number belongs to. A December date in week 1 counts toward the
                // next year, and a January date in week 52 or 53 counts toward the previous one.
                // For 2024-12-30, IsoWeekOf returns 1, so iywyear is 2025.
                int iywyear = year;
                if ((IsoWeekOf(FormatDate) == 1) && (month == 12))
                {
                    iywyear += 1;
                }
                else if ((IsoWeekOf(FormatDate) > 51) && (month == 1))
                {
                    iywyear -= 1;
                }

                // Each branch replaces one occurrence (count 1). Numeric keywords add the plain
                // offset to their number, so "#DD{2}" on the 5th gives "07".
                if (Keyword == "#YYYY")
                {
                    NewFormat = rex.Replace(NewFormat, (year + yearOffset).ToString(), 1);
                }
                else if (Keyword == "#YY")
                {
                    string ystr = ((year + yearOffset)).ToString();
                    // Keeps the last two digits, so 2024 gives "24".
                    NewFormat = rex.Replace(NewFormat, ystr.Substring(ystr.Length - 2, 2), 1);
                }
                else if (Keyword == "#WYYYS")
                {
                    // #WYYYS and #WYS give the same text as #YYYY and #YY: the calendar year plus
                    // the plain offset.
                    NewFormat = rex.Replace(NewFormat, (year + yearOffset).ToString(), 1);
                }
                else if (Keyword == "#WYS")
                {
                    string ystr = ((year + yearOffset)).ToString();
                    NewFormat = rex.Replace(NewFormat, ystr.Substring(ystr.Length - 2, 2), 1);
                }
                else if (Keyword == "#WYYY")
                {
                    // #WYYY and #WY use iywyear, the year of the week number.
                    NewFormat = rex.Replace(NewFormat, (iywyear + yearOffset).ToString(), 1);
                }
                else if (Keyword == "#WY")
                {
                    string ystr = ((iywyear + yearOffset)).ToString();
                    NewFormat = rex.Replace(NewFormat, ystr.Substring(ystr.Length - 2, 2), 1);
                }
                else if (Keyword == "#Q")
                {
                    // The plain offset is added with no wrap, so "#Q{1}" in May gives 3 and in
                    // November gives 5.
                    NewFormat = rex.Replace(NewFormat, (quarter + yearOffset).ToString(), 1);
                }
                else if (Keyword == "#MMMM")
                {
                    // The four-letter month forms use the full translated name, in upper case, as
                    // stored, or in lower case.
                    NewFormat = rex.Replace(NewFormat, mon.ToUpper(), 1);
                }
                else if (Keyword == "#Mmmm")
                {
                    NewFormat = rex.Replace(NewFormat, mon, 1);
                }
                else if (Keyword == "#mmmm")
                {
                    NewFormat = rex.Replace(NewFormat, mon.ToLower(), 1);
                }
                else if (Keyword == "#MMM")
                {
                    // The three-letter forms take the first three characters of the name. A name
                    // shorter than three characters makes Substring throw.
                    NewFormat = rex.Replace(NewFormat, mon.ToUpper().Substring(0, 3), 1);
                }
                else if (Keyword == "#Mmm")
                {
                    NewFormat = rex.Replace(NewFormat, mon.Substring(0, 3), 1);
                }
                else if (Keyword == "#mmm")
                {
                    NewFormat = rex.Replace(NewFormat, mon.ToLower().Substring(0, 3), 1);
                }
                else if (Keyword == "#MM")
                {
                    // "0#" pads to two digits, so May gives "05".
                    NewFormat = rex.Replace(NewFormat, (month + yearOffset).ToString("0#"), 1);
                }
                else if (Keyword == "#M")
                {
                    NewFormat = rex.Replace(NewFormat, (month + yearOffset).ToString(), 1);
                }
                else if (Keyword == "#WWS")
                {
                    // The week keywords read Date, the unshifted argument, so D and M offsets do
                    // not change them. Only the plain offset is added. #DDY, #DW and #DY also read
                    // Date.
                    NewFormat = rex.Replace(NewFormat, (SimpleWeekOf(Date) + yearOffset).ToString("0#"), 1);
                }
                else if (Keyword == "#WS")
                {
                    NewFormat = rex.Replace(NewFormat, (SimpleWeekOf(Date) + yearOffset).ToString(), 1);
                }
                else if (Keyword == "#WW")
                {
                    NewFormat = rex.Replace(NewFormat, (IsoWeekOf(Date) + yearOffset).ToString("0#"), 1);
                }
                else if (Keyword == "#W")
                {
                    NewFormat = rex.Replace(NewFormat, (IsoWeekOf(Date) + yearOffset).ToString(), 1);
                }
                else if (Keyword == "#DDY")
                {
                    // "00#" pads to three digits, so day 45 of the year gives "045".
                    NewFormat = rex.Replace(NewFormat, (Date.DayOfYear + yearOffset).ToString("00#"), 1);
                }
                else if (Keyword == "#DDDW")
                {
                    // The day-name forms follow the same pattern as the month forms: full name in
                    // three casings, then a three-character prefix in three casings.
                    NewFormat = rex.Replace(NewFormat, dow.ToUpper(), 1);
                }
                else if (Keyword == "#Dddw")
                {
                    NewFormat = rex.Replace(NewFormat, dow, 1);
                }
                else if (Keyword == "#dddw")
                {
                    NewFormat = rex.Replace(NewFormat, dow.ToLower(), 1);
                }
                else if (Keyword == "#DDW")
                {
                    NewFormat = rex.Replace(NewFormat, dow.ToUpper().Substring(0, 3), 1);
                }
                else if (Keyword == "#Ddw")
                {
                    NewFormat = rex.Replace(NewFormat, dow.Substring(0, 3), 1);
                }
                else if (Keyword == "#ddw")
                {
                    NewFormat = rex.Replace(NewFormat, dow.ToLower().Substring(0, 3), 1);
                }
                else if (Keyword == "#DD")
                {
                    NewFormat = rex.Replace(NewFormat, (day + yearOffset).ToString("0#"), 1);
                }
                else if (Keyword == "#DW")
                {
                    // Numbers Monday 1 through Sunday 7, so Sunday (0) becomes 7.
                    dowIndex = ((int)Date.DayOfWeek);
                    if (dowIndex == 0)
                    {
                        dowIndex = 7;
                    }
                    NewFormat = rex.Replace(NewFormat, (dowIndex + yearOffset).ToString(), 1);
                }
                else if (Keyword == "#DY")
                {
                    NewFormat = rex.Replace(NewFormat, (Date.DayOfYear + yearOffset).ToString(), 1);
                }
                else if (Keyword == "#D")
                {
                    NewFormat = rex.Replace(NewFormat, (day + yearOffset).ToString(), 1);
                }

            }
            return NewFormat;
        }

        /// <summary>
        /// Counts weeks that start on Monday. Week 1 is the first week with at least four days in
        /// January. A year has a week 53 only when 1 Jan or 31 Dec is a Thursday, and otherwise
        /// week 53 becomes week 1. January days before week 1 get the week of the previous 31 Dec.
        /// Trace for 2021-01-01, a Friday: prjdow1Jan is 3, Week is ceil(-2/7) = 0, no increment,
        /// so it recurses to 2020-12-31. There Week is ceil(361/7) = 52, plus 1 gives 53, kept
        /// because 31 Dec 2020 is a Thursday.
        /// </summary>
        protected int IsoWeekOf(DateTime Date)
        {
            bool IsWeek53 = false;
            int doy = Date.DayOfYear;
            int dow1Jan = (int)new DateTime(Date.Year, 1, 1).DayOfWeek;
            int dowXmas = (int)new DateTime(Date.Year, 12, 31).DayOfWeek;

            // Sunday is moved from 0 to 7 so days run Monday 1 to Sunday 7.
            if (dow1Jan == 0)
            {
                dow1Jan = 7;
            }
            if (dowXmas == 0)
            {
                dowXmas = 7;
            }

            // The number of days from 1 Jan through the first Sunday. For example, it is 3 when 1
            // Jan is a Friday (5).
            int prjdow1Jan = 8 - dow1Jan;

            if ((dow1Jan == 4) || (dowXmas == 4))
            {
                IsWeek53 = true;
            }

            // The cast to double avoids integer division, so a partial week rounds up.
            int Week = (int)Math.Ceiling((double)(doy - prjdow1Jan) / 7);
            int IsoWeek = Week;
            // A first partial week of four or more days, meaning 1 Jan falls Monday to Thursday,
            // counts as week 1, so every later week moves up by one.
            if (prjdow1Jan >= 4)
            {
                IsoWeek++;
            }
            if ((IsoWeek > 52) && (IsWeek53 == false))
            {
                IsoWeek = 1;
            }
            if (IsoWeek == 0)
            {
                // Recursion depth is one, because 31 Dec always has at least a week-1 result,
                // never 0.
                IsoWeek = IsoWeekOf(new DateTime(Date.Year - 1, 12, 31));
            }

            return IsoWeek;
        }

        /// <summary>
        /// Counts Monday-based weeks from the Monday on or before 1 Jan, with week 1 holding 1 Jan
        /// whatever its weekday. In 2021, 1 Jan is a Friday, so the start moves back to 2020-12-28.
        /// 1 Jan then gives (4 + 7) / 7 = 1, and 4 Jan gives (7 + 7) / 7 = 2. The int cast drops
        /// any time of day.
        /// </summary>
        protected int SimpleWeekOf(DateTime Date)
        {
            DateTime Jan1 = new DateTime(Date.Year, 1, 1);
            int dow1Jan = (int)Jan1.DayOfWeek - 1;
            if (dow1Jan == -1)
            {
                dow1Jan = 6;
            }
            Jan1 = Jan1.AddDays(-dow1Jan);
            return (((int)(Date - Jan1).TotalDays + 7) / 7);
        }

        /// <summary>
        /// Writes a periodtabletask element holding the connection id, the input columns and span
        /// settings, the output table, language and columns, and only the custom translation.
        /// Resource languages are not saved because the constructor reloads them. LoadFromXml reads
        /// this same layout back.
        /// </summary>
        public void SaveToXml(XmlDocument Doc)
        {
            XmlNode TaskNode = Doc.AddTag("periodtabletask");
            XmlNode ConnNode = TaskNode.AddTag("connection");
            ConnNode.AddAttribute("id", ConnectionManagerId);

            XmlNode InNode = TaskNode.AddTag("input");
            foreach (PeriodTableInputColumn ic in InputColumns)
            {
                XmlNode node = InNode.AddTag("column");
                node.AddAttribute("name", ic.Name);
                node.AddAttribute("table", ic.Table);
            }
            {
                XmlNode node = InNode.AddTag("span");
                // bool.ToString gives "True" or "False". LoadFromXml compares it to "true"
                // ignoring case.
                node.AddAttribute("enabled", SpanDates.ToString());
                {
                    XmlNode node2 = node.AddTag("from");
                    node2.AddAttribute("mode", SpanFromMode.ToString());
                    // Written as year then two-digit month and day, so 1980-01-01 becomes
                    // "19800101". LoadFromXml cuts it back apart at fixed positions.
                    node2.AddAttribute("date", SpanFromDate.Year.ToString() + SpanFromDate.Month.ToString().PadLeft(2, '0') + SpanFromDate.Day.ToString().PadLeft(2, '0'));
                    node2.AddAttribute("months", SpanFromMonths.ToString());
                }
                {
                    XmlNode node2 = node.AddTag("to");
                    node2.AddAttribute("mode", SpanToMode.ToString());
                    node2.AddAttribute("date", SpanToDate.Year.ToString() + SpanToDate.Month.ToString().PadLeft(2, '0') + SpanToDate.Day.ToString().PadLeft(2, '0'));
                    node2.AddAttribute("months", SpanToMonths.ToString());
                }
            }

            XmlNode OutNode = TaskNode.AddTag("output");
            {
                XmlNode node = OutNode.AddTag("table");
                node.AddAttribute("name", PeriodTableName);
            }
            {
                XmlNode node = OutNode.AddTag("language");
                node.AddAttribute("name", Language);
            }
            {
                // The date column is saved as a column of type Date with no format. LoadFromXml
                // recognises it by that type and only restores its name.
                XmlNode node = OutNode.AddTag("column");
                node.AddAttribute("type", PeriodTableOutputColumnType.Date.ToString());
                node.AddAttribute("name", DateColumn.Name);
            }
            foreach (PeriodTableOutputColumn oc in OutputColumns)
            {
                XmlNode node = OutNode.AddTag("column");
                node.AddAttribute("type", oc.ColumnType.ToString());
                node.AddAttribute("name", oc.Name);
                node.AddAttribute("format", oc.Format);
            }

            // The custom month and day names are stored under element names that match the
            // resource's language entries.
            XmlNode TrNode = TaskNode.AddTag("translation");
            {
                XmlNode node = TrNode.AddTag("january");
                node.AddText(CustomTranslation.Months[0]);

                node = TrNode.AddTag("february");
                node.AddText(CustomTranslation.Months[1]);

                node = TrNode.AddTag("march");
                node.AddText(CustomTranslation.Months[2]);

                node = TrNode.AddTag("april");
                node.AddText(CustomTranslation.Months[3]);

                node = TrNode.AddTag("may");
                node.AddText(CustomTranslation.Months[4]);

                node = TrNode.AddTag("june");
                node.AddText(CustomTranslation.Months[5]);

                node = TrNode.AddTag("july");
                node.AddText(CustomTranslation.Months[6]);

                node = TrNode.AddTag("august");
                node.AddText(CustomTranslation.Months[7]);

                node = TrNode.AddTag("september");
                node.AddText(CustomTranslation.Months[8]);

                node = TrNode.AddTag("october");
                node.AddText(CustomTranslation.Months[9]);

                node = TrNode.AddTag("november");
                node.AddText(CustomTranslation.Months[10]);

                node = TrNode.AddTag("december");
                node.AddText(CustomTranslation.Months[11]);

                node = TrNode.AddTag("monday");
                node.AddText(CustomTranslation.Days[0]);

                node = TrNode.AddTag("tuesday");
                node.AddText(CustomTranslation.Days[1]);

                node = TrNode.AddTag("wednesday");
                node.AddText(CustomTranslation.Days[2]);

                node = TrNode.AddTag("thursday");
                node.AddText(CustomTranslation.Days[3]);

                node = TrNode.AddTag("friday");
                node.AddText(CustomTranslation.Days[4]);

                node = TrNode.AddTag("saturday");
                node.AddText(CustomTranslation.Days[5]);

                node = TrNode.AddTag("sunday");
                node.AddText(CustomTranslation.Days[6]);
            }
        }

        /// <summary>
        /// Every path starts with "/", so XPath evaluates it from the root of the node's document
        /// whatever node is passed. Input columns are appended to the existing list, while output
        /// columns are cleared and rebuilt.
        /// </summary>
        public void LoadFromXml(XmlNode Node)
        {
            ConnectionManagerId = Node.Value("/periodtabletask/connection/@id");

            XmlNodeList Nodes = Node.SelectNodes("/periodtabletask/input/column");
            PeriodTableInputColumn ic;
            foreach (XmlNode ColumnNode in Nodes)
            {
                ic = new PeriodTableInputColumn();
                ic.Name = ColumnNode.Value("@name");
                ic.Table = ColumnNode.Value("@table");
                InputColumns.Add(ic);
            }
            // Case-insensitive, so both "True" from SaveToXml and "true" enable the span.
            SpanDates = (String.Compare(Node.Value("/periodtabletask/input/span/@enabled"), "true", true) == 0);
            // Compared case-sensitively to the enum names. A value matching none leaves the
            // current mode, which is the constructor default on a fresh instance.
            if (String.Compare(Node.Value("/periodtabletask/input/span/from/@mode"), PeriodTableSpanMode.Date.ToString()) == 0)
            {
                SpanFromMode = PeriodTableSpanMode.Date;
            }
            else if (String.Compare(Node.Value("/periodtabletask/input/span/from/@mode"), PeriodTableSpanMode.Limit.ToString()) == 0)
            {
                SpanFromMode = PeriodTableSpanMode.Limit;
            }
            else if (String.Compare(Node.Value("/periodtabletask/input/span/from/@mode"), PeriodTableSpanMode.Months.ToString()) == 0)
            {
                SpanFromMode = PeriodTableSpanMode.Months;
            }
            // Cuts the yyyyMMdd text at fixed positions: "19800101" gives 1980, 01 and 01.
            SpanFromDate = new DateTime(Int32.Parse(Node.Value("/periodtabletask/input/span/from/@date").Substring(0, 4)), Int32.Parse(Node.Value("/periodtabletask/input/span/from/@date").Substring(4, 2)), Int32.Parse(Node.Value("/periodtabletask/input/span/from/@date").Substring(6, 2)));
            SpanFromMonths = Int32.Parse(Node.Value("/periodtabletask/input/span/from/@months"));
            if (String.Compare(Node.Value("/periodtabletask/input/span/to/@mode"), PeriodTableSpanMode.Date.ToString()) == 0)
            {
                SpanToMode = PeriodTableSpanMode.Date;
            }
            else if (String.Compare(Node.Value("/periodtabletask/input/span/to/@mode"), PeriodTableSpanMode.Limit.ToString()) == 0)
            {
                SpanToMode = PeriodTableSpanMode.Limit;
            }
            else if (String.Compare(Node.Value("/periodtabletask/input/span/to/@mode"), PeriodTableSpanMode.Months.ToString()) == 0)
            {
                SpanToMode = PeriodTableSpanMode.Months;
            }
            SpanToDate = new DateTime(Int32.Parse(Node.Value("/periodtabletask/input/span/to/@date").Substring(0, 4)), Int32.Parse(Node.Value("/periodtabletask/input/span/to/@date").Substring(4, 2)), Int32.Parse(Node.Value("/periodtabletask/input/span/to/@date").Substring(6, 2)));
            SpanToMonths = Int32.Parse(Node.Value("/periodtabletask/input/span/to/@months"));

            PeriodTableName = Node.Value("/periodtabletask/output/table/@name");
            Language = Node.Value("/periodtabletask/output/language/@name");

            // Clearing removes the five constructor defaults so only the saved columns remain. A
            // column of any type other than Date, Numeric or Text is skipped.
            OutputColumns.Clear();
            Nodes = Node.SelectNodes("/periodtabletask/output/column");
            PeriodTableOutputColumn poc;
            foreach (XmlNode ocNode in Nodes)
            {
                // The date column keeps its type and only takes the saved name.
                if (ocNode.Value("@type") == PeriodTableOutputColumnType.Date.ToString())
                {
                    DateColumn.Name = ocNode.Value("@name");
                }
                else if (ocNode.Value("@type") == PeriodTableOutputColumnType.Numeric.ToString())
                {
                    poc = new PeriodTableOutputColumn();
                    poc.ColumnType = PeriodTableOutputColumnType.Numeric;
                    poc.Name = ocNode.Value("@name");
                    poc.Format = ocNode.Value("@format");
                    OutputColumns.Add(poc);
                }
                else if (ocNode.Value("@type") == PeriodTableOutputColumnType.Text.ToString())
                {
                    poc = new PeriodTableOutputColumn();
                    poc.ColumnType = PeriodTableOutputColumnType.Text;
                    poc.Name = ocNode.Value("@name");
                    poc.Format = ocNode.Value("@format");
                    OutputColumns.Add(poc);
                }
            }

            // An entry is overwritten only when its element has a text node. An empty or missing
            // element keeps the name already held.
            if (Node.SelectSingleNode("/periodtabletask/translation/january/text()") != null)
            {
                CustomTranslation.Months[0] = Node.Value("/periodtabletask/translation/january/text()");
            }

            if (Node.SelectSingleNode("/periodtabletask/translation/february/text()") != null)
            {
                CustomTranslation.Months[1] = Node.Value("/periodtabletask/translation/february/text()");
            }

            if (Node.SelectSingleNode("/periodtabletask/translation/march/text()") != null)
            {
                CustomTranslation.Months[2] = Node.Value("/periodtabletask/translation/march/text()");
            }

            if (Node.SelectSingleNode("/periodtabletask/translation/april/text()") != null)
            {
                CustomTranslation.Months[3] = Node.Value("/periodtabletask/translation/april/text()");
            }

            if (Node.SelectSingleNode("/periodtabletask/translation/may/text()") != null)
            {
                CustomTranslation.Months[4] = Node.Value("/periodtabletask/translation/may/text()");
            }

            if (Node.SelectSingleNode("/periodtabletask/translation/june/text()") != null)
            {
                CustomTranslation.Months[5] = Node.Value("/periodtabletask/translation/june/text()");
            }

            if (Node.SelectSingleNode("/periodtabletask/translation/july/text()") != null)
            {
                CustomTranslation.Months[6] = Node.Value("/periodtabletask/translation/july/text()");
            }

            if (Node.SelectSingleNode("/periodtabletask/translation/august/text()") != null)
            {
                CustomTranslation.Months[7] = Node.Value("/periodtabletask/translation/august/text()");
            }

            if (Node.SelectSingleNode("/periodtabletask/translation/september/text()") != null)
            {
                CustomTranslation.Months[8] = Node.Value("/periodtabletask/translation/september/text()");
            }

            if (Node.SelectSingleNode("/periodtabletask/translation/october/text()") != null)
            {
                CustomTranslation.Months[9] = Node.Value("/periodtabletask/translation/october/text()");
            }

            if (Node.SelectSingleNode("/periodtabletask/translation/november/text()") != null)
            {
                CustomTranslation.Months[10] = Node.Value("/periodtabletask/translation/november/text()");
            }

            if (Node.SelectSingleNode("/periodtabletask/translation/december/text()") != null)
            {
                CustomTranslation.Months[11] = Node.Value("/periodtabletask/translation/december/text()");
            }

            if (Node.SelectSingleNode("/periodtabletask/translation/monday/text()") != null)
            {
                CustomTranslation.Days[0] = Node.Value("/periodtabletask/translation/monday/text()");
            }

            if (Node.SelectSingleNode("/periodtabletask/translation/tuesday/text()") != null)
            {
                CustomTranslation.Days[1] = Node.Value("/periodtabletask/translation/tuesday/text()");
            }

            if (Node.SelectSingleNode("/periodtabletask/translation/wednesday/text()") != null)
            {
                CustomTranslation.Days[2] = Node.Value("/periodtabletask/translation/wednesday/text()");
            }

            if (Node.SelectSingleNode("/periodtabletask/translation/thursday/text()") != null)
            {
                CustomTranslation.Days[3] = Node.Value("/periodtabletask/translation/thursday/text()");
            }

            if (Node.SelectSingleNode("/periodtabletask/translation/friday/text()") != null)
            {
                CustomTranslation.Days[4] = Node.Value("/periodtabletask/translation/friday/text()");
            }

            if (Node.SelectSingleNode("/periodtabletask/translation/saturday/text()") != null)
            {
                CustomTranslation.Days[5] = Node.Value("/periodtabletask/translation/saturday/text()");
            }

            if (Node.SelectSingleNode("/periodtabletask/translation/sunday/text()") != null)
            {
                CustomTranslation.Days[6] = Node.Value("/periodtabletask/translation/sunday/text()");
            }
        }
    }
}
