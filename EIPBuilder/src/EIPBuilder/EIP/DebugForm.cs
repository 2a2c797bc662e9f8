/*
 * Captures packets from TCP traffic into two matching lists and can save them as text. While
 * capture is started, the form subscribes to the static TcpClientConnctor.PacketChangeNotify
 * event, whose handler only adds each packet to packetQueue. A background task started on load
 * drains that queue and moves each packet onto the UI thread, appending a time/source/destination
 * row to one list and a hex-bytes row to the other. Both lists receive a row per packet in the
 * same order, and the shared FocusIndex highlighting and SaveToFile both depend on that pairing.
 * Closing the form, or an exception in the consumer, unsubscribes and completes the queue.
 */
using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;

namespace EIPBuilder.EIP
{
    public partial class DebugForm : Form
    {
        public DebugForm()
        {
            InitializeComponent();
        }

        #region Members

        /// <summary>
        /// Column positions read by SaveToFile; they follow the designer's column order: Time,
        /// Source and Destination in the packet list, and Packet in the bytes list.
        /// </summary>
        private static int TIMEINDEX = 0;
        private static int SOURCEINDEX = 1;
        private static int DESTINATIONINDEX = 2;
        private static int PACKETINDEX = 0;

        /// <summary>
        /// Hands packets from the thread that raises the event to the WritePacket consumer. Once
        /// CompleteAdding has been called it accepts no more items, so Start replaces it with a new
        /// instance.
        /// </summary>
        public BlockingCollection<Packet> packetQueue = new BlockingCollection<Packet>();

        /// <summary>
        /// Id of the node last focused in either list; both NodeCellStyle handlers highlight the
        /// row whose node Id equals it.
        /// </summary>
        private int FocusIndex;

        private bool IsStart;

        #endregion

        #region Events

        private void DebugForm_Load(object sender, EventArgs e)
        {
            treeList_PacketList.IndicatorWidth = 50;
            treeList_PacketBytes.IndicatorWidth = 50;

            lb_DriverName.Text = "";

            // The consumer blocks on the queue until packets arrive or adding is completed.
            Task.Factory.StartNew(()=> { WritePacket(); });
        }

        private void treeList_PacketList_CustomDrawNodeIndicator(object sender, CustomDrawNodeIndicatorEventArgs e)
        {
            TreeList tree = sender as TreeList;
            IndicatorObjectInfoArgs args = e.ObjectArgs as IndicatorObjectInfoArgs;
            args.HeaderPosition = HeaderPositionKind.Left;
            // Shows a 1-based row number, so visible index 0 is drawn as "1".
            args.DisplayText = (tree.GetVisibleIndexByNode(e.Node) + 1).ToString();
            e.ImageIndex = -1;
        }

        private void treeList_PacketBytes_CustomDrawNodeIndicator(object sender, CustomDrawNodeIndicatorEventArgs e)
        {
            TreeList tree = sender as TreeList;
            IndicatorObjectInfoArgs args = e.ObjectArgs as IndicatorObjectInfoArgs;
            args.HeaderPosition = HeaderPositionKind.Left;
            args.DisplayText = (tree.GetVisibleIndexByNode(e.Node) + 1).ToString();
            e.ImageIndex = -1;
        }

        private void btn_Clear_Click(object sender, EventArgs e)
        {
            treeList_PacketList.ClearNodes();
            treeList_PacketBytes.ClearNodes();
            lb_DriverName.Text = "";
        }

        private void btn_start_Click(object sender, EventArgs e)
        {
            if (!IsStart)
            {
                IsStart = true;
                btn_start.Text = "Stop";
                // The queue is completed only by FormClosed or by a consumer exception, so after a
                // failure Start builds a new queue and a new consumer.
                if (packetQueue.IsAddingCompleted)
                {
                    packetQueue = new BlockingCollection<Packet>();
                    Task.Factory.StartNew(() => { WritePacket(); });
                }
                // Subscribing happens only in the not-started branch, so toggling never adds the
                // handler twice; saving stays disabled while capturing.
                TcpClientConnctor.PacketChangeNotify += PacketChangeNotify;
                btn_Save.Enabled = false;
            }
            else
            {
                IsStart = false;
                btn_start.Text = "Start";
                TcpClientConnctor.PacketChangeNotify -= PacketChangeNotify;
                btn_Save.Enabled = true;
            }
        }

        public void PacketChangeNotify(Packet packet)
        {
            // Runs on whatever thread raises the event; the UI is touched only by the consumer.
            packetQueue.Add(packet);
        }

        private void WritePacket()
        {
            try
            {
                // Blocks while the queue is empty and ends once adding is completed and the queue
                // is drained.
                foreach (Packet onePacket in packetQueue.GetConsumingEnumerable())
                {
                    {
                        // Invoke waits for the UI thread, so rows are appended one packet at a
                        // time in queue order.
                        treeList_PacketList.Invoke(new Action(() =>
                        {
                            treeList_PacketList.AppendNode(
                                new object[]
                                    {onePacket.Time.ToString("yyyy/MM/dd HH:mm:ss.fff"), onePacket.SourceIP, onePacket.DestinationIP},
                                null);
                        }));

                        // The hex text is built on the background thread; bytes {0x6F, 0x00}
                        // become "6F 00".
                        String s = BitConverter.ToString(onePacket.Data).Replace("-", " ");
                        treeList_PacketBytes.Invoke(new Action(() =>
                        {
                            treeList_PacketBytes.AppendNode(new object[] {s}, null);
                        }));
                        lb_DriverName.Invoke(new Action(() =>
                        {
                            lb_DriverName.Text = onePacket.DriverName;
                        }));
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception, including Invoke failing after the window is gone, ends capture.
                // The handler is unsubscribed and the queue completed, so the next Start creates
                // new ones; BeginInvoke's InvalidOperationException, raised when the form has no
                // window handle, is ignored.
                TcpClientConnctor.PacketChangeNotify -= PacketChangeNotify;
                packetQueue.CompleteAdding();
                try
                {
                    BeginInvoke(new Action(() =>
                    {
                        IsStart = false;
                        btn_start.Text = "Start";
                        btn_Save.Enabled = true;
                    }));
                }
                catch (InvalidOperationException)
                {
                }
            }
        }

        private void treeList_PacketList_FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
        {
            try
            {
                if (e.Node != null)
                {
                    // A null node leaves FocusIndex unchanged. Both lists are refreshed so the
                    // highlight redraws in each.
                    FocusIndex = e.Node.Id;
                }
                treeList_PacketList.Refresh();
                treeList_PacketBytes.Refresh();
            }
            catch (Exception exp)
            {
            }

        }

        private void treeList_PacketBytes_FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
        {
            try
            {
                if (e.Node != null)
                {
                    FocusIndex = e.Node.Id;
                }
                treeList_PacketBytes.Refresh();
                treeList_PacketList.Refresh();
            }
            catch (Exception exp)
            {
            }
        }

        private void treeList_PacketList_NodeCellStyle(object sender, GetCustomNodeCellStyleEventArgs e)
        {
            e.Appearance.BackColor = Color.LemonChiffon;
            e.Appearance.ForeColor = Color.Black;

            // Every row gets the default colours, and only the row whose Id matches FocusIndex is
            // recoloured.
            if (FocusIndex == e.Node.Id)
            {
                e.Appearance.BackColor = Color.LightSkyBlue;
                e.Appearance.ForeColor = Color.Purple;
            }
        }

        private void treeList_PacketBytes_NodeCellStyle(object sender, GetCustomNodeCellStyleEventArgs e)
        {
            e.Appearance.BackColor = Color.LemonChiffon;
            e.Appearance.ForeColor = Color.Black;

            if (FocusIndex == e.Node.Id)
            {
                e.Appearance.BackColor = Color.LightSkyBlue;
                e.Appearance.ForeColor = Color.Purple;
            }
        }

        #endregion

        private void DebugForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            TcpClientConnctor.PacketChangeNotify -= PacketChangeNotify;
            // Completing the queue lets the consumer loop finish so the background task returns.
            packetQueue.CompleteAdding();
        }

        private void btn_Save_Click(object sender, EventArgs e)
        {
            SaveFileDialog sd = new SaveFileDialog();
            sd.DefaultExt = "Packet";
            sd.Filter = "Packet files (*.txt)|*.txt";

            if (sd.ShowDialog() == DialogResult.OK)
            {
                SaveToFile(sd.FileName);
                XtraMessageBox.Show("Done", "Save", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        private void SaveToFile(string path)
        {
            // FileMode.Create replaces any existing file at the path.
            FileStream fs = new FileStream(path, FileMode.Create);
            StreamWriter sw = new StreamWriter(fs);

            // Row i of the packet list is paired with row i of the bytes list; a row whose read
            // throws is skipped and writing continues.
            int count = treeList_PacketList.Nodes.Count;
            for (int i = 0; i < count; i++)
            {
                try
                {
                    string time = treeList_PacketList.Nodes[i].GetDisplayText(TIMEINDEX);
                    string source = treeList_PacketList.Nodes[i].GetDisplayText(SOURCEINDEX);
                    string destination = treeList_PacketList.Nodes[i].GetDisplayText(DESTINATIONINDEX);
                    string packet = treeList_PacketBytes.Nodes[i].GetDisplayText(PACKETINDEX);
                    // Writes one line per packet: "Time: " and the time, then source, destination
                    // and hex bytes separated by tabs.
                    sw.WriteLine("Time: " + time + "\t" + source + "\t" + destination + "\t" + packet);
                }
                catch (Exception exp)
                {
                }
                
            }

            // Buffered text is flushed before the stream is closed so it reaches the file.
            sw.Flush();
            fs.Close();
        }



        
    }
}
