using System.IO;
using System.Xml;
using System.Runtime.Serialization;

namespace melnorel
{
    public static class MySerializer
    {

        public static string Serialize<T>(T data)
        {
            // The stream is rewound after writing so the reader starts at the first byte; the XML
            // is read back as text. A '§' in a value is written as its character reference, so
            // the lists that join serialized entries with '§' split only at their separators.
            using (MemoryStream ms = new MemoryStream())
            {
                DataContractSerializer dcs = new DataContractSerializer(typeof(T));
                dcs.WriteObject(ms, data);
                ms.Seek(0, SeekOrigin.Begin);
                StreamReader sr = new StreamReader(ms);
                string xml = sr.ReadToEnd();
                return xml.Replace("§", "&#167;");
            }
        }

        public static T Deserialize<T>(string xml)
        {
            // The root element must match the contract name of T, or ReadObject throws.
            using (StringReader sr = new StringReader(xml))
            using (XmlReader reader = XmlReader.Create(sr))
            {
                DataContractSerializer dcs = new DataContractSerializer(typeof(T));
                T data = (T)dcs.ReadObject(reader);
                return data;
            }
        }

    }
}
