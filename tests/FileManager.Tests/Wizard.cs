using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using DevExpress.XtraWizard;

namespace FileManager.Tests
{
    /// <summary>
    /// Runs the File Manager's MainForm on the test thread for one root ("EIP" or "ECAT" as on the
    /// command line), moves it through its own wizard handlers, answers the file dialogs it opens
    /// and notes every message box (answered with OK, or with the queued answer) and other dialog.
    /// </summary>
    internal sealed class Wizard : IDisposable
    {
        public readonly MainForm Form;
        public readonly List<string> Messages = new List<string>();
        public readonly Queue<string> MessageAnswers = new Queue<string>();
        private readonly Queue<string> files = new Queue<string>();
        private readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
        private Form scheduled;

        public Wizard(string key, string root)
        {
            Utility.DescrFilePath.Clear();
            Utility.DescrFilePath[key] = root;
            Utility.Culture = 1033;
            // Mono's file dialog stops on a message when the desktop folder, where it opens first, is missing.
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory));
            Form = new MainForm();
            timer.Tick += Answer;
            timer.Start();
            Form.Show();
            Application.DoEvents();
        }

        public static string Data(string name)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", name);
        }

        public T Get<T>(string field)
        {
            return (T)typeof(MainForm).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form);
        }

        public void Call(string handler, params object[] args)
        {
            typeof(MainForm).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Form, args);
        }

        public BaseWizardPage Page
        {
            get { return Get<WizardControl>("wizardControl").SelectedPage; }
        }

        /// <summary>Picks the action on the welcome page (0 import, 1 uninstall, 2 change image) and goes on.</summary>
        public void Start(short action)
        {
            Get<DevExpress.XtraEditors.RadioGroup>("radioGroup_Action").EditValue = action;
            Next();
        }

        public void Next()
        {
            Call("wizardControl_NextClick", Get<WizardControl>("wizardControl"), new WizardCommandButtonClickEventArgs(Page));
        }

        /// <summary>Imports the files of folder: folder mode, its path typed in, Next.</summary>
        public void ImportFolder(string folder)
        {
            Start(0);
            Get<DevExpress.XtraEditors.RadioGroup>("radioGroup_PreImport").EditValue = (short)1;
            Get<TextBox>("textBox_directory").Text = folder;
            Next();
        }

        /// <summary>Imports files chosen in the file dialog of the Browse button.</summary>
        public void ImportFiles(params string[] paths)
        {
            Start(0);
            Get<DevExpress.XtraEditors.RadioGroup>("radioGroup_PreImport").EditValue = (short)0;
            ExpectFile(string.Join(" ", paths.Select(p => "\"" + p + "\"")));
            Get<Button>("button_BrowseFiles").PerformClick();
            Next();
        }

        /// <summary>Loads picture for the focused row through the tree's load-image button.</summary>
        public void LoadImage(string picture)
        {
            ExpectFile(picture);
            Call("repositoryItemButtonEdit_LoadImage_ButtonClick", null, null);
        }

        public TreeList Tree(string field)
        {
            return Get<TreeList>(field);
        }

        /// <summary>The rows of a tree, each as its cells' display texts.</summary>
        public string[][] Rows(string field)
        {
            TreeList tree = Tree(field);
            return tree.Nodes.Cast<DevExpress.XtraTreeList.Nodes.TreeListNode>()
                .Select(n => tree.Columns.Select(c => n.GetDisplayText(c)).ToArray()).ToArray();
        }

        /// <summary>Types path into the next file dialog and presses Open.</summary>
        public void ExpectFile(string path)
        {
            files.Enqueue(path);
        }

        /// <summary>Pumps the messages until done, for at most ten seconds.</summary>
        public static bool Pump(Func<bool> done)
        {
            DateTime end = DateTime.Now.AddSeconds(10);
            while (!done() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return done();
        }

        public void Dispose()
        {
            timer.Stop();
            Form.Close();
            Form.Dispose();
            Application.DoEvents();
        }

        /// <summary>
        /// Runs from the timer while a dialog is open; the answer is posted, so that it runs in the
        /// dialog's own message loop.
        /// </summary>
        private void Answer(object sender, EventArgs e)
        {
            Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f.Modal);
            if (top == null || top == scheduled)
            {
                return;
            }
            Action answer;
            if (top.GetType().Name == "MessageBoxForm")
            {
                answer = () =>
                {
                    Messages.Add((string)top.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(top));
                    string text = MessageAnswers.Count > 0 ? MessageAnswers.Dequeue() : "OK";
                    Find<Button>(top).First(b => b.Text == text).PerformClick();
                };
            }
            else if (files.Count > 0)
            {
                string path = files.Dequeue();
                answer = () =>
                {
                    Find<ComboBox>(top).First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                    Find<Button>(top).First(b => b.Text == "Open").PerformClick();
                };
            }
            else
            {
                // A dialog that no test expects is noted and closed, so the test fails instead of waiting.
                answer = () =>
                {
                    Messages.Add(top.GetType().Name);
                    top.Close();
                };
            }
            scheduled = top;
            top.BeginInvoke((Action)(() =>
            {
                scheduled = null;
                answer();
            }));
        }

        private static IEnumerable<T> Find<T>(Control parent) where T : Control
        {
            foreach (Control child in parent.Controls)
            {
                if (child is T)
                {
                    yield return (T)child;
                }
                foreach (T grandChild in Find<T>(child))
                {
                    yield return grandChild;
                }
            }
        }
    }
}
