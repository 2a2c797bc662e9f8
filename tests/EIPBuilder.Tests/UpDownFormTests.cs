using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using Xunit;

namespace EIPBuilder.Tests
{
    /// <summary>The Download window's Status column, with the stand-ins of UpDownTests.OnLine (only 127.0.0.1:502 is routed).</summary>
    public class UpDownFormTests
    {
        [Fact]
        public void EachDownloadedItemShowsItsOutcomeAsAVisibleIcon()
        {
            UpDownTests.OnLine((start, plc, commgr) =>
            {
                using (Driver driver = start())
                {
                    Dictionary<string, Bitmap> status = new Dictionary<string, Bitmap>();
                    driver.Expect("UpDownForm", f =>
                    {
                        CheckBox all = (CheckBox)f.Controls.Find("checkBox1", true).Single();
                        all.Checked = true;
                        ((SimpleButton)f.Controls.Find("btn_Start", true).Single()).PerformClick();
                        Timer wait = new Timer { Interval = 100 };
                        DateTime end = DateTime.Now.AddSeconds(40);
                        wait.Tick += (o, e) =>
                        {
                            if (!all.Enabled && DateTime.Now < end) // the run disables the check boxes until it is done
                                return;
                            wait.Stop();
                            foreach (TreeListNode n in ((TreeList)f.Controls.Find("treeList1", true).Single()).GetNodeList())
                                status[(string)n.GetValue(0)] = n.GetValue(1) as Bitmap;
                            f.Close();
                        };
                        wait.Start();
                    });
                    driver.Menu("Menu_Downloader_ItemClick");
                    Assert.True(Driver.Pump(() => status.Count > 0, 40000));
                    // The CPU port's table goes to the PLC stand-in; the AH10EN's port (127.0.0.2) has no route.
                    foreach (string item in new[] { "PLC1 (P0)", "PLC1 (R1:S1:P0)" })
                        Assert.Contains(Enumerable.Range(0, 256), i => status[item].GetPixel(i % 16, i / 16).A > 0);
                }
            });
        }
    }
}
