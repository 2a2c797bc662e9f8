/*
 * Holds the Info, Master and ordered slave parts of an EniBuilder configuration and writes them
 * out as one indented XML document. Slaves are placed with AddSlave before CreateXml walks them in
 * list order. CreateXml writes Info and Master itself and hands each slave to WriteSlave, which
 * passes its four change kinds to WriteChangeList and then to WriteEntries, and each of these
 * leaves out empty parts. Any exception from creating the folder or writing becomes a false
 * result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace ECATBuilder.ConfigGenerator
{
    /// <summary>
    /// The EniBuilder input file (config.xml): Info, Master and the slaves in bus order. Physical
    /// addresses and vendor ids are written in decimal, product codes and revisions as "#x" hex.
    /// </summary>
    public class Configuration
    {
        public Info Info { get; private set; }
        public Master Master { get; private set; }
        public List<Slave> Slaves { get; private set; }

        /// <summary>
        /// Each part starts non-null and the setters are private, so callers fill these objects
        /// rather than replace them, and CreateXml dereferences them without checks.
        /// </summary>
        public Configuration()
        {
            Info = new Info();
            Master = new Master();
            Slaves = new List<Slave>();
        }

        /// <summary>
        /// Puts the slave at the given bus position; with replace the slave already there is
        /// replaced. A position past the end appends.
        /// </summary>
        public void AddSlave(int index, Slave slave, bool replace)
        {
            // A negative index, or one at or past the end, appends whatever replace says: with
            // three slaves, index 3 or -1 adds a fourth.
            if (index < 0 || index >= Slaves.Count)
            {
                Slaves.Add(slave);
            }
            else if (replace)
            {
                Slaves[index] = slave;
            }
            else
            {
                // Inserting S at 1 into [A, B, C] gives [A, S, B, C], moving later slaves one
                // position on.
                Slaves.Insert(index, slave);
            }
        }

        /// <summary>
        /// Writes the file, creating its folder; false when it cannot be written.
        /// </summary>
        public bool CreateXml(string path)
        {
            try
            {
                // A bare file name such as config.xml has no folder part, so nothing is created
                // and the file lands in the current directory.
                string folder = Path.GetDirectoryName(path);
                if (!string.IsNullOrEmpty(folder))
                {
                    Directory.CreateDirectory(folder);
                }
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = true;
                // UTF8Encoding(false) leaves out the byte order mark.
                settings.Encoding = new UTF8Encoding(false);
                // Disposing the writer closes the file before true is returned.
                using (XmlWriter writer = XmlWriter.Create(path, settings))
                {
                    writer.WriteStartDocument();
                    writer.WriteStartElement("Config");

                    writer.WriteStartElement("Info");
                    writer.WriteElementString("EsiPath", Info.EsiPath ?? string.Empty);
                    writer.WriteElementString("EniFileName", Info.EniFileName ?? string.Empty);
                    writer.WriteElementString("FileFormatVersion", Info.FILE_FORMAT_VERSION);
                    writer.WriteEndElement();

                    writer.WriteStartElement("Master");
                    // XmlWriter needs attributes before any child element, so the optional Name
                    // comes first and is left out when null or empty.
                    if (!string.IsNullOrEmpty(Master.Name))
                        writer.WriteAttributeString("Name", Master.Name);
                    writer.WriteElementString("CycleTime", Master.CycleTimeUs.ToString());
                    if (Master.Dc != null)
                    {
                        writer.WriteStartElement("Dc");
                        writer.WriteAttributeString("Mode", Master.Dc.DcMode ?? string.Empty);
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();

                    writer.WriteStartElement("Slaves");
                    foreach (Slave slave in Slaves)
                    {
                        WriteSlave(writer, slave);
                    }
                    writer.WriteEndElement();

                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                }
            }
            catch (Exception)
            {
                // An unwritable path, missing rights or an entry key that is not a valid XML name
                // all end here.
                return false;
            }
            return true;
        }

        private static void WriteSlave(XmlWriter writer, Slave slave)
        {
            writer.WriteStartElement("Slave");
            if (!string.IsNullOrEmpty(slave.Name))
                writer.WriteAttributeString("Name", slave.Name);
            writer.WriteAttributeString("PhysAddr", slave.PhysAddr.ToString());

            writer.WriteStartElement("Description");
            writer.WriteElementString("VendorId", slave.Description.VendorId.ToString());
            // Product code 0x1234 is written as "#x00001234": lowercase, padded to eight digits.
            writer.WriteElementString("ProductCode", "#x" + slave.Description.ProductCode.ToString("x8"));
            writer.WriteElementString("RevisionNo", "#x" + slave.Description.RevisionNo.ToString("x8"));
            writer.WriteEndElement();

            // The kinds always appear in this order, and each is written only if it has changes.
            WriteChangeList(writer, "Pdo", slave.Pdos);
            WriteChangeList(writer, "PdoEntry", slave.PdoEntries);
            WriteChangeList(writer, "ExcludePdo", slave.ExcludePdos);
            WriteChangeList(writer, "InitCmd", slave.InitCmds);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Nothing is written for a kind without changes.
        /// </summary>
        private static void WriteChangeList(XmlWriter writer, string name, Slave.ChangeList list)
        {
            if (list.Add.Count == 0 && list.Remove.Count == 0 && list.Edit.Count == 0)
                return;

            writer.WriteStartElement(name);
            WriteEntries(writer, "Add", list.Add);
            WriteEntries(writer, "Remove", list.Remove);
            WriteEntries(writer, "Edit", list.Edit);
            writer.WriteEndElement();
        }

        private static void WriteEntries(XmlWriter writer, string name, List<Dictionary<string, string>> entries)
        {
            if (entries.Count == 0)
                return;

            writer.WriteStartElement(name);
            foreach (Dictionary<string, string> entry in entries)
            {
                writer.WriteStartElement("Entry");
                // Each dictionary key becomes one attribute of Entry; a null value is written as
                // an empty attribute.
                foreach (KeyValuePair<string, string> attribute in entry)
                {
                    writer.WriteAttributeString(attribute.Key, attribute.Value ?? string.Empty);
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
    }
}
