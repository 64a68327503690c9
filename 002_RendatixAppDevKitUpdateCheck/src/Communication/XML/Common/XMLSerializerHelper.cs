/*
 * Serialize writes an indented fragment with no XML declaration and no xsi or xsd namespace
 * attributes. Deserialize reads such text back into T.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Rendatix.AppDevKit.UpdateCheck.Communication.XML.Common
{
    /// <summary>
    /// Turns the request and reply types into XML text and back (no declaration, no namespaces).
    /// </summary>
    public static class XMLSerializerHelper
    {
        public static string Serialize<T>(T value)
        {
            var namespaces = new XmlSerializerNamespaces();
            // An empty prefix mapped to an empty namespace stops the serializer from adding the
            // xsi and xsd declarations to the root.
            namespaces.Add(string.Empty, string.Empty);

            using (var writer = new StringWriter())
            {
                // The XmlWriter must be disposed, which flushes it, before the StringWriter is
                // read, so this inner using closes first.
                using (var xmlWriter = XmlWriter.Create(writer, new XmlWriterSettings { OmitXmlDeclaration = true, Indent = true }))
                {
                    new XmlSerializer(typeof(T)).Serialize(xmlWriter, value, namespaces);
                }
                return writer.ToString();
            }
        }

        public static T Deserialize<T>(string xml)
        {
            using (var reader = new StringReader(xml))
            {
                // Throws InvalidOperationException when the text is not well-formed or its root
                // does not match T.
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }
    }
}
