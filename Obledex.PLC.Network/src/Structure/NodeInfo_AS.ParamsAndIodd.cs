/*
 * Restores a module's stored parameter values from the project file, and copies IODD description
 * files for known IO-Link devices into a project folder. LoadDdfParameterValue finds the module
 * block with the given block number and sets the hardware configuration to the DDF version that
 * best fits the block's version. It then writes each stored value into the matching parameter,
 * turning text into a hex string of its encoded bytes and decimal integers into "0x" hex.
 * SaveIoddDescriptionFile acts only on As04Sil hardware that has an IO-Link master, and copies the
 * description folder of each resolvable known device under an IODD subfolder of the root
 * directory.
 */
#pragma warning disable 1591

namespace Obledex.PLC.Network.Structure
{
    using Common.Interface.DeviceBase;
    using DeviceBase;
    using Common.Logger;
    using System;
    using System.Linq;
    using System.Text;

    using Obledex.PLC.Common.Interface.ProjectConverter;
    using Obledex.PLC.Common.Utility;
    using Obledex.PLC.Common.Utility.Extension;
    using Define.Enum;
    using Define.Project;
    using DescriptionFile.Manager;
    using ProjectFile.V0003;

    internal partial class NodeInfo_AS : NodeInfoBase
    {
        /// <summary>
        /// Returns true on every path, even when no block matches. A null confirmReadParam lets
        /// every matched parameter through; otherwise a parameter is written only when the callback
        /// returns true.
        /// </summary>
        private bool LoadDdfParameterValue(ModuleBase moduleBase, HwDlhwInfo hwDlhwInfo, string blockNumber, Func<IDdfParameterValue, bool> confirmReadParam = null)
        {
            var moduleBlock = hwDlhwInfo.ModuleBlockList.FirstOrDefault(x => x.BlockNumber.Equals(blockNumber));
            if (moduleBlock != null)
            {
                // The version change runs before any parameter is matched, so the lookups below
                // read the parameter list as it stands after the change.
                moduleBase.FieldBus.HardwareConfiguration.ChangeToMostCompatibleDdfVersion(DataConvert.GetDdfVersionFromLast2Bytes(moduleBlock.Version));
                foreach (var param in moduleBlock.ParamList)
                {
                    // A stored parameter whose Param_N has no entry in the list is skipped without
                    // a log.
                    var ddfParameterValue = moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == param.Param_N);
                    if (ddfParameterValue != null)
                    {
                        if (confirmReadParam == null || confirmReadParam.Invoke(ddfParameterValue))
                        {
                            if (ddfParameterValue.FieldType == FieldType.UNICODE)
                            {
                                // Encoding.Unicode gives UTF-16 little-endian bytes, so "A"
                                // becomes the bytes 0x41, 0x00 before the hex conversion.
                                var value = System.Text.Encoding.Unicode.GetBytes(param.Value).ByteArrayToHexString();
                                ddfParameterValue.SetValue(value);
                            }
                            else if (ddfParameterValue.FieldType == FieldType.ISO88591 ||
                                ddfParameterValue.FieldType == FieldType.Struct ||
                                ddfParameterValue.FieldType == FieldType.Array ||
                                ddfParameterValue.FieldType == FieldType.Array1)
                            {
                                // These types store the bytes of the text in Encoding.Default
                                // rather than UTF-16.
                                var value = System.Text.Encoding.Default.GetBytes(param.Value).ByteArrayToHexString();
                                ddfParameterValue.SetValue(value);
                            }
                            else if ((ddfParameterValue.FieldType == FieldType.Unsigned1 ||
                                ddfParameterValue.FieldType == FieldType.Enum ||
                                ddfParameterValue.FieldType == FieldType.Enum2 ||
                                ddfParameterValue.FieldType == FieldType.UBR ||
                                ddfParameterValue.FieldType == FieldType.CheckSum2) && !param.Value.StartsWith("0x"))
                            {
                                // The "0x" test is case-sensitive, so "0X10" reaches TryParse,
                                // fails and is written unchanged. A value such as "255" parses to
                                // 255 and becomes "0xFF" below.
                                if (!int.TryParse(param.Value, out int value))
                                {
                                    ddfParameterValue.SetValue(param.Value);
                                    // A stored value that is neither hex nor a decimal int is
                                    // written unchanged, and the load goes on with the next
                                    // parameter of the block.
                                    continue;
                                }
                                // Negative values become their 32-bit two's complement, so "-1"
                                // gives "0xFFFFFFFF".
                                string newValue = "0x" + value.ToString("X");

                                ddfParameterValue.SetValue(newValue);
                            }
                            else
                            {
                                // Other types, and numeric values that already start with "0x",
                                // are written unchanged.
                                ddfParameterValue.SetValue(param.Value);
                            }
                        }
                    }
                }
            }
            return true;
        }

        private void SaveIoddDescriptionFile(ModuleBase moduleBase, string rootDirectory)
        {
            // Any other hardware type leaves the project folder untouched.
            if (!(moduleBase.FieldBus.HardwareConfiguration is As04Sil hardware))
            {
                return;
            }

            IIoLinkInfo ioLinkInfoSetting = hardware;
            if (ioLinkInfoSetting == null)
            {
                this.GetModuleLocation(moduleBase, out var group, out var module);
                Log.Write(Level.ERROR, string.Format("Group:{0}, Module:{1}, {2} IIoLinkInfo cannot be null", group, module, hardware.Name));

                return;
            }

            // The error log names the module by group and module position.
            if (ioLinkInfoSetting.IoLinkMaster == null)
            {
                this.GetModuleLocation(moduleBase, out var group, out var module);
                Log.Write(Level.ERROR, string.Format("Group:{0}, Module:{1}, {2} IoLinkMaster cannot be null", group, module, hardware.Name));

                return;
            }

            foreach (var ioLinkDeviceBase in ioLinkInfoSetting.IoLinkMaster.DeviceList)
            {
                // Only devices of type IOLinkDeviceIsKnown carry the version and IDs that are
                // needed to resolve a description.
                var knownDevice = ioLinkDeviceBase as IOLinkDeviceIsKnown;
                if (knownDevice == null)
                {
                    continue;
                }

                // A device whose IODD id cannot be resolved is skipped without a log.
                var result = DiaReader.GetIoddDeviceId(knownDevice.Version, knownDevice.VendorId, knownDevice.DeviceId, knownDevice.ProductId);
                if (!result.Result)
                {
                    continue;
                }

                // The IODD folder is created only once some device resolves, so no empty folder is
                // made when none do.
                var iodd = System.IO.Path.Combine(rootDirectory, "IODD");

                if (!System.IO.Directory.Exists(iodd))
                {
                    System.IO.Directory.CreateDirectory(iodd);
                }

                var ioddFolderName = DiaReader.GetIoddFolderName(result.ReturnValue);

                // Files are copied from the installed description folder. If that folder is
                // absent, the error is logged and the device is skipped.
                var slaveIoddPath = System.IO.Path.Combine(ProjectInfo.DESCRIPTION_PATH_IODD, ioddFolderName);
                if (!System.IO.Directory.Exists(slaveIoddPath))
                {
                    Log.Write(Level.ERROR, ioddFolderName + " files are missed.");

                    continue;
                }

                var targetIoddPath = System.IO.Path.Combine(iodd, ioddFolderName);
                if (!System.IO.Directory.Exists(targetIoddPath))
                {
                    System.IO.Directory.CreateDirectory(targetIoddPath);
                }

                // Only files directly in the folder are copied; subfolders are not included.
                var filePaths = System.IO.Directory.GetFiles(slaveIoddPath);
                if (filePaths == null)
                {
                    Log.Write(Level.ERROR, "There haven't any files in " + ioddFolderName + " folder");

                    continue;
                }

                foreach (var file in filePaths)
                {
                    var fileName = System.IO.Path.GetFileName(file);
                    // Each file keeps its name. Devices that resolve to the same folder name copy
                    // into the same target folder.
                    file.CopyAndSetFileNotReadOnly(System.IO.Path.Combine(targetIoddPath, fileName));
                }
            }
        }
    }
}
#pragma warning restore 1591
