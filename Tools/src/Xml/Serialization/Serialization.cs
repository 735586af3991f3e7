/*
 * Wraps XmlSerializer to write an object as an XML string or XmlDocument and to read an object
 * back from a file.
 */
using System.Xml;
using System.Xml.Serialization;
using System.IO;

namespace Tools.Xml.Serialization
{
    public class Serialization
    {

      public static XmlDocument Serialize(object o, System.Type type)
      {
        // The document is built by parsing the serialized string again.
        string str = SerializeToStr(o, type);

        XmlDocument xDoc = new XmlDocument();
        xDoc.LoadXml(str);

        return xDoc;
      }

      public static string SerializeToStr(object o, System.Type type)
      {
          XmlSerializer s = new XmlSerializer(type);
          StringWriter output = new StringWriter();

          s.Serialize(output, o);
          return output.GetStringBuilder().ToString();
      }

      public static object Deserialize(string path, System.Type type)
      {
          FileInfo fi = new FileInfo(path);
          // A missing file yields null rather than an exception, so callers must check for null.
          if (!fi.Exists)
          {
              return null;
          }

          StreamReader sr = new StreamReader(path);
          XmlSerializer sl = new XmlSerializer(type);
          
          XmlReaderSettings setting = new XmlReaderSettings();
          setting.IgnoreWhitespace = true;
          // CloseInput makes reader.Close in the finally also close the StreamReader and its file,
          // even when deserialization throws.
          setting.CloseInput = true;

          XmlReader reader = XmlReader.Create(sr, setting);

          object o;
          try
          {
              o = sl.Deserialize(reader);
          }
          finally
          {
              reader.Close();
          }

          return o;
      }

    }
}
