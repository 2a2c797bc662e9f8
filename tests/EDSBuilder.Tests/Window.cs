using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using EDS_Builder;

namespace EDSBuilder.Tests
{
    /// <summary>
    /// The program's main window, shown, with what a user reaches: its bar items, its trees, its
    /// keys and mouse events. Everything runs through MainForm's own handlers.
    /// </summary>
    internal sealed class Window : IDisposable
    {
        private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        public Window()
        {
            Dialogs = new DialogAnswers();
            Form = new MainForm();
            Form.Show();
            Application.DoEvents();
        }

        public MainForm Form { get; }
        public DialogAnswers Dialogs { get; }
        public UserControlMainForm Main => Field<UserControlMainForm>(Form, "userControlMainForm");
        public TreeList Left => Main.treeList_Left;
        public TreeList Right => Main.treeList_Right;

        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, Any).GetValue(owner);
        }

        /// <summary>Clicks a bar item of the main view (New, Open, Save, ...) or of MainForm's popup menu.</summary>
        public void Click(string barItem)
        {
            var item = Main.GetType().GetField(barItem, Any) != null ? Field<BarItem>(Main, barItem) : Field<BarItem>(Form, barItem);
            item.PerformClick();
            Application.DoEvents();
        }

        /// <summary>Section names on the left, each followed by its key nodes as "section/key".</summary>
        public List<string> LeftNodes()
        {
            return Left.Nodes.SelectMany(s => new[] { Main.GetLeftTreeNodeText(s) }
                .Concat(s.Nodes.Select(k => Main.GetLeftTreeNodeText(s) + "/" + Main.GetLeftTreeNodeText(k)))).ToList();
        }

        /// <summary>Focuses a section, or "section/key", on the left, as a click does.</summary>
        public void FocusLeft(string path)
        {
            var names = path.Split('/');
            TreeListNode node = Left.Nodes.First(n => n.GetDisplayText(0) == names[0]);
            if (names.Length > 1)
                node = node.Nodes.First(n => n.GetDisplayText(0) == names[1]);
            Left.FocusedNode = node;
            Application.DoEvents();
        }

        /// <summary>Rows of the right tree as "name=value", child rows after their key row.</summary>
        public List<string> RightRows()
        {
            return Right.GetNodeList().Select(n => n.GetDisplayText(0) + "=" + n.GetDisplayText(1)).ToList();
        }

        /// <summary>What the trees show: each left node with the rows it shows on the right.</summary>
        public List<string> Content()
        {
            var content = new List<string>();
            foreach (string node in LeftNodes())
            {
                FocusLeft(node);
                content.Add(node + ": " + string.Join("; ", RightRows()));
            }
            return content;
        }

        public string RightValue(string name)
        {
            return Right.GetNodeList().First(n => n.GetDisplayText(0) == name).GetDisplayText(1);
        }

        public void DoubleClickRight(string name)
        {
            Right.FocusedNode = Right.GetNodeList().First(n => n.GetDisplayText(0) == name);
            Raise(Right, "OnDoubleClick", EventArgs.Empty);
        }

        public void Key(Control control, Keys key)
        {
            Raise(control, "OnKeyDown", new KeyEventArgs(key));
        }

        /// <summary>Drags files over the window and drops them; returns the effect the window allowed.</summary>
        public DragDropEffects Drop(params string[] files)
        {
            var data = new DataObject(DataFormats.FileDrop, files);
            var args = new DragEventArgs(data, 0, 0, 0, DragDropEffects.Copy, DragDropEffects.None);
            Raise(Main, "OnDragEnter", args);
            if (args.Effect != DragDropEffects.None)
                Raise(Main, "OnDragDrop", args);
            return args.Effect;
        }

        /// <summary>Runs until the queued dialogs are answered.</summary>
        public void WaitForDialogs()
        {
            var end = DateTime.Now.AddSeconds(20);
            while (Dialogs.Pending > 0 && DateTime.Now < end)
                Application.DoEvents();
        }

        private static void Raise(Control control, string method, EventArgs args)
        {
            typeof(Control).GetMethod(method, Any).Invoke(control, new object[] { args });
            Application.DoEvents();
        }

        public void Dispose()
        {
            Dialogs.Dispose();
            if (!Form.IsDisposed)
            {
                // Leaves without the save prompt of a changed file.
                Form.GetType().GetField("HasModified", Any).SetValue(Form, false);
                Form.Dispose();
            }
        }
    }
}
