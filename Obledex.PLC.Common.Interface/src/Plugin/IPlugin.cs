/*
 * Describes a plugin that identifies itself by a string Guid, a name and an icon, and that opens
 * as a Windows Forms dialog over an owner window, returning its DialogResult.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Obledex.PLC.Common.Communication;
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Interface.DeviceBase;
using Obledex.PLC.Common.Logger;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.Language;
using Obledex.PLC.ProjectFile.V0003;

namespace Obledex.PLC.Common.Interface.Plugin {
    public interface IPlugin {
        string Guid { get; }

        string Name { get; }

        Image Icon { get; }

        DialogResult ShowDialog(IWin32Window owner);
    }
}
