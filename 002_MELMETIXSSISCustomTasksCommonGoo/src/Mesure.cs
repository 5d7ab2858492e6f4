using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace MELMETIX.SSIS.CustomTasks.CommonGoogleAnalytics
{
    /// <summary>
    /// A Google Analytics metric, the twin of Dimension, read from the Metrics resource.
    /// </summary>
    public class Mesure
    {
        public string Name { get; set; }
        public string APIName { get; set; }
        public string Description { get; set; }
        public string Category { get; set; }
        public string DataType { get; set; }
        public int Length { get; set; }
        public int Precision { get; set; }
        public int Scale { get; set; }

        public Mesure()
        {
            this.Name = "";
            this.APIName = "";
            this.Description = "";
            this.Category = "";
            this.DataType = "";
        }

        public static XElement GetXML()
        {
            StringReader st = new StringReader(Properties.Resources.Metrics);
            XElement MetricXML = XElement.Load(st);
            st.Close();
            return MetricXML;
        }

        /// <summary>
        /// Finds a metric by name or API name; an empty Mesure (APIName "") when there is none.
        /// </summary>
        public static Mesure Find(string mesureName)
        {
            XElement xMes = GetXML().Elements("Metrics").FirstOrDefault(m =>
                m.Element("Name").Value.ToLower().Trim() == mesureName.ToLower().Trim()
                || m.Element("APIName").Value.ToLower().Trim() == mesureName.ToLower().Trim());
            Mesure mesEntry = new Mesure();
            if (xMes == null)
            {
                return mesEntry;
            }
            mesEntry.Name = xMes.Element("Name").Value;
            mesEntry.APIName = xMes.Element("APIName").Value;
            mesEntry.Description = xMes.Element("Description").Value;
            mesEntry.Category = xMes.Element("Category").Value;
            mesEntry.DataType = xMes.Element("DataType").Value;
            mesEntry.Length = xMes.Element("Length").Value == "" ? 0 : Convert.ToInt32(xMes.Element("Length").Value);
            mesEntry.Precision = xMes.Element("Precision").Value == "" ? 0 : Convert.ToInt32(xMes.Element("Precision").Value);
            mesEntry.Scale = xMes.Element("Scale").Value == "" ? 0 : Convert.ToInt32(xMes.Element("Scale").Value);
            return mesEntry;
        }

        /// <summary>
        /// The metrics of a comma-separated list; a name the catalogue lacks is looked up among the
        /// deprecated names, and dropped when it is not there either.
        /// </summary>
        public static List<Mesure> GetListRunTime(string mymesures)
        {
            List<Mesure> myList = new List<Mesure>();
            foreach (string name in Regex.Split(mymesures, ","))
            {
                Mesure mes = Find(name);
                if (mes.APIName == "")
                {
                    mes = Depreciated.FindMetric(name);
                }
                if (mes.APIName != "")
                {
                    myList.Add(mes);
                }
            }
            return myList;
        }
    }
}
