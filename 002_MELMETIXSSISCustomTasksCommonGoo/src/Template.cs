/*
 * Describes a report template as lists of dimensions and metrics, exposes them as comma-joined
 * display or API names, and builds two views of it: a column-mapping DataTable and a category tree
 * for a WinForms picker. Assigning either list reruns ValidateTemplate.validate and stores the
 * result in Valid, but adding or removing items through the getters does not. Items are resolved
 * from names by Dimension.Find and Mesure.Find. The tree is built from the XML returned by
 * Dimension.GetXML and Mesure.GetXML, and every entry whose Name matches a template item is
 * checked.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;

namespace MELMETIX.SSIS.CustomTasks.CommonGoogleAnalytics
{
    public class Template
    {
        private string _templateName;
        private List<Dimension> _templateDimensions;
        private List<Mesure> _templateMesures;
        private string _templatedescription;
        /// <summary>
        /// Result of the last validation, replaced whenever Dimensions or Mesures is assigned.
        /// </summary>
        private ValidateTemplate _Valid;
        /// <summary>
        /// When true, BuildDatatable adds a UserDefined/Filters row right after the system row.
        /// </summary>
        private bool _plusfilters;
        private DataTable _Datatable = new DataTable();

        public ValidateTemplate Valid
        {
            get { return _Valid; }
            set { _Valid = value; }
        }

        public bool plusfilters
        {
            get { return _plusfilters; }
            set { _plusfilters = value; }
        }

        /// <summary>
        /// True when any metric's API name, lowercased, contains "goalxx", so the match ignores
        /// case.
        /// </summary>
        public bool ContainsGoals
        {
            get
            {
                if (_templateMesures.Where(a => a.APIName.ToLower().Contains("goalxx")).Count() > 0)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Comma-joined display names in list order, e.g. dimensions named A and B give "A,B"; an
        /// empty list gives an empty string. The next three properties use the same pattern over
        /// metric names and API names.
        /// </summary>
        public string DimensionsStr
        {
            get
            {
                string _ret = "";
                foreach (Dimension d in _templateDimensions)
                {
                    _ret = (_ret == "") ? d.Name : _ret += "," + d.Name;
                }

                return _ret;
            }
        }

        public string MesuresStr
        {
            get
            {
                string _ret = "";
                foreach (Mesure d in _templateMesures)
                {
                    _ret = (_ret == "") ? d.Name : _ret += "," + d.Name;
                }

                return _ret;
            }
        }

        public string DimensionsApiNames
        {
            get
            {
                string _ret = "";
                foreach (Dimension d in _templateDimensions)
                {
                    _ret = (_ret == "") ? d.APIName : _ret += "," + d.APIName;
                }

                return _ret;
            }
        }

        public string MesuresApiNames
        {
            get
            {
                string _ret = "";
                foreach (Mesure d in _templateMesures)
                {
                    _ret = (_ret == "") ? d.APIName : _ret += "," + d.APIName;
                }

                return _ret;
            }
        }

        public DataTable TemplateDatatable
        {
            get { return _Datatable; }
            set { _Datatable = value; }
        }
        public string Name
        {
            get { return _templateName; }
            set { _templateName = value; }
        }


        public string Description
        {
            get { return _templatedescription; }
            set { _templatedescription = value; }
        }

        /// <summary>
        /// Assigning a list reruns ValidateTemplate.validate(this), which sees the new list
        /// together with the current metrics.
        /// </summary>
        public List<Dimension> Dimensions
        {
            get { return _templateDimensions; }
            set
            {
                _templateDimensions = value;
                Valid = ValidateTemplate.validate(this);
            }
        }
        public List<Mesure> Mesures
        {
            get { return _templateMesures; }
            set
            {
                _templateMesures = value;
                Valid = ValidateTemplate.validate(this);

            }

        }

        /// <summary>
        /// Fields are filled directly, so the list setters' validation does not run here, and Valid
        /// starts as a fresh ValidateTemplate.
        /// </summary>
        public Template()
        {
            _templateName = "";
            _templateDimensions = new List<Dimension>();
            _templateMesures = new List<Mesure>();
            _templatedescription = "";
            _Datatable = new DataTable();
            _plusfilters = false;
            Valid = new ValidateTemplate();
        }

        /// <summary>
        /// Rebuilds the table on every call, so it reflects the current dimensions, metrics and
        /// plusfilters.
        /// </summary>
        public DataTable getDatatable()
        {
            BuildDatatable();
            return _Datatable;

        }

        /// <summary>
        /// Removes only the first item with this display name. With no match, null is passed to
        /// Remove, which leaves the list unchanged unless it holds a null entry.
        /// </summary>
        public void removeDimension(string dimensionName)
        {
            Dimensions.Remove(Dimensions.Where(r => r.Name == dimensionName).FirstOrDefault());
        }

        public void removeMesure(string mesureName)
        {
            Mesures.Remove(Mesures.Where(r => r.Name == mesureName).FirstOrDefault());
        }

        /// <summary>
        /// Accepts one name or a comma-separated list split without trimming. Each piece is
        /// resolved by Dimension.Find and appended even if already present, and appending through
        /// the getter does not rerun validation.
        /// </summary>
        public void addDimension(string pMetaData)
        {
            if (pMetaData.IndexOf(",") > -1)
            {
                string[] _Splitter = System.Text.RegularExpressions.Regex.Split(pMetaData, ",");
                foreach (string d in _Splitter)
                {
                    Dimension tmpDim = Dimension.Find(d);
                    Dimensions.Add(tmpDim);
                }
            }
            else
            {
                Dimension tmpDim = Dimension.Find(pMetaData);
                Dimensions.Add(tmpDim);
            }
        }

        /// <summary>
        /// Splits and appends in the same way as addDimension, resolving each name with
        /// Mesure.Find.
        /// </summary>
        public void addMesure(string pMetaData)
        {
            if (pMetaData.IndexOf(",") > -1)
            {
                string[] _Splitter = System.Text.RegularExpressions.Regex.Split(pMetaData, ",");
                foreach (string d in _Splitter)
                {
                    Mesure tmpMes = Mesure.Find(d);
                    Mesures.Add(tmpMes);
                }
            }
            else
            {
                Mesure tmpMes = Mesure.Find(pMetaData);
                Mesures.Add(tmpMes);
            }

        }

        /// <summary>
        /// Builds a table with three string columns (Type, Internal and External) and one row per
        /// output column. The first row is a System row mapping id to Profileid, then comes the
        /// optional filter row, then one Dimension row and one Metrics row per item holding its API
        /// name and display name. Each cell value is passed as a DataColumn named with that cell's
        /// text.
        /// </summary>
        public void BuildDatatable()
        {
            DataTable _DataTable = new DataTable("ColumnList");
            _DataTable.Columns.Add("Type", typeof(string));
            _DataTable.Columns.Add("Internal", typeof(string));
            _DataTable.Columns.Add("External", typeof(string));

            _DataTable.Rows.Add(new DataColumn("System", System.Type.GetType("System.String")),
                                new DataColumn("id", System.Type.GetType("System.String")),
                                new DataColumn("Profileid", System.Type.GetType("System.String")));

            if (_plusfilters)
            {
                _DataTable.Rows.Add(new DataColumn("UserDefined", System.Type.GetType("System.String")),
                                                new DataColumn("Filters", System.Type.GetType("System.String")),
                                                new DataColumn("Filters", System.Type.GetType("System.String")));
            }


            foreach (var dim in Dimensions)
            {
                _DataTable.Rows.Add(new DataColumn("Dimension", System.Type.GetType("System.String")),
                new DataColumn(dim.APIName, System.Type.GetType("System.String")),
                new DataColumn(dim.Name, System.Type.GetType("System.String")));
            }

            foreach (var mes in Mesures)
            {

                _DataTable.Rows.Add(new DataColumn("Metrics", System.Type.GetType("System.String")),
                new DataColumn(mes.APIName, System.Type.GetType("System.String")),
                new DataColumn(mes.Name, System.Type.GetType("System.String")));
            }

            // Replaces the table the template holds rather than updating it.
            _Datatable = _DataTable;
        }

        /// <summary>
        /// Returns one node per distinct dimension Category in the XML, each with a Dimensions
        /// child and, when its loop completes, a Metrics child. Metric categories absent from the
        /// dimension XML are not shown. Every checked entry appends its name, API name and
        /// description to the template's Description, so repeated calls append the text again.
        /// </summary>
        public static TreeNode[] buildTreeView(Template mytemplate)
        {
            Boolean ShowExpand = false;
            Boolean ShowFieldsExpand = false;
            XElement dimensions = Dimension.GetXML();
            XElement mesures = Mesure.GetXML();
            // Categories come only from the dimension XML, and the result array is sized to their
            // count.
            IEnumerable<string> _Map = dimensions.Elements("Dimensions").Select(d => d.Element("Category").Value).Distinct();
            TreeNode[] _TreeNodeList = new TreeNode[_Map.Count()];
            int j = 0;
            foreach (string Cat in _Map)
            {

                // Slot 0 holds the Dimensions node and slot 1 the Metrics node. Null slots are
                // filtered out when the category node is built.
                TreeNode[] _Treenodearray = new TreeNode[2];

                // The expand flags are reset for each category, so only categories with a checked
                // item get expanded.
                ShowExpand = false;
                ShowFieldsExpand = false;
                var mydimensions = dimensions.Elements("Dimensions").Where(n => n.Element("Category").Value == Cat);
                TreeNode[] _TreeNode = new TreeNode[mydimensions.Count()];
                int i = 0;
                // An exception here leaves the remaining array slots null. The Dimensions node is
                // still built from the slots that were filled.
                try
                {
                    foreach (var dim in mydimensions)
                    {
                        _TreeNode[i] = new TreeNode(dim.Element("Name").Value);
                        _TreeNode[i].Tag = "Dimension";

                        // Dimensions are matched to the template by exact display name.
                        if ((mytemplate.Dimensions.Where(a => a.Name == dim.Element("Name").Value).Count()) > 0)
                        {
                            string Toolttext = "Dimension Name: " + dim.Element("Name").Value + " (" + dim.Element("APIName").Value + ") \r\n";
                            Toolttext = Toolttext + "Description: " + dim.Element("Description").Value + "\r\n\r\n";
                            mytemplate.Description = mytemplate.Description + Toolttext;
                            _TreeNode[i].Checked = true;
                            ShowExpand = true;

                        }
                        else
                        {
                            _TreeNode[i].Checked = false;
                        }
                        i++;
                    }
                }
                catch (Exception)
                {
                }
                _Treenodearray[0] = new TreeNode("Dimensions", _TreeNode.Where(n => n != null).ToArray());
                _Treenodearray[0].Tag = "Dimensions";

                if (ShowExpand)
                {
                    _Treenodearray[0].Expand();
                }

                var mymesures = mesures.Elements("Metrics").Where(d => d.Element("Category").Value == Cat);
                _TreeNode = new TreeNode[mymesures.Count()];
                i = 0;
                try
                {
                    foreach (var itm in mymesures)
                    {
                        _TreeNode[i] = new TreeNode(itm.Element("Name").Value);
                        _TreeNode[i].Tag = "Metric";
                        // Metrics are matched to the template by exact display name.
                        if ((mytemplate.Mesures.Where(a => a.Name == itm.Element("Name").Value).Count()) > 0)
                        {
                            string Toolttext = "Metric Name: " + itm.Element("Name").Value + " (" + itm.Element("APIName").Value + ") \r\n";
                            Toolttext = Toolttext + "Description: " + itm.Element("Description").Value + "\r\n\r\n";
                            mytemplate.Description = mytemplate.Description + Toolttext;
                            _TreeNode[i].Checked = true;
                            ShowFieldsExpand = true;

                        }
                        else
                        {
                            _TreeNode[i].Checked = false;
                        }
                        i++;
                    }

                    // The Metrics node is created inside the try block. If a metric throws, slot 1
                    // stays null and the category is built without it.
                    _Treenodearray[1] = new TreeNode("Metrics", _TreeNode);
                    _Treenodearray[1].Tag = "Metrics";
                    if (ShowFieldsExpand)
                    {
                        _Treenodearray[1].Expand();
                    }
                }
                catch (Exception)
                {

                }
                // A category is expanded when either of its groups holds a checked item.
                _TreeNodeList[j] = new TreeNode(Cat, _Treenodearray.Where(n => n != null).ToArray());
                _TreeNodeList[j].ToolTipText = "Category";
                _TreeNodeList[j].Tag = "Category";
                if (ShowFieldsExpand || ShowExpand)
                {
                    _TreeNodeList[j].Expand();
                }
                j++;
            }

            return _TreeNodeList;
        }

    }
}
