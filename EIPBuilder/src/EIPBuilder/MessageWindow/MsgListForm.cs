/*
 * Shows messages of one type in a details ListView; each subclass supplies the column names and a
 * converter from message to cells. Each row's Tag keeps its message object. AddMessages and
 * ClearAllMessages switch to the UI thread with a blocking Invoke, so a worker-thread caller waits
 * until the rows are added or cleared. Three subclasses fix the columns for output, connection and
 * checking messages, and the checking one also forwards double-clicks to the message's Owner.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace EIPBuilder.MessageWindow
{
    /// <summary>
    /// 主視窗下方的訊息視窗: 一筆訊息一列 (種類, 說明, 分類, 位置, 提示)
    /// </summary>
    public class MsgListForm<T> : XtraForm
    {
        protected readonly ListView listView = new ListView();
        /// <summary>
        /// Returns the cell texts in the same order as the columns passed to the constructor.
        /// </summary>
        private readonly Func<T, string[]> toRow;

        protected MsgListForm(string text, Func<T, string[]> toRow, params string[] columns)
        {
            this.toRow = toRow;
            Text = text;
            listView.View = View.Details;
            listView.FullRowSelect = true;
            listView.Dock = DockStyle.Fill;
            foreach (string column in columns)
                listView.Columns.Add(column, 150);
            Controls.Add(listView);
        }

        public Boolean AddMessages(List<T> messages)
        {
            if (InvokeRequired)
                return (Boolean)Invoke(new Func<List<T>, Boolean>(AddMessages), messages);
            foreach (T message in messages)
                listView.Items.Add(new ListViewItem(toRow(message)) { Tag = message });
            return true;
        }

        public void ClearAllMessages()
        {
            if (InvokeRequired)
                Invoke(new Action(ClearAllMessages));
            else
                listView.Items.Clear();
        }
    }

    public class OutputMsgForm : MsgListForm<OutputMessage>
    {
        public OutputMsgForm()
            : base("Output", m => new string[] { m.Owner, m.Description, m.Category, m.Location, m.Hint },
                   "Owner", "Description", "Category", "Location", "Hint")
        {
        }
    }

    public class ConnMsgForm : MsgListForm<ConnectionMessage>
    {
        public ConnMsgForm()
            : base("Connection", m => new string[] { m.MsgType.ToString(), m.Description, m.Category, m.Location, m.Hint },
                   "Type", "Description", "Category", "Location", "Hint")
        {
        }
    }

    /// <summary>
    /// 檢查視窗: 雙擊訊息交給產生它的畫面 (Owner)
    /// </summary>
    public class CheckingMsgForm : MsgListForm<CheckingMessage>
    {
        public CheckingMsgForm()
            : base("Checking", m => new string[] { m.MsgType.ToString(), m.Description, m.Category, m.Location, m.Hint },
                   "Type", "Description", "Category", "Location", "Hint")
        {
            listView.DoubleClick += (s, e) =>
            {
                if (listView.SelectedItems.Count == 0)
                    return;
                // AddMessages stored the message in Tag, so the cast matches the row type.
                CheckingMessage message = (CheckingMessage)listView.SelectedItems[0].Tag;
                if (message.Owner != null)
                    message.Owner.CheckingMessageDoubleClick(message);
            };
        }
    }
}
