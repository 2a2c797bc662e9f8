/*
 * Keeps undo and redo stacks of UndoRedoData entries; several entries can be grouped into one
 * UndoRedoDataSet that undoes and redoes as a single step. StartUndoGroup opens a set on the undo
 * stack and StopUndoGroup closes it; while a group is open, AddUndo appends into that set. Groups
 * are opened or closed only while recording is on and no undo or redo is running. m_bUndoing marks
 * that running time, so IsAllowedToAddUndo lets callers skip recording the changes an undo itself
 * makes. A new top-level entry, or a closed non-empty group, clears the redo stack.
 */
using System.Collections.Generic;

namespace EIPBuilder
{
    internal class UndoRedoList
    {
        public UndoRedoList()
        {
            m_nGroupLevel = 0;
            m_bUndoing = m_bRecording = false;
            m_nUndoStepLimit = 999999;
        }

        ~UndoRedoList()
        {
            ClearUndo();
            ClearRedo();
        }

        public bool IsUndoEmpty()
        {
            if (m_UndoList.Count == 0)
            {
                return true;
            }
            return false;
        }

        public bool IsRedoEmpty()
        {
            if (m_RedoList.Count == 0)
            {
                return true;
            }
            return false;
        }

        public void AddUndo(UndoRedoData pUndo)
        {
            if (pUndo != null)
            {
                // While a group is open, the last undo entry is the set pushed by StartUndoGroup.
                // The entry goes into it, and the step limit and redo stack are left alone until
                // StopUndoGroup.
                if (m_nGroupLevel != 0)
                {
                    ((UndoRedoDataSet)m_UndoList[m_UndoList.Count - 1]).AddUndoData(pUndo);
                }
                else
                {
                    m_UndoList.Add(pUndo);
                    // Once the stack exceeds the limit, the oldest entry is dropped; e.g. with a
                    // limit of 3, adding a fourth step removes the first.
                    if (m_UndoList.Count > m_nUndoStepLimit)
                    {
                        m_UndoList.RemoveAt(0);
                    }
                    ClearRedo();
                }
            }
        }

        public void Undo()
        {
            // Closing any open group first makes the grouped changes the step that is undone.
            StopUndoGroup(true);

            if (m_UndoList.Count == 0)
                return;

            UndoRedoData pData = m_UndoList[m_UndoList.Count - 1];
            m_UndoList.RemoveAt(m_UndoList.Count - 1);
            // Set around the action so grouping calls made during it are ignored and
            // IsAllowedToAddUndo returns false.
            m_bUndoing = true;
            pData.UndoAction();
            m_bUndoing = false;

            // The undone entry moves to the redo stack and Redo moves it back, so the same object
            // travels between the two stacks.
            m_RedoList.Add(pData);
        }

        public void Redo()
        {
            StopUndoGroup(true);

            if (m_RedoList.Count == 0)
                return;

            UndoRedoData pData = m_RedoList[m_RedoList.Count - 1];
            m_RedoList.RemoveAt(m_RedoList.Count - 1);
            m_bUndoing = true;
            pData.RedoAction();
            m_bUndoing = false;

            m_UndoList.Add(pData);
        }

        public void ClearUndo()
        {
            StopUndoGroup(true);

            m_UndoList.Clear();
        }

        public void ClearRedo()
        {
            m_RedoList.Clear();
        }

        public void StartUndoGroup()
        {
            // Only the outermost call pushes a new set; nested calls just raise the level, e.g.
            // two starts give level 2 with one set.
            if (!m_bRecording || m_bUndoing) return;

            if (m_nGroupLevel == 0)
            {
                UndoRedoData pUndoGroup = new UndoRedoDataSet();
                m_UndoList.Add(pUndoGroup);
            }

            m_nGroupLevel++;
        }

        public void StopUndoGroup(bool allLevel = false)
        {
            if (!m_bRecording || m_bUndoing)
                return;

            if (m_nGroupLevel == 0)
                return;

            // With allLevel every nesting level closes at once; otherwise only one does, e.g. from
            // level 2 a single call leaves level 1 and the group stays open.
            m_nGroupLevel--;

            if (allLevel)
            {
                m_nGroupLevel = 0;
            }

            if (m_nGroupLevel == 0 && m_UndoList.Count != 0)
            {
                UndoRedoDataSet pData = (UndoRedoDataSet)m_UndoList[m_UndoList.Count - 1];
                // An empty group is removed so it does not count as an undo step. A filled one is
                // subject to the step limit and clears redo, like a single entry.
                if (pData.m_UndoList.Count == 0)	//empty
                {
                    m_UndoList.RemoveAt(m_UndoList.Count - 1);
                }
                else
                {
                    if (m_UndoList.Count > m_nUndoStepLimit)
                    {
                        m_UndoList.RemoveAt(0);
                    }
                    ClearRedo();
                }
            }
        }

        public int GetRedoSize()
        {
            return m_RedoList.Count;
        }

        public int GetUndoSize()
        {
            return m_UndoList.Count;
        }

        public bool IsUndoGrouping()
        {
            if (m_nGroupLevel == 0)
                return false;

            return true;
        }

        public void StartRecording()
        {
            m_bRecording = true;
        }

        public void StopRecording()
        {
            m_bRecording = false;
        }

        public bool IsUndoing()
        {
            return m_bUndoing;
        }

        public bool IsAllowedToAddUndo()
        {
            return (m_bRecording && !m_bUndoing);
        }

        public void SetUndoStepLimit(uint limit)
        {
            m_nUndoStepLimit = limit;
        }

        private List<UndoRedoData> m_UndoList = new List<UndoRedoData>();
        private List<UndoRedoData> m_RedoList = new List<UndoRedoData>();
        private int m_nGroupLevel;  // level of undo action group
        private bool m_bUndoing;
        private bool m_bRecording;
        private uint m_nUndoStepLimit;
    }


    /// <summary>
    /// Redo runs actions in the order they were added; undo runs them in reverse order.
    /// </summary>
    internal class UndoRedoDataSet : UndoRedoData
    {
        public UndoRedoDataSet()
        {
        }

        public override void UndoAction()
        {
            // Walking backwards reverts the grouped changes in the opposite order from the one in
            // which they were made.
            for (int i = m_UndoList.Count - 1; i >= 0; i--)
            {
                m_UndoList[i].UndoAction();
            }
        }

        public override void RedoAction()
        {
            foreach (UndoRedoData data in m_UndoList)
            {
                data.RedoAction();
            }
        }

        public void AddUndoData(UndoRedoData undodata)
        {	// add data into tail of the group
            m_UndoList.Add(undodata);
        }

        /// <summary>
        /// Filled by AddUndoData; StopUndoGroup checks its count to drop empty groups.
        /// </summary>
        public List<UndoRedoData> m_UndoList = new List<UndoRedoData>();
    }
}
