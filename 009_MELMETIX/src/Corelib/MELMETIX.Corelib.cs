using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Reflection;
using System.Xml;

namespace MELMETIX.Corelib
{
    ////////////////////////////////////////////////////////////////////////
	// XmlEx
	////////////////////////////////////////////////////////////////////////
    
    /// <summary>
    /// Class containing extension methods for working with XML
    /// </summary>
    internal static class XmlEx
    {
        /// <summary>
        /// Save XML document in UTF-16 encoding
        /// </summary>
        /// <param name="XmlDoc"></param>
        /// <param name="FileName"></param>
        public static void Save(XmlDocument XmlDoc, string FileName)
        {
            // Encoding.Unicode makes the writer emit UTF-16 little-endian with a byte order mark,
            // and the XML declaration it writes names UTF-16 to match.
            using (XmlTextWriter Writer = new XmlTextWriter(FileName, Encoding.Unicode))
            {
                Writer.Indentation = 2;
                Writer.Formatting = Formatting.Indented;
                XmlDoc.Save(Writer);
                // Close is also called by the using block on exit; the explicit call here flushes
                // the writer before disposal.
                Writer.Close();
            }
        }

        /// <summary>
        /// Create new XmlNode and add to parent node
        /// </summary>
        /// <param name="Node">Parent node</param>
        /// <param name="Tag">Node name</param>
        /// <returns></returns>
        public static XmlNode AddTag(this XmlNode Node, string Tag)
        {
            // An XmlDocument has no OwnerDocument (it is null), so the document itself has to
            // create the element when the parent is the root.
            if (Node is XmlDocument)
                return Node.AppendChild(((XmlDocument)Node).CreateElement(Tag));
            else
                return Node.AppendChild(Node.OwnerDocument.CreateElement(Tag));
        }

        /// <summary>
        /// Add attribute with value
        /// </summary>
        /// <param name="Node"></param>
        /// <param name="Name"></param>
        /// <param name="Value"></param>
        /// <returns></returns>
        public static XmlAttribute AddAttribute(this XmlNode Node, string Name, string Value)
        {
            // The node must belong to a document and be an element; Attributes is null for
            // non-element nodes, so Append would throw there.
            XmlAttribute XAttribute = Node.OwnerDocument.CreateAttribute(Name);
            XAttribute.Value = Value;
            // Appending an attribute whose name already exists replaces the old one, so a repeated
            // name keeps only the last value.
            Node.Attributes.Append(XAttribute);
            return XAttribute;
        }

        /// <summary>
        /// Append text node to parent node
        /// </summary>
        /// <param name="Node"></param>
        /// <param name="Text"></param>
        /// <returns></returns>
        public static XmlNode AddText(this XmlNode Node, string Text)
        {
            return Node.AppendChild(Node.OwnerDocument.CreateTextNode(Text));
        }

        /// <summary>
        /// Return attribute value with specified XPath expression, throw exception if not exists
        /// </summary>
        /// <param name="Node"></param>
        /// <param name="XPath"></param>
        /// <returns></returns>
        public static string Value(this XmlNode Node, string XPath)
        {
            return Value(Node, XPath, true);
        }

        /// <summary>
        /// Return attribute value with specified XPath expression. Throw exception if doesn't exist and ExceptionIfNotExists is true, else default to empty string.
        /// </summary>
        /// <param name="Node"></param>
        /// <param name="XPath"></param>
        /// <param name="ExceptionIfNotExists"></param>
        /// <returns></returns>
        public static string Value(this XmlNode Node, string XPath, bool ExceptionIfNotExists)
        {
            // Empty string is also the result when the node exists but its Value is null, for
            // example when the XPath selects an element, not an attribute or text.
            string Result = "";

            // Only the first match is used; further matches of the same XPath are ignored.
            XmlNode SubNode = Node.SelectSingleNode(XPath);
            if (SubNode != null)
                Result = SubNode.Value;
            else if (ExceptionIfNotExists)
                throw new Exception("XPath expression " + XPath + " not found");

            return Result;
        }

        /// <summary>
        /// Return attribute value with specified XPath expression. Return default if does not exist.
        /// </summary>
        /// <param name="Node"></param>
        /// <param name="XPath"></param>
        /// <param name="Default"></param>
        /// <returns></returns>
        public static string Value(this XmlNode Node, string XPath, string Default)
        {
            // Unlike the overload above, a missing node never throws; Default is returned and may
            // be null.
            string Result = "";

            XmlNode SubNode = Node.SelectSingleNode(XPath);
            if (SubNode != null)
                Result = SubNode.Value;
            else
                Result = Default;

            return Result;
        }

        /// <summary>
        /// Clone a node with all its attributes, insert the clone into TargetNode and return it.
        /// Recursive = true means that child nodes will be cloned as well.
        /// </summary>
        /// <param name="SourceNode"></param>
        /// <param name="TargetNode"></param>
        /// <param name="Recursive"></param>
        /// <returns></returns>
        public static XmlNode Clone(XmlNode SourceNode, XmlNode TargetNode, bool Recursive)
        {
            // Attribute values and the first text node are copied by value, not via ImportNode, so
            // the target may live in a different XmlDocument.
            XmlNode NewNode = AddTag(TargetNode, SourceNode.Name);

            foreach (XmlAttribute Attr in SourceNode.Attributes)
                AddAttribute(NewNode, Attr.Name, Attr.Value);

            // Only the first direct text child is copied, so mixed content such as "a<b/>c" loses
            // the trailing "c", and CDATA or comment children are dropped.
            if (SourceNode.SelectSingleNode("text()") != null)
                AddText(NewNode, SourceNode.SelectSingleNode("text()").Value);

            // Non-element children are skipped here because their text was already handled above;
            // copying them again would duplicate the text.
            if (Recursive) foreach (XmlNode Node in SourceNode.ChildNodes)
            {
                if (Node.NodeType == XmlNodeType.Element)
                    XmlEx.Clone(Node, NewNode, true);
            }

            return NewNode;
        }
    }

    ////////////////////////////////////////////////////////////////////////
    // StringEx
    ////////////////////////////////////////////////////////////////////////
    public static class StringEx
    {
        /// <summary>
        /// Quote string and replace quotes in string with double quotes within result string
        /// </summary>
        /// <param name="S"></param>
        /// <param name="Quote"></param>
        /// <returns></returns>
        public static string Quote(this string S, char Quote)
        {
            // Each occurrence of the quote char is doubled and the whole string is wrapped, e.g.
            // Quote("O'Brien", '\'') gives 'O''Brien'. This is the SQL escaping rule used for
            // identifiers with '"' and literals with '\''.
            string R = "";

            // Repeated string concatenation is quadratic in length; fine for names and short
            // values, costly for long text. A null S throws.
            foreach (char C in S)
            {
                if (C == Quote)
                    R += Quote.ToString() + Quote.ToString();
                else
                    R += C.ToString();

            }

            return Quote.ToString() + R + Quote.ToString();
        }
    }

    ////////////////////////////////////////////////////////////////////////
    // PathEx
    ////////////////////////////////////////////////////////////////////////
    public class PathEx
    {
        /// <summary>
        /// Ensure folder has a trailing backslash
        /// </summary>
        /// <param name="Folder"></param>
        /// <returns></returns>
        public static string IncludeBackslash(string Folder)
        {
            // Only a backslash is checked; a path ending in "/" still gets "\" appended, e.g.
            // "C:/temp/" becomes "C:/temp/\".
            if (Folder.EndsWith(@"\"))
                return Folder;
            else
                return Folder + @"\";
        }

        /// <summary>
        /// Ensure folder doesn't have a trailing backslash
        /// </summary>
        /// <param name="Folder"></param>
        /// <returns></returns>
        public static string ExcludeBackslash(string Folder)
        {
            // Removes one trailing backslash only, so "C:\a\\" becomes "C:\a\". A root such as
            // "C:\" becomes "C:", which Windows reads as the current directory on drive C.
            if (Folder.EndsWith(@"\"))
                return Folder.Substring(0, Folder.Length - 1);
            else
                return Folder;
        }

        /// <summary>
        /// Return executable directory with trailing backslash
        /// </summary>
        public static string ExePath { get { return System.IO.Path.GetDirectoryName(Assembly.GetEntryAssembly().Location) + @"\"; } }

    }

    ////////////////////////////////////////////////////////////////////////
    // DirectoryEx
    ////////////////////////////////////////////////////////////////////////
    public class DirectoryEx
    {
        /// <summary>
        /// Delete a directory after recursively deleting all files and subdirectiories
        /// </summary>
        /// <param name="Path"></param>
        public static void Delete(string Path)
        {
            // Normal attributes are set first because File.Delete fails on read-only files.
            foreach (string FileName in System.IO.Directory.GetFiles(Path))
            {
                File.SetAttributes(FileName, FileAttributes.Normal);
                System.IO.File.Delete(FileName);
            }

            // Subfolders are emptied recursively before this folder is removed, since
            // Directory.Delete without the recursive flag throws on a non-empty folder.
            foreach (string FolderName in System.IO.Directory.GetDirectories(Path))
                Delete(FolderName);

            System.IO.Directory.Delete(Path);
        }
    }

    ////////////////////////////////////////////////////////////////////////
    // CommandLineParameters
    ////////////////////////////////////////////////////////////////////////
    public class CommandLineParameters
    {
        /// <summary>
        /// Takes command line arguments in format "-N&lt;ParamValue&gt;", where N is a single character, and stores them in the a Dictionary per parameter name.
        /// </summary>
        /// <param name="Args"></param>
        public CommandLineParameters(string[] Args, bool IgnoreCase)
        {
            // An argument like "-x" with no value stores an empty string; a bare "-" or "/" is
            // skipped.
            ignoreCase = IgnoreCase;
            foreach (string Arg in Args)
                if (Arg.Length > 1 && (Arg.StartsWith("-") || Arg.StartsWith(("/"))))
                {
                    // A switch given twice (or "-A" and "-a" when ignoring case) keeps its last
                    // value. Arguments not starting with "-" or "/" are silently skipped.
                    if (ignoreCase)
                        parameters[Arg.Substring(1, 1).ToLower()[0]] = Arg.Substring(2);
                    else
                        parameters[Arg.Substring(1, 1)[0]] = Arg.Substring(2);
                }
        }

        public CommandLineParameters(string[] Args)
            : this(Args, true)
        { }

        protected bool ignoreCase;
        protected Dictionary<char, string> parameters = new Dictionary<char, string>();

        /// <summary>
        /// Returns true if command line argument Parameter was present
        /// </summary>
        /// <param name="Parameter"></param>
        /// <returns></returns>
        public bool Exists(char Parameter)
        {
            // Lookups must lower-case the same way as the constructor, or keys stored as lower
            // case would never match.
            if (ignoreCase)
                return parameters.ContainsKey(Parameter.ToString().ToLower()[0]);
            else
                return parameters.ContainsKey(Parameter);
        }

        /// <summary>
        /// Returns true if command line argument Parameter was present with a non-empty value
        /// </summary>
        /// <param name="Parameter"></param>
        /// <returns></returns>
        public bool ExistsNotEmpty(char Parameter)
        {
            // Relies on Value returning "" for a missing switch, so "absent" and "present but
            // empty" both give false.
            return (Value(Parameter) != "");
        }

        /// <summary>
        /// Returns the value for a parameter or empty string if it doesn't exist
        /// </summary>
        /// <param name="Parameter"></param>
        /// <returns></returns>
        public string Value(char Parameter)
        {
            string Result = "";

            if (Exists(Parameter))
                if (ignoreCase)
                    Result = parameters[Parameter.ToString().ToLower()[0]];
                else
                    Result = parameters[Parameter];

            return Result;
        }
    }

}
