using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace EDSBuilder.Tests
{
    /// <summary>
    /// Answers, in order, the modal dialogs that the program's handlers open: a timer on the test's
    /// thread finds the top modal dialog and, when it is the kind the next answer expects, runs that
    /// answer on it. A dialog that no answer expects is cancelled and listed in Unexpected. Message
    /// boxes and file dialogs are Mono's forms (MessageBoxForm, DialogForm).
    /// </summary>
    internal sealed class DialogAnswers : IDisposable
    {
        private readonly Queue<Answer> answers = new Queue<Answer>();
        private readonly Timer timer = new Timer { Interval = 50 };
        private Form lastAnswered;
        private DateTime waitingSince = DateTime.MaxValue;

        public DialogAnswers()
        {
            timer.Tick += Tick;
            timer.Start();
        }

        /// <summary>Captions of the dialogs answered, in order.</summary>
        public List<string> Captions { get; } = new List<string>();

        public List<string> Unexpected { get; } = new List<string>();

        public int Pending => answers.Count;

        /// <summary>Answers a dialog of type T; again lets it answer the dialog that the previous answer did.</summary>
        public DialogAnswers Then<T>(Action<T> answer, bool again = false) where T : Form
        {
            answers.Enqueue(new Answer { Kind = f => f is T, Run = f => answer((T)f), Again = again });
            return this;
        }

        /// <summary>Presses the button of this result in a message box.</summary>
        public DialogAnswers Message(DialogResult result)
        {
            answers.Enqueue(new Answer { Kind = f => f.GetType().Name == "MessageBoxForm", Run = f => f.DialogResult = result });
            return this;
        }

        /// <summary>Types the path as the file name of an open or save dialog and presses its Open or Save button.</summary>
        public DialogAnswers File(string path)
        {
            answers.Enqueue(new Answer
            {
                Kind = f => f.GetType().Name == "DialogForm",
                Run = f =>
                {
                    f.Controls.OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                    f.Controls.OfType<Button>().First(b => b.Text == "Save" || b.Text == "Open").PerformClick();
                },
            });
            return this;
        }

        private void Tick(object sender, EventArgs e)
        {
            var top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible && !f.IsDisposed);
            if (top == null)
            {
                waitingSince = DateTime.MaxValue;
                return;
            }
            if (answers.Count > 0 && answers.Peek().Kind(top) && (top != lastAnswered || answers.Peek().Again))
            {
                var answer = answers.Dequeue();
                lastAnswered = top;
                waitingSince = DateTime.MaxValue;
                Captions.Add(top.Text);
                top.BeginInvoke(answer.Run, top);
                return;
            }
            if (waitingSince == DateTime.MaxValue)
                waitingSince = DateTime.Now;
            else if (DateTime.Now - waitingSince > TimeSpan.FromSeconds(5))
            {
                Unexpected.Add(top.GetType().Name + " '" + top.Text + "'");
                waitingSince = DateTime.MaxValue;
                lastAnswered = top;
                top.DialogResult = DialogResult.Cancel;
            }
        }

        public void Dispose()
        {
            timer.Dispose();
        }

        private class Answer
        {
            public Func<Form, bool> Kind;
            public Action<Form> Run;
            public bool Again;
        }
    }
}
