/*
 * Holds the state of one copy or cut: the building block, its module info and function card slot
 * type, whether it was a cut, and whether pasting is allowed; the constructor and Clear both reset
 * all of it.
 */
using Obledex.PLC.Define.Enum;
using Obledex.PLC.ProjectFile.V0003;

namespace Obledex.PLC.Network.Structure
{
    public sealed class CopyCutSource
    {
        public CopyCutSource()
        {
            this.Clear();
        }
        public bool IsCut { get; set; }
        public bool IsModuleSource { get; set; }
        public BuildingBlock Element { get; set; }
        public ModuleInfo ModuleInfo { get; set; }
        public FunctionCardSlotType FunctionCardSlotType { get; set; }
        /// <summary>
        /// True when Element is not all-default and the source is a cut, has ModuleInfo, or has a
        /// slot type other than None; failing those, true only when IsModuleSource is false.
        /// </summary>
        public bool PasteButtonEnabled
        {
            get
            {
                if (this.IsCut && !this.Element.AllDefault())
                {
                    return true;
                }

                if (this.ModuleInfo != null && !this.Element.AllDefault())
                {
                    return true;
                }

                if (this.FunctionCardSlotType != FunctionCardSlotType.None && !this.Element.AllDefault())
                {
                    return true;
                }

                _ = this.Element.RackId;
                if (!this.IsModuleSource)
                {
                    return true;
                }

                return false;
            }

        }

        public void Clear()
        {
            this.FunctionCardSlotType = FunctionCardSlotType.None;
            this.Element = new BuildingBlock();
            this.ModuleInfo = null;
            this.IsCut = false;
            // With IsModuleSource true and the other flags cleared, PasteButtonEnabled is false
            // after every Clear, including on a new instance.
            this.IsModuleSource = true;
        }
    }
}
