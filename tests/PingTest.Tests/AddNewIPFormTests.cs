/*
 * Tests the add-IP dialog by showing it modally on a list of ResultInfo entries and pressing OK
 * with fake mouse or keyboard messages sent through the button's own WndProc. A 50 ms timer runs
 * inside the modal loops of any message boxes. It records each box and closes it so the OK handler
 * can go on. AddIP gathers what one run of the dialog produced into a Run object for the
 * assertions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace PingTest.Tests
{
    /// <summary>
    /// Drives the add-IP dialog as a user does: it is shown modal on a list, an address is typed and OK is
    /// pressed with the mouse (button down, then up, through the button's own message handling). Message boxes
    /// are answered by a timer that runs inside their modal loop; under Mono a message box is a form whose
    /// text sits in its msgbox_text field.
    /// </summary>
    public class AddNewIPFormTests
    {
        private const int WM_LBUTTONDOWN = 0x201;
        private const int WM_LBUTTONUP = 0x202;
        private const int WM_KEYDOWN = 0x100;
        private const int WM_KEYUP = 0x101;

        /// <summary>
        /// AfterOK is the dialog's result right after the click. Result is what ShowDialog
        /// returned. Boxes holds each message box as "caption: text".
        /// </summary>
        private class Run
        {
            public DialogResult AfterOK;
            public DialogResult Result;
            public string Address;
            public List<string> Boxes = new List<string>();
        }

        private static Run AddIP(List<ResultInfo> list, string ip)
        {
            Run run = new Run();
            using (AddNewIPForm form = new AddNewIPForm(list))
            using (Timer timer = new Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    // OpenForms is copied first because closing a box changes it during the loop.
                    foreach (Form box in new ArrayList(Application.OpenForms))
                    {
                        if (box != form)
                        {
                            string text = (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
                            run.Boxes.Add(box.Text + ": " + text);
                            // Closing the box ends its modal loop and lets the click handler
                            // return.
                            box.Close();
                        }
                    }
                };
                // Shown fires inside ShowDialog's loop, so the click runs while the dialog is
                // modal.
                form.Shown += (s, e) =>
                {
                    form.ipEdit.Text = ip;
                    Control ok = form.Controls["bt_OK"];
                    Click(ok, WM_LBUTTONDOWN);
                    Click(ok, WM_LBUTTONUP);
                    run.AfterOK = form.DialogResult;
                    // A refused address leaves DialogResult at None and the dialog open, so the
                    // test closes it to let ShowDialog return.
                    if (run.AfterOK == DialogResult.None)
                    {
                        form.Close();
                    }
                };
                timer.Start();
                run.Result = form.ShowDialog();
                run.Address = form.AddIPAddress();
            }
            return run;
        }

        private static void Click(Control button, int message)
        {
            // wParam 1 is MK_LBUTTON, and lParam packs x 5 in the low word and y 5 in the high
            // word, a point inside the button.
            Message m = Message.Create(button.Handle, message, (IntPtr)1, (IntPtr)((5 << 16) | 5));
            // WndProc is protected, so reflection is used to run the button's own message
            // handling.
            typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(button, new object[] { m });
        }

        private static List<ResultInfo> List(params string[] addresses)
        {
            List<ResultInfo> list = new List<ResultInfo>();
            foreach (string address in addresses)
            {
                list.Add(new ResultInfo { IPAddress = address });
            }
            return list;
        }

        [Fact]
        public void OKGivesTheNewAddress()
        {
            Run run = AddIP(List("127.0.0.1"), "127.0.0.2");

            Assert.Empty(run.Boxes);
            Assert.Equal(DialogResult.OK, run.Result);
            Assert.Equal("127.0.0.2", run.Address);
        }

        [Theory]
        [InlineData("0.0.0.0", "Warning: 0.0.0.0 is not a valid IP address.")]
        [InlineData("127.0.0.3", "Warning: This IP address is already in the list.")]
        public void OKRefusesWithOneWarning(string ip, string warning)
        {
            Run run = AddIP(List("127.0.0.1", "127.0.0.3", "127.0.0.3"), ip);

            Assert.Equal(new[] { warning }, run.Boxes);
            Assert.Equal(DialogResult.None, run.AfterOK);
            // After a refusal, AddIPAddress gives null.
            Assert.Null(run.Address);
        }

        [Theory]
        [InlineData("0.0.0.0")]
        [InlineData("127.0.0.3")]
        public void OKByKeyboardRefusesAndKeepsTheDialogOpen(string ip)
        {
            List<string> boxes = new List<string>();
            using (AddNewIPForm form = new AddNewIPForm(List("127.0.0.1", "127.0.0.3")))
            using (Timer timer = new Timer { Interval = 50 })
            using (Timer typing = new Timer { Interval = 200 })
            {
                // Space on the focused OK button, first on the refused address, then on a new one.
                string[] typed = { ip, "127.0.0.2" };
                int step = 0;
                // This timer records only the caption of each box it closes.
                timer.Tick += (s, e) =>
                {
                    foreach (Form box in new ArrayList(Application.OpenForms))
                    {
                        if (box != form)
                        {
                            boxes.Add(box.Text);
                            box.Close();
                        }
                    }
                };
                typing.Tick += (s, e) =>
                {
                    // Once both addresses have been tried, a further tick closes the dialog, so
                    // ShowDialog returns even if no OK took effect.
                    if (step == typed.Length)
                    {
                        form.Close();
                        return;
                    }
                    form.ipEdit.Text = typed[step++];
                    Control ok = form.Controls["bt_OK"];
                    Key(ok, WM_KEYDOWN);
                    Key(ok, WM_KEYUP);
                };
                timer.Start();
                typing.Start();

                Assert.Equal(DialogResult.OK, form.ShowDialog());
                Assert.Equal("127.0.0.2", form.AddIPAddress());
            }
            // Only the refused first address raised a box.
            Assert.Equal(new[] { "Warning" }, boxes);
        }

        private static void Key(Control button, int message)
        {
            // Space on a focused button presses it, so wParam carries Keys.Space and lParam stays
            // zero.
            Message m = Message.Create(button.Handle, message, (IntPtr)(int)Keys.Space, IntPtr.Zero);
            typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(button, new object[] { m });
        }
    }
}
