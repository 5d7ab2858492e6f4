using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace MELMETIX.SSIS.CustomTasks.CommonGoogleAnalytics
{
    /// <summary>
    /// One combination of values of the loop dimensions (the loopable dimensions beyond the seven a
    /// request may hold) for one view: the filter that selects it and the columns that carry it.
    /// </summary>
    public class LoopField
    {
        public string ProfileId { get; set; }
        public string Filters { get; set; }
        public List<Column> Columns { get; set; }
        public JToken JsonResponseError { get; set; }

        public LoopField()
        {
            Columns = new List<Column>();
        }

        /// <summary>
        /// For each selected view, the distinct values of the feed's loop dimensions over its dates,
        /// read from the Core Reporting API; one LoopField per combination. On a Google error one
        /// LoopField carrying it.
        /// </summary>
        public static List<LoopField> BuildFilters(AnalyticsDataFeed feed, Tracker GATracker)
        {
            List<LoopField> fields = new List<LoopField>();
            if (string.IsNullOrEmpty(feed.LoopFilters))
            {
                return fields;
            }
            List<Dimension> loopDims = Dimension.GetListRunTime(feed.LoopFilters.Trim(','));
            foreach (Profile prof in Profile.GetProfileList(feed.MyConnection.SelectedProfiles))
            {
                string request = "&ids=" + prof.RequestId + "&dimensions=" + Dimension.GetDataFeedString(loopDims)
                    + "&metrics=ga:sessions&start-date=" + feed.StartDate + "&end-date=" + feed.EndDate
                    + "&max-results=10000&quotaUser=" + feed.MyConnection.quotaUser;
                JObject result = JObject.Parse(new WebReader().Get(Properties.Resources.CoreReportingAPIURL, feed.MyConnection.state, request));
                if (result.SelectToken("error") != null)
                {
                    GATracker.sendException("LoopField: " + (string)result.SelectToken("error.message"), 0);
                    return new List<LoopField> { new LoopField { JsonResponseError = result.SelectToken("error") } };
                }
                if (result.SelectToken("rows") == null)
                {
                    continue;
                }
                foreach (JToken row in result.SelectToken("rows"))
                {
                    LoopField field = new LoopField { ProfileId = prof.id };
                    List<string> filters = new List<string>();
                    for (int i = 0; i < loopDims.Count; i++)
                    {
                        string value = (string)row[i];
                        filters.Add(loopDims[i].APIName + "==" + value.Replace(@"\", @"\\").Replace(",", @"\,").Replace(";", @"\;"));
                        Column column = new Column();
                        column.name = loopDims[i].APIName;
                        column.displayName = loopDims[i].Name;
                        column.columnType = "DIMENSION";
                        column.dimension = loopDims[i];
                        column.dataType = loopDims[i].DataType;
                        column.type = "SYSTEM";
                        column.requestName = loopDims[i].APIName;
                        column.staticValue = value;
                        column.setSystemType();
                        field.Columns.Add(column);
                    }
                    field.Filters = Uri.EscapeDataString(string.Join(";", filters));
                    fields.Add(field);
                }
            }
            return fields;
        }
    }
}
