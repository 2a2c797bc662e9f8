// Stand-in for the maker's Delta.IO.XmlSerializer, written from how the suite calls it: it saves an
// object graph (project network, parameter lists, tab lists) as XML that XmlDeserializer reads back.
// The maker's "security file" format is not known; SerializeToSecurityFile writes the same plain XML.
// Public read/write properties and public fields are written, with the value's type where it is
// not the declared one; an object met again is written as a reference to its first place.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml;

namespace Delta.IO
{
    public class XmlSerializer : IDisposable
    {
        private readonly Dictionary<object, int> ids = new Dictionary<object, int>(new XmlFormat.ReferenceComparer());

        /// <summary>
        /// Members carrying this attribute are not written; null writes every member.
        /// </summary>
        public Type SerializationIgnoredAttributeType { get; set; }

        public void Serialize(object obj, string path)
        {
            this.ids.Clear();
            XmlWriterSettings settings = new XmlWriterSettings { Indent = true };
            using (XmlWriter writer = XmlWriter.Create(path, settings))
            {
                writer.WriteStartDocument();
                this.WriteValue(writer, XmlFormat.Root, obj, typeof(object));
                writer.WriteEndDocument();
            }
        }

        public void SerializeToSecurityFile(object obj, string path)
        {
            this.Serialize(obj, path);
        }

        public void Dispose()
        {
            this.ids.Clear();
        }

        private void WriteValue(XmlWriter writer, string name, object value, Type declared)
        {
            writer.WriteStartElement(name);
            if (value == null)
            {
                writer.WriteAttributeString(XmlFormat.Null, "1");
                writer.WriteEndElement();
                return;
            }
            Type type = value.GetType();
            if (type != declared)
            {
                writer.WriteAttributeString(XmlFormat.TypeAttr, XmlFormat.TypeName(type));
            }
            if (XmlFormat.IsSimple(type))
            {
                writer.WriteString(XmlFormat.ToText(value));
                writer.WriteEndElement();
                return;
            }
            if (!type.IsValueType)
            {
                int id;
                if (this.ids.TryGetValue(value, out id))
                {
                    writer.WriteAttributeString(XmlFormat.Ref, id.ToString(CultureInfo.InvariantCulture));
                    writer.WriteEndElement();
                    return;
                }
                id = this.ids.Count + 1;
                this.ids.Add(value, id);
                writer.WriteAttributeString(XmlFormat.Id, id.ToString(CultureInfo.InvariantCulture));
            }
            if (value is IDictionary)
            {
                Type[] args = XmlFormat.DictionaryTypes(type);
                foreach (DictionaryEntry entry in (IDictionary)value)
                {
                    writer.WriteStartElement(XmlFormat.Entry);
                    this.WriteValue(writer, XmlFormat.Key, entry.Key, args[0]);
                    this.WriteValue(writer, XmlFormat.Value, entry.Value, args[1]);
                    writer.WriteEndElement();
                }
            }
            else if (value is IList)
            {
                Type element = XmlFormat.ElementType(type);
                if (type.IsArray)
                {
                    writer.WriteAttributeString(XmlFormat.Length, ((Array)value).Length.ToString(CultureInfo.InvariantCulture));
                }
                foreach (object item in (IList)value)
                {
                    this.WriteValue(writer, XmlFormat.Item, item, element);
                }
            }
            else
            {
                foreach (MemberInfo member in XmlFormat.Members(type, this.SerializationIgnoredAttributeType))
                {
                    this.WriteValue(writer, member.Name, XmlFormat.GetValue(member, value), XmlFormat.MemberType(member));
                }
            }
            writer.WriteEndElement();
        }
    }
}
