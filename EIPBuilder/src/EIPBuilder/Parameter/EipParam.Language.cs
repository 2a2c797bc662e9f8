/*
 * Relabels the parameter form in the current language. It covers the five top nodes of the
 * left-hand navigation tree and the right-hand treeList, whose layout depends on the page key
 * passed in. Captions come from MultiLanguage.GetString under the "EIPPara" section. Value cells
 * that show combo-box choices are re-set from the form's own resources through ResourceHelper.
 * treeList_ChangeLanguage finds each such cell's text in the combo's current, still old-language
 * item list and turns that index into a resource key; only at its end does it rebuild the combo
 * lists, so that order must be kept. Two pages read the EDS file at EdsPath through the EdsParser
 * singleton to decide how many nodes to relabel or whether to relabel some at all.
 */
using System;
using System.Data;
using System.Text;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Columns;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using MergeCellTreeList;
using Obledex.ESIPaser;
using EdsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser;
using Resource.Resx;
using Resource;

namespace EIPBuilder.Parameter
{
    public partial class EipParam : XtraForm
    {

        //多語言-左邊欄位
        private void treeView_ChangeLanguage()
        {
            try
            {
                // Suspends redraw while the five captions change, so the tree repaints once at
                // EndUpdate instead of once per node.
                paraTreeView.BeginUpdate();

                // Nodes are looked up by the string keys "0" to "4". A key that is absent is
                // skipped, so a tree built with fewer top nodes relabels only the ones it has.
                if (paraTreeView.Nodes.ContainsKey(0.ToString()))
                    paraTreeView.Nodes[0.ToString()].Text = MultiLanguage.GetString("EIPPara", "MODULE_STATUS");
                if (paraTreeView.Nodes.ContainsKey(1.ToString()))
                    paraTreeView.Nodes[1.ToString()].Text = MultiLanguage.GetString("EIPPara", "IP_SETTING");
                if (paraTreeView.Nodes.ContainsKey(2.ToString()))
                    paraTreeView.Nodes[2.ToString()].Text = MultiLanguage.GetString("EIPPara", "CONNECTION");
                if (paraTreeView.Nodes.ContainsKey(3.ToString()))
                    paraTreeView.Nodes[3.ToString()].Text = MultiLanguage.GetString("EIPPara", "PORT_STATUS");
                if (paraTreeView.Nodes.ContainsKey(4.ToString()))
                    paraTreeView.Nodes[4.ToString()].Text = MultiLanguage.GetString("EIPPara", "DLR");

                paraTreeView.EndUpdate();
                // Expanding after EndUpdate leaves every relabelled branch open.
                paraTreeView.ExpandAll();
            }
            catch (Exception ex) { XtraMessageBox.Show(ex.ToString()); }
        }

        //多語言-右邊欄位
        private void treeList_ChangeLanguage(short key)
        {
            // The resource base name and this form's assembly locate the combo-box item texts.
            // These are read by key from the form's resources rather than from MultiLanguage.
            ResourceHelper rh = new ResourceHelper("EIPBuilder.Parameter.EipParam", GetType().Assembly);
            // Commits any value still open in an in-place editor before captions and values are
            // rewritten, so a pending edit is neither lost nor applied to a relabelled node.
            treeList.PostEditor();
            // Batches all node changes until EndUnboundLoad, so the list refreshes once.
            treeList.BeginUnboundLoad();
            // The key picks the page layout now loaded in treeList, numbered 0 to 4 like the
            // left-hand tree's node keys. Node positions below are fixed per page: each case
            // assumes that page's nodes already exist at those indexes. Any other key changes no
            // nodes, but the button caption and combo lists are still refreshed after the switch.
            switch (key)
            {
                // Module status page with two groups at fixed positions: node 0 with four identity
                // children and node 1 with six status children.
                case 0:
                    treeList.Columns[0].Caption = MultiLanguage.GetString("EIPPara", "PARAM_NAME");
                    treeList.Columns[1].Caption = MultiLanguage.GetString("EIPPara", "PARAM_VALUE");

                    treeList.Nodes[0].SetValue(0, MultiLanguage.GetString("EIPPara", "INDENTI"));
                    treeList.Nodes[0].Nodes[0].SetValue(0, MultiLanguage.GetString("EIPPara", "PROD_VENDOR"));
                    treeList.Nodes[0].Nodes[1].SetValue(0, MultiLanguage.GetString("EIPPara", "PROD_TYPE"));
                    treeList.Nodes[0].Nodes[2].SetValue(0, MultiLanguage.GetString("EIPPara", "PROD_NAME"));
                    treeList.Nodes[0].Nodes[3].SetValue(0, MultiLanguage.GetString("EIPPara", "REVISION"));

                    treeList.Nodes[1].SetValue(0, MultiLanguage.GetString("EIPPara", "STATUS"));
                    treeList.Nodes[1].Nodes[0].SetValue(0, MultiLanguage.GetString("EIPPara", "MAJFAULT"));
                    treeList.Nodes[1].Nodes[1].SetValue(0, MultiLanguage.GetString("EIPPara", "MINFAULT"));
                    treeList.Nodes[1].Nodes[2].SetValue(0, MultiLanguage.GetString("EIPPara", "INTERSTATE"));
                    treeList.Nodes[1].Nodes[3].SetValue(0, MultiLanguage.GetString("EIPPara", "CONFIGURED"));
                    treeList.Nodes[1].Nodes[4].SetValue(0, MultiLanguage.GetString("EIPPara", "OWNED"));
                    treeList.Nodes[1].Nodes[5].SetValue(0, MultiLanguage.GetString("EIPPara", "MOD_IDENT"));
                    break;
                // IP settings page: one top node per port, each with five children, the first
                // holding a combo-box choice.
                case 1:
                    treeList.Columns[0].Caption = MultiLanguage.GetString("EIPPara", "PARAM_NAME");
                    treeList.Columns[1].Caption = MultiLanguage.GetString("EIPPara", "PARAM_VALUE");
                    EdsParser ep = EdsParser.GetInstance();
                    string maxInst;
                    // Reads the port count from the EDS file's "TCP/IP Interface Class" section.
                    // "0" is passed as the default, so if the parser falls back to it the loop
                    // below runs zero times.
                    ep.ReadString(EdsPath, "TCP/IP Interface Class", "MaxInst", "0", out maxInst);
                    // int.Parse is evaluated on every pass, so maxInst must hold a decimal
                    // integer, and the tree must have at least that many top nodes.
                    for (int i = 0; i < int.Parse(maxInst); i++)
                    {
                        // Each port's caption is the translated word plus its 1-based number, so
                        // node 0 reads like "Port 1".
                        treeList.Nodes[i].SetValue(0,
                            (MultiLanguage.GetString("EIPPara", "PORT") + " " + (i + 1).ToString()));

                        treeList.Nodes[i].Nodes[0].SetValue(0, MultiLanguage.GetString("EIPPara", "IPCONFIG"));
                        treeList.Nodes[i].Nodes[1].SetValue(0, MultiLanguage.GetString("EIPPara", "IPADDR"));
                        treeList.Nodes[i].Nodes[2].SetValue(0, MultiLanguage.GetString("EIPPara", "SUBMASK"));
                        treeList.Nodes[i].Nodes[3].SetValue(0, MultiLanguage.GetString("EIPPara", "GADDR"));
                        treeList.Nodes[i].Nodes[4].SetValue(0, MultiLanguage.GetString("EIPPara", "HOSTNAME"));

                        // The value cell of the first child still shows a text from the old
                        // language. The combo's Items still hold the same old-language list
                        // because it is only rebuilt after the switch, so IndexOf can find it.
                        string strMembersCellText = treeList.Nodes[i].Nodes[0].GetDisplayText(1);
                        int nreturnValue = repositoryItemComboBox_IP.Items.IndexOf(strMembersCellText);
                        // The index becomes a resource key the same way the lists are rebuilt
                        // below: index 0 maps to the bare key "repositoryItemComboBox_IP.Items",
                        // and index 2 maps to "repositoryItemComboBox_IP.Items2". A text not in
                        // the list gives -1, which is also not 0, so the key built is
                        // "repositoryItemComboBox_IP.Items-1".
                        if (nreturnValue != 0)
                        {
                            treeList.Nodes[i].Nodes[0].SetValue(1, rh.GetResourceValue("repositoryItemComboBox_IP.Items" + nreturnValue.ToString()));
                        }
                        else
                        {
                            treeList.Nodes[i].Nodes[0].SetValue(1, rh.GetResourceValue("repositoryItemComboBox_IP.Items"));
                        }
                    }
                    break;
                // Connection page. Node 0's value is always remapped, and the rest of the page is
                // relabelled only when IsEdsExsits is false.
                case 2:
                    treeList.Columns[0].Caption = MultiLanguage.GetString("EIPPara", "PARAM_NAME");
                    treeList.Columns[1].Caption = MultiLanguage.GetString("EIPPara", "PARAM_VALUE");

                    // Same index-to-key translation as the IP page, using the Key combo on node
                    // 0's value cell.
                    string strMembersCellText2 = treeList.Nodes[0].GetDisplayText(1);
                    int nreturnValue2 = repositoryItemComboBox_Key.Items.IndexOf(strMembersCellText2);

                    if (nreturnValue2 != 0)
                    {
                        treeList.Nodes[0].SetValue(1, rh.GetResourceValue("repositoryItemComboBox_Key.Items" + nreturnValue2.ToString()));
                    }
                    else
                    {
                        treeList.Nodes[0].SetValue(1, rh.GetResourceValue("repositoryItemComboBox_Key.Items"));
                    }
                    treeList.Nodes[0].SetValue(0, MultiLanguage.GetString("EIPPara", "EKEY"));

                    // Nodes 1, 2 and 12 and the captions of nodes 1 to 12 are touched only in this
                    // branch. When IsEdsExsits is true, node 0 is the only node relabelled on this
                    // page.
                    if (!IsEdsExsits)
                    {
                        // Nodes 1 and 2 both use the two-item On combo, so their indexes can only
                        // map to "repositoryItemComboBox_On.Items" or
                        // "repositoryItemComboBox_On.Items1" when found.
                        string strMembersCellText7 = treeList.Nodes[1].GetDisplayText(1);
                        int nreturnValue7 = repositoryItemComboBox_On.Items.IndexOf(strMembersCellText7);
                        if (nreturnValue7 != 0)
                        {
                            treeList.Nodes[1].SetValue(1, rh.GetResourceValue("repositoryItemComboBox_On.Items" + nreturnValue7.ToString()));
                        }
                        else
                        {
                            treeList.Nodes[1].SetValue(1, rh.GetResourceValue("repositoryItemComboBox_On.Items"));
                        }

                        string strMembersCellText8 = treeList.Nodes[2].GetDisplayText(1);
                        int nreturnValue8 = repositoryItemComboBox_On.Items.IndexOf(strMembersCellText8);
                        if (nreturnValue8 != 0)
                        {
                            treeList.Nodes[2].SetValue(1, rh.GetResourceValue("repositoryItemComboBox_On.Items" + nreturnValue8.ToString()));
                        }
                        else
                        {
                            treeList.Nodes[2].SetValue(1, rh.GetResourceValue("repositoryItemComboBox_On.Items"));
                        }

                        // Node 12's first child holds the port-enable value. Its index is looked
                        // up in the PortEnable combo, and the result picks a PortEnable resource key.
                        string strMembersCellText12 = treeList.Nodes[12].Nodes[0].GetDisplayText(1);
                        int nreturnValue12 = repositoryItemComboBox_PortEnable.Items.IndexOf(strMembersCellText12);
                        if (nreturnValue12 != 0)
                        {
                            treeList.Nodes[12].Nodes[0].SetValue(1, rh.GetResourceValue("repositoryItemComboBox_PortEnable.Items" + nreturnValue12.ToString()));
                        }
                        else
                        {
                            treeList.Nodes[12].Nodes[0].SetValue(1, rh.GetResourceValue("repositoryItemComboBox_PortEnable.Items"));
                        }



                        // Captions are set after the values. Nodes 9, 10 and 11 each hold an
                        // assembly instance and size, with nodes 9 and 10 adding a format child,
                        // and node 12 groups the port settings.
                        treeList.Nodes[1].SetValue(0, MultiLanguage.GetString("EIPPara", "INPUT_STATUS"));
                        treeList.Nodes[2].SetValue(0, MultiLanguage.GetString("EIPPara", "OUTPUT_STATUS"));
                        treeList.Nodes[3].SetValue(0, MultiLanguage.GetString("EIPPara", "VENDOR"));
                        treeList.Nodes[4].SetValue(0, MultiLanguage.GetString("EIPPara", "TYPE"));
                        treeList.Nodes[5].SetValue(0, MultiLanguage.GetString("EIPPara", "CODE"));
                        treeList.Nodes[6].SetValue(0, MultiLanguage.GetString("EIPPara", "MAJOR"));
                        treeList.Nodes[7].SetValue(0, MultiLanguage.GetString("EIPPara", "MINOR"));
                        treeList.Nodes[8].SetValue(0, MultiLanguage.GetString("EIPPara", "TRAN_TYPE"));
                        treeList.Nodes[9].SetValue(0, MultiLanguage.GetString("EIPPara", "INPUT"));
                        treeList.Nodes[9].Nodes[0].SetValue(0, MultiLanguage.GetString("EIPPara", "ASSEMBLY_INSRANCE"));
                        treeList.Nodes[9].Nodes[1].SetValue(0, MultiLanguage.GetString("EIPPara", "SIZE"));
                        treeList.Nodes[9].Nodes[2].SetValue(0, MultiLanguage.GetString("EIPPara", "INFORMAT"));
                        treeList.Nodes[10].SetValue(0, MultiLanguage.GetString("EIPPara", "OUTPUT"));
                        treeList.Nodes[10].Nodes[0].SetValue(0, MultiLanguage.GetString("EIPPara", "ASSEMBLY_INSRANCE"));
                        treeList.Nodes[10].Nodes[1].SetValue(0, MultiLanguage.GetString("EIPPara", "SIZE"));
                        treeList.Nodes[10].Nodes[2].SetValue(0, MultiLanguage.GetString("EIPPara", "OUTFORMAT"));
                        treeList.Nodes[11].SetValue(0, MultiLanguage.GetString("EIPPara", "CONFIGURE"));
                        treeList.Nodes[11].Nodes[0].SetValue(0, MultiLanguage.GetString("EIPPara", "ASSEMBLY_INSRANCE"));
                        treeList.Nodes[11].Nodes[1].SetValue(0, MultiLanguage.GetString("EIPPara", "SIZE"));
                        treeList.Nodes[12].SetValue(0, MultiLanguage.GetString("EIPPara", "PORT_PORT"));
                        treeList.Nodes[12].Nodes[0].SetValue(0, MultiLanguage.GetString("EIPPara", "PORT_ENABLE"));
                        treeList.Nodes[12].Nodes[1].SetValue(0, MultiLanguage.GetString("EIPPara", "PORT_NUM"));
                        treeList.Nodes[12].Nodes[2].SetValue(0, MultiLanguage.GetString("EIPPara", "PORT_ADDR"));
                    }
                    break;
                // Port status page only renames its six columns. Its rows carry no translated
                // captions or combo values, so no node is touched.
                case 3:
                    treeList.Columns[0].Caption = MultiLanguage.GetString("EIPPara", "PORT");
                    treeList.Columns[1].Caption = MultiLanguage.GetString("EIPPara", "LINK_STATUS");
                    treeList.Columns[2].Caption = MultiLanguage.GetString("EIPPara", "SPEED");
                    treeList.Columns[3].Caption = MultiLanguage.GetString("EIPPara", "DUPLEX");
                    treeList.Columns[4].Caption = MultiLanguage.GetString("EIPPara", "NEGO_STATUS");
                    treeList.Columns[5].Caption = MultiLanguage.GetString("EIPPara", "HW_FAULT");
                    break;
                // DLR page: node 0 and its four children are always relabelled, and nodes 1 and 2
                // only when the device reports ring supervisor capability.
                case 4:
                    treeList.Columns[0].Caption = MultiLanguage.GetString("EIPPara", "PARAM_NAME");
                    treeList.Columns[1].Caption = MultiLanguage.GetString("EIPPara", "PARAM_VALUE");

                    treeList.Nodes[0].SetValue(0, MultiLanguage.GetString("EIPPara", "DLR_INFO"));
                    treeList.Nodes[0].Nodes[0].SetValue(0, MultiLanguage.GetString("EIPPara", "NW_TOPO"));
                    treeList.Nodes[0].Nodes[1].SetValue(0, MultiLanguage.GetString("EIPPara", "NW_STATUS"));
                    treeList.Nodes[0].Nodes[2].SetValue(0, MultiLanguage.GetString("EIPPara", "RING_SUPV"));
                    treeList.Nodes[0].Nodes[3].SetValue(0, MultiLanguage.GetString("EIPPara", "A_SUPV_PRE"));

                    EdsParser epDlr = EdsParser.GetInstance();
                    string strVal;
                    // Reads "Ring_Supervisor_Capable" from the EDS "DLR Class" section, passing
                    // "No" as the default.
                    epDlr.ReadString(EdsPath, "DLR Class", "Ring_Supervisor_Capable", "No", out strVal);

                    // The comparison ignores case, so "Yes", "YES" and "yes" all enable the
                    // branch. Any other value leaves nodes 1 and 2 as they are.
                    if (String.Equals(strVal, "YES", StringComparison.OrdinalIgnoreCase))
                    {
                        // The first child of node 2 holds a two-item On combo value and is
                        // translated by index before its captions change.
                        string strMembersCellText = treeList.Nodes[2].Nodes[0].GetDisplayText(1);
                        int nreturnValue = repositoryItemComboBox_On.Items.IndexOf(strMembersCellText);
                        if (nreturnValue != 0)
                        {
                            treeList.Nodes[2].Nodes[0].SetValue(1, rh.GetResourceValue("repositoryItemComboBox_On.Items" + nreturnValue.ToString()));
                        }
                        else
                        {
                            treeList.Nodes[2].Nodes[0].SetValue(1, rh.GetResourceValue("repositoryItemComboBox_On.Items"));
                        }

                        // Node 1 groups four ring fault details and node 2 groups five supervisor
                        // parameters, the first being the On combo value remapped above.
                        treeList.Nodes[1].SetValue(0, MultiLanguage.GetString("EIPPara", "RING_FAULT"));
                        treeList.Nodes[1].Nodes[0].SetValue(0, MultiLanguage.GetString("EIPPara", "FAULT_DET"));
                        treeList.Nodes[1].Nodes[1].SetValue(0, MultiLanguage.GetString("EIPPara", "SUPV_STATUS"));
                        treeList.Nodes[1].Nodes[2].SetValue(0, MultiLanguage.GetString("EIPPara", "NODE_P1"));
                        treeList.Nodes[1].Nodes[3].SetValue(0, MultiLanguage.GetString("EIPPara", "NODE_P2"));
                        treeList.Nodes[2].SetValue(0, MultiLanguage.GetString("EIPPara", "PARAM"));
                        treeList.Nodes[2].Nodes[0].SetValue(0, MultiLanguage.GetString("EIPPara", "EN_SUP_MODE"));
                        treeList.Nodes[2].Nodes[1].SetValue(0, MultiLanguage.GetString("EIPPara", "SUPV_PRE"));
                        treeList.Nodes[2].Nodes[2].SetValue(0, MultiLanguage.GetString("EIPPara", "BC_INTV"));
                        treeList.Nodes[2].Nodes[3].SetValue(0, MultiLanguage.GetString("EIPPara", "BC_TIMEOUT"));
                        treeList.Nodes[2].Nodes[4].SetValue(0, MultiLanguage.GetString("EIPPara", "VALN_ID"));
                    }


                    break;
            }
            // Ends the batch begun before the switch, and the list refreshes with every caption
            // and value change at once.
            treeList.EndUnboundLoad();

            // The clear button's caption is shared by all pages and is refreshed whatever the key.
            repositoryItemButtonEdit.Buttons[0].Caption = MultiLanguage.GetString("EIPPara", "CLEAR");


            //combo box設置本來就會多語言
            repositoryItemComboBox_IP.Items.Clear();
            // Rebuilt only after all cells are remapped. Clearing any earlier would make IndexOf
            // above search the new-language list and miss the old texts. Items are added in index
            // order with the first under the bare key, matching the keys built from indexes in the
            // switch.
            repositoryItemComboBox_IP.Items.Add(rh.GetResourceValue("repositoryItemComboBox_IP.Items"));
            repositoryItemComboBox_IP.Items.Add(rh.GetResourceValue("repositoryItemComboBox_IP.Items1"));
            repositoryItemComboBox_IP.Items.Add(rh.GetResourceValue("repositoryItemComboBox_IP.Items2"));

            // Three Key items, at indexes 0 to 2, the range node 0 on the connection page can map
            // to.
            repositoryItemComboBox_Key.Items.Clear();
            repositoryItemComboBox_Key.Items.Add(rh.GetResourceValue("repositoryItemComboBox_Key.Items"));
            repositoryItemComboBox_Key.Items.Add(rh.GetResourceValue("repositoryItemComboBox_Key.Items1"));
            repositoryItemComboBox_Key.Items.Add(rh.GetResourceValue("repositoryItemComboBox_Key.Items2"));

            // Two On items, shared by the input and output status nodes on the connection page and
            // by the supervisor mode cell on the DLR page.
            repositoryItemComboBox_On.Items.Clear();
            repositoryItemComboBox_On.Items.Add(rh.GetResourceValue("repositoryItemComboBox_On.Items"));
            repositoryItemComboBox_On.Items.Add(rh.GetResourceValue("repositoryItemComboBox_On.Items1"));

            // Two PortEnable items, used only by the first child of node 12 on the connection
            // page.
            repositoryItemComboBox_PortEnable.Items.Clear();
            repositoryItemComboBox_PortEnable.Items.Add(rh.GetResourceValue("repositoryItemComboBox_PortEnable.Items"));
            repositoryItemComboBox_PortEnable.Items.Add(rh.GetResourceValue("repositoryItemComboBox_PortEnable.Items1"));
        }

    }
}
