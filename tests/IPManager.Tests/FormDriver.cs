using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace IPManager.Tests
{
    /// <summary>
    /// Runs a MainForm on the test thread: pumps its messages, answers the dialogs it opens with
    /// the queued answers, and notes and closes every message box (with its first button).
    /// </summary>
    internal sealed class FormDriver : IDisposable
    {
        public readonly MainForm Form;
        public readonly List<string> Messages = new List<string>();
        private readonly Queue<Tuple<string, Action<Form>>> answers = new Queue<Tuple<string, Action<Form>>>();
        private readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
        private Form scheduled;

        public FormDriver()
        {
            Form = new MainForm();
            Form.networkInterface = TestLink.Adapter;
            timer.Tick += Answer;
            timer.Start();
            Form.Show();
        }

        public T Get<T>(string field)
        {
            return (T)typeof(MainForm).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form);
        }

        public void Click(string button)
        {
            Get<Button>(button).PerformClick();
        }

        public void Call(string handler, params object[] args)
        {
            typeof(MainForm).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Form, args);
        }

        public void Select(string listView, int row)
        {
            ListView view = Get<ListView>(listView);
            view.SelectedItems.Clear();
            view.Items[row].Selected = true;
        }

        public void DoubleClick(string listView, int row)
        {
            Select(listView, row);
            Call(listView + "_MouseDoubleClick", Get<ListView>(listView), new MouseEventArgs(MouseButtons.Left, 2, 0, 0, 0));
        }

        public bool Started()
        {
            return Pump(() => Get<Button>("startBtn").Text == "Stop");
        }

        /// <summary>Rows of a list view as "column|column|...".</summary>
        public string[] Rows(string listView)
        {
            return Get<ListView>(listView).Items.Cast<ListViewItem>()
                .Select(i => string.Join("|", i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text))).ToArray();
        }

        /// <summary>Answers the next dialog of type name (a form's class name).</summary>
        public void Expect(string name, Action<Form> answer)
        {
            answers.Enqueue(Tuple.Create(name, answer));
        }

        public void ExpectInput(string mac, string ip, string port)
        {
            Expect("InputBox", f =>
            {
                InputBox box = (InputBox)f;
                box.macEdit.Text = mac;
                box.ipEdit.Text = ip;
                box.portEdit.Text = port;
                box.okBtn.PerformClick();
            });
        }

        /// <summary>Types path into the file dialog and presses Open or Save.</summary>
        public void ExpectFile(string path)
        {
            Expect("DialogForm", f =>
            {
                Find<ComboBox>(f).First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                Find<Button>(f).First(b => b.Text == "Open" || b.Text == "Save").PerformClick();
            });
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

        public void Dispose()
        {
            timer.Stop();
            Form.Close();
            Form.Dispose();
            Application.DoEvents();
        }

        /// <summary>
        /// Runs from the timer; the answer itself is posted, so that the dialogs it opens in turn
        /// are answered too.
        /// </summary>
        private void Answer(object sender, EventArgs e)
        {
            Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f != Form);
            if (top == null || top == scheduled)
            {
                return;
            }
            Action<Form> answer;
            if (top.GetType().Name == "MessageBoxForm")
            {
                answer = f =>
                {
                    Messages.Add((string)f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f));
                    Find<Button>(f).First().PerformClick();
                };
            }
            else if (answers.Count > 0 && answers.Peek().Item1 == top.GetType().Name)
            {
                answer = answers.Dequeue().Item2;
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
