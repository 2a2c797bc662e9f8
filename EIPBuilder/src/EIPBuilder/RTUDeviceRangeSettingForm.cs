/*
 * Reserves a contiguous block of D, X and Y device addresses for one RTU network node and records
 * it in the project's EIPNodeList.ini. The constructor sizes one occupancy array per device type
 * from the bounds in DevUpBound.ini. It then marks addresses already taken by the CPU hardware
 * file, by files in the AHRTU used-device folder, and by other ASRTU nodes' saved sections.
 * CanSetMaxReservedDeviceRange uses flags in the node's RIO.dlhw to keep the saved block, rebuild
 * it from uploaded packet data or module-class entries, or search the occupancy arrays for a
 * default block. If the form is closed with OK, the FormClosing handler searches for a first-fit
 * block of the typed sizes instead. All saving goes through WriteReservedAddress, which stores
 * start and inclusive final addresses per type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using EIPBuilder.Utility;
using Delta.IO;
using EIPBuilder.NetworkNode;
using EIPBuilder.EIP;
using System.IO;
using Resource.Resx;

namespace EIPBuilder
{
    public partial class RTUDeviceRangeSettingForm : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// One reserved block as a start address and a length per device type; WriteReservedAddress
        /// turns each pair into inclusive start and final addresses, and CheckDeviceRangeAvaiable
        /// rebuilds one from them.
        /// </summary>
        public class DeviceRangeInfo
        {
            public int DStartAddress { get; set; }
            public int DRange { get; set; }
            public int XStartAddress { get; set; }
            public int XRange { get; set; }
            public int YStartAddress { get; set; }
            public int YRange { get; set; }
            /// <summary>
            /// Module count taken from the upload packet; WriteReservedAddress stores it minus one,
            /// so the value 0 used by the dialog and default paths is written as -1.
            /// </summary>
            public int ModuleCount { get; set; }

            /// <summary>
            /// A range of -1 marks an unset value, but every path in this form sets all seven
            /// members through an object initializer before the object is used.
            /// </summary>
            public DeviceRangeInfo()
            {
                DStartAddress = 0;
                DRange = -1;
                XStartAddress = 0;
                XRange = -1;
                YStartAddress = 0;
                YRange = -1;
                ModuleCount = 0;
            }
        }

        /// <summary>
        /// Smallest D block accepted from the dialog, the D size for a single uploaded module, and
        /// the fallback size tried by UsedDefaultAddress.
        /// </summary>
        static int MinDReservedRange = 50;
        /// <summary>
        /// Largest D block: UsedDefaultAddress tries this size first, and NeedToRewriteDeviceRange
        /// rejects saved blocks above it.
        /// </summary>
        static int MaxDReservedRange = 210;

        /// <summary>
        /// X and Y limits, used both as default block sizes and as rewrite thresholds.
        /// </summary>
        static int MaxXReservedRange = 32;
        static int MaxYReservedRange = 32;

        /// <summary>
        /// Extra D addresses for each module beyond the first, e.g. 3 uploaded modules give 50 + 2
        /// × 20 = 90.
        /// </summary>
        static int DDeviceRangeInOneModule = 20;

        /// <summary>
        /// Identifies the RTU_&lt;id&gt; section this form reads and writes; this node's own saved
        /// block is skipped when marking other nodes' usage.
        /// </summary>
        private int _nodeId;
        /// <summary>
        /// Supplies CreateTime, the folder holding this node's RIO.dlhw, and Name, which is written
        /// as the section's Label.
        /// </summary>
        private ModuleInfo _moduleInfo;

        /// <summary>
        /// Occupancy maps with one flag per address, indexed directly by the address value; true
        /// means another module or node already uses that address.
        /// </summary>
        private bool[] _dDeviceRange;
        private bool[] _xDeviceRange;
        private bool[] _yDeviceRange;

        /// <summary>
        /// Set by UsedDefaultAddress when the maximum sizes do not fit but a minimum-size D window
        /// does; the text boxes are prefilled with 50, 0 and 0 at the same time.
        /// </summary>
        public bool LastRTUDeviceRange;

        /// <summary>
        /// Order matters: the arrays must exist before GetUsedDeviceRangeFromAHCPU indexes into
        /// them, and both must run before CanSetMaxReservedDeviceRange or the closing handler
        /// search them; InitializeComponent must come first because UsedDefaultAddress writes to
        /// the text boxes.
        /// </summary>
        public RTUDeviceRangeSettingForm(string masterSecion, int nodeId, ModuleInfo moduleInfo)
        {
            InitializeComponent();

            _nodeId = nodeId;
            _moduleInfo = moduleInfo;

            LastRTUDeviceRange = false;
            
            InitialDeviceRange(masterSecion);

            GetUsedDeviceRangeFromAHCPU();
        }

        /// <summary>
        /// Reads a "min,max" pair for each type from the given section and allocates max - min + 1
        /// flags per type. A blank or missing key leaves both values at 0, which gives a one-entry
        /// array.
        /// </summary>
        private void InitialDeviceRange(string masterSecion)
        {
            // The path is built from the executable folder, so these bounds do not depend on the
            // open project.
            Ini uploadIni = new Ini(ProjectInfo.GetEipExePath() + "\\Hardware_Configuration_ASRTU\\DevUpBound.ini");

            string dRange = uploadIni.ReadString(masterSecion, "D", "", 500);
            string xRange = uploadIni.ReadString(masterSecion, "X", "", 500);
            string yRange = uploadIni.ReadString(masterSecion, "Y", "", 500);

            int dMinValue = 0;
            int dMaxValue = 0;
            int xMinValue = 0;
            int xMaxValue = 0;
            int yMinValue = 0;
            int yMaxValue = 0;

            if (!string.IsNullOrWhiteSpace(dRange))
            {
                // Only the first two comma-separated fields are used; a value without a comma
                // makes the [1] index throw, and nothing in this method catches it.
                dMinValue = Convert.ToInt32(dRange.Split(',')[0]);
                dMaxValue = Convert.ToInt32(dRange.Split(',')[1]);
            }

            if (!string.IsNullOrWhiteSpace(xRange))
            {
                xMinValue = Convert.ToInt32(xRange.Split(',')[0]);
                xMaxValue = Convert.ToInt32(xRange.Split(',')[1]);
            }

            if (!string.IsNullOrWhiteSpace(yRange))
            {
                yMinValue = Convert.ToInt32(yRange.Split(',')[0]);
                yMaxValue = Convert.ToInt32(yRange.Split(',')[1]);
            }

            // These lengths bound every later search, because a first-fit loop only considers
            // windows that fit inside the array.
            _dDeviceRange = new bool[dMaxValue - dMinValue + 1];
            _xDeviceRange = new bool[xMaxValue - xMinValue + 1];
            _yDeviceRange = new bool[yMaxValue - yMinValue + 1];

            // Every address starts free; later steps in this form only ever set flags to true.
            for (int i = 0; i < _dDeviceRange.Length; i++)
            {
                _dDeviceRange[i] = false;
            }

            for (int i = 0; i < _xDeviceRange.Length; i++)
            {
                _xDeviceRange[i] = false;
            }

            for (int i = 0; i < _yDeviceRange.Length; i++)
            {
                _yDeviceRange[i] = false;
            }
        }

        /// <summary>
        /// Marks occupied addresses from three sources in turn: the CPU hardware file's ModuleClass
        /// entries, every file in the AHRTU used-device folder, and the saved sections of other
        /// ASRTU nodes. Flags are only set and never cleared, so overlaps between sources do no
        /// harm.
        /// </summary>
        private void GetUsedDeviceRangeFromAHCPU()
        {
            // DeviceInst entries are listed from Device1 to DeviceN. In each entry, field 6 is
            // compared with DeviceType codes, field 7 is used as the first address and field 8 as
            // the count; fields 9 to 11 hold the same three values for the slave side.
            var ini = new Ini($"{ProjectInfo.IspProjectPath}\\{ProjectInfo.ProjectName}.dlhw");
            var deviceInst = ini.ReadInteger("ModuleClass", "DeviceInst",0);

            for (int i = 1; i <= deviceInst; ++i)
            {
                var moduleInfo = ini.ReadString("ModuleClass", $"Device{i}", "", 500);
                var masterStartAddress = Convert.ToInt32(moduleInfo.Split(',')[6]);
                var masterQuantity = Convert.ToInt32(moduleInfo.Split(',')[7]);
                var masterRange = Convert.ToInt32(moduleInfo.Split(',')[8]);
                var slaveStartAddress = Convert.ToInt32(moduleInfo.Split(',')[9]);
                var slaveQuantity = Convert.ToInt32(moduleInfo.Split(',')[10]);
                var slaveRange = Convert.ToInt32(moduleInfo.Split(',')[11]);

                // An entry with both type fields at NONE (65535) occupies no addresses.
                if(masterStartAddress == (int)DeviceType.NONE && slaveStartAddress == (int)DeviceType.NONE)
                {
                    continue;
                }

                // The master side may claim X or D, and the slave side below may claim Y or D.
                // E.g. a master of type X with field 7 = 16 and field 8 = 8 marks X addresses 16
                // to 23.
                if (masterStartAddress == (int)DeviceType.X)
                {
                    for (int j = masterQuantity; j < masterQuantity + masterRange; ++j)
                    {
                        _xDeviceRange[j] = true;
                    }
                }
                else if(masterStartAddress == (int)DeviceType.D)
                {
                    for (int j = masterQuantity; j < masterQuantity + masterRange; ++j)
                    {
                        _dDeviceRange[j] = true;
                    }
                }

                if (slaveStartAddress == (int)DeviceType.Y)
                {
                    for (int j = slaveQuantity; j < slaveQuantity + slaveRange; ++j)
                    {
                        _yDeviceRange[j] = true;
                    }
                }else if (slaveStartAddress == (int)DeviceType.D)
                {
                    for (int j = slaveQuantity; j < slaveQuantity + slaveRange; ++j)
                    {
                        _dDeviceRange[j] = true;
                    }
                }
            }

            // Collects ASRTU node ids, other than this node's, from lines that contain a node with
            // id 0; their saved blocks are marked further below.
            List<int> asrtuNodeIds = new List<int>();
            List<int> ahrtuNodeIds = new List<int>();

            BaseOperator networkOperator = ProjectInfo.GetOperator();
            IEnumerable<int> allLineId = networkOperator.GetAllLineId();

            foreach (int item in allLineId)
            {
                var lineInfo = networkOperator.GetLine(item);

                var modules = networkOperator.GetAllModulesFromLine(lineInfo);
                // Lines with no node 0 are skipped entirely.
                if (modules.Values.Any(x => x.Id == 0))
                {
                    foreach(KeyValuePair<ModuleInfo, NodeInfo> kvp in modules)
                    {
                        // This node's own block is left unmarked, so it can be kept or moved when
                        // it is reserved again.
                        if (kvp.Value.Id == _nodeId)
                        {
                            continue;
                        }

                        if(EIPCommon.IsASRTU(kvp.Key.DeltaModuleId))
                        {
                            asrtuNodeIds.Add(kvp.Value.Id);
                        }

                        if(EIPCommon.IsAHRTU(kvp.Key.DeltaModuleId))
                        {
                            ahrtuNodeIds.Add(kvp.Value.Id);
                        }
                    }
                }
            }

            // Directory.GetFiles throws if the folder is absent. Each file lists used devices
            // under ModuleInst entries numbered from Device0, unlike the 1-based .dlhw list.
            var usedRtuAddressFiles = Directory.GetFiles($"{ProjectInfo.IspProjectPath}\\{ProjectInfo.IspProjectName}_EIP_AHRTU_USED_DEVICE");
            foreach (var file in usedRtuAddressFiles)
            {
                var usedRtuAddressIni = new Ini(file);
                var moduleInstance = usedRtuAddressIni.ReadInteger("EIP_AHRTU_USED_DEVICE", "ModuleInst", 0);

                for (int i = 0; i < moduleInstance; ++i)
                {
                    var usedRtuAddress = usedRtuAddressIni.ReadString("EIP_AHRTU_USED_DEVICE", $"Device{i}", "", 500);
                    // Uses the same six-value layout as the .dlhw entry, but starting at field 0.
                    // The literal codes 5, 0 and 1 equal DeviceType D, X and Y, and here either
                    // side may claim any of the three types.
                    var masterStartAddress = Convert.ToInt32(usedRtuAddress.Split(',')[0]);
                    var masterQuantity = Convert.ToInt32(usedRtuAddress.Split(',')[1]);
                    var masterRange = Convert.ToInt32(usedRtuAddress.Split(',')[2]);
                    var slaveStartAddress = Convert.ToInt32(usedRtuAddress.Split(',')[3]);
                    var slaveQuantity = Convert.ToInt32(usedRtuAddress.Split(',')[4]);
                    var slaveRange = Convert.ToInt32(usedRtuAddress.Split(',')[5]);

                    if (masterStartAddress == 5) // D Register
                    {
                        for (int j = masterQuantity; j < masterQuantity + masterRange; ++j)
                        {
                            _dDeviceRange[j] = true;
                        }
                    }
                    else if (masterStartAddress == 0) // X Register
                    {
                        for (int j = masterQuantity; j < masterQuantity + masterRange; ++j)
                        {
                            _xDeviceRange[j] = true;
                        }
                    }
                    else if (masterStartAddress == 1) // Y Register
                    {
                        for (int j = masterQuantity; j < masterQuantity + masterRange; ++j)
                        {
                            _yDeviceRange[j] = true;
                        }
                    }

                    if (slaveStartAddress == 5)
                    {
                        for (int j = slaveQuantity; j < slaveQuantity + slaveRange; ++j)
                        {
                            _dDeviceRange[j] = true;
                        }
                    }
                    else if (slaveStartAddress == 0)
                    {
                        for (int j = slaveQuantity; j < slaveQuantity + slaveRange; ++j)
                        {
                            _xDeviceRange[j] = true;
                        }
                    }
                    else if (slaveStartAddress == 1)
                    {
                        for (int j = slaveQuantity; j < slaveQuantity + slaveRange; ++j)
                        {
                            _yDeviceRange[j] = true;
                        }
                    }
                }
            }

            // Other ASRTU nodes' blocks are inclusive ranges, and missing keys default to -1 so
            // nothing is marked. A block saved with X size 0 has xFinalAddr one below xStartAddr:
            // with start 0 the check skips it, and with any other start the loop marks nothing.
            ini = new Ini(ProjectInfo.ProjectPath + "\\EIPNodeList.ini");
            foreach (var asrtuNodeId in asrtuNodeIds)
            {
                // D
                var minDeviceRange = ini.ReadInteger("RTU_" + asrtuNodeId.ToString(), "StartAddr", -1);
                var maxDeviceRange = ini.ReadInteger("RTU_" + asrtuNodeId.ToString(), "FinalAddr", -1);
                var minXDeviceRange = ini.ReadInteger("RTU_" + asrtuNodeId.ToString(), "xStartAddr", -1);
                var maxXDeviceRange = ini.ReadInteger("RTU_" + asrtuNodeId.ToString(), "xFinalAddr", -1);
                var minYDeviceRange = ini.ReadInteger("RTU_" + asrtuNodeId.ToString(), "yStartAddr", -1);
                var maxYDeviceRange = ini.ReadInteger("RTU_" + asrtuNodeId.ToString(), "yFinalAddr", -1);

                if(minDeviceRange >= 0 && maxDeviceRange >= 0)
                {
                    // The inclusive bound matches the inclusive FinalAddr written by
                    // WriteReservedAddress.
                    for(int i = minDeviceRange; i <= maxDeviceRange; ++i)
                    {
                        _dDeviceRange[i] = true;
                    }
                }

                if (minXDeviceRange >= 0 && maxXDeviceRange >= 0)
                {
                    for (int i = minXDeviceRange; i <= maxXDeviceRange; ++i)
                    {
                        _xDeviceRange[i] = true;
                    }
                }

                if (minYDeviceRange >= 0 && maxYDeviceRange >= 0)
                {
                    for (int i = minYDeviceRange; i <= maxYDeviceRange; ++i)
                    {
                        _yDeviceRange[i] = true;
                    }
                }
            }
        }

        /// <summary>
        /// Validates only an OK close and lets any other dialog result pass. It checks the D
        /// minimum, runs first-fit searches for all three types, then reports a failure for D, X or
        /// Y in that order. Each failure sets e.Cancel, so the dialog stays open with focus on that
        /// box.
        /// </summary>
        private void RTUDeviceRangeSettingForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if(this.DialogResult == DialogResult.OK)
            {
                bool dRangeDone = true;
                var dStartAddress = 0;
                // Since values below 50 return here, the dRange > 0 test below always passes, and
                // D is always searched.
                var dRange = Convert.ToInt32(textEditTypeD.Text);

                if(dRange < MinDReservedRange)
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(MultiLanguage.GetString("Main", "ASRTUMinDRange"), 
                        MultiLanguage.GetString("Common", "ERROR"), MessageBoxButtons.OK);
                    e.Cancel = true;
                    textEditTypeD.Focus();
                    return;
                }

                if (dRange > 0)
                {
                    dRangeDone = false;
                    // First-fit scan: tries each start from 0 while a window of dRange still fits
                    // and stops at the first window with no used flag. E.g. with 300 entries and
                    // addresses 0 to 99 used, a dRange of 90 succeeds at start 100.
                    for (dStartAddress = 0; dStartAddress <= _dDeviceRange.Length - dRange; ++dStartAddress)
                    {
                        if (_dDeviceRange.ToList().GetRange(dStartAddress, dRange).All(x => !x))
                        {
                            dRangeDone = true;
                            break;
                        }
                    }
                }

                bool xRangeDone = true;
                var xStartAddress = 0;
                var xRange = Convert.ToInt32(textEditTypeX.Text);
                // A size of 0 skips the search and leaves start 0, so the block is written with
                // xFinalAddr = -1.
                if (xRange > 0)
                {
                    xRangeDone = false;
                    for (xStartAddress = 0; xStartAddress <= _xDeviceRange.Length - xRange; ++xStartAddress)
                    {
                        if (_xDeviceRange.ToList().GetRange(xStartAddress, xRange).All(x => !x))
                        {
                            xRangeDone = true;
                            break;
                        }
                    }
                }

                bool yRangeDone = true;
                var yStartAddress = 0;
                var yRange = Convert.ToInt32(textEditTypeY.Text);
                if (yRange > 0)
                {
                    yRangeDone = false;
                    for (yStartAddress = 0; yStartAddress <= _yDeviceRange.Length - yRange; ++yStartAddress)
                    {
                        if (_yDeviceRange.ToList().GetRange(yStartAddress, yRange).All(x => !x))
                        {
                            yRangeDone = true;
                            break;
                        }
                    }
                }

                // Errors are reported only after all three searches, and only the first failing
                // type is shown.
                if (!dRangeDone)
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(string.Format(MultiLanguage.GetString("Main", "CannotSetReservedDeviceRange"), "D"),
                        MultiLanguage.GetString("Common", "ERROR"), MessageBoxButtons.OK);
                    e.Cancel = true;
                    textEditTypeD.Focus();
                    return;
                }

                if (!xRangeDone)
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(string.Format(MultiLanguage.GetString("Main", "CannotSetReservedDeviceRange"), "X"),
                        MultiLanguage.GetString("Common", "ERROR"), MessageBoxButtons.OK);
                    e.Cancel = true;
                    textEditTypeX.Focus();
                    return;
                }

                if (!yRangeDone)
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(string.Format(MultiLanguage.GetString("Main", "CannotSetReservedDeviceRange"), "Y"),
                        MultiLanguage.GetString("Common", "ERROR"), MessageBoxButtons.OK);
                    e.Cancel = true;
                    textEditTypeY.Focus();
                    return;
                }
                
                // Always reached with all three flags true, because each failure returned above.
                // ModuleCount 0 is stored by WriteReservedAddress as ModuleInst -1.
                if(dRangeDone & xRangeDone & yRangeDone)
                {
                    DeviceRangeInfo deviceRangeInfo = new DeviceRangeInfo
                    {
                        DStartAddress = dStartAddress,
                        DRange = dRange,
                        XStartAddress = xStartAddress,
                        XRange = xRange,
                        YStartAddress = yStartAddress,
                        YRange = yRange,
                        ModuleCount = 0
                    };

                    WriteReservedAddress(deviceRangeInfo);
                } 
            }
        }

        /// <summary>
        /// The Cancel button's DialogResult is Cancel, so the FormClosing handler skips validation.
        /// </summary>
        private void simpleButtonCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Chooses how this node's block is set, using flags in the RTUpkt section of the node's
        /// RIO.dlhw. It returns true when a block is kept or written, and false only through
        /// UsedDefaultAddress. In that case LastRTUDeviceRange shows whether a minimum D window
        /// exists and the boxes were prefilled.
        /// </summary>
        public bool CanSetMaxReservedDeviceRange()
        {
            Ini ini = new Ini(ProjectInfo.ProjectPath + "\\" + _moduleInfo.CreateTime + "\\RIO.dlhw");
            int defaultValue = ini.ReadInteger("RTUpkt", "Default", 0);
            int uploadValue = ini.ReadInteger("RTUpkt", "UploadFlag", 0);

            // Default = 1 with UploadFlag = 0 goes straight to the default search and ignores
            // saved and uploaded data.
            if (defaultValue == 1 && uploadValue == 0)
            {
                // 使用Default值
                return UsedDefaultAddress();
            }
            else if (!CheckDeviceRangeAvaiable(ini))
            {
                // The saved block is missing or outdated, so the upload packet is preferred. Only
                // when the packet cannot be parsed and Default is 0 does it fall back to
                // module-class entries, and then to the default search.
                var uploadDeviceRange = SetReservedDeviceRangeByUpload(ini);
                if(uploadDeviceRange == null && defaultValue == 0)
                {
                    var deviceRange = CreateDeviceRangeByModuleClass(ini);
                    if(deviceRange == null)
                    {
                        return UsedDefaultAddress();
                    }

                    WriteReservedAddress(deviceRange);
                    return true;
                }

                if (uploadDeviceRange == null)
                {
                    return UsedDefaultAddress();
                }

                WriteReservedAddress(uploadDeviceRange);

                return true;
            }

            // A saved block exists and passed NeedToRewriteDeviceRange, so nothing is written.
            return true;
        }

        /// <summary>
        /// Builds a block from the RIO.dlhw ModuleClass list, starting at Device2 and reading
        /// fields 7 to 12, one position further right than the .dlhw entries read in
        /// GetUsedDeviceRangeFromAHCPU. The X start comes from the first module with a master of
        /// type X, and the X size is the sum of all such masters; Y works the same way from slave Y
        /// entries.
        /// </summary>
        private DeviceRangeInfo CreateDeviceRangeByModuleClass(Ini rtuIni)
        {
            try
            {
                int xStartAddress = 0;
                int xRange = 0;
                int yStartAddress = 0;
                int yRange = 0;
                bool xRangeSet = false;
                bool yRangeSet = false;

                var moduleInstance = rtuIni.ReadInteger("ModuleClass", "ModuleInst", 0);
                for (int i = 2; i <= moduleInstance; ++i)
                {
                    var moduleInfo = rtuIni.ReadString("ModuleClass", $"Device{i}", string.Empty, 500);
                    var masterStartAddress = Convert.ToInt32(moduleInfo.Split(',')[7]);
                    var masterQuantity = Convert.ToInt32(moduleInfo.Split(',')[8]);
                    var masterRange = Convert.ToInt32(moduleInfo.Split(',')[9]);
                    var slaveStartAddress = Convert.ToInt32(moduleInfo.Split(',')[10]);
                    var slaveQuantity = Convert.ToInt32(moduleInfo.Split(',')[11]);
                    var slaveRange = Convert.ToInt32(moduleInfo.Split(',')[12]);

                    if (masterStartAddress == (int)DeviceType.NONE && slaveStartAddress == (int)DeviceType.NONE)
                    {
                        continue;
                    }

                    if (masterStartAddress == (int)DeviceType.X)
                    {
                        if (!xRangeSet)
                        {
                            xStartAddress = masterQuantity;
                            xRangeSet = true;
                        }
                        xRange += masterRange;
                    }

                    if (slaveStartAddress == (int)DeviceType.Y)
                    {
                        if (!yRangeSet)
                        {
                            yStartAddress = slaveQuantity;
                            yRangeSet = true;
                        }
                        yRange += slaveRange;
                    }
                }

                // The D start is field 8 of Device2. The D size is 50 + (ModuleInst - 2) × 20,
                // e.g. ModuleInst 4 gives 90.
                var module2Info = rtuIni.ReadString("ModuleClass", "Device2", string.Empty, 500);
                var dStartAddress = Convert.ToInt32(module2Info.Split(',')[8]);

                DeviceRangeInfo deviceRangeInfo = new DeviceRangeInfo
                {
                    DStartAddress = dStartAddress,
                    DRange = MinDReservedRange + (moduleInstance - 2) * DDeviceRangeInOneModule,
                    XStartAddress = xStartAddress,
                    XRange = xRange,
                    YStartAddress = yStartAddress,
                    YRange = yRange,
                    ModuleCount = 0
                };

                // These flags are written only after every read has succeeded, so a parse failure
                // leaves them untouched. Clearing Default and UploadFlag keeps later calls out of
                // the default-only branch, and HasToResaveRtu is set to 1.
                rtuIni.WriteInteger("RTUpkt", "UploadFlag", 0);
                rtuIni.WriteInteger("RTUpkt", "Default", 0);
                rtuIni.WriteInteger("RTUpkt", "HasToResaveRtu", 1);

                return deviceRangeInfo;
            }
            catch
            {
                // Any parse or index failure returns null, and the caller then falls back to the
                // default search.
                return null;
            }
        }

        /// <summary>
        /// Tries the maximum sizes (210 D, 32 X, 32 Y) by first fit and writes them if all three
        /// fit. Otherwise it only checks for a free 50-wide D window: if one exists it sets
        /// LastRTUDeviceRange and prefills the boxes, and if not it shows an error. Both fallback
        /// outcomes return false and write nothing.
        /// </summary>
        private bool UsedDefaultAddress()
        {
            bool dRangeDone = false;
            int dStartAddress = 0;
            int dRange = MaxDReservedRange;

            // When the D array has fewer than 210 entries this loop never runs, and the D search
            // fails.
            for (dStartAddress = 0; dStartAddress <= _dDeviceRange.Length - dRange; ++dStartAddress)
            {
                if (_dDeviceRange.ToList().GetRange(dStartAddress, dRange).All(x => !x))
                {
                    dRangeDone = true;
                    break;
                }
            }

            bool xRangeDone = false;
            int xStartAddress = 0;
            int xRange = MaxXReservedRange;
            for (xStartAddress = 0; xStartAddress <= _xDeviceRange.Length - xRange; ++xStartAddress)
            {
                if (_xDeviceRange.ToList().GetRange(xStartAddress, xRange).All(x => !x))
                {
                    xRangeDone = true;
                    break;
                }
            }

            bool yRangeDone = false;
            int yStartAddress = 0;
            int yRange = MaxYReservedRange;
            for (yStartAddress = 0; yStartAddress <= _yDeviceRange.Length - yRange; ++yStartAddress)
            {
                if (_yDeviceRange.ToList().GetRange(yStartAddress, yRange).All(x => !x))
                {
                    yRangeDone = true;
                    break;
                }
            }

            if (dRangeDone & xRangeDone & yRangeDone)
            {
                DeviceRangeInfo deviceRangeInfo = new DeviceRangeInfo
                {
                    DStartAddress = dStartAddress,
                    DRange = dRange,
                    XStartAddress = xStartAddress,
                    XRange = xRange,
                    YStartAddress = yStartAddress,
                    YRange = yRange,
                    ModuleCount = 0
                };
                WriteReservedAddress(deviceRangeInfo);
                return true;
            }
            else
            {
                // The fallback checks only D at the minimum size; X and Y are not searched because
                // their boxes are set to 0.
                for (dStartAddress = 0; dStartAddress <= _dDeviceRange.Length - MinDReservedRange; ++dStartAddress)
                {
                    if (_dDeviceRange.ToList().GetRange(dStartAddress, MinDReservedRange).All(x => !x))
                    {
                        LastRTUDeviceRange = true;
                        break;
                    }
                }

                if (LastRTUDeviceRange)
                {
                    textEditTypeD.Text = MinDReservedRange.ToString();
                    textEditTypeX.Text = "0";
                    textEditTypeY.Text = "0";
                }
                else
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(string.Format(MultiLanguage.GetString("Main", "CannotSetReservedDeviceRange"), "D"),
                        MultiLanguage.GetString("Common", "ERROR"), MessageBoxButtons.OK);
                }

                return false;
            }
        }

        /// <summary>
        /// Returns true only when this node already has an RTU_&lt;id&gt; section, the upload
        /// packet parses, and the saved block does not need rewriting. Saved sizes are rebuilt as
        /// Final - Start + 1, e.g. StartAddr 100 and FinalAddr 189 give DRange 90; missing keys
        /// default to 0, which gives size 1.
        /// </summary>
        private bool CheckDeviceRangeAvaiable(Ini rtuIni)
        {
            Ini nodeIni = new Ini(ProjectInfo.ProjectPath + "\\EIPNodeList.ini");
            List<String> sectionNames = nodeIni.GetAllSectionNames().ToList();
            bool nodeIniExist = sectionNames.Any(x => x == "RTU_" + _nodeId.ToString());

            if(nodeIniExist)
            {
                DeviceRangeInfo savedValue = new DeviceRangeInfo
                {
                    DStartAddress = nodeIni.ReadInteger("RTU_" + _nodeId.ToString(), "StartAddr", 0),
                    DRange = nodeIni.ReadInteger("RTU_" + _nodeId.ToString(), "FinalAddr", 0) - nodeIni.ReadInteger("RTU_" + _nodeId.ToString(), "StartAddr", 0) + 1,
                    XStartAddress = nodeIni.ReadInteger("RTU_" + _nodeId.ToString(), "xStartAddr", 0),
                    XRange = nodeIni.ReadInteger("RTU_" + _nodeId.ToString(), "xFinalAddr", 0) - nodeIni.ReadInteger("RTU_" + _nodeId.ToString(), "xStartAddr", 0) + 1,
                    YStartAddress = nodeIni.ReadInteger("RTU_" + _nodeId.ToString(), "yStartAddr", 0),
                    YRange = nodeIni.ReadInteger("RTU_" + _nodeId.ToString(), "yFinalAddr", 0) - nodeIni.ReadInteger("RTU_" + _nodeId.ToString(), "yStartAddr", 0) + 1,
                    ModuleCount = nodeIni.ReadInteger("RTU_" + _nodeId.ToString(), "ModuleInst", 0)
                };

                // When this method returns false, CanSetMaxReservedDeviceRange parses the packet
                // again on its own.
                var uploadDeviceRange = SetReservedDeviceRangeByUpload(rtuIni);
                if(uploadDeviceRange == null)
                {
                    return false;
                }

                // 判斷是否需重新設定位置
                if (NeedToRewriteDeviceRange(savedValue, uploadDeviceRange))
                {
                    return false;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// True when any saved start differs from the upload, any saved size is smaller than the
        /// uploaded size, the saved D size is outside 50 to 210, or X or Y exceeds 32. E.g. a saved
        /// D block 100 to 149 (size 50) against an upload of 3 modules (size 90) must be rewritten;
        /// a larger saved size with equal starts is kept.
        /// </summary>
        private bool NeedToRewriteDeviceRange(DeviceRangeInfo oldDeviceRange, DeviceRangeInfo newDeviceRagne)
        {
            if(oldDeviceRange.DStartAddress != newDeviceRagne.DStartAddress)
            {
                return true;
            }
            if (oldDeviceRange.XStartAddress != newDeviceRagne.XStartAddress)
            {
                return true;
            }
            if (oldDeviceRange.YStartAddress != newDeviceRagne.YStartAddress)
            {
                return true;
            }
            if(oldDeviceRange.DRange < newDeviceRagne.DRange)
            {
                return true;
            }
            if (oldDeviceRange.XRange < newDeviceRagne.XRange)
            {
                return true;
            }
            if (oldDeviceRange.YRange < newDeviceRagne.YRange)
            {
                return true;
            }
            if(oldDeviceRange.DRange < MinDReservedRange)
            {
                return true;
            }
            if (oldDeviceRange.DRange > MaxDReservedRange)
            {
                return true;
            }
            if(oldDeviceRange.XRange > MaxXReservedRange)
            {
                return true;
            }
            if (oldDeviceRange.YRange > MaxYReservedRange)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Derives a block from uploaded RTUpkt data: field 3 of RTU is the D start, IO16 is the
        /// module count, and IO1 is a hex string holding one 20-byte record per module. X and Y
        /// take their start index from the first record with a nonzero quantity and their size from
        /// the sum of all quantities; record 0 is skipped.
        /// </summary>
        private DeviceRangeInfo SetReservedDeviceRangeByUpload(Ini rtuIni)
        {
            try
            {
                string rtuMaster = rtuIni.ReadString("RTUpkt", "RTU", "", 500);
                string rtuSlave = rtuIni.ReadString("RTUpkt", "IO1", "", 500);
                int moduleInstance = rtuIni.ReadInteger("RTUpkt", "IO16", 0);

                int dStartAddress = 0;
                if (!string.IsNullOrWhiteSpace(rtuMaster))
                {
                    // TryParse leaves 0 when field 3 is not a number; with fewer than four fields
                    // the index throws and the method returns null.
                    int.TryParse(rtuMaster.Split(',')[3], out dStartAddress);
                }

                int xStartAddress = 0;
                int yStartAddress = 0;
                int xRange = 0;
                int yRange = 0;
                bool xRangeSet = false;
                bool yRangeSet = false;
                // E.g. 3 modules give 50 + 2 × 20 = 90; a missing IO16 reads as 0 and gives 30.
                int dRange = MinDReservedRange + (moduleInstance - 1) * DDeviceRangeInOneModule;
                int dataLength = 20;
                int eachDataLength = 22;
                // With a single module or no IO1 data, only D is returned, and X and Y have start
                // 0 and size 0.
                if (moduleInstance == 1 || string.IsNullOrWhiteSpace(rtuSlave))
                {
                    return new DeviceRangeInfo { DStartAddress = dStartAddress, DRange = dRange, XStartAddress = xStartAddress, XRange = xRange,
                        YStartAddress = yStartAddress, YRange = yRange, ModuleCount = moduleInstance };
                }

                // Drops the first 10 hex characters and keeps two characters per byte for every
                // record, e.g. 3 modules keep 120 characters; a shorter string throws, and the
                // method returns null.
                rtuSlave = rtuSlave.Substring(10, moduleInstance * dataLength * 2);
                byte[] deviceData = new byte[8 * eachDataLength];

                for (int i = 1; i < moduleInstance; ++i)
                {
                    // Record i begins at character i × 40. Bytes 6 and 7 give the X start and
                    // quantity, and bytes 8 and 9 give the Y start and quantity; e.g. for i = 2
                    // the X quantity is characters 94 to 95. Only the X and Y values affect the
                    // result.
                    var inputStart = Convert.ToUInt16(rtuSlave.Substring(i * dataLength * 2 + 0, 4), 16);
                    var outputStart = Convert.ToUInt16(rtuSlave.Substring(i * dataLength * 2 + 8, 4), 16);
                    var xStartIndex = Convert.ToUInt16(rtuSlave.Substring(i * dataLength * 2 + 12, 2), 16);
                    var xQuantity = Convert.ToUInt16(rtuSlave.Substring(i * dataLength * 2 + 14, 2), 16);
                    var yStartIndex = Convert.ToUInt16(rtuSlave.Substring(i * dataLength * 2 + 16, 2), 16);
                    var yQuantity = Convert.ToUInt16(rtuSlave.Substring(i * dataLength * 2 + 18, 2), 16);
                    var holdingStart = Convert.ToUInt16(rtuSlave.Substring(i * dataLength * 2 + 20, 4), 16);
                    var holdingQuantity = Convert.ToUInt16(rtuSlave.Substring(i * dataLength * 2 + 24, 2), 16);
                    var inputRegisterStart = Convert.ToUInt16(rtuSlave.Substring(i * dataLength * 2 + 26, 4), 16);
                    var inputRegisterQuantity = Convert.ToUInt16(rtuSlave.Substring(i * dataLength * 2 + 30, 2), 16);

                    // The start comes only from the first contributing record and the size is a
                    // sum, e.g. X records with start 0, quantity 8 and start 16, quantity 8 give
                    // start 0, size 16.
                    if (xQuantity != 0)
                    {
                        if (!xRangeSet)
                        {
                            xStartAddress = xStartIndex;
                            xRangeSet = true;
                        }
                        xRange += xQuantity;
                    }
                    if (yQuantity != 0)
                    {
                        if (!yRangeSet)
                        {
                            yStartAddress = yStartIndex;
                            yRangeSet = true;
                        }
                        yRange += yQuantity;
                    }
                }

                return new DeviceRangeInfo { DStartAddress = dStartAddress, DRange = dRange, XStartAddress = xStartAddress, XRange = xRange, YStartAddress = yStartAddress, YRange = yRange, ModuleCount = moduleInstance };
            }
            catch
            {
                // Any parse or substring failure returns null, and callers treat that as no usable
                // upload.
                return null;
            }
        }

        /// <summary>
        /// Writes this node's RTU_&lt;id&gt; section with inclusive addresses, Final = Start +
        /// Range - 1, e.g. D start 100 and range 90 give FinalAddr 189. A range of 0 gives a final
        /// address one below the start, which GetUsedDeviceRangeFromAHCPU marks as nothing.
        /// ModuleInst stores ModuleCount - 1.
        /// </summary>
        private void WriteReservedAddress(DeviceRangeInfo deviceRangeInfo)
        {
            Ini ini = new Ini(ProjectInfo.ProjectPath + "\\EIPNodeList.ini");
            ini.WriteInteger("RTU_" + _nodeId.ToString(), "StartAddr", deviceRangeInfo.DStartAddress);
            ini.WriteInteger("RTU_" + _nodeId.ToString(), "FinalAddr", deviceRangeInfo.DStartAddress + deviceRangeInfo.DRange - 1);

            ini.WriteInteger("RTU_" + _nodeId.ToString(), "xStartAddr", deviceRangeInfo.XStartAddress);
            ini.WriteInteger("RTU_" + _nodeId.ToString(), "xFinalAddr", deviceRangeInfo.XStartAddress + deviceRangeInfo.XRange - 1);

            ini.WriteInteger("RTU_" + _nodeId.ToString(), "yStartAddr", deviceRangeInfo.YStartAddress);
            ini.WriteInteger("RTU_" + _nodeId.ToString(), "yFinalAddr", deviceRangeInfo.YStartAddress + deviceRangeInfo.YRange - 1);

            ini.WriteInteger("RTU_" + _nodeId.ToString(), "ModuleInst", deviceRangeInfo.ModuleCount-1);
            ini.WriteString("RTU_" + _nodeId.ToString(), "Label", _moduleInfo.Name);
        }

        /// <summary>
        /// Numeric type codes found in module entries; the used-device file loop compares against
        /// the same values as literals 5, 0 and 1, and 65535 marks a side with no device.
        /// </summary>
        enum DeviceType
        {
            D = 5,
            X = 0,
            Y = 1,
            NONE = 65535
        }
    }
}
