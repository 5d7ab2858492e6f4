/*
 * Static helpers for building and reading XmlDocument trees. AddTag, AddAttribute and AddText
 * create a node through the owner document, attach it and return it, so calls can be nested to
 * build a tree; Clone combines them to copy an element under a new parent. The Value overloads
 * select one node by XPath and return its Value; they differ only when nothing matches, where they
 * throw, return an empty string or return a default. Save writes the document in UTF-16, indented
 * by two spaces.
 */
using System;
using System.Xml;
using System.Windows.Forms;

namespace MELMETIX.Corelib
{
  class XmlEx
  {
    public static void Save(XmlDocument XmlDoc, string FileName)
    {
      using (XmlTextWriter XmlWriter = new XmlTextWriter(FileName, System.Text.Encoding.Unicode))
      {
        XmlWriter.Indentation = 2;
        XmlWriter.Formatting = Formatting.Indented;
        XmlDoc.Save(XmlWriter);
        XmlWriter.Close();
      }
    }

    public static XmlNode AddTag(XmlNode Node, string Tag)
    {
      // An XmlDocument has no OwnerDocument, so it creates the element itself; any other node goes
      // through its owner.
      if (Node is XmlDocument)
        return Node.AppendChild(((XmlDocument)Node).CreateElement(Tag));
      else
        return Node.AppendChild(((XmlNode)Node).OwnerDocument.CreateElement(Tag));
    }

    public static XmlAttribute AddAttribute(XmlNode Node, string Name, string Value)
    {
      XmlAttribute Attribute = Node.OwnerDocument.CreateAttribute(Name);
      Attribute.Value = Value;
      Node.Attributes.Append(Attribute);
      return Attribute;
    }

    public static XmlNode AddText(XmlNode Node, string Text)
    {
      return Node.AppendChild(Node.OwnerDocument.CreateTextNode(Text));
    }

    public static string Value(XmlNode Node, string XPath)
    {
      return Value(Node, XPath, true);
    }

    public static string Value(XmlNode Node, string XPath, bool ExceptionIfNotExists)
    {
      string TextValue = "";

      // Value is null for element nodes, so the XPath should select an attribute or text node, as
      // in "@name" or "item/text()".
      XmlNode XmlNode = Node.SelectSingleNode(XPath);
      if (XmlNode != null)
        TextValue = XmlNode.Value;
      else
        if (ExceptionIfNotExists)
          throw new Exception("XPath expression " + XPath + " not found");
      return TextValue;
    }

    public static string Value(XmlNode Node, string XPath, string Default)
    {
      string TextValue = "";
      XmlNode XmlNode = Node.SelectSingleNode(XPath);
      if (XmlNode != null)
        TextValue = XmlNode.Value;
      else
        TextValue = Default;
      return TextValue;
    }


    #region Clone

    public static XmlNode Clone(XmlNode SourceNode, XmlNode TargetNode, bool Recursive)
    {
      XmlNode NewNode = AddTag(TargetNode, SourceNode.Name);
      foreach (XmlAttribute Attribute in SourceNode.Attributes)
        AddAttribute(NewNode, Attribute.Name, Attribute.Value);

      // Only the first text child is copied, and it is placed before any cloned child elements.
      if (SourceNode.SelectSingleNode("text()") != null)
        AddText(NewNode, SourceNode.SelectSingleNode("text()").Value);

      if (Recursive)
        foreach (XmlNode Node in SourceNode.ChildNodes)
          if (Node.NodeType == XmlNodeType.Element)
            Clone(Node, NewNode, true);

      return NewNode;
    }

    #endregion

  }
}
