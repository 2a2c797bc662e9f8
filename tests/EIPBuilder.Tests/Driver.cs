using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using EIPBuilder.EIP;
using EIPBuilder.Utility;

namespace EIPBuilder.Tests
{
    /// <summary>
    /// Starts the main window in one mode on the test thread, with the program folder (description files,
    /// ESI cache) copied from Data/ into a new folder; calls its handlers, pumps its messages and answers the
    /// dialogs they open: queued answers by form class name, other message boxes with their first button.
    /// </summary>
    internal sealed class Driver : IDisposable
    {
        public readonly MainForm Form;
        public readonly string Folder;
        public readonly List<string> Messages = new List<string>();
        private readonly Queue<Tuple<string, Action<Form>>> answers = new Queue<Tuple<string, Action<Form>>>();
        private readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
        private Form scheduled;

        public Driver(NodeProtocol mode)
        {
            Folder = Path.Combine(Path.GetTempPath(), "eipbuilder-" + Guid.NewGuid().ToString("N"));
            Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data"), Folder);
            // What the program ships beside itself: the diagram's pictures, the revision history and the device map.
            Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Image"), Path.Combine(Folder, "Image"));
            Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ENIBuilder", "EtherCATImage"), Path.Combine(Folder, "ENIBuilder", "EtherCATImage"));
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RevisionHistory.txt"), Path.Combine(Folder, "RevisionHistory.txt"));
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DeviceMapping.ini"), Path.Combine(Folder, "DeviceMapping.ini"));
            // The saved window layout goes to this run's folder, not the user's.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Folder);
            // The file dialogs open in this folder (under Mono they start on the desktop folder).
            File.WriteAllText(Path.Combine(Folder, "user-dirs.dirs"), "XDG_DESKTOP_DIR=\"" + Folder + "\"\n");
            ProjectInfo.BuilderCode = mode;
            ProjectInfo.LangCode = "en-US";
            ProjectInfo.EipExePath = Folder;
            ProjectInfo.EcatProjectPath = Folder;
            ProjectInfo.ProjectPath = "";
            ProjectInfo.ProjectName = "";
            ProjectInfo.IsOperated = false;
            // One operator a run of the program: a new one for the mode of this run.
            typeof(ProjectInfo).GetField("_operator", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            // and one connection to the COMMGR, which an earlier run's COMMGR stand-in no longer serves, and no I/O mapping yet.
            ECATBuilder.TagForIsp.ClearIOMappingDic();
            typeof(MainForm).Assembly.GetType("EIPBuilder.UpDown.UpDownload.Communication").GetField("TCPConnctor", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            Form = new MainForm();
            timer.Tick += Answer;
            timer.Start();
            Form.Show();
            Pump(() => Form.Visible);
        }

        public T Get<T>(string field)
        {
            return (T)typeof(MainForm).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).GetValue(Form);
        }

        /// <summary>Runs a menu command's handler, as a click on the item does.</summary>
        public void Menu(string handler)
        {
            typeof(MainForm).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Form, new object[] { null, null });
            Application.DoEvents();
        }

        public void Expect(string formName, Action<Form> answer)
        {
            answers.Enqueue(Tuple.Create(formName, answer));
        }

        /// <summary>Types the path into the next file dialog and presses Open or Save.</summary>
        public void ExpectFile(string path)
        {
            Expect("DialogForm", f =>
            {
                Find<ComboBox>(f).First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                Find<Button>(f).First(b => b.Text == "Open" || b.Text == "Save").PerformClick();
            });
        }

        /// <summary>Notes the next message box and presses its button with that text.</summary>
        public void ExpectBox(string button)
        {
            Expect("MessageBoxForm", f =>
            {
                Messages.Add(BoxText(f));
                Find<Button>(f).First(b => b.Text == button).PerformClick();
            });
        }

        public static bool Pump(Func<bool> until, int milliseconds = 5000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            while (!until() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return until();
        }

        public void Dispose()
        {
            ProjectInfo.IsOperated = false;
            if (!Form.IsDisposed)
                Form.Close();
            Application.DoEvents();
            timer.Stop();
            Form.Dispose();
            Directory.Delete(Folder, true);
        }

        private static string BoxText(Form box)
        {
            return (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
        }

        private void Answer(object sender, EventArgs e)
        {
            // A message box first: a progress window that its worker shows may lie above it in the list.
            // Only the UI thread's: as for a user, a box of another thread takes no click.
            List<Form> modal = Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.Modal && !f.InvokeRequired).ToList();
            Form top = modal.LastOrDefault(f => f.GetType().Name == "MessageBoxForm") ?? modal.LastOrDefault();
            if (top == null || top == scheduled)
                return;
            Action<Form> answer;
            if (answers.Count > 0 && answers.Peek().Item1 == top.GetType().Name)
            {
                answer = answers.Dequeue().Item2;
            }
            else if (top.GetType().Name == "MessageBoxForm")
            {
                answer = f =>
                {
                    Messages.Add(BoxText(f));
                    Find<Button>(f).First().PerformClick();
                };
            }
            else
            {
                return;
            }
            scheduled = top;
            top.BeginInvoke((Action)(() =>
            {
                scheduled = null;
                answer(top);
            }));
        }

        public static IEnumerable<T> Find<T>(Control parent) where T : Control
        {
            foreach (Control child in parent.Controls)
            {
                if (child is T)
                    yield return (T)child;
                foreach (T grandChild in Find<T>(child))
                    yield return grandChild;
            }
        }

        private static void Copy(string source, string target)
        {
            Directory.CreateDirectory(target);
            foreach (string file in Directory.GetFiles(source))
                File.Copy(file, Path.Combine(target, Path.GetFileName(file)));
            foreach (string dir in Directory.GetDirectories(source))
                Copy(dir, Path.Combine(target, Path.GetFileName(dir)));
        }
    }
}
