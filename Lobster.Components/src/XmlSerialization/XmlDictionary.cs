using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Lobster.Components.XmlSerialization
{
    /// <summary>
    /// 
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <typeparam name="V"></typeparam>
    public class XmlDictionary<T, V> : 
        System.Collections.Generic.Dictionary<T, V>, IXmlSerializable
    {
        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        XmlSchema IXmlSerializable.GetSchema()
        {
            // Returning null from GetSchema is the usual pattern for IXmlSerializable.
            return null;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="reader"></param>
        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            // Reading replaces any earlier contents instead of merging into them.
            Clear();

            XmlSerializer keyValueSerializer = new XmlSerializer(typeof(List<Entry>));
            // Steps past the dictionary's own start element onto the list element written by
            // WriteXml.
            reader.Read();
            var kvp = (List<Entry>)keyValueSerializer.Deserialize(reader);

            foreach (Entry entry in kvp)
            {
                // Add throws on a repeated key, so a file with two entries for one key fails to
                // load.
                Add(entry.Key, entry.Value);
            }

            // Consumes the dictionary's end element so the outer reader carries on after it.
            reader.ReadEndElement();
        }
        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            var kvList = new List<Entry>(Count);
            foreach (var kv in this)
            {
                kvList.Add(new Entry(kv.Key, kv.Value));
            }

            {
                // Writes the list element inside the element the outer serializer already opened;
                // ReadXml expects exactly this layout.
                XmlSerializer keyValueSerializer = new XmlSerializer(kvList.GetType());
                keyValueSerializer.Serialize(writer, kvList);
            }
        }

        /// <summary>
        /// A struct that represents a key-value pair, so we can 
        /// serialize the items in our dictionary.
        /// 
        /// Note: This exists because we cannot explicitly define the XmlSerializer
        /// and XmlRoot attributes for a type in the XmlDictionary&lt;T,V&gt; type, 
        /// and the same would be true for the T and V types.
        /// </summary>
        [XmlType("entry")]
        public struct Entry
        {
            /// <summary>
            /// 
            /// </summary>
            /// <param name="key"></param>
            /// <param name="value"></param>
            public Entry(T key, V value)
                : this()
            {
                Key = key;
                Value = value;
            }

            /// <summary>
            /// 
            /// </summary>
            [XmlElement("key")]
            public T Key { get; set; }
            
            /// <summary>
            /// 
            /// </summary>
            [XmlElement("value")]
            public V Value { get; set; }
        }
    }
}
