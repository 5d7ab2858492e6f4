/*
 * Looks up Google Analytics dimension definitions in an XML document parsed from the embedded
 * Dimensions resource, matching on either the API name or the display name without regard to case.
 * Each lookup calls GetXML again, then copies Name, APIName, Description, Category, DataType,
 * Length, Precision, Scale and the optional Loopable from the matching Dimensions element into a
 * new Dimension. GetList and GetListRunTime resolve a comma-separated list and skip entries they
 * cannot match, although the run-time variant first tries Depreciated.FindDimension. FindLike
 * matches substrings, and Find returns a blank Dimension when nothing matches. GetDimensionString
 * and GetDataFeedString join API names back into comma-separated text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;

namespace MELMETIX.SSIS.CustomTasks.CommonGoogleAnalytics
{
    public class Dimension
    {

        private string _Name;

        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        private string _APIName;

        public string APIName
        {
            get { return _APIName; }
            set { _APIName = value; }
        }
        private string _Description;

        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }
        private string _Category;

        public string Category
        {
            get { return _Category; }
            set { _Category = value; }
        }
        private string _DataType;

        public string DataType
        {
            get { return _DataType; }
            set { _DataType = value; }
        }
        private int _Length;

        public int Length
        {
            get { return _Length; }
            set { _Length = value; }
        }
        private int _Precision;

        public int Precision
        {
            get { return _Precision; }
            set { _Precision = value; }
        }
        private bool _Loopable;

        public bool Loopable
        {
            get { return _Loopable; }
            set { _Loopable = value; }
        }
        private int _Scale;

        public int Scale
        {
            get { return _Scale; }
            set { _Scale = value; }
        }
        /// <summary>
        /// Empty strings and zeros make a blank instance. Find returns this blank instance on no
        /// match, and callers test APIName == "" to detect that case.
        /// </summary>
        public Dimension()
        {
            this.Name = "";
            this.APIName = "";
            this.Description = "";
            this.Category = "";
            this.DataType = "";
            this.Length = 0;
            this.Precision = 0;
            this.Scale = 0;
            this.Loopable = false;
        }

        /// <summary>
        /// Parses the whole resource on every call, because nothing is cached. The dimension
        /// entries are expected to be child elements named "Dimensions" under the root.
        /// </summary>
        public static System.Xml.Linq.XElement GetXML()
        {
            StringReader st = new StringReader(Properties.Resources.Dimensions.ToString());
            System.Xml.Linq.XElement DimensionXML = XElement.Load(st);
            st.Close();
            return DimensionXML;

        }

        /// <summary>
        /// Joins the API names with commas, so [ga:date, ga:source] gives "ga:date,ga:source" and
        /// an empty list gives "". It produces the same text as GetDataFeedString.
        /// </summary>
        public static string GetDimensionString(List<Dimension> myDimensions)
        {
            List<string> dims = new List<string>();
            foreach (Dimension dim in myDimensions)
            {
                dims.Add(dim._APIName);
            }

            return String.Join(",", dims.ToArray());
        }


        /// <summary>
        /// Results follow the order of the input and keep duplicates. Names that match no entry are
        /// dropped without notice, so the list can be shorter than the input.
        /// </summary>
        public static List<Dimension> GetList(string mydimensions)
        {
            XElement dimFile = Dimension.GetXML();
            List<Dimension> myList = new List<Dimension>();
            string[] GADims = Regex.Split(mydimensions, ",");
            foreach (string asd in GADims)
            {
                // Both sides are lowercased and the input is trimmed, so " GA:Date" matches an
                // entry whose APIName is "ga:date". An entry that lacks an APIName or Name element
                // makes .Value throw.
                var DimensionXelement =
                from d in dimFile.Elements("Dimensions")

                where d.Element("APIName").Value.ToString().ToLower() == asd.ToLower().Trim() || d.Element("Name").Value.ToString().ToLower() == asd.ToLower().Trim()
                select d;
                XElement xDim = DimensionXelement.FirstOrDefault();
                Dimension xdimEntry = new Dimension();
                if (xDim != null)
                {
                    xdimEntry.Name = xDim.Element("Name").Value.ToString();
                    xdimEntry.APIName = xDim.Element("APIName").Value.ToString();
                    xdimEntry.Description = xDim.Element("Description").Value.ToString();
                    xdimEntry.Category = xDim.Element("Category").Value.ToString();
                    xdimEntry.DataType = xDim.Element("DataType").Value.ToString();
                    // Empty Length, Precision or Scale text becomes 0; non-numeric text makes
                    // Convert.ToInt32 throw FormatException. The same rule holds in every lookup
                    // below.
                    xdimEntry.Length = xDim.Element("Length").Value.ToString() == "" ? 0 : Convert.ToInt32(xDim.Element("Length").Value.ToString());
                    xdimEntry.Precision = xDim.Element("Precision").Value.ToString() == "" ? 0 : Convert.ToInt32(xDim.Element("Precision").Value.ToString());
                    xdimEntry.Scale = xDim.Element("Scale").Value.ToString() == "" ? 0 : Convert.ToInt32(xDim.Element("Scale").Value.ToString());
                    // Loopable is the only optional element, and only the exact text "1" makes it
                    // true.
                    if (xDim.Element("Loopable") != null)
                    {
                        xdimEntry.Loopable = xDim.Element("Loopable").Value.ToString() == "1" ? true : false;
                    }
                    else
                    {
                        xdimEntry.Loopable = false;
                    }
                    myList.Add(xdimEntry);
                }
            }
            return myList;

        }

        /// <summary>
        /// Works like GetList, except that a name missing from the resource is looked up in
        /// Depreciated before it is dropped.
        /// </summary>
        public static List<Dimension> GetListRunTime(string mydimensions)
        {
            XElement dimFile = Dimension.GetXML();
            List<Dimension> myList = new List<Dimension>();
            string[] GADims = Regex.Split(mydimensions, ",");
            foreach (string asd in GADims)
            {
                var DimensionXelement =
                from d in dimFile.Elements("Dimensions")

                where d.Element("APIName").Value.ToString().ToLower() == asd.ToLower().Trim() || d.Element("Name").Value.ToString().ToLower() == asd.ToLower().Trim()
                select d;
                XElement xDim = DimensionXelement.FirstOrDefault();
                Dimension xdimEntry = new Dimension();
                if (xDim != null)
                {
                    xdimEntry.Name = xDim.Element("Name").Value.ToString();
                    xdimEntry.APIName = xDim.Element("APIName").Value.ToString();
                    xdimEntry.Description = xDim.Element("Description").Value.ToString();
                    xdimEntry.Category = xDim.Element("Category").Value.ToString();
                    xdimEntry.DataType = xDim.Element("DataType").Value.ToString();
                    xdimEntry.Length = xDim.Element("Length").Value.ToString() == "" ? 0 : Convert.ToInt32(xDim.Element("Length").Value.ToString());
                    xdimEntry.Precision = xDim.Element("Precision").Value.ToString() == "" ? 0 : Convert.ToInt32(xDim.Element("Precision").Value.ToString());
                    xdimEntry.Scale = xDim.Element("Scale").Value.ToString() == "" ? 0 : Convert.ToInt32(xDim.Element("Scale").Value.ToString());
                    if (xDim.Element("Loopable") != null)
                    {
                        xdimEntry.Loopable = xDim.Element("Loopable").Value.ToString() == "1" ? true : false;
                    }
                    else
                    {
                        xdimEntry.Loopable = false;
                    }
                    myList.Add(xdimEntry);
                }
                else
                {
                    //GET DEPRECIATED
                    xdimEntry = Depreciated.FindDimension(asd);
                    // The fallback result is kept only when it has an APIName, so a name known to
                    // neither source is still left out.
                    if(!string.IsNullOrEmpty(xdimEntry.APIName)){
                    myList.Add(xdimEntry);
                    }

                }
            }
            return myList;

        }

        /// <summary>
        /// Matches when the search text is a substring of a trimmed, lowercased Name or APIName, so
        /// it can return many entries. An empty search string matches every entry, because
        /// Contains("") is true.
        /// </summary>
        public static List<Dimension> FindLike(string dimensionName)
        {
            XElement dimFile = Dimension.GetXML();
            List<XElement> DimensionXelements = (from d in dimFile.Elements("Dimensions")
                                                 where d.Element("Name").Value.ToString().ToLower().Trim().Contains(dimensionName.ToLower().Trim()) || d.Element("APIName").Value.ToString().ToLower().Trim().Contains(dimensionName.ToLower().Trim())
                                                 select d).ToList();

            List<Dimension> dims = new List<Dimension>();
            foreach (XElement Dim in DimensionXelements)
            {
                Dimension dimEntry = new Dimension();
                dimEntry.Name = Dim.Element("Name").Value.ToString();
                dimEntry.APIName = Dim.Element("APIName").Value.ToString();
                dimEntry.Description = Dim.Element("Description").Value.ToString();
                dimEntry.Category = Dim.Element("Category").Value.ToString();
                dimEntry.DataType = Dim.Element("DataType").Value.ToString();
                dimEntry.Length = Dim.Element("Length").Value.ToString() == "" ? 0 : Convert.ToInt32(Dim.Element("Length").Value.ToString());
                dimEntry.Precision = Dim.Element("Precision").Value.ToString() == "" ? 0 : Convert.ToInt32(Dim.Element("Precision").Value.ToString());
                dimEntry.Scale = Dim.Element("Scale").Value.ToString() == "" ? 0 : Convert.ToInt32(Dim.Element("Scale").Value.ToString());
                if (Dim.Element("Loopable") != null)
                {
                    dimEntry.Loopable = Dim.Element("Loopable").Value.ToString() == "1" ? true : false;
                }
                else
                {
                    dimEntry.Loopable = false;
                }
                dims.Add(dimEntry);

            }
            return dims;
        }


        /// <summary>
        /// Uses the first entry whose Name or APIName equals the trimmed input, ignoring case. With
        /// no match it returns the blank default instance, not null, so callers must check APIName.
        /// </summary>
        public static Dimension Find(string dimensionName)
        {
            XElement dimFile = Dimension.GetXML();
                XElement DimensionXelement = (from d in dimFile.Elements("Dimensions")
                                              where d.Element("Name").Value.ToString().ToLower().Trim() == dimensionName.ToLower().Trim()
                                                || d.Element("APIName").Value.ToString().ToLower().Trim() == dimensionName.ToLower().Trim()
                                              select d
                        ).FirstOrDefault();
                Dimension dimEntry = new Dimension();
                if (DimensionXelement == null)
                {
                    return dimEntry;
                }
                dimEntry.Name = DimensionXelement.Element("Name").Value.ToString();
                dimEntry.APIName = DimensionXelement.Element("APIName").Value.ToString();
                dimEntry.Description = DimensionXelement.Element("Description").Value.ToString();
                dimEntry.Category = DimensionXelement.Element("Category").Value.ToString();
                dimEntry.DataType = DimensionXelement.Element("DataType").Value.ToString();
                dimEntry.Length = DimensionXelement.Element("Length").Value.ToString() == "" ? 0 : Convert.ToInt32(DimensionXelement.Element("Length").Value.ToString());
                dimEntry.Precision = DimensionXelement.Element("Precision").Value.ToString() == "" ? 0 : Convert.ToInt32(DimensionXelement.Element("Precision").Value.ToString());
                dimEntry.Scale = DimensionXelement.Element("Scale").Value.ToString() == "" ? 0 : Convert.ToInt32(DimensionXelement.Element("Scale").Value.ToString());
                if (DimensionXelement.Element("Loopable") != null)
                {
                    dimEntry.Loopable = DimensionXelement.Element("Loopable").Value.ToString() == "1" ? true : false;
                }
                else
                {
                    dimEntry.Loopable = false;
                }
                return dimEntry;
        }

        /// <summary>
        /// Builds the comma-separated list of API names by concatenation and adds the separator
        /// only after the first name; an empty list returns "".
        /// </summary>
        public static string GetDataFeedString(List<Dimension> myDimensions)
        {
            string dimList = "";
            foreach (Dimension dim in myDimensions)
            {
                if (dimList == "")
                {
                    dimList = dim.APIName;
                }
                else
                {
                    dimList = dimList + "," + dim.APIName;
                }
            }
            return dimList;
        }
    }
}
