/*
 * Helpers for building and reading System.Xml documents. AddTag, AddAttribute and AddText create a
 * node through the owning document, append it to the given node and return it. Clone rebuilds a
 * source element under a target node using those same helpers. The Value overloads read the Value
 * of the first XPath match and differ only when nothing matches: they throw, return an empty
 * string, or return a caller's default. Save writes the document indented by two spaces in UTF-16.
 */
using System;
using System.Xml;

namespace MELMETIX.Corelib
{
  class XmlEx
  {
    static public void Save ( XmlDocument XmlDoc , string FileName )
    {
      using (XmlTextWriter XMLWriter = new XmlTextWriter( FileName , System.Text.Encoding.Unicode ))
      {
        XMLWriter.Indentation = 2;
        XMLWriter.Formatting = Formatting.Indented;
        XmlDoc.Save( XMLWriter );
        XMLWriter.Close( );
      }
    }

    static public XmlNode AddTag ( XmlNode Node , string Tag )
    {
      // A document's OwnerDocument is null, so a document node creates the element itself instead
      // of going through OwnerDocument.
      if (Node is XmlDocument)
      {
        return Node.AppendChild( ( ( XmlDocument ) Node ).CreateElement( Tag ) );
      }
      else
      {
        return Node.AppendChild( Node.OwnerDocument.CreateElement( Tag ) ); ;
      }
    }

    static public XmlAttribute AddAttribute ( XmlNode Node , string Name , string Value )
    {
      XmlAttribute Attribute;
      Attribute = Node.OwnerDocument.CreateAttribute( Name );
      Attribute.Value = Value;
      Node.Attributes.Append( Attribute );
      return Attribute;
    }

    static public XmlNode AddText ( XmlNode Node , string Text )
    {
      return Node.AppendChild( Node.OwnerDocument.CreateTextNode( Text ) );
    }

    static public string Value ( System.Xml.XmlNode Node , string XPath )
    { 
      return Value( Node , XPath , true );
    }

    static public string Value ( System.Xml.XmlNode Node , string XPath , bool ExceptionIfNotExists )
    {
      string Result = "";
      System.Xml.XmlNode FoundNode;
      FoundNode = Node.SelectSingleNode( XPath );
      if (FoundNode != null)
      {
        // An element node's Value is null, so the XPath should select an attribute or a text node,
        // such as @name or text().
        Result = FoundNode.Value;
      }
      else if (ExceptionIfNotExists)
      {
        throw new System.Exception( "XPath expression " + XPath + " not found" );
      }
      return Result;
    }

    static public string Value ( System.Xml.XmlNode Node , string XPath , string Default  )
    { 
      string Result = "";
      System.Xml.XmlNode FoundNode;
      FoundNode = Node.SelectSingleNode( XPath );
      if (FoundNode != null)
      {
        Result = FoundNode.Value;
      }
      else
      {
        Result = Default;
      }
      return Result;
    }

    static public XmlNode Clone ( XmlNode SourceNode , XmlNode TargetNode , bool Recursive )
    {
      XmlNode Tag = AddTag( TargetNode , SourceNode.Name );
      foreach (XmlAttribute Attribute in SourceNode.Attributes)
      {
        AddAttribute( Tag , Attribute.Name , Attribute.Value );
      }
      // Only the first text child is copied, and it is added before any cloned child elements, so
      // text that sits between child elements changes position.
      if (SourceNode.SelectSingleNode( "text()" ) != null)
      {
        AddText( Tag , SourceNode.SelectSingleNode( "text()" ).Value );
      }
      // Without Recursive, only the element, its attributes and its text are copied; with it, each
      // child element is cloned under the new tag in document order.
      if (Recursive)
      {
        foreach (XmlNode ChildNode in SourceNode.ChildNodes)
        {
          if (ChildNode.NodeType == XmlNodeType.Element)
          {
            Clone( ChildNode , Tag , true );
          }
        }
      }
      return Tag;
    }
  }
}
