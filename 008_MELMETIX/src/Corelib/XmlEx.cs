using System;
using System.Text;
using System.Xml;

namespace MELMETIX.Corelib
{
	static class XmlEx
	{
		/// <summary>
		/// Writes XmlDocument to file with formatting/indentation
		/// </summary>
		public static void Save(XmlDocument XmlDoc, string FileName)
		{
			// The file is written as UTF-16 with a byte order mark, two spaces per indent level.
			using (XmlTextWriter XmlWriter = new XmlTextWriter(FileName, Encoding.Unicode))
			{
				XmlWriter.Indentation = 2;
				XmlWriter.Formatting = Formatting.Indented;

				XmlDoc.Save(XmlWriter);
				XmlWriter.Close();
			}
		}

		/// <summary>
		/// Add tag to the node AppendChild/CreateElement shortcut
		/// </summary>
		public static XmlNode AddTag(this XmlNode Node, string Tag)
		{
			// A document has no OwnerDocument, so it must create the element itself.
			if (Node is XmlDocument)
				return Node.AppendChild((Node as XmlDocument).CreateElement(Tag));
			else
				return Node.AppendChild(Node.OwnerDocument.CreateElement(Tag));
		}

		/// <summary>
		/// Adds attribute to the node shorthand for CreateAttribute/Append
		/// </summary>
		public static XmlAttribute AddAttribute(this XmlNode Node, string Name, string Value)
		{
			XmlAttribute Attr = Node.OwnerDocument.CreateAttribute(Name);

			Attr.Value = Value;
			Node.Attributes.Append(Attr);

			return Attr;
		}

		/// <summary>
		/// Shorthand function for XmlNode.AppendChild/CreateTextNode
		/// </summary>
		public static XmlNode AddText(this XmlNode Node, string Text)
		{
			return Node.AppendChild(Node.OwnerDocument.CreateTextNode(Text));
		}

		/// <summary>
		/// Retrieves and returns value of the node using XPath
		/// </summary>
		public static string Value(this XmlNode Node, string XPath)
		{
			return Value(Node, XPath, true);
		}

		/// <summary>
		/// Retrieves and returns value of the node using XPath
		/// </summary>
		public static string Value(this XmlNode Node, string XPath, bool ExceptionIfNotExists)
		{
			string Retval = "";

			XmlNode SValue = Node.SelectSingleNode(XPath);
			// A missing node gives an empty string unless ExceptionIfNotExists is set; a present
			// node returns XmlNode.Value, which is null for elements.
			if (SValue != null)
				Retval = SValue.Value;
			else if (ExceptionIfNotExists)
				throw new Exception("XPath expression " + XPath + " not found");

			return Retval;
		}

		/// <summary>
		/// Returns either value of the node or Default value if node doesn't exist
		/// </summary>
		public static string Value(this XmlNode Node, string XPath, string Default) 
		{
			string Retval = "";

			XmlNode SValue = Node.SelectSingleNode(XPath);
			if (SValue != null)
				Retval = SValue.Value;
			else
				Retval = Default;

			return Retval;
		}

		/// <summary>
		/// Copies a node to another node
		/// </summary>
		public static XmlNode Clone(XmlNode SourceNode, XmlNode TargetNode, bool Recursive)
		{			
			// Only attributes, the first text node and element children are copied; comments,
			// CDATA and later text nodes are dropped.
			XmlNode NewNode = AddTag(TargetNode, SourceNode.Name); //Clone node
			// Copy all for attributes
			foreach (XmlAttribute Attr in SourceNode.Attributes)
				AddAttribute(NewNode, Attr.Name, Attr.Value);
			if (SourceNode.SelectSingleNode("text()") != null)
				AddText(NewNode, SourceNode.SelectSingleNode("text()").Value);
			if (Recursive)
			{
				// Recursion copies element children only, so a nested text node goes through the
				// text() step at each level.
				foreach (XmlNode Node in SourceNode.ChildNodes)
					if (Node.NodeType == XmlNodeType.Element)
						Clone(Node, NewNode, true); 
			}

			return NewNode;
		}
	}
}
