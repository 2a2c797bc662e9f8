/*
 * Sets default tag names or clears tags per tag type, and exposes the PLC tags as a bindable
 * view-model list.
 */
using Obledex.PLC.ProjectFile.V0003;
using System.ComponentModel;

namespace Obledex.PLC.Network.Structure
{
    public interface IStationTag
    {
        bool SetDefaultTagName(TagType tagType, bool skipAlreadyExist);
        void ClearAllTag(TagType tagType);

        BindingList<VM_PLCTag> GetPLCTagViewModel();
    }
}
