using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Commgr;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using Obledex.PLC.Common.Communication.Connector;
using Obledex.PLC.Common.CustomUI;
using Obledex.PLC.Tools.LCWizard.View.MainUI;
using PlcSimulator;

namespace LCWizard.Tests
{
    /// <summary>
    /// The LC Wizard as its program starts it (Program.Main), with the PLC stand-in holding the AS02LC
    /// module (as02lc.json) and the COMMGR stand-in on free ports of 127.0.0.1; the COMMGR routes the
    /// node list's fixed port 502 to the PLC. Message boxes are noted and answered.
    /// </summary>
    internal sealed class Wizard : IDisposable
    {
        private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        public Wizard()
        {
            Plc = PlcServer.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "as02lc.json"));
            int plcPort = Plc.Start(0);
            Commgr = new CommgrServer(new Dictionary<string, string> { { "127.0.0.1:502", "127.0.0.1:" + plcPort } });
            COMMGR.ServicePort = Commgr.Start(0);
            Folder = Path.Combine(Path.GetTempPath(), "LCWizard.Tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            File.WriteAllText(Path.Combine(Folder, "LCWizard.ini"), "[COM_MAN]\nDRIVER_ID=0\nTARGET_IP=127.0.0.1\nTARGET_PORT=" + plcPort + "\nTARGET_STATION=0\n");
            File.WriteAllText(Path.Combine(Folder, "EIPNodeList.ini"), "[COM_MAN]\nDRIVER_ID=0\n[1]\nScanIPAddress=127.0.0.1\n");
            MyRestrictMessageBox.Answer = (text, caption, buttons) =>
            {
                Messages.Add(text);
                return Answer;
            };
        }

        public PlcServer Plc { get; }

        public CommgrServer Commgr { get; }

        public string Folder { get; }

        /// <summary>The texts of the message boxes shown, in order.</summary>
        public List<string> Messages { get; } = new List<string>();

        /// <summary>What the user answers to a question.</summary>
        public DialogResult Answer { get; set; } = DialogResult.Yes;

        public MainForm Form { get; private set; }

        /// <summary>The AS02LC module's control registers.</summary>
        public Dictionary<uint, ushort> Registers => Plc.AS.Modules[0].Area(1);

        public static string Ddf => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "AS02LC.ddf");

        /// <summary>The command line: settings from LCWizard.ini (StartedBy 1) or the node list's node 1 (StartedBy 2).</summary>
        public string[] Arguments(int startedBy = 1)
        {
            return new[] { "en-US", startedBy == 1 ? Path.Combine(Folder, "LCWizard") : Folder, startedBy.ToString(), "0", "0", "0", "1", Ddf, "1" };
        }

        /// <summary>Runs Program.Main; once its window shows, runs the body on it and closes it.</summary>
        public void Run(string[] arguments, Action body = null)
        {
            Exception failure = null;
            bool started = false;
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm" && f.Visible).ToList())
                {
                    Messages.Add((string)box.GetType().GetField("msgbox_text", Any).GetValue(box));
                    box.BeginInvoke((Action)(() => Find<Button>(box).First().PerformClick()));
                }
                Form = Application.OpenForms.OfType<MainForm>().FirstOrDefault(f => f.Visible);
                if (Form == null || started)
                {
                    return;
                }
                started = true;
                try
                {
                    body?.Invoke();
                }
                catch (Exception ex)
                {
                    failure = ex;
                }
                finally
                {
                    Form.Close();
                }
            };
            timer.Start();
            try
            {
                Assembly.Load("LCWizardExecutable").GetType("LCWizardExecutable.Program").GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { arguments });
            }
            finally
            {
                timer.Dispose();
            }
            if (failure != null)
            {
                ExceptionDispatchInfo.Capture(failure).Throw();
            }
        }

        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, Any).GetValue(owner);
        }

        public void Click(string button)
        {
            Field<Button>(Form, button).PerformClick();
            Application.DoEvents();
        }

        public TreeList Tree => Field<TreeList>(Form, "treeList");

        /// <summary>The tree's nodes as "top" and "top/child".</summary>
        public List<string> TreeNodes()
        {
            return Tree.Nodes.SelectMany(n => new[] { n.GetDisplayText(0) }.Concat(n.Nodes.Select(c => n.GetDisplayText(0) + "/" + c.GetDisplayText(0)))).ToList();
        }

        /// <summary>Focuses the node "top" or "top/child", as a click does.</summary>
        public void Focus(string path)
        {
            string[] names = path.Split('/');
            TreeListNode node = Tree.Nodes.First(n => n.GetDisplayText(0) == names[0]);
            if (names.Length > 1)
            {
                node = node.Nodes.First(n => n.GetDisplayText(0) == names[1]);
            }
            Tree.FocusedNode = node;
            Application.DoEvents();
        }

        /// <summary>The page in front.</summary>
        public Control Page => Field<Panel>(Form, "panelPage").Controls[0];

        /// <summary>The parameter grid of the page in front (a parameter page or a calibration setup page).</summary>
        public DataGridView Grid => Find<DataGridView>(Page).First();

        public string Value(string name)
        {
            return Convert.ToString(Grid.Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells[0].Value == name).Cells[1].Value);
        }

        /// <summary>Types a value into the grid.</summary>
        public void Type(string name, string value)
        {
            Grid.Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells[0].Value == name).Cells[1].Value = value;
            Application.DoEvents();
        }

        public static bool Pump(Func<bool> until, int milliseconds = 10000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            while (!until() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return until();
        }

        public static IEnumerable<T> Find<T>(Control parent) where T : Control
        {
            foreach (Control child in parent.Controls)
            {
                if (child is T found)
                {
                    yield return found;
                }
                foreach (T grandChild in Find<T>(child))
                {
                    yield return grandChild;
                }
            }
        }

        public void Dispose()
        {
            // A handler still running after the test gets no dialog that would wait for a user.
            MyRestrictMessageBox.Answer = (text, caption, buttons) => DialogResult.Cancel;
            Commgr.Dispose();
            Plc.Dispose();
            Directory.Delete(Folder, true);
        }
    }
}
