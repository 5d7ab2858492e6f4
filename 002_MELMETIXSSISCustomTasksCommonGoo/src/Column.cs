/*
 * Describes the output columns of a Google Analytics query result, and turns a profile id, a
 * filter expression and the API's columnHeaders array into an ordered column list. getList puts a
 * system ProfileId column first, then one column per simple equality filter, then one folded
 * Filters column for the filter parts that are left, then one ROW column per header. SYSTEM
 * columns carry their value in staticValue rather than reading it from result rows. Dimension.Find
 * and Mesure.Find supply display names and data types, and a last pass maps each data type string
 * to a .NET type. setSystemType does the same mapping for a single column and also accepts DT_
 * type names.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MELMETIX.SSIS.CustomTasks.CommonGoogleAnalytics
{
    public class Column
    {

        private string _name;
        public string name
        {
            get { return _name; }
            set { _name = value; }
        }

        private string _displayName;

        public string displayName
        {
            get { return _displayName; }
            set { _displayName = value; }
        }
        
        private string _columnType;
        public string columnType
        {
            get { return _columnType; }
            set { _columnType = value; }
        }

        private string _dataType;

        public string dataType
        {
            get { return _dataType; }
            set { _dataType = value; }
        }

        /// <summary>
        /// this is the static value of the session, it is not encrypted and you might want to do that in advanced GA loading
        /// however there is alot bigger possibilites with static sessions
        /// </summary>
        private string _staticValue;
        public string staticValue 
        {
            get { return _staticValue; }
            set { _staticValue = value; }
        }
        /// <summary>
        /// needs to be set in the property component, that gets is values from the google api
        /// </summary>
        public int OutputColumnIndex { get; set; }

        private Type _systemType;
        public Type systemType
        {
            get { return _systemType; }
            set { _systemType = value; }
        }

        private string _type;

        public string type
        {
            get { return _type; }
            set { _type = value; }
        }

        private string _requestName;
        public string requestName
        {
            get { return _requestName; }
            set { _requestName = value; }
        }

        private Dimension _dimension ;
        public Dimension dimension
        {
            get { return _dimension; }
            set { _dimension = value; }
        }

        private Mesure _mesure;
        public Mesure mesure
        {
            get { return _mesure; }
            set { _mesure = value; }
        }


        /// <summary>
        /// Maps dataType to a .NET type and accepts both the DT_ names (DT_WSTR, DT_I4, DT_NUMERIC)
        /// and the API names (STRING, INTEGER, TIME, FLOAT, PERCENT, CURRENCY). TIME, PERCENT,
        /// CURRENCY and DT_NUMERIC all become decimal. Any other value, null included, falls to the
        /// default branch and becomes string.
        /// </summary>
        public void setSystemType()
        {
            switch (dataType)
            {
                case "DT_WSTR":
                    // ga:date arrives as string text but is the one string column typed as
                    // DateTime.
                    if (name == "ga:date")
                    {
                        this.systemType = typeof(DateTime);
                    }
                    else
                    {
                        this.systemType = typeof(string);
                    }
                    break;
                case "STRING":
                    if (name == "ga:date")
                    {
                        this.systemType = typeof(DateTime);
                    }
                    else
                    {
                        this.systemType = typeof(string);
                    }
                    break;
                case "DT_I4":
                    this.systemType = typeof(int);
                    break;
                case "INTEGER":
                    this.systemType = typeof(int);
                    break;
                case "DT_NUMERIC":
                    this.systemType = typeof(decimal);
                    break;
                case "TIME":
                    this.systemType = typeof(decimal);
                    break;
                case "FLOAT":
                    this.systemType = typeof(float);
                    break;
                case "PERCENT":
                    this.systemType = typeof(decimal);
                    break;
                case "CURRENCY":
                    this.systemType = typeof(decimal);
                    break;
                default:
                    this.systemType = typeof(string);
                    break;
            }
                }


        /// <summary>
        /// -1 marks that no output column index has been assigned yet, because 0 is a valid index.
        /// </summary>
        public Column()
        {
            this.OutputColumnIndex = -1;
            
        }

        /// <summary>
        /// Returns SYSTEM columns before ROW columns, so a header name that repeats a filter
        /// column's name is detected by the check further down. filters may be null, and then no
        /// filter columns are made.
        /// </summary>
        public static List<Column> getList(JToken profileid,JToken  filters,JArray columnHeaders)
        {
            List<Column> columns = new List<Column>();

            //Add PROFILE ID NOT POSSIBLE TO GET FRGOM GA BUT WHY NOT...
            Column col = new Column();
            col.name = "ProfileId";
            col.displayName = "profileId";
            col.columnType = "PROFILEID";
            col.dataType = "STRING";
            col.type = "SYSTEM";
            // Replace removes every "ga:" in the text, so "ga:12345" is stored as "12345".
            col.staticValue = profileid.ToString().Replace("ga:", "");
            columns.Add(col);


            //create filter columns letting the system know the dims / mesures are filtered by values
            string lFiltersNew = string.Empty;
            if (filters != null)
            {
                // Parts separated by ";" are separate filters that must all hold, and each is
                // handled on its own.
                string[] emitFilters = Regex.Split(filters.ToString(), ";");
                foreach (string filter in emitFilters)
                {
                    // Only a part with no "," (no OR) and with an "==" becomes its own column. For
                    // "ga:country==Spain;ga:browser=~Fire" the first part becomes a ga:country
                    // column with the value "Spain", and the second goes into the folded text.
                    if (filter.IndexOf(",") == -1  && filter.IndexOf("==") != -1)
                    {
                        // Splitting "ga:country==Spain" gives ["ga:country", "Spain"]; element 0
                        // names the column and element 1 becomes its static value.
                        string[] filtersplit = Regex.Split(filter, "==");
                        Column filterCol = new Column();
                        filterCol.name = filtersplit[0];
                        filterCol.type = "SYSTEM";
                        Dimension gaDim = Dimension.Find(filtersplit[0]);

                        // Dimension.Find returns a Dimension with APIName "" when nothing matches,
                        // so an empty APIName sends the name to the measure lookup instead.
                        if (gaDim.APIName != "")
                        {
                            filterCol.columnType = "DIMENSION";
                            filterCol.dimension = gaDim;
                            filterCol.dataType = gaDim.DataType;
                            filterCol.displayName = gaDim.Name;
                        }
                        else
                        {
                            Mesure gaMesure = Mesure.Find(filtersplit[0]);
                            filterCol.columnType = "MESURE";
                            filterCol.mesure = gaMesure;
                            filterCol.dataType = gaMesure.DataType;
                            filterCol.displayName = gaMesure.Name;
                        }

                        filterCol.staticValue = filtersplit[1];
                        columns.Add(filterCol);
                    }
                    else
                    {
                        // Leftover parts are joined with ";" in their original order, so the text
                        // stays a valid filter expression.
                        lFiltersNew = string.IsNullOrEmpty(lFiltersNew) ? filter : lFiltersNew + ";" + filter;
                    }
                }
                // IF THERE ARE ANY FILTERS LEFT THEN WE WILL FOLD THEM TOGHETER
                if (!string.IsNullOrEmpty(lFiltersNew))
                {
                    // One STRING column holds all the complex filters as a single static value, so
                    // they are not split into several columns.
                    Column filterCol = new Column();
                    filterCol.name = "Filters";
                    filterCol.displayName = "Filters";
                    filterCol.columnType = "FILTERS";
                    filterCol.dataType = "STRING";
                    filterCol.type = "SYSTEM";
                    filterCol.staticValue = lFiltersNew;
                    columns.Add(filterCol);


                }
            }
            // Each header must contain name, columnType and dataType tokens; SelectToken returns
            // null for a missing one, and ToString on that throws.
            foreach (JToken header in columnHeaders)
            {
                Column column = new Column();
                column.name = header.SelectToken("name").ToString();
                column.columnType = header.SelectToken("columnType").ToString();
                column.dataType = header.SelectToken("dataType").ToString();
                column.type = "ROW";

                // Any columnType other than DIMENSION is treated as a measure.
                if(column.columnType =="DIMENSION"){
                    column.dimension = Dimension.Find(column.name);
                    column.displayName=column.dimension.Name;
                }else{
                    column.mesure = Mesure.Find(column.name);
                    column.displayName=column.mesure.Name;
                }


                // When an earlier column already has this name, for example a ga:country filter
                // column and then a ga:country header, the new column's display name gets "(2)"
                // appended.
                if (columns.Where(a => a.name == header.SelectToken("name").ToString()).Count() > 0)
                {
                    //this is in place because SSIS does not handle channels with the same name :(
                    column.displayName = column.displayName +   "(2)" ;
                }
                columns.Add(column);

            }
            // This pass handles only the API type names; any other value, DT_ names included,
            // becomes string, and a ga:date column of type STRING becomes DateTime.
            foreach (Column col2 in columns)
            {
                switch (col2.dataType)
                {
                    case "STRING":
                        if (col2.name == "ga:date")
                        {
                            col2.systemType = typeof(DateTime);
                        }
                        else
                        {
                            col2.systemType = typeof(string);
                        }
                        break;
                    case "INTEGER":
                        col2.systemType = typeof(int);
                        break;
                    case "TIME":
                        col2.systemType = typeof(decimal);
                        break;
                    case "FLOAT":
                        col2.systemType = typeof(float);
                        break;
                    case "PERCENT":
                        col2.systemType = typeof(decimal);
                        break;
                    case "CURRENCY":
                        col2.systemType = typeof(decimal);
                        break;
                    default:
                        col2.systemType = typeof(string);
                        break;
                }
            }
                return columns;
            }
        }
    }
