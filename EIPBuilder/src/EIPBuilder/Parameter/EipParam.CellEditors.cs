/*
 * Picks the in-place editor for each cell of the parameter tree list, and reads text from a
 * language-specific reference INI file. The cell-edit handler runs whenever the tree list needs an
 * editor for a cell. On its first call it fills NodeCellEditBuffer with the localized parameter
 * labels. It then compares a node's first-column text against those labels to decide which
 * repository editor that node's value cell gets. ReferToParaFile opens the INI file for the
 * current UI language, reads one key from one section and returns its text.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.Utils.Menu;
using DevExpress.XtraTreeList.Menu;
using DevExpress.XtraEditors;
using Resource.Resx;
using Infralution.Localization;
using Delta.General.IO;
using EIPBuilder.Utility;
using Delta.General;

namespace EIPBuilder.Parameter
{
    public partial class EipParam : XtraForm
    {
        /// <summary>
        /// Result is chosen by string match: only cells in the localized PARAM_VALUE column get a
        /// special editor, and which one depends on the node's name in column 0.
        /// </summary>
        private void treeList_CustomNodeCellEdit(object sender, GetCustomNodeCellEditEventArgs e)
        {
            try
            {

                // The buffer is only filled while empty, so the localization lookups run once, and
                // later calls reuse the labels. Filling again would call Add with keys that
                // already exist.
                if (NodeCellEditBuffer.Count == 0)
                {
                    // Keys are fixed identifiers and values are the translated labels. All
                    // comparisons below use the values, so they match the text the tree actually
                    // shows in the language active when the buffer was filled.
                    NodeCellEditBuffer.Add("PARAM_VALUE"   , Resource.Resx.MultiLanguage.GetString("EIPPara", "PARAM_VALUE"));
                    NodeCellEditBuffer.Add("IPCONFIG"      , Resource.Resx.MultiLanguage.GetString("EIPPara", "IPCONFIG"));
                    NodeCellEditBuffer.Add("IPADDR"        , Resource.Resx.MultiLanguage.GetString("EIPPara", "IPADDR"));
                    NodeCellEditBuffer.Add("SUBMASK"       , Resource.Resx.MultiLanguage.GetString("EIPPara", "SUBMASK"));
                    NodeCellEditBuffer.Add("GADDR"         , Resource.Resx.MultiLanguage.GetString("EIPPara", "GADDR"));
                    NodeCellEditBuffer.Add("FAULT_DET"     , Resource.Resx.MultiLanguage.GetString("EIPPara", "FAULT_DET"));
                    NodeCellEditBuffer.Add("NODE_P1"       , Resource.Resx.MultiLanguage.GetString("EIPPara", "NODE_P1"));
                    NodeCellEditBuffer.Add("NODE_P2"       , Resource.Resx.MultiLanguage.GetString("EIPPara", "NODE_P2"));
                    NodeCellEditBuffer.Add("RING_SUPV"     , Resource.Resx.MultiLanguage.GetString("EIPPara", "RING_SUPV"));
                    NodeCellEditBuffer.Add("INPUT_STATUS"  , Resource.Resx.MultiLanguage.GetString("EIPPara", "INPUT_STATUS"));
                    NodeCellEditBuffer.Add("OUTPUT_STATUS" , Resource.Resx.MultiLanguage.GetString("EIPPara", "OUTPUT_STATUS"));
                    NodeCellEditBuffer.Add("EN_SUP_MODE"   , Resource.Resx.MultiLanguage.GetString("EIPPara", "EN_SUP_MODE"));
                    NodeCellEditBuffer.Add("EKEY"          , Resource.Resx.MultiLanguage.GetString("EIPPara", "EKEY"));
                    NodeCellEditBuffer.Add("TRAN_TYPE"     , Resource.Resx.MultiLanguage.GetString("EIPPara", "TRAN_TYPE"));
                    NodeCellEditBuffer.Add("INFORMAT"      , Resource.Resx.MultiLanguage.GetString("EIPPara", "INFORMAT"));
                    NodeCellEditBuffer.Add("OUTFORMAT"     , Resource.Resx.MultiLanguage.GetString("EIPPara", "OUTFORMAT"));
                    NodeCellEditBuffer.Add("PORT_ENABLE"   , Resource.Resx.MultiLanguage.GetString("EIPPara", "PORT_ENABLE"));
                   
                }

               //  PARAM_VALUE                                     

                if (NodeCellEditBuffer["PARAM_VALUE"].Equals(e.Column.FieldName))
                {
                    // Column 0 holds the parameter's display name, which selects the editor for
                    // this row's value cell.
                    object  n  = e.Node.GetValue(0);
                    // A node with no name skips every branch and ends with a null editor.
                    if ( n != null)
                    {
                        string s = n.ToString();
                        // For example, a row whose name equals the localized IPCONFIG label gets
                        // the IP combo box, and the method returns at once so the null assignment
                        // below is not reached.
                        if (s == NodeCellEditBuffer["IPCONFIG"])
                        {
                            e.RepositoryItem = this.repositoryItemComboBox_IP;
                            return;
                        }
                        else if (s == NodeCellEditBuffer["IPADDR"] || s == NodeCellEditBuffer["SUBMASK"] || s == NodeCellEditBuffer["GADDR"])
                        {
                            e.RepositoryItem = this.repositoryItemTextEdit_IPMask;
                            return;
                        }
                        else if (s == NodeCellEditBuffer["FAULT_DET"])
                        {
                            e.RepositoryItem = this.repositoryItemButtonEdit;
                            return;
                        }
                        else if (s == NodeCellEditBuffer["NODE_P1"] || s == NodeCellEditBuffer["NODE_P2"] || s == NodeCellEditBuffer["RING_SUPV"])
                        {
                            // 多行編輯器
                            e.RepositoryItem = this.repositoryItemMemoEdit;
                            return;
                        }
                        else if (s == NodeCellEditBuffer["INPUT_STATUS"] || s == NodeCellEditBuffer["OUTPUT_STATUS"] || s == NodeCellEditBuffer["EN_SUP_MODE"])
                        {
                            // Enable/Disable
                            e.RepositoryItem = this.repositoryItemComboBox_On;
                            return;
                        }
                        else if (s == NodeCellEditBuffer["EKEY"])
                        {
                            e.RepositoryItem = this.repositoryItemComboBox_Key;
                            return;
                        }
                        else if (s == NodeCellEditBuffer["TRAN_TYPE"])
                        {
                            e.RepositoryItem = this.repositoryItemComboBox_TRAN_TYPE;
                            return;
                        }
                        else if (s == NodeCellEditBuffer["INFORMAT"])
                        {
                            e.RepositoryItem = this.repositoryItemComboBox_InFormat;
                            return;
                        }
                        else if (s == NodeCellEditBuffer["OUTFORMAT"])
                        {
                            e.RepositoryItem = this.repositoryItemComboBox_OutFormat;
                            return;
                        }
                        else if (s == NodeCellEditBuffer["PORT_ENABLE"])
                        {
                            e.RepositoryItem = this.repositoryItemComboBox_PortEnable;
                            return;
                        }                      
                        
                    }
                }

                // Reached for other columns, unnamed nodes and names matching no label. A null
                // RepositoryItem makes the tree list fall back to the column's own editor.
                e.RepositoryItem = null;

            }
            catch (Exception ex)
            {
                // Any failure, such as a missing label key, is shown as a message box. The event
                // then returns with whatever editor it already held.
                DevExpress.XtraEditors.XtraMessageBox.Show(ex.ToString());
            }
        }

        // 依語系召喚EIPRef_ENG / EIPRef_CHT的內容
        private string ReferToParaFile(string section, string value)
        {
            try
            {
            
                // The three-letter Windows language name of the UI culture picks which
                // EIPRef_*.ini under the executable's reference folder is opened.
                string language = CultureManager.ApplicationUICulture.ThreeLetterWindowsLanguageName;
                Delta.General.IO.IniFileReader baseFile = new Delta.General.IO.IniFileReader(ProjectInfo.GetEipExePath() + "\\reference\\EIPRef_" + language + ".ini");
                baseFile.GotoSection(section);
                // This is set through the type, so it applies to every reader. It is set before
                // GotoValue, so the key lookup below ignores case.
                Delta.General.IO.IniFileSettings.CaseSensitive = false;
                IniFileValue setting = baseFile.GotoValue(value);
                // The reader is closed before the value is returned, and the value is taken from
                // the already-fetched setting object.
                baseFile.Close();
                // A missing key yields an empty string, the same result as the error path below.
                if (setting == null)
                {
                    return "";
                }
                else
                {
                    return (setting.Value);
                }
            }
            catch (Exception ex)
            {
                // Errors such as a missing file or section are reported in a message box, and the
                // caller still gets an empty string.
                DevExpress.XtraEditors.XtraMessageBox.Show(ex.ToString());
                return "";
            }		
        }

}
}
