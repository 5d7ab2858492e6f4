/*
 * Holds the settings of a SQL Server data-quality task, stores them as XML and runs them against
 * the database reached through a chosen SSIS connection manager. Named values (a number, three
 * text lengths and a date) are kept once in Values and shared by reference: EmptyValue and each
 * table's update columns point at entries of that list, and Copy and LoadFromXml rebuild those
 * links. Execute first runs the empty-table step, which inserts one placeholder row into each base
 * table that has no rows and is not excluded. It then runs each configured table's own check, in
 * an order derived from the tables' relations. The Sql property builds the same work as script
 * text without running it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Xml;
using Microsoft.SqlServer.Dts.Runtime;
using MELMETIX.Corelib;

namespace MELMETIX.SSIS.CustomTasks.QualityCheck {
  public class QualityCheckData {

    #region Fields
      /// <summary>
      /// Must be assigned before any database work, because the ConnectionManager property searches
      /// this collection; the task sets it just before Execute.
      /// </summary>
      public Connections Connections;
      public TaskHost TaskHost;
      public string ConnectionManagerId;
      /// <summary>
      /// Owns the value objects. EmptyValue and every update column's Value refer to entries here
      /// by reference, and SaveToXml and LoadFromXml link them by Name.
      /// </summary>
      public List<QualityCheckValue> Values;
      public bool EmptyTablesCheck;
      /// <summary>
      /// When null, EmptyExecute and EmptySql do nothing.
      /// </summary>
      public QualityCheckValue EmptyValue;
      /// <summary>
      /// Table names skipped by the empty-table step, compared case-insensitively.
      /// </summary>
      public List<string> EmptyExcludeTables;
      public List<QualityCheckTable> Tables;
    #endregion

    #region Properties
      /// <summary>
      /// Runs a linear search on every read and returns null when no manager's ID matches, so
      /// callers test for null before acquiring a connection.
      /// </summary>
      public ConnectionManager ConnectionManager {
        get {
          ConnectionManager result = null;
          foreach (ConnectionManager manager in Connections) {
            if (string.Compare(manager.ID, ConnectionManagerId, true) == 0) {
              result = manager;
              break;
            }
          }
          return result;
        }
      }
    #endregion

    #region ValidateConnection
      /// <summary>
      /// Returns false with an empty Message when no manager matches. It returns false with the
      /// exception text when acquiring or casting fails. A connection that was acquired is released
      /// at once.
      /// </summary>
      public bool ValidateConnection(out string Message) {
        bool result = true;
        Message = "";
        if (ConnectionManager == null) {
          result = false;
        } else {
          try {
            // The cast requires the manager to return a SqlConnection; any other object throws
            // here and is reported like a connection failure.
            SqlConnection connection = (SqlConnection)ConnectionManager.AcquireConnection(null);
            ConnectionManager.ReleaseConnection(connection);
          } catch (Exception ex) {
            result = false;
            Message = ex.Message;
          }
        }
        return result;
      }
    #endregion

    #region Public
    /// <summary>
    /// Only the lists are created here; Connections, ConnectionManagerId, EmptyValue and TaskHost
    /// stay unset until they are assigned or loaded.
    /// </summary>
    public QualityCheckData() {
      Values = new List<QualityCheckValue>();
      EmptyExcludeTables = new List<string>();
      Tables = new List<QualityCheckTable>();
    }

    /// <summary>
    /// Values are rebuilt as new objects, and EmptyValue and each update column's Value point at
    /// the copies in newData.Values.
    /// </summary>
    public QualityCheckData Copy() {
      QualityCheckData newData = new QualityCheckData();
      foreach (QualityCheckValue value in Values) {
        QualityCheckValue newValue = new QualityCheckValue();
        newData.Values.Add(newValue);
        newValue.Name = value.Name;
        newValue.ByteValue = value.ByteValue;
        newValue.DateValue = value.DateValue;
        newValue.LongValue = value.LongValue;
        newValue.NumericValue = value.NumericValue;
        newValue.ShortValue = value.ShortValue;
      }
      // Connections and TaskHost are shared with the original, not duplicated.
      newData.Connections = this.Connections;
      newData.ConnectionManagerId = this.ConnectionManagerId;
      foreach (string exclude in EmptyExcludeTables) {
        newData.EmptyExcludeTables.Add(exclude);
      }
      newData.EmptyTablesCheck = this.EmptyTablesCheck;
      // IndexOf finds the original by reference and the same position in newData.Values holds its
      // copy, so the copy's links stay inside the copy; EmptyValue must be an entry of Values.
      newData.EmptyValue = this.EmptyValue == null ? null : newData.Values[Values.IndexOf(this.EmptyValue)];
      foreach (QualityCheckTable table in Tables) {
        QualityCheckTable newTable = new QualityCheckTable();
        newData.Tables.Add(newTable);
        newTable.Name = table.Name;
        newTable.ReferentialOnly = table.ReferentialOnly;
        foreach (string key in table.KeyColumns) {
          newTable.KeyColumns.Add(key);
        }
        foreach (QualityCheckUpdateColumn update in table.UpdateColumns) {
          QualityCheckUpdateColumn newUpdate = new QualityCheckUpdateColumn();
          newTable.UpdateColumns.Add(newUpdate);
          newUpdate.Name = update.Name;
          // Requires every update column's Value to be an entry of Values; otherwise IndexOf
          // returns -1 and the indexer throws.
          newUpdate.Value = newData.Values[Values.IndexOf(update.Value)];
          newUpdate.ValueType = update.ValueType;
        }
        foreach (QualityCheckRelationTable relation in table.Relations) {
          QualityCheckRelationTable newRelation = new QualityCheckRelationTable();
          newTable.Relations.Add(newRelation);
          newRelation.Name = relation.Name;
          foreach (QualityCheckRelationKeyPair keyPair in relation.KeyPairs) {
            QualityCheckRelationKeyPair newKeyPair = new QualityCheckRelationKeyPair();
            newRelation.KeyPairs.Add(newKeyPair);
            newKeyPair.FromColumn = keyPair.FromColumn;
            newKeyPair.ToColumn = keyPair.ToColumn;
          }
        }
      }
      newData.TaskHost = this.TaskHost;
      return newData;
    }

    protected string EmptyTableSql(string Table, SqlCommand Command) {
      string result = "";
      // select top 1 1 yields NULL only when the table has no rows, so the insert runs only for an
      // empty table.
      result += string.Format("if (select top 1 1 from {0}) is null begin\n", Table.Quote('"'));
      result += string.Format("insert into {0} (", Table.Quote('"'));
      List<EmptyColumnInfo> columns = new List<EmptyColumnInfo>();
      SqlConnection connection = (SqlConnection)ConnectionManager.AcquireConnection(null);
      // build the column list
      foreach (DataRow row in connection.GetSchema("Columns", new string[] { null, null, Table, null }).Rows) {
        // Asks sys.columns whether the column is an identity, matching on table name and column
        // name only.
        SqlCommand identityCommand = new SqlCommand() { Connection = connection, CommandTimeout = 0, CommandText = "select c.is_identity from sys.columns c, sys.tables t where t.name = @TableName and c.object_id = t.object_id and c.name = @ColumnName" };
        identityCommand.Parameters.AddWithValue("@TableName", Table);
        identityCommand.Parameters.AddWithValue("@ColumnName", row["COLUMN_NAME"].ToString());
        SqlDataReader identityReader = identityCommand.ExecuteReader();
        // A column is kept only when the lookup returns a row and is_identity is not true, so
        // identity columns and columns the lookup does not find get no entry in the insert list.
        if (identityReader.Read() && (identityReader[0].ToString() != "True")) {
          EmptyColumnInfo info = new EmptyColumnInfo();
          columns.Add(info);
          info.Name = row["COLUMN_NAME"].ToString();
          info.DataType = row["DATA_TYPE"].ToString();
          // Non-character types give DBNull here, which becomes an empty string, so Length stays
          // 0.
          if (row["CHARACTER_MAXIMUM_LENGTH"].ToString() != "") {
            info.Length = int.Parse(row["CHARACTER_MAXIMUM_LENGTH"].ToString());
          }
        }
        identityReader.Close();
      }
      // build the field name list
      for(int index = 0; index < columns.Count; index++) {
        if (index > 0) {
          result += ",";
        }
        result += columns[index].Name.Quote('"');
      }
      result += ")\n";
      // build the value list
      result += "values (";
      // A column whose type is in none of the lists below gets DEFAULT: its default, NULL, or for
      // a rowversion (timestamp) its next value.
      for (int index = 0; index < columns.Count; index++) {
        if (index > 0) {
          result += ",";
        }
        if (
          (columns[index].DataType == "bigint") ||
          (columns[index].DataType == "decimal") ||
          (columns[index].DataType == "float") ||
          (columns[index].DataType == "int") ||
          (columns[index].DataType == "money") ||
          (columns[index].DataType == "numeric") ||
          (columns[index].DataType == "real") ||
          (columns[index].DataType == "smallint") ||
          (columns[index].DataType == "smallmoney") ||
          (columns[index].DataType == "tinyint")) {
          // Every numeric type gets the same integer, e.g. -1 from the task's Default value.
          result += this.EmptyValue.NumericValue.ToString();
        } else if (
          (columns[index].DataType == "char") ||
          (columns[index].DataType == "nchar") ||
          (columns[index].DataType == "ntext") ||
          (columns[index].DataType == "nvarchar") ||
          (columns[index].DataType == "text") ||
          (columns[index].DataType == "varchar")) {
          // Picks the longest text that fits the column. With the Default value and a varchar(5)
          // column, 'Unknown' (7) does not fit but 'n/a' (3) does, so ShortValue is used. A
          // char(2) column falls through to ByteValue '-', which is used without a length check.
          if (columns[index].Length >= EmptyValue.LongValue.Length) {
            if (Command == null) {
              result += EmptyValue.LongValue.Quote('\'');
            } else {
              // The parameter name uses the column's position in the insert list, so names are
              // unique within one command and line up with the values clause.
              result += "@Param" + index.ToString();
              Command.Parameters.Add("@Param" + index.ToString(), SqlDbType.NVarChar, 4000).Value = EmptyValue.LongValue;
            }
          } else if (columns[index].Length >= EmptyValue.ShortValue.Length) {
            if (Command == null) {
              result += EmptyValue.ShortValue.Quote('\'');
            } else {
              result += "@Param" + index.ToString();
              Command.Parameters.Add("@Param" + index.ToString(), SqlDbType.NVarChar, 4000).Value = EmptyValue.ShortValue;
            }
          } else {
            if (Command == null) {
              result += EmptyValue.ByteValue.Quote('\'');
            } else {
              result += "@Param" + index.ToString();
              Command.Parameters.Add("@Param" + index.ToString(), SqlDbType.NVarChar, 4000).Value = EmptyValue.ByteValue;
            }
          }
        } else if (
          (columns[index].DataType == "datetime") ||
          (columns[index].DataType == "smalldatetime")) {
          // Written as yyyymmdd for conversion style 112, which reads the same under any language
          // or date-format setting; e.g. 1970-01-01 becomes '19700101'.
          result += string.Format("Convert(datetime, '{0}', 112)", EmptyValue.DateValue.Year.ToString().PadLeft(4, '0') + EmptyValue.DateValue.Month.ToString().PadLeft(2, '0') + EmptyValue.DateValue.Day.ToString().PadLeft(2, '0'));
        } else {
          result += "DEFAULT";
        }
      }
      result += ")\n";
      result += "end";
      ConnectionManager.ReleaseConnection(connection);
      return result;
    }

    /// <summary>
    /// Runs EmptyTableSql as its own command for each base table not in EmptyExcludeTables and
    /// reports each outcome through FireProgress. Nothing happens unless the check is enabled,
    /// EmptyValue is set and the connection manager is found.
    /// </summary>
    protected void EmptyExecute(IDTSComponentEvents componentEvents) {
      if (this.EmptyTablesCheck && (EmptyValue != null)) {
        // FireProgress takes cancel by reference; the value it returns is never read here.
        bool cancel = true;
        componentEvents.FireProgress("Initializing", 0, 0, 0, "Empty Check", ref cancel);
        if (ConnectionManager != null) {
          SqlConnection connection = (SqlConnection)ConnectionManager.AcquireConnection(null);
          try {
            foreach (DataRow row in connection.GetSchema("Tables").Rows) {
              // Views are listed too, but only tables get a placeholder row.
              bool skip = row["TABLE_TYPE"].ToString() != "BASE TABLE";
              foreach (string exclude in EmptyExcludeTables) {
                if (string.Compare(exclude, row["TABLE_NAME"].ToString(), true) == 0) {
                  skip = true;
                  break;
                }
              }
              if (!skip) {
                SqlCommand Command = new SqlCommand();
                Command.Connection = connection;
                Command.CommandTimeout = 0;
                Command.CommandText = EmptyTableSql(row["TABLE_NAME"].ToString(), Command);
                // A count of 1 means the placeholder row was inserted; when the if-branch skipped
                // the insert, no rows are counted, so any other count is reported as no change.
                if (Command.ExecuteNonQuery() == 1) {
                  componentEvents.FireProgress(string.Format("Row inserted in table \"{0}\"", row["TABLE_NAME"].ToString()), 0, 0, 0, "Empty Check", ref cancel);
                } else {
                  componentEvents.FireProgress(string.Format("No changes for table \"{0}\"", row["TABLE_NAME"].ToString()), 0, 0, 0, "Empty Check", ref cancel);
                }
              }
            }
          } finally {
            ConnectionManager.ReleaseConnection(connection);
          }
          componentEvents.FireProgress("Done", 0, 0, 0, "Empty Check", ref cancel);
        }
      }
    }

    /// <summary>
    /// Builds the same per-table batches as EmptyExecute, using inline literals, each followed by a
    /// semicolon and a blank line. It returns an empty string when the check is disabled,
    /// EmptyValue is unset or no manager matches. Reading it queries the database.
    /// </summary>
    public string EmptySql {
      get {
        string result = "";
        if (this.EmptyTablesCheck && (EmptyValue != null) && (ConnectionManager != null)) {
          SqlConnection connection = (SqlConnection)ConnectionManager.AcquireConnection(null);
          foreach (DataRow row in connection.GetSchema("Tables").Rows) {
            bool skip = row["TABLE_TYPE"].ToString() != "BASE TABLE";
            foreach (string exclude in EmptyExcludeTables) {
              if (string.Compare(exclude, row["TABLE_NAME"].ToString(), true) == 0) {
                skip = true;
                break;
              }
            }
            if (!skip) {
              result += EmptyTableSql(row["TABLE_NAME"].ToString(), null);
              result += ";\n\n";
            }
          }
          ConnectionManager.ReleaseConnection(connection);
        }
        return result;
      }
    }

    /// <summary>
    /// Script for the whole task: the empty-table part, then each table's own script in dependency
    /// order. On a relation loop or other error, the message is shown in a message box and the text
    /// built so far is returned.
    /// </summary>
    public string Sql {
      get {
        string result = EmptySql;
        try {
          foreach (QualityCheckTable table in GetOrderedTableList()) {
            result += table.Sql(null);
          }
        } catch (Exception exception) {
          System.Windows.Forms.MessageBox.Show(exception.Message);
        }
        return result;
      }
    }

    /// <summary>
    /// True when no table in List other than Table names Table in its relations; names are compared
    /// case-insensitively. A table's relation to itself is ignored.
    /// </summary>
    protected bool IsLeaf(List<QualityCheckTable> List, QualityCheckTable Table) {
      bool result = true;
      foreach (QualityCheckTable item in List) {
        bool found = false;
        if (item != Table) {
          foreach (QualityCheckRelationTable relation in item.Relations) {
            if (string.Compare(relation.Name, Table.Name, true) == 0) {
              found = true;
              break;
            }
          }
        }
        if (found) {
          result = false;
          break;
        }
      }
      return result;
    }

    /// <summary>
    /// Repeatedly takes the first table that no remaining table references and inserts it at the
    /// front, so every table ends up after the tables it names. For example, if Orders relates to
    /// Customers, Orders is taken first, then Customers is placed ahead of it, giving Customers,
    /// Orders. It throws when no remaining table qualifies.
    /// </summary>
    protected List<QualityCheckTable> GetOrderedTableList() {
      List<QualityCheckTable> resultList = new List<QualityCheckTable>();
      List<QualityCheckTable> completeList = new List<QualityCheckTable>();
      foreach (QualityCheckTable table in Tables) {
        completeList.Add(table);
      }
      bool OK = true;
      while (completeList.Count > 0) {
        foreach (QualityCheckTable table in completeList) {
          OK = IsLeaf(completeList, table);
          if (OK) {
            resultList.Insert(0, table);
            completeList.Remove(table);
            // Leaving the foreach right after Remove is needed, because continuing to enumerate a
            // list that was just changed would throw.
            break;
          }
        }
        // OK is false here only when a full pass found no unreferenced table, which means the
        // remaining tables reference each other in a cycle.
        if (!OK) {
          string message = "A loop was found between the tables ";
          // Joins the names as e.g. 'A, B and C' for three tables, or 'A and B' for two.
          for (int index = 0; index < completeList.Count; index++) {
            if (index == (completeList.Count - 1)) {
              message += " and ";
            } else if (index > 0) {
              message += ", ";
            }
            message += completeList[index].Name;
          }
          throw new Exception(message);
        }
      }
      return resultList;
    }

    /// <summary>
    /// The empty-table step runs first, then each table's Execute receives this object in
    /// dependency order. A relation loop throws only after the empty-table step has already run.
    /// </summary>
    public void Execute(IDTSComponentEvents componentEvents) {
      this.EmptyExecute(componentEvents);
      bool cancel = true;

      componentEvents.FireProgress("Initializing", 0, 0, 0, "Table Check", ref cancel);
      foreach (QualityCheckTable table in GetOrderedTableList()) {
        table.Execute(this, componentEvents);
      }
      componentEvents.FireProgress("Done", 0, 0, 0, "Table Check", ref cancel);
    }
    #endregion
    
    #region LoadFromXml/SaveToXML
      /// <summary>
      /// Writes the qualitychecktask element with the connection id, values, empty-check settings
      /// and tables. Links to values are stored by Name, so LoadFromXml can only restore them when
      /// value names are distinct.
      /// </summary>
      public void SaveToXml(XmlDocument Doc) {
        XmlNode TopNode = Doc.AddTag("qualitychecktask");
        TopNode.AddTag("connection").AddAttribute("id", this.ConnectionManagerId);
        XmlNode values = TopNode.AddTag("values");
        foreach (QualityCheckValue value in Values) {
          XmlNode node = values.AddTag("value");
          node.AddAttribute("name", value.Name);
          node.AddTag("numeric").AddText(value.NumericValue.ToString());
          node.AddTag("byte").AddText(value.ByteValue);
          node.AddTag("short").AddText(value.ShortValue);
          node.AddTag("long").AddText(value.LongValue);
          // Written as year, two-digit month and two-digit day, e.g. 19700101, the layout
          // LoadFromXml splits at positions 0, 4 and 6.
          node.AddTag("date").AddText(value.DateValue.Year.ToString() + value.DateValue.Month.ToString().PadLeft(2, '0') + value.DateValue.Day.ToString().PadLeft(2, '0'));
        }
        XmlNode Empty = TopNode.AddTag("empty");
        Empty.AddAttribute("enabled", this.EmptyTablesCheck.ToString());
        if (this.EmptyValue != null) {
          Empty.AddAttribute("value", EmptyValue.Name);
        } else {
          // An unset EmptyValue is saved as an empty name.
          Empty.AddAttribute("value", "");
        }
        XmlNode ExcludeTables = Empty.AddTag("exclude");
        foreach (string exclude in EmptyExcludeTables) {
          ExcludeTables.AddTag("table").AddAttribute("name", exclude);
        }
        XmlNode Tables = TopNode.AddTag("tables");
        foreach (QualityCheckTable table in this.Tables) {
          XmlNode Table = Tables.AddTag("table");
          Table.AddAttribute("name", table.Name);
          Table.AddAttribute("referentialonly", table.ReferentialOnly.ToString());
          XmlNode Key = Table.AddTag("key");
          foreach (string key in table.KeyColumns) {
            Key.AddTag("column").AddAttribute("name", key);
          }
          XmlNode Update = Table.AddTag("update");
          foreach (QualityCheckUpdateColumn column in table.UpdateColumns) {
            XmlNode UpdateColumn = Update.AddTag("column");
            UpdateColumn.AddAttribute("name", column.Name);
            UpdateColumn.AddAttribute("value", column.Value.Name);
            // The enum name is lower-cased; LoadFromXml parses it ignoring case.
            UpdateColumn.AddAttribute("type", column.ValueType.ToString().ToLower());
          }
          foreach (QualityCheckRelationTable relation in table.Relations) {
            XmlNode Relation = Table.AddTag("relation");
            Relation.AddAttribute("name", relation.Name);
            foreach (QualityCheckRelationKeyPair keyPair in relation.KeyPairs) {
              XmlNode KeyPair = Relation.AddTag("keypair");
              KeyPair.AddAttribute("from", keyPair.FromColumn);
              KeyPair.AddAttribute("to", keyPair.ToColumn);
            }
          }
        }
      }

      /// <summary>
      /// The absolute XPath expressions are evaluated from the root of the document that owns Node.
      /// Values are read before anything that refers to them, so EmptyValue and update columns can
      /// be linked by name.
      /// </summary>
      public void LoadFromXml(XmlNode Node) {
        ConnectionManagerId = Node.Value("/qualitychecktask/connection/@id");
        Values.Clear();
        foreach (XmlNode valueNode in Node.SelectNodes("/qualitychecktask/values/value")) {
          QualityCheckValue value = new QualityCheckValue();
          Values.Add(value);
          value.Name = valueNode.Value("@name");
          // The numeric text must be an integer; int.Parse throws otherwise.
          value.NumericValue = int.Parse(valueNode.Value("numeric/text()"));
          value.ByteValue = valueNode.Value("byte/text()", "");
          value.ShortValue = valueNode.Value("short/text()", "");
          value.LongValue = valueNode.Value("long/text()", "");
          // Needs at least eight digits in yyyymmdd form; '19700101' becomes 1970-01-01.
          value.DateValue = new DateTime(int.Parse(valueNode.Value("date/text()").Substring(0, 4)), int.Parse(valueNode.Value("date/text()").Substring(4, 2)), int.Parse(valueNode.Value("date/text()").Substring(6, 2)));
        }
        EmptyTablesCheck = bool.Parse(Node.Value("/qualitychecktask/empty/@enabled"));
        // Links EmptyValue to the first value whose Name equals the saved name under a
        // case-sensitive compare; when no name matches, EmptyValue keeps its previous value.
        foreach (QualityCheckValue value in Values) {
          if (string.Compare(value.Name, Node.Value("/qualitychecktask/empty/@value", true)) == 0) {
            EmptyValue = value;
            break;
          }
        }
        foreach (XmlNode excludeTable in Node.SelectNodes("/qualitychecktask/empty/exclude/table")) {
          EmptyExcludeTables.Add(excludeTable.Value("@name"));
        }
        foreach (XmlNode tableNode in Node.SelectNodes("/qualitychecktask/tables/table")) {
          QualityCheckTable table = new QualityCheckTable();
          Tables.Add(table);
          table.Name = tableNode.Value("@name");
          table.ReferentialOnly = bool.Parse(tableNode.Value("@referentialonly"));
          foreach (XmlNode keyColumn in tableNode.SelectNodes("key/column")) {
            table.KeyColumns.Add(keyColumn.Value("@name"));
          }
          foreach (XmlNode updateNode in tableNode.SelectNodes("update/column")) {
            QualityCheckUpdateColumn update = new QualityCheckUpdateColumn();
            update.Name = updateNode.Value("@name");
            foreach (QualityCheckValue value in Values) {
              if (string.Compare(value.Name, updateNode.Value("@value", true)) == 0) {
                update.Value = value;
                break;
              }
            }
            // Accepts the lower-cased names written by SaveToXml and throws on a name the enum
            // does not define.
            update.ValueType = (QualityCheckValueType)Enum.Parse(typeof(QualityCheckValueType), updateNode.Value("@type"), true);
            // An update column whose value name matches no entry is dropped rather than kept with
            // a null Value.
            if (update.Value != null) {
              table.UpdateColumns.Add(update);
            }
          }
          foreach (XmlNode relationNode in tableNode.SelectNodes("relation")) {
            QualityCheckRelationTable relation = new QualityCheckRelationTable();
            table.Relations.Add(relation);
            relation.Name = relationNode.Value("@name");
            foreach (XmlNode keyPairNode in relationNode.SelectNodes("keypair")) {
              QualityCheckRelationKeyPair keyPair = new QualityCheckRelationKeyPair();
              relation.KeyPairs.Add(keyPair);
              keyPair.FromColumn = keyPairNode.Value("@from");
              keyPair.ToColumn = keyPairNode.Value("@to");
            }
          }
        }
      }
    #endregion

    /// <summary>
    /// Column details gathered by EmptyTableSql; Length is 0 when the schema reports no character
    /// length.
    /// </summary>
    protected class EmptyColumnInfo {
      public string Name;
      public string DataType;
      public int Length;
    }
  }
}
