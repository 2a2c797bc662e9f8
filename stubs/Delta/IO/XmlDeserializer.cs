// Stand-in for the maker's Delta.IO.XmlDeserializer: reads back what XmlSerializer wrote. Objects
// are made without running their constructors, so members that the file does not hold keep their
// default values (as the callers expect of members left out when saving).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml;

namespace Delta.IO
{
    /// <summary>
    /// Rebuilds an object graph from an XML file: ReadValue takes each element's type from its type
    /// attribute or the declared type, turns simple values from their text, fills arrays, lists and
    /// dictionaries from child elements and other objects member by member, and keeps each object
    /// with an id so later references give that instance; Deserialize and Dispose clear that table.
    /// </summary>
    public class XmlDeserializer : IDisposable
    {
        private readonly Dictionary<string, object> objects = new Dictionary<string, object>();

        public object Deserialize(string path)
        {
            this.objects.Clear();
            XmlDocument document = new XmlDocument();
            document.Load(path);
            return this.ReadValue(document.DocumentElement, typeof(object));
        }

        public object DeserializeFromSecurityFile(string path)
        {
            return this.Deserialize(path);
        }

        public void Dispose()
        {
            this.objects.Clear();
        }

        private object ReadValue(XmlElement element, Type declared)
        {
            if (element.GetAttribute(XmlFormat.Null) == "1")
            {
                return null;
            }
            string reference = element.GetAttribute(XmlFormat.Ref);
            if (reference.Length > 0)
            {
                return this.objects[reference];
            }
            string typeName = element.GetAttribute(XmlFormat.TypeAttr);
            Type type = typeName.Length > 0 ? XmlFormat.FindType(typeName) : declared;
            if (XmlFormat.IsSimple(type))
            {
                return XmlFormat.FromText(element.InnerText, type);
            }
            object value;
            if (type.IsArray)
            {
                value = Array.CreateInstance(type.GetElementType(), int.Parse(element.GetAttribute(XmlFormat.Length), CultureInfo.InvariantCulture));
            }
            else if (typeof(IList).IsAssignableFrom(type) || typeof(IDictionary).IsAssignableFrom(type) || type.IsValueType)
            {
                value = Activator.CreateInstance(type, true);
            }
            else
            {
                value = FormatterServices.GetUninitializedObject(type);
            }
            string id = element.GetAttribute(XmlFormat.Id);
            if (id.Length > 0)
            {
                this.objects[id] = value;
            }
            List<XmlElement> children = new List<XmlElement>();
            foreach (XmlNode node in element.ChildNodes)
            {
                if (node is XmlElement)
                {
                    children.Add((XmlElement)node);
                }
            }
            if (value is IDictionary)
            {
                Type[] args = XmlFormat.DictionaryTypes(type);
                foreach (XmlElement entry in children)
                {
                    XmlElement key = entry[XmlFormat.Key];
                    XmlElement item = entry[XmlFormat.Value];
                    ((IDictionary)value).Add(this.ReadValue(key, args[0]), this.ReadValue(item, args[1]));
                }
            }
            else if (value is IList)
            {
                Type elementType = XmlFormat.ElementType(type);
                for (int i = 0; i < children.Count; i++)
                {
                    object item = this.ReadValue(children[i], elementType);
                    if (type.IsArray)
                    {
                        ((Array)value).SetValue(item, i);
                    }
                    else
                    {
                        ((IList)value).Add(item);
                    }
                }
            }
            else
            {
                foreach (XmlElement child in children)
                {
                    MemberInfo member = XmlFormat.FindMember(type, child.Name);
                    if (member != null)
                    {
                        XmlFormat.SetValue(member, value, this.ReadValue(child, XmlFormat.MemberType(member)));
                    }
                }
            }
            return value;
        }
    }
}
