/*
 * Maps deprecated Google Analytics column names to current Dimension and Mesure objects using an
 * XML resource whose Item elements carry Type, APIName, ReplacedBy and Name children. Every lookup
 * parses that resource again through GetXML. FindDimension and FindMetric go from a name to its
 * replacement: they match either ReplacedBy or APIName, and they return the object found by
 * Dimension.Find or Mesure.Find under ReplacedBy, renamed with the Item's Name. getDepricatedName
 * goes the other way, from a current column to the Name of the Item it replaced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.IO;

namespace MELMETIX.SSIS.CustomTasks.CommonGoogleAnalytics
{
    public class Depreciated
    {
        private string _APIName { get; set; }
        
        private string _ReplacedBy { get; set; }
        
        public string APIName
        {
            get
            {
                return _APIName;
            }
            set
            {
                _APIName = value;
            }
        }

        public string ReplacedBy
        {
            get
            {
                return _ReplacedBy;
            }
            set
            {
                _ReplacedBy = value;
            }
        }

        
        public static List<Depreciated> getDimensions()
        {
            List<Depreciated> DimensionList = new List<Depreciated>();
            XElement root = GetXML();
            
            IEnumerable<XElement> XDimensions = from d in root.Elements("DIMENSION")
                                                select d;

            List<XElement> Dimension = XDimensions.ToList();
 
            return DimensionList;

        }

        /// <summary>
        /// Finds the replacement dimension for a depreciated or current dimension name
        /// </summary>
        /// <param name="dimensionName"></param>
        /// <returns></returns>
        public static Dimension FindDimension(string dimensionName)
        {

            XElement root = GetXML();
            // Matching trims and lowercases both sides, so " GA:X " equals "ga:x". Only the first
            // matching Item is used. Every Item must have ReplacedBy, APIName and Type children,
            // because Value is read on each one.
            XElement DimElement = (from d in root.Elements("Item")
                                   where (d.Element("ReplacedBy").Value.ToString().ToLower().Trim() == dimensionName.ToLower().Trim()
                                   || d.Element("APIName").Value.ToString().ToLower().Trim() == dimensionName.ToLower().Trim()) 
                                   && d.Element("Type").Value.ToString().ToUpper() == "DIMENSION"
                                   select d).FirstOrDefault();

            // Returned when no Item matches or the match is marked REMOVE, so callers get a
            // Dimension with default fields rather than null.
            Dimension NewDim = new Dimension();

            if (DimElement != null)
            {
                if (DimElement.Element("Type").Value.ToString().ToUpper() == "DIMENSION" && DimElement.Element("ReplacedBy").Value.ToString().ToUpper() != "REMOVE")
                {
                    // Example: take an Item with APIName old, ReplacedBy new and Name N. Looking
                    // up either old or new yields Dimension.Find("new") with its Name set to N.
                    Dimension myDim = Dimension.Find(DimElement.Element("ReplacedBy").Value.ToString());
                    myDim.Name = DimElement.Element("Name").Value.ToString();
                    return myDim;
                }
            }
            
            return NewDim;

           
        }

        /// <param name="dimensionName"></param>
        /// <returns></returns>
        public static Mesure FindMetric(string dimensionName)
        {

            XElement root = GetXML();
            // Uses the same lookup as FindDimension, limited to Items whose Type is METRIC after
            // ToUpper, so the case of Type does not matter.
            XElement DimElement = (from d in root.Elements("Item")
                                   where (d.Element("ReplacedBy").Value.ToString().ToLower().Trim() == dimensionName.ToLower().Trim()
                                   || d.Element("APIName").Value.ToString().ToLower().Trim() == dimensionName.ToLower().Trim())
                                   && d.Element("Type").Value.ToString().ToUpper() == "METRIC"
                                   select d).FirstOrDefault();

            Mesure NewDim = new Mesure();

            if (DimElement != null)
            {
                // A ReplacedBy of REMOVE, in any case, means the metric has no replacement, and
                // the empty Mesure is returned.
                if (DimElement.Element("Type").Value.ToString().ToUpper() == "METRIC" && DimElement.Element("ReplacedBy").Value.ToString().ToUpper() != "REMOVE")
                {
                    Mesure myMetric = Mesure.Find(DimElement.Element("ReplacedBy").Value.ToString());
                    myMetric.Name = DimElement.Element("Name").Value.ToString();
                    return myMetric;
                }
            }

            return NewDim;


        }

        /// <returns></returns>
        private static XElement GetXML()
        {
            // The resource is a string holding the XML, read through a StringReader. The parsed
            // tree does not depend on the reader, so closing it does not affect the returned root.
            TextReader tr = new StringReader(MELMETIX.SSIS.CustomTasks.CommonGoogleAnalytics.Properties.Resources.Depreciated.ToString());  
            XElement root = XElement.Load(tr);
            tr.Close();
            return root;
        }

        /// <param name="columname"></param>
        /// <returns></returns>
        public static string getDepricatedName(string columname)
        {
            string Output = null;
            // The name is tried as a dimension first. It counts as one only when the Name of the
            // returned object equals columname exactly, including case.
            Dimension isDimension = Dimension.Find(columname);
            XElement root = GetXML();

            if (isDimension.Name == columname)
            {

                // Looks for an Item whose ReplacedBy equals the current APIName and returns that
                // Item's Name, which is the column's earlier name.
                XElement depElement = (from d in root.Elements("Item")
                                       where d.Element("ReplacedBy").Value.ToString().ToLower().Trim() == isDimension.APIName.ToLower().Trim()
                                       select d)
                              .FirstOrDefault();

                if (depElement != null)
                {
                    return depElement.Element("Name").Value.ToString();
                }

            }
            else
            {
                // Reached only when the dimension lookup did not give back the same name; the
                // metric path mirrors the dimension one.
                Mesure isMesure = Mesure.Find(columname);
                if (isMesure.Name == columname)
                {

                    XElement depElement = (from d in root.Elements("Item")
                                           where d.Element("ReplacedBy").Value.ToString().ToLower().Trim() == isMesure.APIName.ToLower().Trim()
                                           select d)
                          .FirstOrDefault();

                    if (depElement != null)
                    {
                        return depElement.Element("Name").Value.ToString();
                    }

                }
            }



            // Output is never assigned. A null result means neither lookup matched, or no Item
            // lists the column as a replacement.
            return Output;

 
        }


        




    }
}
