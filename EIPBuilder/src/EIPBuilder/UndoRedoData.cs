/*
 * Abstract undo/redo entry whose subclasses implement how to revert and reapply one change.
 */
using DevExpress.XtraTreeList.Nodes;
using System.Xml.Serialization;

namespace EIPBuilder
{
    abstract class UndoRedoData
    {
        public abstract void UndoAction();
        public abstract void RedoAction();

        ~UndoRedoData()
        {
        }
    }
}
