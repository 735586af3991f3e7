/*
 * Merges XML by deep-importing every child of the second document's root and appending it under
 * the first document's root; the first document is changed in place and returned.
 */
using System.Xml;

namespace Tools.Xml
{
  public class XmlService
  {
    public static XmlDocument JoinXml(XmlDocument firstXml, XmlDocument joinXml)
    {
      foreach (XmlNode node in joinXml.DocumentElement.ChildNodes)
      {
        JoinXmlNode(firstXml, node);
      }
      return firstXml;
    }

    public static XmlDocument JoinXmlNode(XmlDocument xmlDoc, XmlNode node)
    {
      XmlNode importNode = xmlDoc.ImportNode(node, true);
      xmlDoc.DocumentElement.AppendChild(importNode);
      return xmlDoc;
    }
  }
}
