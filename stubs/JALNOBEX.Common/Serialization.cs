// Stand-in for the maker's JALNOBEX.Common library (namespace JALNOBEX.Common.Serialization):
// the DataContract text round trip that 007_JALNOBEXAppServerTypes stores settings with.
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;

namespace JALNOBEX.Common.Serialization
{
    public static class SerializationHelper
    {
        /// <summary>Writes the object as DataContract XML text.</summary>
        public static string DataContractSerialize<T>(T value)
        {
            DataContractSerializer serializer = new DataContractSerializer(typeof(T));
            StringBuilder text = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                serializer.WriteObject(writer, value);
            }
            return text.ToString();
        }

        /// <summary>Reads an object back from the DataContract XML text written by DataContractSerialize.</summary>
        public static T DataContractDeserialize<T>(string text)
        {
            DataContractSerializer serializer = new DataContractSerializer(typeof(T));
            using (XmlReader reader = XmlReader.Create(new StringReader(text)))
            {
                return (T)serializer.ReadObject(reader);
            }
        }
    }
}
