using System;
using System.Data;
using System.Collections.Generic;
using System.Collections;

using System.IO;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using System.Runtime.CompilerServices;
using Microsoft.SqlServer.Dts.Runtime;

namespace MELMETIX.SSIS.CustomTasks.SimpleExcelDataReader
{
  /// <summary>
  /// Datatype for the internal database
  /// </summary>
  public class InternalDBDatatype
  {
    private string datatype;
    private int length;
    private int precision;
    private int scale;

    public string Datatype
    {
      get { return this.datatype; }
      set { this.datatype = value; }
    }

    public int Precision
    {
      get { return this.precision; }
      set { this.precision = value; }
    }

    public int Length
    {
      get { return this.length; }
      set { this.length = value; }
    }

    public int Scale
    {
      get { return this.scale; }
      set { this.scale = value; }
    }

    public override string ToString()
    {
      return string.Format("{0}:P({1}):S({2}):L({3})", new object[] { this.datatype, this.precision, this.scale, this.length });
    }
  }

  /// <summary>
  /// Represents a Excel data file using a disconnected set of tables that work internally as a small database.
  /// </summary>
  public class ExcelFileDatabase
  {
    protected List<ErpTable> tables = new List<ErpTable>();
    /// <summary>
    /// Tables contained in this source
    /// </summary>
    public List<ErpTable> Tables
    {
      get { return tables; }
      set { tables = value; }
    }

    private DataSet excelDataSet;
    private string ExcelFile = string.Empty;

    
    /// <summary>
    /// Flat indicating if the first row of an Excel file is a header
    /// </summary>
    public bool IsFirstRowHeader
    {
      get { return isFirstRowHeader; }
      set { isFirstRowHeader = value; }
    }
    
    private bool isFirstRowHeader = true;

    /// <summary>
    /// Resets every field to its default, so a workbook name or header choice never carries over;
    /// the header flag always returns to true here and is only overridden after this call.
    /// </summary>
    private void ResetBaseItem()
    {
      this.ExcelFile = string.Empty;
      excelDataSet = null;
      isFirstRowHeader = true;
      _baseStrippedName = string.Empty;
      _displaName = string.Empty;
    }

    /// <summary>
    /// Create a blank ExcelFileDatabase
    /// </summary>
    public ExcelFileDatabase(){
      this.ResetBaseItem();
    }

    /// <summary>
    /// Creates a new Excel file datasource
    /// </summary>
    /// <param name="filePath"></param>
    /// <param name="firstRowColumnNames"></param>
    public ExcelFileDatabase(string filePath, bool firstRowColumnNames)
    {
      this.ResetBaseItem();
      //Some initial puz-bits
      isFirstRowHeader = firstRowColumnNames;
      try
      {
        var name = new System.IO.FileInfo(filePath);
        // Strips the extension from the file name and replaces each non-alphanumeric character
        // with an underscore, so "Sales 2.xlsx" gives "Sales_2".
        _baseStrippedName = GetStrippedItemName(name.Name.Replace(System.IO.Path.GetExtension(name.Name), ""));
        _displaName = name.Name.Replace(System.IO.Path.GetExtension(name.Name), "");
        ExcelFile = filePath;
      }
      catch (Exception ex)
      {
        // Rethrows with the original message but the inner exception of the caught one, so the
        // caught exception's own stack trace is not kept.
        throw new Exception(ex.Message, ex.InnerException);
      }

      // Loading runs only after ExcelFile is set, because LoadDataSet reads the path back through
      // ExcelConnection.
      LoadDataSet();
    }

    /// <summary>
    /// Load the DataSet Using ExcelDataReader
    /// </summary>
    private void LoadDataSet(){
      // A missing file or a path containing neither ".xls" nor ".xlsx" loads nothing and throws
      // nothing; excelDataSet stays null and later lookups return empty lists or null.
      if(File.Exists(this.ExcelConnection) && IsValidExcelFileExtension(this.ExcelConnection)){
        Excel.IExcelDataReader excelReader = null;
        try{
          //Open a file stream
          FileStream stream = File.Open(this.ExcelConnection, FileMode.Open, FileAccess.Read);

          // Any extension other than ".xlsx" falls through to the binary reader, the same as
          // ".xls".
          switch (System.IO.Path.GetExtension(this.ExcelConnection).ToLower()){
            case ".xlsx":
              excelReader = Excel.ExcelReaderFactory.CreateOpenXmlReader(stream);
              break;
            case ".xls":
              excelReader = Excel.ExcelReaderFactory.CreateBinaryReader(stream);
              break;
            default:
              excelReader = Excel.ExcelReaderFactory.CreateBinaryReader(stream);
              break;
          }

          // The header flag has to be set before AsDataSet, because it decides whether the first
          // row becomes column names or data.
          excelReader.IsFirstRowAsColumnNames = this.isFirstRowHeader;
         
          //Load the data ...
          this.excelDataSet = excelReader.AsDataSet(true);
          
          //Clean shit
          foreach(DataTable dt in excelDataSet.Tables){
            // The index only advances when no column is removed, because RemoveAt shifts the next
            // column into slot i.
            for(int i = 0; i < dt.Columns.Count; ){
              // Columns typed DBNull or Object carry no usable single type and are dropped here,
              // so every later step sees only typed columns.
              if (dt.Columns[i].DataType.FullName == "System.DBNull" || dt.Columns[i].DataType.FullName == "System.Object"){
                dt.Columns.RemoveAt(i);
              }
              else{
                i++;
              }
            }
          }
          
          
        }
        catch(Exception ex){
          // Any read failure is rethrown the same way as in the constructor, and the finally block
          // still closes and disposes the reader.
          throw new Exception(ex.Message, ex.InnerException);
        }
        finally{
          if(excelReader != null){
            excelReader.Close();
            excelReader.Dispose();
          }
        }
      }
    }


    private string _baseStrippedName = string.Empty;
    public string BaseStrippedName
    {
      get { return _baseStrippedName; }
    }

    private string _displaName = string.Empty;
    public string DisplayName
    {
      get { return _displaName; }
    }

    public string GetSheetBaseName(string sheetTableName)
    {
      // The file's stripped name and the sheet name are joined with "$" and then stripped again,
      // so "$" also becomes "_": "Sales_2" and "Sheet1" give "Sales_2_Sheet1".
      return GetStrippedItemName(BaseStrippedName + "$" + sheetTableName);
    }

    public string GetSheetDisplayName(string sheetTableName)
    {
      return DisplayName + ":" + sheetTableName;
    }

    public string ExcelConnection
    {
      get { return ExcelFile; }
    }
    

    private string GetStrippedItemName(string name)
    {
      return System.Text.RegularExpressions.Regex.Replace(name, "[^A-Za-z0-9]", "_");
    }

    /// <summary>
    /// Get table names, and optionally view names of the current ExcelFile
    /// </summary>
    /// <param name="includeViews">true if view names are to be returned as well as table names</param>
    /// <returns>List of strings indicating the table names/view names</returns>
    public List<string> GetTables(bool includeViews)
    {
      // Only sheet names from the loaded DataSet are returned; includeViews is not used, and an
      // unloaded file gives an empty list.
      List<string> ProcedureList = new List<string>();

      if (excelDataSet != null && excelDataSet.Tables.Count > 0){
        foreach(DataTable dt in excelDataSet.Tables){
          ProcedureList.Add(dt.TableName);
        }
      }
      return ProcedureList;
    }


    /// <summary>
    /// Reads in a table and caches it in the Tables list, optionally reading in all columns
    /// </summary>
    /// <param name="TableName">table to read with optional catalog prefix</param>
    /// <param name="ReadColumns">true if we also want to read in the columns</param>
    /// <returns>ErpTable class for the read table, null if the table can't be loaded</returns>
    public ErpTable ReadTable(string TableName, bool ReadColumns)
    {
      ErpTable theTable = null;

      // Locate the Table in the tables list if it already has been loaded
      foreach (ErpTable et in Tables){
        // Lookup in the cache ignores case, so asking for "sheet1" returns a table cached as
        // "Sheet1".
        if (string.Compare(et.Name, TableName, true) == 0){
          theTable = et;
          break;
        }
      }

      //If we must...
      if (theTable == null && excelDataSet != null && excelDataSet.Tables.Count > 0){
        int i;
        // When no cached table matches, the loaded sheets are searched, again ignoring case; Id is
        // the sheet's one-based position.
        for (i = 0; i < excelDataSet.Tables.Count; i++){
          DataTable dr = excelDataSet.Tables[i];
          //Read the first Row for Column Names or index the first
          if(string.Compare(dr.TableName, TableName, true) == 0){
            theTable = new ErpTable();

            theTable.Id = i + 1;
            string n = dr.TableName;
            
            theTable.Catalog = ExcelFile; ;
            theTable.Name = n;
            theTable.BaseName = theTable.Name;
            this.Tables.Add(theTable);
           
            // This extra increment skips the sheet right after a match.
            ++i;
          }
        }
        
      }

      // Columns are read only once per cached table; a table that already has columns is returned
      // as it is.
      if (ReadColumns && theTable != null &&
          theTable.Columns != null && theTable.Columns.Count == 0){
       
        // Reference the cached table list copy of the table
        ErpTable targetOdbcTable = Tables[Tables.IndexOf(theTable)];

        if (targetOdbcTable.Columns == null || targetOdbcTable.Columns.Count == 0){

          System.Data.DataColumn[] ccols = GetTableColumns(targetOdbcTable.Name);

          for (int i = 0; i < ccols.Length; i++){
            try{
              var column = ccols[i] as DataColumn;
              // Create a new column from the current row
              ErpSourceColumn col = new ErpSourceColumn();
              col.Id = i + 1;

              col.Name = column.ColumnName; 
              col.BaseName = col.Name;
                
              // Only typed columns are added to the table, matching the columns LoadDataSet keeps.
              if (column.DataType.FullName != "System.DBNull" && column.DataType.FullName != "System.Object"){
                theTable.Columns.Add(col);
              }
            }
            //If we have an exception reading the columns...
            //we can't really do anything so just bail out
            catch
            {
              // If building any column fails, all columns added so far are cleared, so the table
              // ends up with either a full column list or none.
              theTable.Columns.Clear();
              break;
            }
          }
        }
      }
      return theTable;
    }
    
    /// <summary>
    /// Uses the metadata info to convert to a matching Datatype supported by System.Data.ODBC
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public static InternalDBDatatype ConvertOdbcDbType(Type type, int precision, int scale, int length)
    {
      //http://publib.boulder.ibm.com/infocenter/mptoolic/v1r0m1/topic/coj-idsjava75db2/com.informix.doc/ids_jdbc_032.htm
      //http://msdn.microsoft.com/library/default.asp?url=/library/en-us/dnvstud/html/VB7DataTyp.asp

      InternalDBDatatype dataType = new InternalDBDatatype();
      
      // A null type returns a datatype with every field unset; an unlisted type throws.
      if (type != null){
        switch (type.FullName){
          case "System.String":
            dataType.Datatype = "nvarchar";
            dataType.Length = 100;
            // String lengths are rounded up to a fixed size: up to 100 stays 100, 101 to 256 gives
            // 256, 257 to 512 gives 512, 513 to 1024 gives 1024, and anything above 1024 gives
            // 4000; 300 becomes 512.
            if (length <= 256 && length > 100) dataType.Length = 256;
            else if (length > 256 && length <= 512) dataType.Length = 512;
            else if (length > 512 && length <= 1024) dataType.Length = 1024;
            else if (length > 1024) dataType.Length = 4000;

            dataType.Precision = 0;
            dataType.Scale = 0;
            break;
          case "System.Int16":
          case "System.Int32":
            dataType.Datatype = "int";
            dataType.Length = 0;
            dataType.Precision = 0;
            dataType.Scale = 0;
            break;
          case "System.Int64":
            dataType.Datatype = "bigint";
            dataType.Length = 0;
            dataType.Precision = 0;
            dataType.Scale = 0;
            break;
          case "System.Byte[]":
            dataType.Datatype = "binary";
            dataType.Length = length;
            dataType.Precision = 0;
            dataType.Scale = 0;
            break;
          case "System.Double":
          case "System.Decimal":
            dataType.Datatype = "decimal";
            dataType.Length = 0;
            // Doubles and decimals both map to a fixed decimal(38,20), whatever precision and
            // scale were passed in.
            dataType.Precision = 38;
            dataType.Scale = 20;
            break;
          case "System.DateTime":
            dataType.Datatype = "datetime";
            dataType.Length = 0;
            dataType.Precision = 0;
            dataType.Scale = 0;
            break;
          case "System.Boolean":
          case "System.Byte":
            dataType.Datatype = "bit";
            dataType.Length = 0;
            dataType.Precision = 0;
            dataType.Scale = 0;
            break;
          case "System.TimeSpan":
            dataType.Datatype = "datetime";
            dataType.Length = 0;
            dataType.Precision = 0;
            dataType.Scale = 0;
            break;
          case "System.GUID":
          case "System.Guid":
            dataType.Datatype = "uniqueidentifier";
            dataType.Length = 0;
            dataType.Precision = 0;
            dataType.Scale = 0;
            break;
          default:
            // Any type without a case here fails the whole conversion instead of picking a
            // default.
            throw new Exception("Unknown datatype: " + type.ToString());
         }
      }
      return dataType;
    }

    /// <summary>
    /// Retrieves the whole table for preview purposes
    /// </summary>
    /// <param name="tableName">The Table you want to preview</param>
    /// <returns>System.Data.DataTable</returns>
    public DataTable PreviewTable(string tableName, string columnName)
    {
      // Returns null when the sheet cannot be found; otherwise it returns the loaded DataTable
      // itself, which the caller then uses as the row source. columnName is not used.
      DataTable dt = null;
      //If the Table isn't currently read, ReadTable loads it from the loaded workbook
      if (ReadTable(tableName, true) != null){
        dt = excelDataSet.Tables[tableName];
      }
      return dt;
    }

    /// <summary>
    /// Get the table columns
    /// </summary>
    /// <param name="TableName">Table to get columns for</param>
    /// <returns>Array of the table's columns</returns>
    private System.Data.DataColumn[] GetTableColumns(string TableName)
    {
      List<System.Data.DataColumn> lacols = new List<System.Data.DataColumn>();
      try{
        // A sheet with no rows returns no columns even if it has headers, and a name that matches
        // no sheet makes the lookup return null, which is caught below.
        if (excelDataSet != null && excelDataSet.Tables.Count > 0 && excelDataSet.Tables[TableName].Rows.Count > 0){
          DataTable sc = excelDataSet.Tables[TableName];
          if (sc != null){
            foreach (System.Data.DataColumn c in sc.Columns){              
              lacols.Add(c);
            }
          }
        }
      }
      catch{
        lacols = new List<System.Data.DataColumn>(); // so in the case the exception resets the buffer and then bails (which is what calls the method)
      }
      return lacols.ToArray();
    }

    /// <summary>
    /// Tell if acceptable Excel File
    /// </summary>
    /// <param name="filePath">file name or path</param>
    /// <returns>boolean</returns>
    private bool IsValidExcelFileExtension(string filePath){
      bool isValid = false;
      //Add any more file extentions you wish to check for here...
      string[] validExtensions = { ".xls", ".xlsx" };

      //Are we a member of the extensions
      for (int i = 0; i < validExtensions.Length; i++){
        // This is a substring test on the lowercased path, not an extension check, so ".xlsx" also
        // matches ".xls", and a directory name containing ".xls" passes too.
        if (filePath.Trim().ToLower().Contains(validExtensions[i])){
          isValid = true;
          break;
        }
      }
      return isValid;
    }

    
  }//End Class

  /// <summary>
  /// Class to represent tables on disk
  /// Default table structure for format versions 1.5 and older
  /// </summary>
  [Serializable]
  public class ErpTable
  {
    private string name;
    private string baseName;

    private List<ErpColumn> columns = new List<ErpColumn>();
    private string schema;
    private int id;
    private string catalog;

    // Catalog (source file) the table belongs to
    public string Catalog
    {
      get{return catalog;}
      set{catalog = value;}
    }

    // Gets the list of columns in this table
    public List<ErpColumn> Columns
    {
      get{return columns;}
    }
    // Schema (or username) of the object.
    // Different databases like DB2 use the concept of a schema as a "qualified
    // owner" to a database object, similar to SQL Server's concept of 
    // "owner.database.object".
    public string Schema
    {
      get{return schema;}
      set{schema = value;}
    }
    // Name of the table
    public string Name
    {
      get{return name;}
      set{name = value;}
    }
    // this is the name of the table within the database; defaults to Name
    public string BaseName
    {
      // Falls back to Name until BaseName is set explicitly.
      get { return HandleBaseName();}
      set {baseName = value;}
    }
    // Id of the table
    public int Id
    {
      get{return id;}
      set{id = value;}
    }

    // Checks to see if a column already exists
    public bool ColumnExist(string ColumnName)
    {
      foreach (ErpColumn c in Columns){
        if (c.Name.ToLower() == ColumnName.ToLower()){
          return true;
        }
      }
      return false;
    }

    public ErpColumn FindColumn(string name){
      ErpColumn c = null;
      foreach( ErpColumn c2 in this.Columns){
        if(c2.Name.ToLower() == name.ToLower()){
          c = c2;
          break;
        }
      }
      return c;
    }

    private string HandleBaseName()
    {
      string baseName = name;
      //If we have everything calculated
      if (this.baseName != null){
        baseName = this.baseName;
      }
      return baseName;
    }
  }

  /* Describes a column in a table.
   * THis included information such as the type of data represeted, internal id, precision
   * 
   */
  [Serializable]
  public abstract class ErpColumn
  {
    
    protected string name;
    protected string baseName;

    private InternalDBDatatype dataType;
    
    /// <summary>
    /// Stores the information as accurrately as possible to be mapped to a internal database type
    /// </summary>
    public InternalDBDatatype DataType
    {
      get{return dataType;}
      set{dataType = value;}
    }

    // Name of the column
    public string Name
    {
      get{return name;}
      set{name = value;}
    }

    // the basename uses the calc_ prefix ... this is the name of the column within the database
    public string BaseName
    {
      get { return HandleBaseName(); }
      set { baseName = value; }
    }

    /// <summary>
    /// Plain columns use Name as their base name; subclasses override this to apply their own
    /// naming.
    /// </summary>
    protected virtual string HandleBaseName()
    {
      return name;
    }

    public virtual string DatabaseColumnExpression()
    {
      return ("\"" + Name + "\"");
    }
  }

  // Used for real table columns
  public class ErpSourceColumn : ErpColumn
  {
    // Id of the column
    private int id = -1;
    public int Id
    {
      get{return id;}
      set{id = value;}
    }

    // Position of the column
    // For ODBC sources, the construct works the same as SQL Server, where
    // position is a second level sort and the id the first, meaning that
    // duplicate positions are ok and will preserve order.
    private int sqlcolid = -1;
    public int SqlColId
    {
      get{return sqlcolid;}
      set{sqlcolid = value;}
    }
    protected override string HandleBaseName()
    {
      string baseName = name;
      //If we have everything calculated
      if (this.baseName != null){
        baseName = this.baseName;
      }
      return baseName;
    }
  }

  // Used for calculated table columns
  public class ErpCalculatedColumn : ErpColumn
  {
    // Expression
    public string Expression
    {
      get; set;
    }

    // Columns Contained in the Expression
    private List<string> columns = new List<string>();
    public List<string> Columns
    {
      get{return columns;}
      set{columns = value;}
    }

    /// <summary>
    /// Calculated Column Names are converted slightly differently
    /// </summary>
    /// <returns></returns>
    protected override string HandleBaseName()
    {
      // Calculated columns always get a "calc_" prefix, and any value assigned to BaseName is
      // ignored.
      return String.Concat("calc_", Name);
    }

    #region ODBC_formatClass

    // Gets the expression for the calculated column using the current datasource format.
    // This code replaces placeholders with the actual column names. Placeholders are specified
    // using "?" in the expression.   
    public override string DatabaseColumnExpression()
    {
      // Retrieve the base expression
      string expr = Expression;

      // Go through the expression and replace column placeholders
      int pos = expr.IndexOf("?");
      // Each "?" takes the next entry of Columns in order, so the expression needs at least as
      // many entries as placeholders, or the indexer throws.
      int i = 0;
      while(pos >= 0)
      {
        // Replace character
        expr=expr.Remove(pos, "?".Length);
        expr=expr.Insert(pos, string.Format("\"{0}\"", Columns[i]));

        // Check to see if more columns are in queue
        i++;
        // The search restarts after the inserted name, so a "?" inside a column name is not
        // replaced again.
        pos = expr.IndexOf("?", pos+1);

      }
      // Append the calculated column name so it can be referenced in a mapping
      expr = expr + " as \"" + name + "\"";

      // Return calculated string expression
      return expr;
    }

    #endregion




  }

  /// <summary>
  /// Represents a (four) table within an Excel file
  /// </summary>
  [Serializable]
  public class ExcelTable:ErpTable
  {
    /// <param name="erptable"></param>
    public ExcelTable(ErpTable erptable)
    {
      // Columns are copied by reference, so both tables share the same column objects.
      this.BaseName = erptable.BaseName;
      this.Catalog = erptable.Catalog;
      this.Id = erptable.Id;
      this.Name = erptable.Name;
      this.Schema = erptable.Schema;
      foreach (ErpColumn erpc in erptable.Columns)
      {
        this.Columns.Add(erpc);
      }
    }

    private string fileName;
    public string FileName
    {
      get { return fileName; }
      set { fileName = value; }
    }


    private string sheetName;
    public string SheetName
    {
      get { return sheetName; }
      set { sheetName = value; }
    }

  }

  internal class ErrorObject
  {
   public bool isError;
   public string errorText;

    
   public ErrorObject()
   {
     isError = false;
     errorText = null;
   } //ErrorObject

  public void  setError(bool IsError, string ErrorText)
  {
     isError= IsError;
     errorText=ErrorText;
   } //ErrorObject
  }//ErrorObject

  /// <summary>
  /// This is a helper class for the SimpleExcelReader Component
  /// </summary>
  internal class SimpleExcelReaderData
  {
    public SimpleExcelReaderData()
    {

    }
    /// <summary>
    /// Takes an ADO.net type and finds the corresponding PipelineBuffer type
    /// This is used when your source connects to a managed data provider.
    /// </summary>
    /// <param name="inputType">An ADO.NET type</param>
    /// <returns>A PipelineBuffer type</returns>
    public Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType DataRecordTypeToBufferType(Type inputType)
    {
      Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType returnType;
      switch (inputType.FullName)
      {
        case "System.String":
          returnType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_WSTR; //default to unicode string
          break;
        case "System.Byte":
          returnType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_UI1;
          break;
        case "System.DateTime":
          returnType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIMESTAMP; ;
          break;
        case "System.Decimal":
          returnType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_NUMERIC;
          break;
        case "System.Guid":
          returnType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_GUID;
          break;
        case "System.Int16":
          returnType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_I2;
          break;
        case "System.Int32":
          returnType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_I4;
          break;
        case "System.Int64":
          returnType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_I8;
          break;
        case "System.Boolean":
          returnType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_BOOL;
          break;
        case "System.Single":
          returnType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_R4;
          break;
        case "System.Double":
          returnType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_R8;
          break;
        case "System.UInt16":
          returnType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_UI2;
          break;
        case "System.UInt32":
          returnType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_UI4;
          break;
        case "System.UInt64":
          returnType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_UI8;
          break;
        default:
          returnType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_WSTR;
          break;
      }
      return returnType;
    }


    /// <summary>
    /// Hook for adjusting a pipeline buffer type before it is used; the type is currently returned unchanged
    /// </summary>
    /// <param name="dt">The current data type as read from the source (any)</param>
    /// <returns>The data type to use in the pipeline buffer</returns>
    public Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType ConvertBufferDataTypeToFitManaged(Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType dt, ref bool isLong){
      return dt;
    }

    /// <summary>
    /// Use this version of the method if your metadata rules are basically the same
    /// as the data sources being used and you don't 
    /// have a need to unpack or repack anything.
    /// </summary>   
    /// <param name="output">The output whose columns are updated</param>
    /// <param name="dataTable">The table the columns are taken from</param>
		public void CreateColumnsFromDataTable2(Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutput100 output ,DataTable dataTable)
		{
			List<string> columnNames = new List<string>();

			//Go through and update or create new columns.
			foreach(DataColumn column in dataTable.Columns){
				//Add this name to our colum name collection ... we use this
				//to track down which columns need to be removed.
				bool isLong = false;
				columnNames.Add(column.ColumnName);
				//Convert the .NET type to a pipeline buffer type ...
				DataType dtype = DataRecordTypeToBufferType(column.DataType);
				//Give the buffer type a chance to be adjusted
				dtype = ConvertBufferDataTypeToFitManaged(dtype, ref isLong);
				
				int length = 0;
				int precision = 0;
				int scale = 0;
				// ANSI string types keep the table locale's code page; every other branch sets it
				// to 0, as Unicode and non-string types do.
				int cp = dataTable.Locale.TextInfo.ANSICodePage;

				//Adjust the provided information by running it through
				//the switch statement.  This will conver the length, precision
				//scale and code page as required.
				switch (dtype)
				{
					case DataType.DT_STR:
					case DataType.DT_TEXT:
						//ANSI strings keep the locale's code page
						length = 2000;
						precision = 0;
						scale = 0;
						break;
					case DataType.DT_WSTR:
						//Assign the string types a length ...
						length = 2000;
						scale = 0;
						precision = 0;
						cp = 0;
						break;
					case DataType.DT_BYTES:
						precision = 0;
						scale = 0;
						cp = 0;
						break;
					case DataType.DT_NUMERIC:
					case DataType.DT_DECIMAL:
						length = 0;
						cp = 0;
						// A DataTable column carries no precision or scale, so a numeric column gets
						// the widest the caps below allow.
						precision = 38;
						scale = 6;
						if (precision > 38)
						{
							precision = 38;
						}
						if (scale > 6)
						{
							scale = 6;
						}
						break;
					default:
						length = 0;
						precision = 0;
						cp = 0;
						scale = 0;
						break;
				}
				bool found = false;

				//Check to see if we have an existing output column with this name
				foreach (IDTSOutputColumn100 col in output.OutputColumnCollection){
					//Checking the same name
					if (col.Name == column.ColumnName)
					{
						//A conversion is possible with the current metadata
						found = true;
						// An existing column is rewritten only when a property differs, which
						// keeps its lineage ID and downstream mappings.
						if(col.DataType != dtype || col.Length != length || col.Precision != precision || col.Scale != scale || col.CodePage != cp){
							//Set the buffer values to the converted internal database values 
							col.SetDataTypeProperties(dtype, length, precision, scale, cp);
							//Adjust the ExternalMetadataColumn properties to the appropriate type
							//The destination adaptor picks up metadata information off the external metadata colelction
              //and this has to coincide with the internal buffer.
							IDTSExternalMetadataColumn100 em = output.ExternalMetadataColumnCollection.FindObjectByID(col.ExternalMetadataColumnID);
							em.Precision = col.Precision;
							em.Length = col.Length;
							em.DataType = col.DataType;
							em.Scale = col.Scale;
						}
					}
				}
				//No Type ... must create a new column of a type of choice (must all be the same)
				if (!found){
					//Build a column and make a new META column ...
					IDTSOutputColumn100 oc = output.OutputColumnCollection.New();
					IDTSExternalMetadataColumn100 em = output.ExternalMetadataColumnCollection.New();
						
					//Set the internal buffer column name
					oc.Name = column.ColumnName;
					//Set the internal buffer properties
					oc.SetDataTypeProperties(dtype, length, precision, scale, cp);

					em.Name = oc.Name;
					em.Precision = oc.Precision;
					em.Length = oc.Length;
					em.DataType = oc.DataType;
					em.Scale = oc.Scale;

					// Linking the output column to its external column by ID lets a later rebuild
					// find and update or remove both together.
					oc.ExternalMetadataColumnID = em.ID;
				}
			}

			//build a list of removed columns (because they don't exist in the DataTable
			//anymore) and remove them from both the external metadata columns and internal buffer columns
			//due to this stage occuring after the column conversion, we won't see any columns they have been added
			//as we are processing the removed columns
			List<IDTSOutputColumn100> removedColumns = new List<IDTSOutputColumn100>();
			foreach (IDTSOutputColumn100 col in output.OutputColumnCollection)
			{
				// deleteme is set when the name is still in the sheet, so columns whose names are
				// not found are the ones collected for removal.
				bool deleteme = false;
				foreach (string name in columnNames)
				{
					if (col.Name == name)
					{
						deleteme = true;
						break;
					}
				}
				if (!deleteme)
				{
					removedColumns.Add(col);
				}
			}
			// Removal happens after the scan, because removing items while enumerating the
			// collection would break the loop.
			foreach (IDTSOutputColumn100 col in removedColumns)
			{
				output.ExternalMetadataColumnCollection.RemoveObjectByID(col.ExternalMetadataColumnID);
				output.OutputColumnCollection.RemoveObjectByID(col.ID);
			}
		}//CreateColumnsFromDataTable
	}//End Class

  /// <summary>
  /// SSIS PipeComponent Source Component which INTERACTS with Microsoft Excel docucments
  /// </summary>
  [Microsoft.SqlServer.Dts.Pipeline.DtsPipelineComponentAttribute(
    DisplayName = "MELMETIX Simple DataReader for Microsoft Excel",
    Description = "Provides simple import of data from Excel documents (.xls and .xlsx) without requiring additional component installation",
    ComponentType = ComponentType.SourceAdapter,
    UITypeName = "MELMETIX.SSIS.CustomTasks.SimpleExcelDataReader.ExcelEditorUI, MELMETIX.SSIS.CustomTasks.SimpleExcelDataReader, Version=1.0.0.0, Culture=neutral, PublicKeyToken=787d85345114c88c",
    IconResource = "MELMETIX.SSIS.CustomTasks.SimpleExcelDataReader.Resources.SSIS.ico")]
  public class ExcelReader : PipelineComponent
   {
    private SimpleExcelReaderData readerData;
    private ArrayList columnInformation;

    private System.Data.DataTable table;
    public ExcelReader()
    {
    }
    /// <summary>
    /// Defines the meta data properties which the component hold internally
    /// </summary>
    public override void ProvideComponentProperties()
    {
      // Clears any earlier setup so the component always starts with exactly one output and three
      // custom properties.
      base.RemoveAllInputsOutputsAndCustomProperties();
      base.ComponentMetaData.RuntimeConnectionCollection.RemoveAll();
      base.ComponentMetaData.OutputCollection.New().Name = "Output";

     
      IDTSCustomProperty100 FileName = base.ComponentMetaData.CustomPropertyCollection.New();
      FileName.ExpressionType = DTSCustomPropertyExpressionType.CPET_NOTIFY;
      FileName.Name = "FileName";
      FileName.Value = "";

      IDTSCustomProperty100 Sheet = base.ComponentMetaData.CustomPropertyCollection.New();
      Sheet.ExpressionType = DTSCustomPropertyExpressionType.CPET_NOTIFY;
      Sheet.Name = "Sheet";
      Sheet.Value = "";

      IDTSCustomProperty100 columnHeader = base.ComponentMetaData.CustomPropertyCollection.New();
      columnHeader.ExpressionType = DTSCustomPropertyExpressionType.CPET_NOTIFY;
      columnHeader.Name = "FirstRowColumnNames";
      // An empty value counts as false, since header detection compares against "True" exactly.
      columnHeader.Value = "";   
      
    }
    /// <summary>
    /// We use connection type of Excel ... it's just that we keep all the info here
    /// for simplicity
    /// </summary>
    /// <param name="transaction"></param>
    public override void AcquireConnections(Object transaction)
    {
      // An empty file name passes here so an unconfigured component can still be opened; Validate
      // marks it broken instead.
      if (!System.IO.File.Exists(base.ComponentMetaData.CustomPropertyCollection[@"FileName"].Value.ToString()) && base.ComponentMetaData.CustomPropertyCollection[@"FileName"].Value.ToString() != "")
      {
        throw new Exception("The Excel file " + base.ComponentMetaData.CustomPropertyCollection[@"FileName"].Value.ToString() + " does not exist.");
      }
    }


    public override void ReleaseConnections()
    {

    }
    /// <summary>
    /// Pre execit is called before the component is called.
    /// </summary>
    public override void PreExecute()
    {
      //metadata
      columnInformation = new ArrayList();
      IDTSOutput100 output = base.ComponentMetaData.OutputCollection[0];
      // Only the exact string "True" turns on header rows; "true" or "1" do not.
      bool isFirstRowHeader = (base.ComponentMetaData.CustomPropertyCollection[@"FirstRowColumnNames"].Value.ToString()== "True");
      ExcelFileDatabase excelDB = new ExcelFileDatabase(base.ComponentMetaData.CustomPropertyCollection[@"FileName"].Value.ToString(), isFirstRowHeader);

      // The workbook is reloaded at run time, and table is null if the sheet is missing, which
      // makes PrimeOutput fail.
      table= excelDB.PreviewTable(base.ComponentMetaData.CustomPropertyCollection[@"Sheet"].Value.ToString(), null);
      foreach (IDTSOutputColumn100 outputColumn in output.OutputColumnCollection)
      {
        ColumnInfo colInfo;
        colInfo.BufferColumnIndex = base.BufferManager.FindColumnByLineageID(output.Buffer, outputColumn.LineageID);
        colInfo.ColumnName = outputColumn.Name;
        columnInformation.Add(colInfo);
      }
    }

    /// <summary>
    /// Struct for Data Bufffer
    /// </summary>
    private struct ColumnInfo
    {
      public int BufferColumnIndex;
      public string ColumnName;
    }

    public override void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers)
    {
      IDTSOutput100 output = base.ComponentMetaData.OutputCollection[0];
      PipelineBuffer pipelineBuffer = buffers[0];
      // Dates are clamped to 1753-01-01, the lower bound of the pipeline's timestamp type, when
      // out of range.
      DateTime minDate = new DateTime(1753, 1, 1);
      
      ColumnInfo[] colInfo = null;
      IDataReader reader = table.CreateDataReader();
      while (reader.Read())
      {
        // Buffer indexes are worked out once, from the first row, since all rows share the same
        // fields.
        if (colInfo == null)
        {
          colInfo = new ColumnInfo[reader.FieldCount];
          for (int i = 0; i < reader.FieldCount; i++)
          {
            // The index used is the buffer index found by lineage ID in PreExecute.
            ColumnInfo info = this.FindOutputColumnIndex(reader.GetName(i));
            colInfo[i] = info;
          }
        }
        pipelineBuffer.AddRow();
        for (int i = 0; i < reader.FieldCount; i++)
        {
          ColumnInfo columnIndex = colInfo[i];
          // Sheet columns with no matching output column are skipped.
          if (columnIndex.BufferColumnIndex != -1)
          {
            try
            {
              object value = reader.GetValue(i);
              if (value == DBNull.Value)
              {
                pipelineBuffer.SetNull(columnIndex.BufferColumnIndex);
              }
              else
              {
                var testing = value as DateTime?;
              
                if (testing != null)
                {
                  // Years outside 1753 to 9999 are written as the minimum date with a warning,
                  // instead of failing the row.
                  if (((DateTime)value).Year < 1753 || ((DateTime)value).Year > 9999)
                  {
                    base.ComponentMetaData.FireWarning(0, "MELMETIX Simple Data Reader for Excel", "0: Date value out of range in column " + reader.GetName(i) + " was converted to " + minDate.ToString(), "", 0);
                    pipelineBuffer.SetDateTime(columnIndex.BufferColumnIndex, minDate);
                  }
                  else
                  {
                    pipelineBuffer[columnIndex.BufferColumnIndex] = value;
                  }
                }
                else
                {
                  pipelineBuffer[columnIndex.BufferColumnIndex] = value;
                }
              }
            }
            catch
            {
              // Any date value that fails to write also falls back to the minimum date; any other
              // type that fails becomes null, with a warning.
              if (reader.GetFieldType(i) == System.Type.GetType("System.DateTime"))
              {
                base.ComponentMetaData.FireWarning(0, "MELMETIX Simple Data Reader for Excel", "1: Date value out of range in column " + reader.GetName(i) + " was converted to " + minDate.ToString(), "", 0);
                pipelineBuffer.SetDateTime(columnIndex.BufferColumnIndex, minDate);
              }
              else
              {
                base.ComponentMetaData.FireWarning(0, "MELMETIX Simple Data Reader for Excel", "Value in column " + reader.GetName(i) + " could not be read and was set to NULL", "", 0);
                pipelineBuffer.SetNull(columnIndex.BufferColumnIndex);
              }
            }
          }
        }
      }
      // Marks the end of the rowset so downstream components stop waiting for rows; it is sent
      // even when the sheet has no rows.
      pipelineBuffer.SetEndOfRowset();
    }//PrimeOutput


    /// <summary>
    /// Finds the output column with the given name and gives its buffer
    /// index, looked up in PreExecute
    /// </summary>
    /// <param name="ColumnName"></param>
    /// <returns></returns>
    private ColumnInfo FindOutputColumnIndex(string ColumnName)
    {
      int num = 0;
      ColumnInfo info;
      info = new ColumnInfo();      
      bool found = false;
      // The position counts every output column in order; PreExecute kept each one's buffer index
      // at that position.
      foreach (IDTSOutputColumn100 column in base.ComponentMetaData.OutputCollection[0].OutputColumnCollection)
      {
        if (column.Name == ColumnName)
        {
          info.BufferColumnIndex = ((ColumnInfo)columnInformation[num]).BufferColumnIndex;
          info.ColumnName = column.Name;
          found = true;
          break;
        }
        num++;
      }
      //If we can't find the column ... it's rubbish so return -1 as ordinal
      if (!found)
      {
        info.BufferColumnIndex = -1;
        info.ColumnName = ColumnName;
      }
      return info;
    }//FindOutputColumnIndex


    /// <summary>
    /// Rebuilds the output columns from the selected sheet of the Excel file
    /// </summary>
    public override void ReinitializeMetaData(){
      //metadata
      IDTSOutput100 output = base.ComponentMetaData.OutputCollection[0];
      bool isFirstRowHeader = (base.ComponentMetaData.CustomPropertyCollection[@"FirstRowColumnNames"].Value.ToString() == "True");
      ExcelFileDatabase excelDB = new ExcelFileDatabase(base.ComponentMetaData.CustomPropertyCollection[@"FileName"].Value.ToString(), isFirstRowHeader);

      table = excelDB.PreviewTable(base.ComponentMetaData.CustomPropertyCollection[@"Sheet"].Value.ToString(), null);

      readerData = new SimpleExcelReaderData();
      // Output columns are added, changed or removed to match the sheet's current typed columns.
      readerData.CreateColumnsFromDataTable2(output, table);
    }

    /// <summary>
    /// This method checks to see if the file exists
    /// </summary>
    public override DTSValidationStatus Validate()
    {
      DTSValidationStatus status = DTSValidationStatus.VS_ISVALID;
      // Only checks that the file exists, so an empty or wrong path marks the component broken.
      if (!System.IO.File.Exists(base.ComponentMetaData.CustomPropertyCollection[@"FileName"].Value.ToString()))
      {
        status = DTSValidationStatus.VS_ISBROKEN;
      }
      return status;
    }
  } //ExcelReader
}
