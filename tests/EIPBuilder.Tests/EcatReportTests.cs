/*
 * Drives the builder in ECAT mode from start to finish. It makes a new project and edits a drive's
 * ESI ini to add a 1-bit input. It adds that drive twice, runs Print Screen through the print
 * form, and reads back the words on each page of Report.pdf. The offset the master's I/O mapping
 * tab shows and the offsets printed in the report are checked against the same values, so a change
 * to how bit-sized entries are laid out shows up in both asserts.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using EIPBuilder.Utility;
using UglyToad.PdfPig;
using Xunit;

namespace EIPBuilder.Tests
{
    /// <summary>
    /// The ECAT report: File > Print Screen in ECAT mode opens the report form, whose Print writes Report.pdf
    /// in the project folder: a master page and a page for each slave.
    /// </summary>
    public class EcatReportTests
    {
        [Fact]
        public void ReportHoldsTheMasterAndTwoSlaves()
        {
            using (Driver driver = new Driver(NodeProtocol.ECAT))
            {
                driver.ExpectFile(Path.Combine(driver.Folder, "Plant.ecat"));
                driver.Menu("Menu_New_ItemClick");
                // A 1-bit input after the Statusword: the inputs after it start an eighth of a byte later.
                string ini = Path.Combine(driver.Folder, "ENIBuilder", "ESIIni", "3.8193.1.ini");
                // The entry list is rewritten so Entry_2 sits between Entry_0 and Entry_1, and the
                // new entry's section is appended to the end of the ini.
                File.WriteAllText(ini, File.ReadAllText(ini).Replace("TxPdo_0_Entry_0,TxPdo_0_Entry_1", "TxPdo_0_Entry_0,TxPdo_0_Entry_2,TxPdo_0_Entry_1")
                    + "\n[TxPdo_0_Entry_2]\nIndex=24829\nSubIndex=1\nBitLen=1\nName=Enabled\nDataType=BOOL\n");
                TreeNode drive = driver.Form.GetProdListForm().GetProductList().Nodes.Find("0_381931", true).First();
                driver.Form.AddStation(drive);
                // Adding the drive twice makes the second station's inputs follow the first
                // station's in the master's process image.
                driver.Form.AddStation(drive);
                // The master's I/O mapping tab counts the 1-bit input as the report does.
                TreeList mapping = (TreeList)typeof(ECATBuilder.MasterConfigForm).GetField("treeList_MasterIOMapping", BindingFlags.NonPublic | BindingFlags.Instance)
                    .GetValue(driver.Form.GetNWForm().EcatMasterForm);
                // Each station's inputs take 2 + 0.125 + 4 = 6.125 bytes (the Statusword, the bit
                // and the DINT position), so the second station's Statusword starts at 6.125.
                Assert.Contains(mapping.Nodes.Cast<TreeListNode>(), n => (string)n.GetValue(0) == "TD-100[1002].TxPDO 1.Statusword" && (string)n.GetValue(2) == "IN: 6.125");

                // These handlers are registered before Print Screen is clicked, because that click
                // opens the forms they answer.
                driver.Expect("PrintForm", f =>
                {
                    foreach (CheckEdit box in Driver.Find<CheckEdit>(f))
                        box.Checked = true;
                    Driver.Find<SimpleButton>(f).First(b => b.Name == "btnPrint").PerformClick();
                    Driver.Find<SimpleButton>(f).First(b => b.Name == "btnCancel").PerformClick();
                });
                driver.Expect("PrintPreviewForm", f => f.Close());
                driver.Menu("Menu_PrintScreen_ItemClick");

                string[] pages;
                // Pages are sorted by their text, so the master page, which starts with "Master",
                // comes before the slave pages, and TD-100[1001] comes before TD-100[1002].
                using (PdfDocument pdf = PdfDocument.Open(Path.Combine(ProjectInfo.ProjectPath, "Report.pdf")))
                    pages = pdf.GetPages().Select(p => string.Join(" ", p.GetWords().Select(w => w.Text))).OrderBy(t => t).ToArray();
                Assert.Equal(3, pages.Length);
                Assert.StartsWith("Master Topology", pages[0]);
                Assert.Contains("Cycle Time 2000 us", pages[0]);
                Assert.Contains("TD-100[1002].RxPDO 1.Target position DINT OUT: 8 8 4", pages[0]);
                Assert.Contains("TD-100[1002].TxPDO 1.Statusword UINT IN: 6.125 6.125 2", pages[0]);
                for (int i = 1; i <= 2; i++)
                {
                    Assert.StartsWith("Slave - TD-100[100" + i + "] Unit Name TD-100[100" + i + "] Description Test Drive Vendor Test Drives", pages[i]);
                    // On a slave's own page the offsets restart at 0, so the position that follows
                    // the 2-byte Statusword and the bit sits at 2.125.
                    Assert.Contains("TD-100[100" + i + "].TxPDO 1.Statusword UINT IN: 0 0 2", pages[i]);
                    Assert.Contains("TD-100[100" + i + "].TxPDO 1.Position actual value DINT IN: 2.125 2.125 4", pages[i]);
                }
            }
        }
    }
}
