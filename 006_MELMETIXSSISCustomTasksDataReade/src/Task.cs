/*
 * Implements an SSIS source component that reads Google Analytics report data through a custom
 * connection manager and writes it to the data flow's single output. ProvideComponentProperties
 * creates the output, the string custom properties and one runtime connection. Validate calls
 * AreAllPropertiesValid, which copies the properties into fields and resolves the connection
 * manager, and then rebuilds or checks the output columns against the column list parsed from
 * systemColumns. PreExecute maps output columns to buffer positions. PrimeOutput then builds the
 * request strings, pages through each response and converts each value by its column type,
 * reporting progress to the Tracker and DebugLog. PrimeOutput relies on the fields set during
 * validation and on the map built in PreExecute.
 */
#region Using directives

using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Reflection;
using System.Globalization;
using System.Text;

using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

using System.Linq;

using System.Web;
using Newtonsoft;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using MELMETIX.SSIS.CustomTasks.ConnectionGoogleAnalytics;
using MELMETIX.SSIS.CustomTasks.CommonGoogleAnalytics;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
#endregion

namespace MELMETIX.SSIS.CustomTasks.DataReaderGoogleAnalytics
{
	[DtsPipelineComponent
	(
		DisplayName = "MELMETIX Data Reader for Google Analytics",
		ComponentType = ComponentType.SourceAdapter,
		UITypeName = "MELMETIX.SSIS.CustomTasks.DataReaderGoogleAnalytics.TaskUI, MELMETIX.SSIS.CustomTasks.DataReaderGoogleAnalytics, Version=1.0.0.0, Culture=neutral, PublicKeyToken=256e9ef55fd09825",
		IconResource = "MELMETIX.SSIS.CustomTasks.DataReaderGoogleAnalytics.SSIS.ico"
	)]

	public partial class Task : PipelineComponent
	{
		string _Profiles = string.Empty;
		string _quotaUser = string.Empty;
		/// <summary>
		/// Holds the name, ID and external metadata column ID of an output column that
		/// ReinitializeMetaData will remove. The IDs are collected during the loop over
		/// OutputColumnCollection and removed after it ends, so the collection is not changed while
		/// it is being enumerated.
		/// </summary>
		public class DeleteOutputCol
		{
			public string name { get; set; }
			public int existingColID { get; set; }
			public int ExternalMetadataColumnID { get; set; }
			public DeleteOutputCol(string _name, int _id, int _metadataid)
			{
				name = _name;
				existingColID = _id;
				ExternalMetadataColumnID = _metadataid;
			}
		}

		/// <summary>
		/// Limit applied to string values before they are written to the buffer: PrimeOutput cuts a
		/// longer value to its first 4000 characters.
		/// </summary>
		private const int MaxStringColumnLength = 4000;
		/// <summary>
		/// Name given to the single runtime connection created in ProvideComponentProperties.
		/// </summary>
		private const string ConnectionType = "MELMETIX - Google Analytics";
		/// <summary>
		/// Starts as an empty OauthConnection and is replaced in PrimeOutput by the object that the
		/// connection manager's AcquireConnection returns. Its Error, SelectedProfiles and
		/// quotaUser values then drive the run.
		/// </summary>
		OauthConnection _GoogleAPIConnection = new OauthConnection();
		/// <summary>
		/// Receives the cancel flag from each FireError call.
		/// </summary>
		private bool bCancel;
		/// <summary>
		/// AreAllPropertiesValid fills _StartDate, _EndDate, _Dimensions, _Mesures, _systemColumns,
		/// _nrOfDaysToLoopOver and _MaxRows. Either date may be replaced by a package variable's
		/// value. PrimeOutput reads these fields rather than the properties themselves.
		/// </summary>
		string _StartDate = string.Empty;
		string _EndDate = string.Empty;
		string _Dimensions = string.Empty;
		string _Mesures = string.Empty;
		string _filters = string.Empty;
		string _systemColumns = string.Empty;
		/// <summary>
		/// Column definitions parsed from the systemColumns string by dtsColumn.getColumns.
		/// AreOutputColumnsValid and ReinitializeMetaData rebuild this list and use it as the
		/// source of column names and data type settings.
		/// </summary>
		List<dtsColumn> _Columns = new List<dtsColumn>();
		string _nrOfDaysToLoopOver = string.Empty;
		string _MaxRows = string.Empty;

		/// <summary>
		/// Maps an output column's position in OutputColumnCollection to its index in the pipeline
		/// buffer. PreExecute fills it and FindOutputColumnIndex reads it, so it must be built
		/// before PrimeOutput resolves any column.
		/// </summary>
		private int[] outputBufferColumnIndex;


		//Input and output properties
		IDTSCustomProperty100 IDTS_StartDate;       //PropertyString
		/// <summary>
		/// These property handles are assigned only in ProvideComponentProperties.
		/// AreAllPropertiesValid reads the values back by name from CustomPropertyCollection, not
		/// through these fields.
		/// </summary>
		IDTSCustomProperty100 IDTS_EndDate;       //PropertyString
		IDTSCustomProperty100 IDTS_TemplateName;       //PropertyString
		IDTSCustomProperty100 IDTS_Dimensions;         //PropertyString
		IDTSCustomProperty100 IDTS_Mesures;   //PropertyString
		IDTSCustomProperty100 IDTS_filters;   //PropertyString
		IDTSCustomProperty100 IDTS_systemColumns;   //PropertyString
		IDTSCustomProperty100 IDTS_nrOfDaysToLoopOver;   //PropertyString
		IDTSCustomProperty100 IDTS_MaxRows;   //PropertyString
		/// <summary>
		/// Connection manager object taken from the runtime connection. It is set only in
		/// AreAllPropertiesValid, so PrimeOutput can call AcquireConnection on it only after that
		/// method has run on this instance.
		/// </summary>
		GAConnect cmado;


	    /// <summary>
	    /// Resets the component to one output named Output, nine string custom properties that all
	    /// start empty, and one runtime connection. Because each property that
	    /// AreAllPropertiesValid checks starts empty, Validate reports the component as broken
	    /// until those properties are configured.
	    /// </summary>
	    public override void ProvideComponentProperties()
        {
			// Clears inputs, outputs and properties already on the component, so calling this
			// again does not add duplicates.
			base.RemoveAllInputsOutputsAndCustomProperties();
			// Remove default Connection
			ComponentMetaData.RuntimeConnectionCollection.RemoveAll();

            // add 1 output for the data
            IDTSOutput100 output = ComponentMetaData.OutputCollection.New();
            // Set standard properties on the output
            output.Name = "Output";

            IDTS_StartDate = ComponentMetaData.CustomPropertyCollection.New();
			IDTS_StartDate.Name = "StartDate";
			IDTS_StartDate.Value = String.Empty;

            IDTS_EndDate = ComponentMetaData.CustomPropertyCollection.New();
			IDTS_EndDate.Name = "EndDate";
			IDTS_EndDate.Value = String.Empty;

			IDTS_Dimensions = ComponentMetaData.CustomPropertyCollection.New();
			IDTS_Dimensions.Name = "Dimensions";
			IDTS_Dimensions.Value = String.Empty;

            IDTS_Mesures = ComponentMetaData.CustomPropertyCollection.New();
			IDTS_Mesures.Name = "Mesures";
			IDTS_Mesures.Value = String.Empty;

            // TemplateName and filters are created here, but AreAllPropertiesValid does not check
            // them.
            IDTS_TemplateName = ComponentMetaData.CustomPropertyCollection.New();
            IDTS_TemplateName.Name = "TemplateName";
            IDTS_TemplateName.Value = String.Empty;

            IDTS_filters = ComponentMetaData.CustomPropertyCollection.New();
			IDTS_filters.Name = "filters";
			IDTS_filters.Value = String.Empty;

			IDTS_systemColumns = ComponentMetaData.CustomPropertyCollection.New();
			IDTS_systemColumns.Name = "systemColumns";
			IDTS_systemColumns.Value = String.Empty;

			IDTS_nrOfDaysToLoopOver = ComponentMetaData.CustomPropertyCollection.New();
			IDTS_nrOfDaysToLoopOver.Name = "nrOfDaysToLoopOver";
			IDTS_nrOfDaysToLoopOver.Value = String.Empty;

			IDTS_MaxRows = ComponentMetaData.CustomPropertyCollection.New();
			IDTS_MaxRows.Name = "MaxRows";
			IDTS_MaxRows.Value = String.Empty;

			// Add a connection manager
			IDTSRuntimeConnection100 conn = ComponentMetaData.RuntimeConnectionCollection.New();

			// A connection manager still has to be assigned to this connection; while its
			// ConnectionManager is null, AreAllPropertiesValid warns and fails.
			conn.Name = ConnectionType;
		}

		// validate first
		public override DTSValidationStatus Validate()
		{
			// The checks run in order and stop at the first failure. No output gives
			// VS_NEEDSNEWMETADATA, invalid properties give VS_ISBROKEN, and a mismatch between
			// output and external metadata gives VS_NEEDSNEWMETADATA.
			bool pbCancel = false;
			bool bFireAgain = true;
			ComponentMetaData.FireInformation(0, ComponentMetaData.Name, "Validating task", "", 0, ref bFireAgain);

            if (ComponentMetaData.OutputCollection.Count == 0)
            {
                ComponentMetaData.FireError(0, "Validate", "No output columns specified. making call to reinitialize meta-data", "",
                   0, out pbCancel);
                return DTSValidationStatus.VS_NEEDSNEWMETADATA;
            }

            // Check Output[0]
            IDTSOutput100 output = ComponentMetaData.OutputCollection[0];

            // check all required paramters
            if (!AreAllPropertiesValid())
            {
                // Besides checking, AreAllPropertiesValid fills _systemColumns and the other
                // fields, so it has to run before the column checks below, which parse that field.
                return DTSValidationStatus.VS_ISBROKEN;
            }

            // If our output columns match our external meta-data, then we are valid
            if (ComponentMetaData.ValidateExternalMetadata)
            {
                // If the output columns differ from the parsed column list, they are rebuilt in
                // place; the external metadata is then compared against the rebuilt columns.
                if (!AreOutputColumnsValid())
                    ReinitializeMetaData();

                if (!DoesExternalMetaDataMatchOutputMetaData(output))
                {
                    ComponentMetaData.FireWarning(0, ComponentMetaData.Name, "The ExternalMetaDataColumns do not match the output columns.", "", 0);
                    return DTSValidationStatus.VS_NEEDSNEWMETADATA;
                }
            }

            return DTSValidationStatus.VS_ISVALID;
		}

		/// <summary>
		/// Copies each required custom property into its field and returns false with a warning at
		/// the first one that is null or empty. The order is systemColumns, StartDate, EndDate,
		/// Dimensions, Mesures, nrOfDaysToLoopOver, MaxRows, then the connection. Fields after the
		/// failing one keep whatever value they held before. On success, cmado holds the connection
		/// manager object.
		/// </summary>
		public bool AreAllPropertiesValid()
		{
			// systemColumns
            _systemColumns = ((string)(ComponentMetaData.CustomPropertyCollection["systemColumns"].Value));
			if (string.IsNullOrEmpty(_systemColumns))
			{
				ComponentMetaData.FireWarning(0, ComponentMetaData.Name, "No Dimensions or Metrics selected.", "", 0);
				return false;
			}

			_StartDate = ((string)(ComponentMetaData.CustomPropertyCollection["StartDate"].Value));
			if (string.IsNullOrEmpty(_StartDate))
			{
				ComponentMetaData.FireWarning(0, ComponentMetaData.Name, "No start date selected.", "", 0);
				return false;
			}
			// A value with "::" after its first character is taken as a package variable name and
			// replaced by that variable's date. For "User::StartDate", IndexOf returns 4; a value
			// that begins with "::" gives 0 and is kept as typed.
			if (_StartDate.IndexOf("::") > 0)
			{
				_StartDate = GetVariableValue(_StartDate);
			}
			_EndDate = ((string)(ComponentMetaData.CustomPropertyCollection["EndDate"].Value));
			if (string.IsNullOrEmpty(_EndDate))
			{
				ComponentMetaData.FireWarning(0, ComponentMetaData.Name, "No end date selected.", "", 0);
				return false;
			}
			// EndDate follows the same rule as StartDate: a value with "::" after its first
			// character is read as a variable name.
			if (_EndDate.IndexOf("::") > 0)
			{
				_EndDate = GetVariableValue(_EndDate);
			}
			_Dimensions = ((string)(ComponentMetaData.CustomPropertyCollection["Dimensions"].Value));
			if (string.IsNullOrEmpty(_Dimensions))
			{
				ComponentMetaData.FireWarning(0, ComponentMetaData.Name, "No dimensions selected.", "", 0);
				return false;
			}

			_Mesures = ((string)(ComponentMetaData.CustomPropertyCollection["Mesures"].Value));
			if (string.IsNullOrEmpty(_Mesures))
			{
				ComponentMetaData.FireWarning(0, ComponentMetaData.Name, "No metrics selected.", "", 0);
				return false;
			}

			_nrOfDaysToLoopOver = ((string)(ComponentMetaData.CustomPropertyCollection["nrOfDaysToLoopOver"].Value));
			if (string.IsNullOrEmpty(_nrOfDaysToLoopOver))
			{
				ComponentMetaData.FireWarning(0, ComponentMetaData.Name, "Number of days to loop over not configured.", "", 0);
				return false;
			}

			_MaxRows = ((string)(ComponentMetaData.CustomPropertyCollection["MaxRows"].Value));
			if (string.IsNullOrEmpty(_MaxRows))
			{
				ComponentMetaData.FireWarning(0, ComponentMetaData.Name, "MaxRows not configured.", "", 0);
				return false;
			}

			// Check Connection
			if (ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManager == null)
			{
				ComponentMetaData.FireWarning(0, ComponentMetaData.Name, "Connection manager not set.", "", 0);
				return false;
			}
			// The inner object is cast to GAConnect. An object of another type makes this cast
			// throw, so the null check below catches only a null inner object.
			cmado = ((GAConnect)GetConnectionManager());
			if (cmado == null)
			{
				ComponentMetaData.FireWarning(0, ComponentMetaData.Name, "Connection manager not valid.", "", 0);
				return false;
			}
			return true;
		}

		/// <summary>
		/// The inner object of the connection manager on the component's runtime connection.
		/// </summary>
		public object GetConnectionManager()
		{
			// Index 0 refers to the only runtime connection created in ProvideComponentProperties.
			return DtsConvert.ToConnectionManager(ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManager).InnerObject;
		}

		/// <summary>
		/// Locks the named variable for reading, reads its value as a DateTime and formats it as a
		/// four-digit year, two-digit month and two-digit day joined by hyphens. The variable must
		/// hold a DateTime, otherwise the cast throws.
		/// </summary>
		public string GetVariableValue(string pVariableName)
		{
			IDTSVariables100 variables = null;
			variables = null;
			VariableDispenser.LockOneForRead(pVariableName, ref variables);
			DateTime variableValue = (DateTime)variables[0].Value;
			variables.Unlock();
			return variableValue.ToString("yyyy-MM-dd");
		}

		/// <summary>
		/// Reparses _systemColumns, so it depends on AreAllPropertiesValid having filled that
		/// field. The output counts as valid only when it has as many columns as the parsed list
		/// and each output column matches a parsed column by exact, case-sensitive name and by type
		/// settings.
		/// </summary>
		public bool AreOutputColumnsValid()
		{
			bool fireAgain = true;
            IDTSOutput100 output = ComponentMetaData.OutputCollection[0];

            _Columns = dtsColumn.getColumns(_systemColumns);

            if (output.OutputColumnCollection.Count != _Columns.Count)
			{
				ComponentMetaData.FireInformation(0, ComponentMetaData.Name, "Output column count doesn't match ReinitializeMetaData.", "", 0, ref fireAgain);
				return false;
			}

			for (int i = 0; i < output.OutputColumnCollection.Count; i++)
			{
				IDTSOutputColumn100 column = output.OutputColumnCollection[i];
				// FirstOrDefault returns null when no parsed column has this name, and the check
				// below treats that as a mismatch.
				var sourceCol = _Columns.Where(a => a.Name == column.Name).FirstOrDefault();

				if (sourceCol == null || !ColumnMatchesOutputColumn(sourceCol, column))
				{
					ComponentMetaData.FireWarning(0, ComponentMetaData.Name, "The output column " + column.IdentificationString + " does not match the data source.", "", 0);
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Compares data type, length, scale and code page but not precision.
		/// DoesColumnMetaDataMatch, by contrast, compares precision but not code page.
		/// </summary>
		private bool ColumnMatchesOutputColumn(dtsColumn Col, IDTSOutputColumn100 column)
		{
			DataType datatype = Col.DataType;
			var colLength = Col.Length;
			var colScale = Col.Scale;
			var colCodePage = Col.Codepage;

			// verify the metadata.
			if (datatype == column.DataType && colLength == column.Length && colScale == column.Scale && colCodePage == column.CodePage)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Returns true when each output column has the same data type, precision, length and scale
		/// as the external metadata column its ExternalMetadataColumnID points to. An output with
		/// no columns passes.
		/// </summary>
		public static bool DoesExternalMetaDataMatchOutputMetaData(IDTSOutput100 output)
		{
			if (output == null)
			{
				throw new ArgumentNullException("output");
			}

			var exCols = output.ExternalMetadataColumnCollection;
			foreach (IDTSOutputColumn100 col in output.OutputColumnCollection)
			{
				// The external column is looked up through the ID link that ReinitializeMetaData
				// sets when it creates each pair.
				if (!DoesColumnMetaDataMatch(col, exCols.GetObjectByID(col.ExternalMetadataColumnID)))
				{
					return false;
				}
			}

			return true;
		}
		private static bool DoesColumnMetaDataMatch(IDTSOutputColumn100 column, IDTSExternalMetadataColumn100 exCol)
		{
			if (column.DataType == exCol.DataType && column.Precision == exCol.Precision && column.Length == exCol.Length && column.Scale == exCol.Scale)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		// This is Called BY SSIS when the task changes
		public override void ReinitializeMetaData()
		{
			// Brings the output in line with the parsed column list in two passes: first it adds
			// missing columns, then it updates or removes existing ones. Names are matched
			// ignoring case, so an output column "GA:Date" is kept for a parsed column "ga:date".
			// The result of AreAllPropertiesValid is ignored; the call is made for the fields it
			// fills, above all _systemColumns.
			bool fireAgain = true;
			ComponentMetaData.FireInformation(0, ComponentMetaData.Name, "ReInitMetaData", "", 0, ref fireAgain);
			AreAllPropertiesValid();
			// First we need the columns from the server(s).
			_Columns = dtsColumn.getColumns(_systemColumns);

			// The output 
            IDTSOutput100 output = ComponentMetaData.OutputCollection[0];

            // Step 0 - Add new output columns we don't have them
            foreach (dtsColumn col in _Columns)
            {
                bool found = false;
                foreach (IDTSOutputColumn100 outputCol in output.OutputColumnCollection)
                {
                    if (outputCol.Name.ToLower() == col.Name.ToLower())
                    {
                        found = true;
                    }
                }
                if (!found)
                {
                    // Each new output column gets a paired external metadata column with the same
                    // name and type settings. The output column stores the pair's ID so that both
                    // checks in Validate can find it.
                    IDTSOutputColumn100 newOutCol = output.OutputColumnCollection.New();
                    IDTSExternalMetadataColumn100 newExtCol = output.ExternalMetadataColumnCollection.New();
                    newOutCol.Name = col.Name;
                    newOutCol.SetDataTypeProperties(col.DataType, col.Length, col.Precision, col.Scale, col.Codepage);
                    newExtCol.Name = newOutCol.Name;
                    newExtCol.Precision = newOutCol.Precision;
                    newExtCol.Length = newOutCol.Length;
                    newExtCol.DataType = newOutCol.DataType;
                    newExtCol.Scale = newOutCol.Scale;
                    newOutCol.ExternalMetadataColumnID = newExtCol.ID;
                    ComponentMetaData.FireInformation(0, ComponentMetaData.Name, "ReInitMetaData:Adding new output Column " + col.Name, "", 0, ref fireAgain);
                }
            }

            // Step 1 - Remove columns that no longer exist
            output = ComponentMetaData.OutputCollection[0];
            // organice list so we can delete after this lopp
            List<DeleteOutputCol> DeleteThese = new List<DeleteOutputCol>();
			// Set by the catch for an output column that has no parsed match, and read in finally
			// so the type update is skipped for that column.
			bool bFoundError = false;

			foreach (IDTSOutputColumn100 existingCol in output.OutputColumnCollection)
			{
				dtsColumn col = new dtsColumn();
				try
				{
					// First throws InvalidOperationException when no parsed column has this name.
					// The catch below marks that output column for removal and the loop goes on to
					// the next column.
					col = _Columns.Where(a => a.Name.ToLower() == existingCol.Name.ToLower()).First();
				}
                catch (System.InvalidOperationException)
                {
                    bFoundError = true;
                    DeleteThese.Add(new DeleteOutputCol(existingCol.Name, existingCol.ID, existingCol.ExternalMetadataColumnID));
                }
                catch (Exception ex)
                {
					// Any other exception is reported as an error with a fixed code and then
					// rethrown with its message.
					ComponentMetaData.FireError(unchecked((int)0xC004700D), ComponentMetaData.Name, "ReinitializeMetaData - " + ex.Message, "",
					   0, out bCancel);
					throw new Exception("ReinitializeMetaData - " + ex.Message);
				}
				finally
				{
					// The finally block runs for both outcomes. A matched column has its type
					// settings and its external column updated when any setting differs; a column
					// marked for removal only clears bFoundError, so the next column starts
					// unmarked.
					if (!bFoundError)
					{
						if (existingCol.DataType != col.DataType ||
						existingCol.Length != col.Length ||
						existingCol.Precision != col.Precision ||
						existingCol.Scale != col.Scale ||
						existingCol.CodePage != col.Codepage)
						{
							existingCol.SetDataTypeProperties(col.DataType, col.Length, col.Precision, col.Scale, col.Codepage);
							IDTSExternalMetadataColumn100 exCol = output.ExternalMetadataColumnCollection.FindObjectByID(existingCol.ExternalMetadataColumnID);
							exCol.Precision = existingCol.Precision;
							exCol.Length = existingCol.Length;
							exCol.DataType = existingCol.DataType;
							exCol.Scale = existingCol.Scale;
							ComponentMetaData.FireInformation(0, ComponentMetaData.Name, "ReInitMetaData:Updating column definition for output column " + existingCol.Name, "", 0, ref fireAgain);
						}
					}
					else
					{
						bFoundError = false;
					}
                }
			}
            // Remove obsolete cols
            foreach (DeleteOutputCol dCol in DeleteThese)
            {
                ComponentMetaData.FireInformation(0, ComponentMetaData.Name, "ReInitMetaData:Removing obsolete output column " + dCol.name, "", 0, ref fireAgain);
                // The external metadata column is removed together with its output column, so no
                // unlinked external column is left behind.
                output.ExternalMetadataColumnCollection.RemoveObjectByID(dCol.ExternalMetadataColumnID);
                output.OutputColumnCollection.RemoveObjectByID(dCol.existingColID);
            }

            // SynchronousInputID 0 makes the output asynchronous, which a source needs because it
            // creates its own rows rather than passing input rows through.
            output.ExclusionGroup = 0;
			output.SynchronousInputID = 0;
			base.ReinitializeMetaData();
		}

		// Strips out the invalid unicode chars
		public static string clean(string textIn)
		{
			// Null or empty input returns an empty string. Other text has invalid Unicode
			// characters removed by StringUnicodeReplacer and is then trimmed at both ends.
			if (String.IsNullOrEmpty(textIn)) return String.Empty;

			return StringUnicodeReplacer.RemoveInvalidUnicodeChars(textIn).Trim();
		}

		/// <summary>
		/// Runs before PrimeOutput and records, for each output column position, the buffer index
		/// found from that column's LineageID. FindOutputColumnIndex reads these positions when
		/// values are written.
		/// </summary>
		public override void PreExecute()
		{
			//////////////////////
			// Buffer prep
			/////////////////////////
			IDTSOutput100 output = ComponentMetaData.OutputCollection[0];

			// Get the output buffer's column indexes, so we can set values.
			outputBufferColumnIndex = new int[output.OutputColumnCollection.Count];
			for (int x = 0; x < output.OutputColumnCollection.Count; x++)
			{
				IDTSOutputColumn100 col = output.OutputColumnCollection[x];
				outputBufferColumnIndex[x] = BufferManager.FindColumnByLineageID(output.Buffer, col.LineageID);
			}
		}
		// This is where we pass the rowset on
		public override void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers)
		{
			// Fills the single output buffer: it acquires the connection, builds the request
			// strings, then for each query fetches the first page and any later pages and writes
			// each row into the buffer. When a check fails, the code fires an SSIS error, reports
			// to the Tracker or both, then calls SendDone and throws. The normal path ends with
			// SendDone and SetEndOfRowset.
			Tracker GaTracker = new Tracker();
			GaTracker.ScreenView("PrimeOutput Start");
			DateTime startTime = DateTime.UtcNow;

			// Becomes true once any page reports sampled data, and triggers an information message
			// after all queries finish.
			bool loop = false;
			bool fireAgain = true;
			DebugLog.Clear();
			// FinalRows sums the totalResults that Google reports on each query's first page,
			// while TotalRows counts the rows actually added to the buffer; both are logged at the
			// end.
			int FinalRows = 0;
			int TotalRows = 0;
			IDTSOutput100 output = ComponentMetaData.OutputCollection[0];
			PipelineBuffer buffer = buffers[0];

			// Get data here

			_GoogleAPIConnection = (OauthConnection)cmado.AcquireConnection(_GoogleAPIConnection);
			GaTracker.setQuotaUser(_GoogleAPIConnection.quotaUser);
			//
			// Before we start
			// 
			if (_GoogleAPIConnection.Error != null)
			{
				ComponentMetaData.FireError(0, "Build Request Strings: " + ComponentMetaData.Name, _GoogleAPIConnection.Error.DisplayMessage + " " + _GoogleAPIConnection.Error.RetryMessage,
					string.Empty, 0, out bCancel);
				GaTracker.sendException("Build Request Strings: " + ComponentMetaData.Name + " " + _GoogleAPIConnection.Error.DisplayMessage + " " + _GoogleAPIConnection.Error.RetryMessage, 1);
				SendDone(GaTracker, startTime, "PrimeOutput Complete Error", 0, 0);
				throw new Exception(_GoogleAPIConnection.Error.DisplayMessage + " " + _GoogleAPIConnection.Error.RetryMessage);
			}

			StringBuilder qq = new StringBuilder();
			// The debug text lists the query settings and writes a placeholder in place of the
			// access token.
			qq.Append("PrimeOutput:  Column count " + ComponentMetaData.OutputCollection[0].OutputColumnCollection.Count + "\r\n");
			qq.Append("Query info:\r\n");
			qq.Append("Profiles: " + _GoogleAPIConnection.SelectedProfiles + "\r\n");
			qq.Append("QuotaUser: " + _GoogleAPIConnection.quotaUser + "\r\n");
			qq.Append("StartDate: " + _StartDate + "\r\n");
			qq.Append("EndDate: " + _EndDate + "\r\n");
			qq.Append("Dimensions: " + _Dimensions + "\r\n");
			qq.Append("Measures: " + _Mesures + "\r\n");
			qq.Append("Technical oath2 info:\r\n");
			qq.Append("AccessTOken: (hidden)\r\n");

			DebugLog.log(MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, qq.ToString());

			AnalyticsDataFeed finalQuery = new AnalyticsDataFeed();
			// Init combines the dates, connection, dimensions and measures into the feed. Max rows
			// and the day count are set afterwards, as the strings read from the custom
			// properties.
			finalQuery = AnalyticsDataFeed.Init(_StartDate, _EndDate, _GoogleAPIConnection, _Dimensions, _Mesures);
			finalQuery.maxResults = _MaxRows;
			finalQuery.NrOfDaysToLoopBy = _nrOfDaysToLoopOver;

			ComponentMetaData.FireInformation(0, ComponentMetaData.Name, "Views to Process: " + Profile.GetProfileList(finalQuery.MyConnection.SelectedProfiles).Count.ToString(), "", 0, ref fireAgain);

			// getRequeststrings fills finalQueries and sets JsonResponseError when it fails. The
			// counts and LoopFilters read next come from its result.
			finalQuery = AnalyticsDataFeed.getRequeststrings(finalQuery, GaTracker);
			GaTracker.setMaxResults(finalQuery.maxResults);
			GaTracker.setNumberOfDays(finalQuery.NrOfDaysToLoopBy);
			GaTracker.setNumberOfRequestStrings(finalQuery.finalQueries.Count.ToString());
			if (finalQuery.LoopFilters != "")
				GaTracker.setLooping("True");
			else
				GaTracker.setLooping("False");
			if (finalQuery.JsonResponseError != null)
			{
				GoogleError gError = GoogleError.DecodeError(finalQuery.JsonResponseError);
				ComponentMetaData.FireError(0, "Build Request Strings: " + ComponentMetaData.Name, gError.ErrorReason + " " + gError.DisplayMessage + " " + gError.RetryMessage,
				string.Empty, 0, out bCancel);
				DebugLog.log(MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "Error Response 01" + gError.ErrorReason);
				GaTracker.sendException("Build Request Strings: " + ComponentMetaData.Name + " " + gError.ErrorReason + " " + gError.DisplayMessage + " " + gError.RetryMessage, 1);
				SendDone(GaTracker, startTime, "PrimeOutput Complete Error", 0, 0);

				throw new Exception(gError.ErrorReason + " " + gError.DisplayMessage + " " + gError.RetryMessage);
			}

			// With no queries there is nothing to read: the rowset is ended so downstream
			// components can complete, and the method returns without an error.
			if (finalQuery.finalQueries.Count == 0)
			{
				ComponentMetaData.FireInformation(0, ComponentMetaData.Name, "Request generates no queries.", "", 0, ref fireAgain);
				buffer.SetEndOfRowset();
				SendDone(GaTracker, startTime, "PrimeOutput Complete", 0, 0);
				return;
			}

			// All main query strings are joined one per line for the debug log before any request
			// is sent.
			StringBuilder msg = new StringBuilder();
			foreach (AnalyticsDataFeed.Query item in finalQuery.finalQueries)
			{
				msg.Append(item.MainQuery + "\r\n");
			}

			DebugLog.log(MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "Queries to be run: " + finalQuery.finalQueries.Count.ToString());
			DebugLog.log(MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, msg.ToString());

			DebugLog.log(MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "Requests start now:");
			ComponentMetaData.FireInformation(0, ComponentMetaData.Name, "Requesting data from Google", "", 0, ref fireAgain);

			RetrieveData currentRetrieval;
			int MainLinkCounter = 0;
			int NextLinkCounter = 0;
			int totalRequests = 0;
			foreach (AnalyticsDataFeed.Query query in finalQuery.finalQueries)
			{
				currentRetrieval = new RetrieveData(_GoogleAPIConnection, query.MainQuery);
				currentRetrieval.GATracker = GaTracker;
				try
				{
					try
					{
						MainLinkCounter++;
						NextLinkCounter = 0;
						// RetrySleepCounter is reset before each call to getdataJson and read
						// after it.
						currentRetrieval.resetSleepCounter();
						currentRetrieval.getdataJson();
						totalRequests++;
						GaTracker.sendEvent("Request", "MainLink", string.Format("Number: {0}:{1} ", MainLinkCounter.ToString(), NextLinkCounter.ToString()), "0");

						if (currentRetrieval.JsonResponseError != null)
						{
							GoogleError gError = GoogleError.DecodeError(currentRetrieval.JsonResponseError);

							ComponentMetaData.FireError(0, ComponentMetaData.Name, gError.DisplayMessage + " " + gError.RetryMessage,
							string.Empty, 0, out bCancel);
							ComponentMetaData.FireInformation(0, ComponentMetaData.Name, "Requesting: " + currentRetrieval.RequestURL, "", 0, ref fireAgain);
							DebugLog.log(MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "Error Response 02" + gError.ErrorReason);
							GaTracker.sendException("First Request: " + gError.DisplayMessage + " " + gError.RetryMessage, 1);
							SendDone(GaTracker, startTime, "PrimeOutput Complete Error", FinalRows, totalRequests);
							throw new Exception("First Request: " + gError.DisplayMessage + " " + gError.RetryMessage);
						}

						// JsonResponseContainsSampledData is compared as text, ignoring case; any
						// value other than "true" marks the page as not sampled.
						if (currentRetrieval.JsonResponseContainsSampledData.ToLower() == "true")
						{
							GaTracker.setSampled("True");
							loop = true;
							DebugLog.log(MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "---------------- WARNING - CONTAINS SAMPLED DATA -----------");
						}
						else
						{
							GaTracker.setSampled("False");
						}
						// Total rows(ALL)
						FinalRows = FinalRows + currentRetrieval.totalResults;
						// Sleep counter
						if (currentRetrieval.RetrySleepCounter != 0)
						{
							// On the first page, retries are added to totalRequests; on later
							// pages they are only reported.
							totalRequests = totalRequests + currentRetrieval.RetrySleepCounter;
							ComponentMetaData.FireInformation(0, ComponentMetaData.Name, "Retried: " + currentRetrieval.RetrySleepCounter.ToString(), string.Empty, 0, ref fireAgain);
						}
					}
					catch (Exception ex)
					{
						// This fails first if the request is bad so we capture it here.
						GaTracker.sendException("01 GetDataJson Error - " + ex.Message, 1);
						SendDone(GaTracker, startTime, "PrimeOutput Complete Error", FinalRows, totalRequests);
						throw new Exception("01 GetDataJson Error - " + ex.Message);
					}
					// rowNumber counts this query's rows across all its pages, and the loop asks
					// for more pages while it is below the total Google reported. With a total of
					// 25000 and pages of 10000 rows, rowNumber reaches 10000, 20000 and 25000 over
					// three pages. A query that reports 0 total rows skips the loop and writes
					// nothing.
					int rowNumber = 0;
					while (currentRetrieval.totalResults > rowNumber)
					{
						//
						// Rows start here
						//
						JArray rows = currentRetrieval.JsonResponseRows;
						if (rows == null)
						{
							ComponentMetaData.FireInformation(0, ComponentMetaData.Name, "0 Rows Returned.", "", 0, ref fireAgain);
							// A page with no rows array ends the rowset and leaves PrimeOutput at
							// once. Any remaining queries are not run.
							buffer.SetEndOfRowset();
							return;
						}
						// Each element of rows is one result row, a JSON array whose values are
						// read by position in the order of the query's ROW columns.
						foreach (JArray row in rows)
						{
							// The buffer row is added before its values are set; each column of
							// the query then fills one cell.
							buffer.AddRow();
							TotalRows++;
							int colNumber = 0;
							foreach (Column mycol in query.Columns)
							{
								try
								{
									// An OutputColumnIndex of -1 means the column is not resolved
									// yet. The index found is stored on the Column object, so each
									// column is looked up only once per query, and a name that
									// cannot be found stops the run.
									if (mycol.OutputColumnIndex == -1)
									{
										mycol.OutputColumnIndex = FindOutputColumnIndex(mycol.displayName);
										if (mycol.OutputColumnIndex == -1)
										{
											ComponentMetaData.FireError(0, ComponentMetaData.Name, "Error: Unable to find column " + mycol.displayName, string.Empty, 0, out bCancel);
											GaTracker.sendException("Error: Unable to find column " + mycol.displayName, 1);
											SendDone(GaTracker, startTime, "PrimeOutput Complete Error", FinalRows, totalRequests);
											throw new Exception("Error: Unable to find column " + mycol.displayName);
										}
										else
										{
											string dbgTxt = "mycol.displayName: " + mycol.displayName + " mycol.OutputColumnIndex: " + mycol.OutputColumnIndex;
											DebugLog.log(MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, dbgTxt);
										}
									}
								}
								catch (Exception ex)
								{
									GaTracker.sendException("02 OutputColumnIndex Error - " + ex.Message, 1);
									SendDone(GaTracker, startTime, "PrimeOutput Complete Error", FinalRows, totalRequests);
									throw new Exception("02 OutputColumnIndex Error - " + ex.Message);
								}
								// Columns whose type is not ROW get the same staticValue on every
								// row and skip colNumber++, so they do not use a position in the
								// response row. With columns [static, ga:date, ga:sessions],
								// row[0] goes to ga:date and row[1] to ga:sessions.
								if (mycol.type != "ROW")
								{
									try
									{
										buffer[mycol.OutputColumnIndex] = mycol.staticValue;
									}
									catch (Exception ex)
									{
										ComponentMetaData.FireError(0, ComponentMetaData.Name, "03 staticValue Error - " + ex.Message, string.Empty, 0, out bCancel);
										GaTracker.sendException("03 staticValue Error - " + ex.Message, 1);
										SendDone(GaTracker, startTime, "PrimeOutput Complete Error", FinalRows, totalRequests);
										throw new Exception("03 staticValue Error - " + ex.Message);
									}
									continue;
								}
								string desc = "Top";
								try
								{
									// desc is built before the switch so that the error handler
									// can report the column, its type and the raw value. If
									// reading the value as a string fails here, the message stays
									// "Top".
									desc = "Buffer wright Error:  ColumName:" + mycol.name + " DataType: " + mycol.dataType + " ColumValue: " + (string)row[colNumber];
									switch (mycol.dataType)
									{
										case "DT_WSTR":
											if (mycol.name == "ga:date")
											{
												// The date column arrives as an eight-digit yyyyMMdd
												// string and is parsed with the invariant culture
												// into a DateTime.
												buffer[mycol.OutputColumnIndex] = DateTime.ParseExact((string)row[colNumber], "yyyyMMdd", CultureInfo.InvariantCulture);
											}
											else
											{
												// A longer string is cut to MaxStringColumnLength
												// characters in the response row itself, then
												// cleaned before it is written.
												if (((string)row[colNumber]).Length > MaxStringColumnLength)
												{
													row[colNumber] = ((string)row[colNumber]).Substring(0, MaxStringColumnLength);
												}
												buffer[mycol.OutputColumnIndex] = clean((string)row[colNumber]);
											}
											break;
										case "DT_I4":
											// The JSON token is converted to int directly; a value
											// that is not numeric or does not fit throws, and the
											// handler below reports it.
											buffer[mycol.OutputColumnIndex] = (int)row[colNumber];
											break;
										case "DT_NUMERIC":
											decimal dResult = new Decimal(0);
											bool bresult = false;
											// (string)row[colNumber] might contain a decimal number with decimal separator "."
											bresult = Decimal.TryParse((string)row[colNumber], System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture, out dResult);
											// A value that does not parse stops the run with an
											// error instead of writing the zero left in dResult.
											if (bresult == false)
											{
												string FeedError = "Error: Data Feed Convert DT_NUMERIC string to decimal: Value " + (string)row[colNumber];
												ComponentMetaData.FireError(0, ComponentMetaData.Name, FeedError, string.Empty, 0, out bCancel);
												GaTracker.sendException(FeedError, 1);
												SendDone(GaTracker, startTime, "PrimeOutput Complete Error", FinalRows, totalRequests);
												throw new Exception(FeedError);
											}
											else
											{
												buffer[mycol.OutputColumnIndex] = dResult;
											}
											break;
										default:
											// Other types are written as strings cut to
											// MaxStringColumnLength, without the Unicode cleaning
											// done for DT_WSTR.
											if (((string)row[colNumber]).Length > MaxStringColumnLength)
											{
												row[colNumber] = ((string)row[colNumber]).Substring(0, MaxStringColumnLength);
											}
											buffer[mycol.OutputColumnIndex] = (string)row[colNumber];
											break;
									}
								}
								catch (Exception ex)
								{
									ComponentMetaData.FireError(0, ComponentMetaData.Name, desc + " " + ex.Message, string.Empty, 0, out bCancel);
									GaTracker.sendException(desc, 1);
									SendDone(GaTracker, startTime, "PrimeOutput Complete Error", FinalRows, totalRequests);
									throw new Exception(desc);
								}
								colNumber++;
							}
							//
							// add to rows
							//
							rowNumber++;
						} //each
						  //
						  // check for next page
						  //
						try
						{
							// An empty next link means this was the last page for the query, so the
							// loop ends even when fewer rows came than the reported total.
							if (!String.IsNullOrEmpty(currentRetrieval.JsonResponseNextLink))
							{
								NextLinkCounter++;
								totalRequests++;
								// getdataJson is called again on the same retrieval object for the
								// next page. Its sampled flag and error are checked as on the
								// first page, but its totalResults is not added to FinalRows
								// again.
								currentRetrieval.resetSleepCounter();
								currentRetrieval.getdataJson();
								GaTracker.sendEvent("Request", "NextLink", string.Format("Number: {0}:{1} ", MainLinkCounter.ToString(), NextLinkCounter.ToString()), "0");

								if (currentRetrieval.JsonResponseContainsSampledData.ToLower() == "true")
								{
									GaTracker.setSampled("True");
									DebugLog.log(MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "---------------- WARNING - CONTAINS SAMPLED DATA -----------");
									loop = true;
								}
								else
								{
									GaTracker.setSampled("False");
								}
								if (currentRetrieval.JsonResponseError != null)
								{
									GoogleError gError = GoogleError.DecodeError(currentRetrieval.JsonResponseError);
									DebugLog.log(MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "Error Response 03" + gError.ErrorReason);
									ComponentMetaData.FireError(0, ComponentMetaData.Name, gError.DisplayMessage + " " + gError.RetryMessage,
									string.Empty, 0, out bCancel);
									ComponentMetaData.FireInformation(0, ComponentMetaData.Name, "Requesting: " + currentRetrieval.JsonResponseNextLink, "", 0, ref fireAgain);
									GaTracker.sendException("NextLink Request: " + gError.DisplayMessage + " " + gError.RetryMessage, 1);
									SendDone(GaTracker, startTime, "PrimeOutput Complete Error", FinalRows, totalRequests);

									throw new Exception("NextLink Request: " + gError.DisplayMessage + " " + gError.RetryMessage);
								}
								// Retries on later pages are sent to the Tracker and reported, but
								// not added to totalRequests.
								if (currentRetrieval.RetrySleepCounter != 0)
								{
									GaTracker.sendException("Retried: " + currentRetrieval.RetrySleepCounter.ToString(), 0);
									ComponentMetaData.FireInformation(0, ComponentMetaData.Name, "Retried: " + currentRetrieval.RetrySleepCounter.ToString(), string.Empty, 0, ref fireAgain);
								}
							}
							else
							{
								break;
							}
						}
						catch (Exception ex)
						{
							// Any failure while fetching a later page, including the error thrown
							// just above, is reported along with the next link and the raw error,
							// then rethrown.
							ComponentMetaData.FireInformation(0, ComponentMetaData.Name, "NextLink:  " + currentRetrieval.JsonResponseNextLink, "", 0, ref fireAgain);
							ComponentMetaData.FireInformation(0, ComponentMetaData.Name, "jsonError:  " + currentRetrieval.JsonResponseError, "", 0, ref fireAgain);

							GaTracker.sendException("04 NextLink Error - " + ex.Message, 1);
							SendDone(GaTracker, startTime, "PrimeOutput Complete Error", FinalRows, totalRequests);
							throw new Exception("04 NextLink Error - " + ex.Message);
						}
					}
				}
				catch (Exception exRow)
				{
					// Every exception from this query reaches this handler, including those
					// already reported by the inner handlers. It is logged with the query settings
					// and request URL, reported again, and rethrown with the main query text, so
					// the run stops at the first failing query.
					qq = new StringBuilder();
					qq.Append("PrimeOutput:  Column count " + ComponentMetaData.OutputCollection[0].OutputColumnCollection.Count + "\r\n");
					qq.Append("Query info:\r\n");
					qq.Append("Profiles: " + _GoogleAPIConnection.SelectedProfiles + "\r\n");
					qq.Append("QuotaUser: " + _GoogleAPIConnection.quotaUser + "\r\n");
					qq.Append("StartDate: " + _StartDate + "\r\n");
					qq.Append("EndDate: " + _EndDate + "\r\n");
					qq.Append("Dimensions: " + _Dimensions + "\r\n");
					qq.Append("Measures: " + _Mesures + "\r\n");
					qq.Append("Technical oath2 info:\r\n");
					qq.Append("AccessToken: (hidden)\r\n");
					qq.Append("General Exception RowProcessing: " + exRow.Message + " URL:" + currentRetrieval.RequestURL + exRow.StackTrace + "\r\n");
					DebugLog.log(MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, qq.ToString());
					if (currentRetrieval.JsonResponseError != null)
					{
						DebugLog.log(MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, currentRetrieval.JsonResponseError.ToString());
						GaTracker.sendException("General Exception: " + exRow.Message + " JsonError:" + currentRetrieval.JsonResponseError.ToString(), 1);
					}
					else
					{
						GaTracker.sendException("General Exception: " + exRow.Message + " RequestInfo:" + qq.ToString(), 1);
					}
					ComponentMetaData.FireError(99, ComponentMetaData.Name, "General Exception RowProcessing: " + exRow.Message + " URL:" + currentRetrieval.RequestURL + exRow.StackTrace, string.Empty, 0, out bCancel);
					SendDone(GaTracker, startTime, "PrimeOutput Complete Error", FinalRows, totalRequests);
					throw new Exception("General Exception: " + exRow.Message + " URL:" + query.MainQuery);
				}
			}  //each query

			DebugLog.log(MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "Total Rows returned from Google: " + FinalRows.ToString());
			DebugLog.log(MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "Total Rows Written to Buffer: " + TotalRows.ToString());
			// The sampled-data notice is raised once for the whole run, however many pages were
			// sampled.
			if (loop)
			{
				ComponentMetaData.FireInformation(0, ComponentMetaData.Name, "Results in this data set contain Sampled Data.", "", 0, ref fireAgain);
			}

			SendDone(GaTracker, startTime, "PrimeOutput Complete", FinalRows, totalRequests);
			// The rowset is ended only after all queries have been written, so downstream
			// components receive every page before the output completes.
			buffer.SetEndOfRowset();
		}

		/// <summary>
		/// Reports the finished run to the Tracker as a screen view, an event carrying the request
		/// and row counts, and a timing, then logs the totals. Elapsed time is whole milliseconds
		/// since StartTime; 2.5 seconds becomes 2500.
		/// </summary>
		public static void SendDone(Tracker GaTracker, DateTime StartTime, string screenName, int totalRowsReturnedFromGoogle, int TotalRequests)
		{
			TimeSpan ts = DateTime.UtcNow - StartTime;
			int ElapsedTime = (int)ts.TotalMilliseconds;
			GaTracker.ScreenView(screenName, totalRowsReturnedFromGoogle, TotalRequests);
			GaTracker.sendEvent("Execution", "PrimeOutput", string.Format("Complete Requests: {0}", TotalRequests.ToString()), totalRowsReturnedFromGoogle.ToString());
			GaTracker.UserTimeing("Execution", "PrimeOutput", "Complete", ElapsedTime.ToString());
			DebugLog.log(MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "Total Rows: " + totalRowsReturnedFromGoogle.ToString());
			DebugLog.log(MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "Total time: " + ElapsedTime.ToString());
		}

		/// <summary>
		/// Returns the buffer index of the output column whose name matches ColumnName ignoring
		/// case, taken from outputBufferColumnIndex, or -1 if there is none. The position i counts
		/// output columns in the same order PreExecute used to fill that array.
		/// </summary>
		private int FindOutputColumnIndex(string ColumnName)
		{
			int i = 0;
			int outputBufferColumnIndex1 = -1;
			foreach (IDTSOutputColumn100 item in ComponentMetaData.OutputCollection[0].OutputColumnCollection)
			{
				if (item.Name.ToLower() == ColumnName.ToLower())
				{
					outputBufferColumnIndex1 = outputBufferColumnIndex[i];
					// return because it is found
					return outputBufferColumnIndex1;
				}
				i++;
			}
			// Not found, try the deprecated name
			i = 0;
			outputBufferColumnIndex1 = -1;
			var deprecatedName = Depreciated.getDepricatedName(ColumnName);
			if (deprecatedName != null)
			{
				// Try and look it up
				foreach (IDTSOutputColumn100 item in ComponentMetaData.OutputCollection[0].OutputColumnCollection)
				{
					if (item.Name.ToLower() == deprecatedName.ToLower())
					{
						outputBufferColumnIndex1 = outputBufferColumnIndex[i];
						return outputBufferColumnIndex1;
					}
					i++;
				}
			}
			return outputBufferColumnIndex1;
		}
	}
}
