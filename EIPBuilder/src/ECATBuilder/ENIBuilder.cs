/*
 * Builds and reads EtherCAT ENI files. CreateEni runs a bundled external builder on a
 * configuration file and treats a non-zero exit code or any error output as failure.
 * GetProcessImage and GetCoeInitCmds load an ENI file as XML with DTDs ignored, walk paths under
 * EncryptedEtherCATConfig/Config, and append what they find to lists the caller supplies.
 * UpdateESICache removes the builder's cached ESI file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using Obledex.ESIPaser;
using Resource.Resx;
using DevExpress.XtraEditors;
using System.Windows.Forms;
using EIPBuilder.Utility;

namespace ECATBuilder
{
    /// <summary>
    /// One process image variable. Type tells which section it came from, and BitSize and BitOffs
    /// hold the decimal values of the matching XML elements.
    /// </summary>
    class VariableTypeInfo
    {
        public PdoType Type { get; set; }
        public string Name { get; set; }
        public int BitSize { get; set; }
        public int BitOffs { get; set; }
    }
    /// <summary>
    /// Index and SubIndex of one CoE init command of a slave, parsed as decimal.
    /// </summary>
    class CoeInitCmdInfo
    {
        public int Index { get; set; } 
        public int SubIndex { get; set; }
    }
    static class ENI
    {
        //eni builder app
        public static bool CreateEni(string configFile)
        {
            try
            {
                if (!File.Exists(configFile))
                {
                    return false;
                }

                // The builder must sit in the ENIBuilder folder under the ECAT project path.
                // Without it or the config file, the method returns false with no message.
                string eniPath = Path.Combine(ProjectInfo.EcatProjectPath, "ENIBuilder", "EniBuilder.exe");
                if (!File.Exists(eniPath))
                {
                    return false;
                }
                
                ProcessStartInfo StartInfo = new ProcessStartInfo();
                StartInfo.CreateNoWindow = true;
                StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                StartInfo.UseShellExecute = false;
                StartInfo.RedirectStandardOutput = true;
                StartInfo.RedirectStandardError = true;
                StartInfo.FileName = eniPath;
                // Quotes the config path so a path with spaces stays a single argument.
                StartInfo.Arguments = "\"" + configFile + "\"";
                Process myProcess = Process.Start(StartInfo);
                
                using (myProcess)
                {
                    // Standard error is read asynchronously while standard output is drained on
                    // this thread, so neither redirected pipe can fill up and stall the child
                    // before it exits.
                    var errTask = myProcess.StandardError.ReadToEndAsync();
                    myProcess.StandardOutput.ReadToEnd();
                    string msg = errTask.Result;
                    myProcess.WaitForExit();
                    // Any non-blank error text counts as failure even with exit code 0, and that
                    // text is shown to the user.
                    if (myProcess.ExitCode != 0 || !string.IsNullOrWhiteSpace(msg))
                    {
                        XtraMessageBox.Show(msg, "ENI Builder", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }

                }
              
            }
            catch (System.Exception e)
            {
                // Exceptions such as a failed process start give false without a message.
                string strErr = e.Message;
                return false;
            }

            return true;
        }

        public static void UpdateESICache()
        {
            string ESINetAddr = ProjectInfo.EcatProjectPath + "\\ENIBuilder\\ESICache.xml";
            // File.Delete does not throw when the file is already absent.
            File.Delete(ESINetAddr);
        }

        private static XPathDocument LoadXPathDocument(string path)
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            // DTDs are skipped and no resolver is set, so loading fetches no external resources.
            // XPathDocument reads the whole file before the reader is disposed.
            settings.DtdProcessing = DtdProcessing.Ignore;
            settings.XmlResolver = null;
            using (XmlReader reader = XmlReader.Create(path, settings))
            {
                return new XPathDocument(reader);
            }
        }

        /// <summary>
        /// Appends Inputs variables before Outputs ones. A file without a ProcessImage node still
        /// gives true with nothing added. The two parse results are not checked, so true can come
        /// with a partial list; only exceptions, such as an unparsable number or a missing Inputs
        /// or Outputs node, give false.
        /// </summary>
        public static bool GetProcessImage(string eniPath, ref List<VariableTypeInfo> processImageList)
        {
            if (!File.Exists(eniPath))
            {
                return false;
            }
            try
            {
                XPathDocument xmldoc = LoadXPathDocument(eniPath);
                XPathNavigator navigator = xmldoc.CreateNavigator();
                XPathNavigator rootNode = navigator.SelectSingleNode(@"EncryptedEtherCATConfig/Config/ProcessImage");
                if(rootNode != null)
                {
                    ParseProcessImage("Inputs", rootNode, ref processImageList);
                    ParseProcessImage("Outputs", rootNode, ref processImageList);
                }
            }
            catch (System.Exception e)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Stops at the first Variable lacking Name, BitSize or BitOffs and returns false, keeping
        /// the entries already appended. For example, Name X with BitSize 16 and BitOffs 32 adds an
        /// entry covering bits 32 to 47 of that section.
        /// </summary>
        private static bool ParseProcessImage(string str, XPathNavigator InOrOutNode, ref List<VariableTypeInfo> processImageList)
        {
            InOrOutNode = InOrOutNode.SelectSingleNode(str);
            XPathNodeIterator nodeItrater = InOrOutNode.Select("Variable");
            if(nodeItrater == null)
            {
                return false;
            }
            while(nodeItrater.MoveNext())
            {
                if (nodeItrater.Current != null)
                {
                    VariableTypeInfo variable = new VariableTypeInfo();
                    variable.Type = str == "Inputs" ? PdoType.Inputs : PdoType.Outputs;
                    XPathNavigator itemNode = nodeItrater.Current;
                    XPathNavigator attr = itemNode.SelectSingleNode("Name");
                    if(attr == null)
                    {
                        return false;
                    }
                    variable.Name = attr.Value;
                    attr = itemNode.SelectSingleNode("BitSize");
                    if (attr == null)
                    {
                        return false;
                    }
                    variable.BitSize = int.Parse(attr.Value);
                    attr = itemNode.SelectSingleNode("BitOffs");
                    if (attr == null)
                    {
                        return false;
                    }
                    variable.BitOffs = int.Parse(attr.Value);
                    processImageList.Add(variable);
                }
            }
            return true;
       
        }

        /// <summary>
        /// Each Slave whose Info/PhysAddr, parsed as a decimal uint, equals stationAddr adds its
        /// init commands, so two slaves with the same address both add theirs. A slave without
        /// PhysAddr ends the scan with false and keeps what was already added.
        /// </summary>
        public static bool GetCoeInitCmds(string eniPath, uint stationAddr, ref List<CoeInitCmdInfo> coeInitCmdList)
        {
            if(!File.Exists(eniPath))
            {
                return false;
            }
            try
            {
                XPathDocument xmldoc = LoadXPathDocument(eniPath);
                XPathNavigator navigator = xmldoc.CreateNavigator();
                XPathNodeIterator nodeItrater = navigator.Select(@"EncryptedEtherCATConfig/Config/Slave");
                while(nodeItrater.MoveNext())
                {
                    if (nodeItrater.Current != null)
                    {
                        XPathNavigator itemNode = nodeItrater.Current;
                        XPathNavigator attr = itemNode.SelectSingleNode("Info/PhysAddr");
                        if (attr == null)
                        {
                            return false;
                        }
                        uint addr = uint.Parse(attr.Value);
                        if (addr == stationAddr)
                        {
                            ParseCoeInitCmds(itemNode, ref coeInitCmdList);
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Reads Mailbox/CoE/InitCmds/InitCmd under one slave, and a slave without such commands
        /// adds nothing. Stops with false at the first command lacking Index or SubIndex;
        /// GetCoeInitCmds does not check that result.
        /// </summary>
        private static bool ParseCoeInitCmds(XPathNavigator slaveNode, ref List<CoeInitCmdInfo> coeInitCmdList)
        {
           XPathNodeIterator nodeItrater = slaveNode.Select("Mailbox/CoE/InitCmds/InitCmd");

            if (nodeItrater == null)
            {
                return false;
            }
            while (nodeItrater.MoveNext())
            {
                if (nodeItrater.Current != null)
                {
                    CoeInitCmdInfo cmd = new CoeInitCmdInfo();
                    XPathNavigator itemNode = nodeItrater.Current;
                    XPathNavigator attr = itemNode.SelectSingleNode("Index");
                    if (attr == null)
                    {
                        return false;
                     }
                    cmd.Index = int.Parse(attr.Value);
                    attr = itemNode.SelectSingleNode("SubIndex");
                    if (attr == null)
                    {
                        return false;
                    }
                    cmd.SubIndex = int.Parse(attr.Value);
                    coeInitCmdList.Add(cmd);
                }
            }
            return true;
        }
    }

   
}
