/*
 * Reads the class-level keys of one EDS section into an object passed in by the caller, parsing
 * each key that is present and writing it onto that object in place. Four count-style keys
 * (Revision, MaxInst, Number_Of_Static_Instances and Max_Number_Of_Dynamic_Instances) are optional
 * or required depending on the object's current value: null means the key is parsed only if
 * present, and non-null means the key must appear in the section. The attribute lists, object name
 * and class code are always optional. Processing stops at the first key that is missing when
 * required or fails to parse, and returns a message of the form "[section] - key - reason".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Obledex.PLC.Common;
using Obledex.PLC.Common.Interface;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.IO;
using Obledex.PLC.DescriptionFile.Structure;
using Obledex.PLC.DescriptionFile.Structure.EDS;

namespace Obledex.PLC.DescriptionFile.Parser
{
    public sealed partial class EdsParserNew
    {
        /// <summary>
        /// entrys holds the key names present in section and is the only presence test.
        /// edsFile.ReadString is called only for keys found there, with string.Empty as its
        /// default. Values are assigned as they are parsed, so a failure on a later key leaves the
        /// earlier ones already written to commonObject.
        /// </summary>
        private MyResult<T> GetCommonObjectClassEntry<T>(Ini edsFile, T commonObject, string section, IList<string> entrys) where T : CommonObjectClassEntry
        {
            // The null tests below read the properties through this dynamic view, so they are
            // bound at run time, while the assignments go through commonObject's static type.
            dynamic d = commonObject;
            string entry = null;

            entry = "Revision"; //required
            // A null Revision marks the key optional. Any value set before the call marks it
            // required, and the parsed value replaces it.
            if (d.Revision == null)
            {
                if (entrys.Contains(entry))
                {
                    // Accepts 0 through 65535. For example, "70000" returns a failed result, and
                    // its message is wrapped with the section and key.
                    MyResult<ushort> res = EdsConvert.ToEdsUint(edsFile.ReadString(section, entry, string.Empty), 0, 65535);
                    if (res.Result == false)
                    {
                        return MyResult<T>.Failure($"[{section}] - {entry} - {res.ErrorMessage}");
                    }
                    commonObject.Revision = res.ReturnValue;
                }
            }
            else
            {
                //Revision 是必要欄位
                if (!entrys.Contains(entry))
                {
                    // Example: with Revision preset and no Revision key in the section, the method
                    // returns "[section] - Revision - This required field is empty." and reads
                    // nothing after this point.
                    return MyResult<T>.Failure($"[{section}] - {entry} - This required field is empty.");
                }
                MyResult<ushort> res = EdsConvert.ToEdsUint(edsFile.ReadString(section, entry, string.Empty), 0, 65535);
                if (res.Result == false)
                {
                    return MyResult<T>.Failure($"[{section}] - {entry} - {res.ErrorMessage}");
                }
                commonObject.Revision = res.ReturnValue;
            }

            // MaxInst and the two instance-count keys below follow the same null-means-optional
            // rule and the same 16-bit range as Revision.
            entry = "MaxInst";
            if (d.MaxInst == null)
            {
                if (entrys.Contains(entry))
                {
                    MyResult<ushort> res = EdsConvert.ToEdsUint(edsFile.ReadString(section, entry, string.Empty), 0, 65535);
                    if (res.Result == false)
                    {
                        return MyResult<T>.Failure($"[{section}] - {entry} - {res.ErrorMessage}");
                    }
                    commonObject.MaxInst = res.ReturnValue;
                }
            }
            else
            {
                //Max inst 是必要欄位
                if (!entrys.Contains(entry))
                {
                    return MyResult<T>.Failure($"[{section}] - {entry} - This required field is empty.");
                }
                MyResult<ushort> res = EdsConvert.ToEdsUint(edsFile.ReadString(section, entry, string.Empty), 0, 65535);
                if (res.Result == false)
                {
                    return MyResult<T>.Failure($"[{section}] - {entry} - {res.ErrorMessage}");
                }
                commonObject.MaxInst = res.ReturnValue;
            }

            entry = "Number_Of_Static_Instances";
            if (d.NumberOfStaticInstances == null)
            {
                if (entrys.Contains(entry))
                {
                    MyResult<ushort> res = EdsConvert.ToEdsUint(edsFile.ReadString(section, entry, string.Empty), 0, 65535);
                    if (res.Result == false)
                    {
                        return MyResult<T>.Failure($"[{section}] - {entry} - {res.ErrorMessage}");
                    }
                    commonObject.NumberOfStaticInstances = res.ReturnValue;
                }
            }
            else
            {
                //Number_Of_Static_Instances 是必要欄位
                if (!entrys.Contains(entry))
                {
                    return MyResult<T>.Failure($"[{section}] - {entry} - This required field is empty.");
                }
                MyResult<ushort> res = EdsConvert.ToEdsUint(edsFile.ReadString(section, entry, string.Empty), 0, 65535);
                if (res.Result == false)
                {
                    return MyResult<T>.Failure($"[{section}] - {entry} - {res.ErrorMessage}");
                }
                commonObject.NumberOfStaticInstances = res.ReturnValue;
            }

            entry = "Max_Number_Of_Dynamic_Instances";
            if (d.MaxNumberOfDynamicInstances == null)
            {
                if (entrys.Contains(entry))
                {
                    MyResult<ushort> res = EdsConvert.ToEdsUint(edsFile.ReadString(section, entry, string.Empty), 0, 65535);
                    if (res.Result == false)
                    {
                        return MyResult<T>.Failure($"[{section}] - {entry} - {res.ErrorMessage}");
                    }
                    commonObject.MaxNumberOfDynamicInstances = res.ReturnValue;
                }
            }
            else
            {
                //Max_Number_Of_Dynamic_Instances 是必要欄位
                if (!entrys.Contains(entry))
                {
                    return MyResult<T>.Failure($"[{section}] - {entry} - This required field is empty.");
                }
                MyResult<ushort> res = EdsConvert.ToEdsUint(edsFile.ReadString(section, entry, string.Empty), 0, 65535);
                if (res.Result == false)
                {
                    return MyResult<T>.Failure($"[{section}] - {entry} - {res.ErrorMessage}");
                }
                commonObject.MaxNumberOfDynamicInstances = res.ReturnValue;
            }

            entry = "Class_Attributes";
            if (entrys.Contains(entry))
            {
                var fieldList = EdsConvert.GetFieldList(edsFile.ReadString(section, entry, string.Empty));
                // The value is split into fields, and an empty list is rejected even though the
                // key itself is optional.
                if (fieldList.Count < 1)
                {
                    return MyResult<T>.Failure($"[{section}] - {entry} - This required field size is less than 1.");
                }
                List<ushort> attributes = new List<ushort>();
                // Each field must parse as 0 to 65535. The first bad field aborts the method, and
                // ClassAttributes keeps its previous value, since the list is assigned only after
                // every field passes.
                for (int i = 0; i < fieldList.Count; i++)
                {
                    MyResult<ushort> res = EdsConvert.ToEdsUint(fieldList[i], 0, 65535);
                    if (res.Result == false)
                    {
                        return MyResult<T>.Failure($"[{section}] - {entry} - {res.ErrorMessage}");
                    }
                    attributes.Add(res.ReturnValue);
                }
                commonObject.ClassAttributes = attributes;
            }

            // Same rules as Class_Attributes, but the parsed list is stored in InstanceAttributes.
            entry = "Instance_Attributes";
            if (entrys.Contains(entry))
            {
                var fieldList = EdsConvert.GetFieldList(edsFile.ReadString(section, entry, string.Empty));
                if (fieldList.Count < 1)
                {
                    return MyResult<T>.Failure($"[{section}] - {entry} - This required field size is less than 1.");
                }
                List<ushort> attributes = new List<ushort>();
                for (int i = 0; i < fieldList.Count; i++)
                {
                    MyResult<ushort> res = EdsConvert.ToEdsUint(fieldList[i], 0, 65535);
                    if (res.Result == false)
                    {
                        return MyResult<T>.Failure($"[{section}] - {entry} - {res.ErrorMessage}");
                    }
                    attributes.Add(res.ReturnValue);
                }
                commonObject.InstanceAttributes = attributes;
            }

            entry = "Object_Name";
            if (entrys.Contains(entry))
            {
                MyResult<string> res = EdsConvert.ToEdsString(edsFile.ReadString(section, entry, string.Empty));
                if (res.Result == false)
                {
                    return MyResult<T>.Failure($"[{section}] - {entry} - {res.ErrorMessage}");
                }
                commonObject.ObjectName = res.ReturnValue;
            }

            entry = "Object_Class_Code";
            if (entrys.Contains(entry))
            {
                // The class code is read as a 32-bit value over the full range 0 to uint.MaxValue,
                // unlike the 16-bit keys above.
                MyResult<uint> res = EdsConvert.ToEdsUdint(edsFile.ReadString(section, entry, string.Empty), 0, uint.MaxValue);
                if (res.Result == false)
                {
                    return MyResult<T>.Failure($"[{section}] - {entry} - {res.ErrorMessage}");
                }
                commonObject.ObjectClassCode = res.ReturnValue;
            }

            // Success carries null rather than commonObject, so the caller reads the parsed values
            // from the object it passed in.
            return MyResult<T>.OK(null);
        }
    }
}
