// Stand-in for DevExpress.Utils.Menu (DevExpress WinForms), written from how the parts call it: the
// context menu that dock panels and document tabs build, let PopupMenuShowing handlers change, and then
// show as a standard ContextMenuStrip.
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils.Menu
{
    public class DXMenuItem
    {
        public DXMenuItem(string caption, EventHandler click)
        {
            Caption = caption;
            Click = click;
        }

        public string Caption { get; set; }
        public bool Enabled { get; set; } = true;
        public EventHandler Click { get; set; }
    }

    public class DXMenuItemCollection : Collection<DXMenuItem>
    {
    }

    public class DXPopupMenu
    {
        public DXMenuItemCollection Items { get; } = new DXMenuItemCollection();

        public void Show(Control control, Point point)
        {
            var strip = new ContextMenuStrip();
            foreach (var item in Items)
            {
                var entry = item;
                var menuItem = new ToolStripMenuItem(item.Caption) { Enabled = item.Enabled };
                menuItem.Click += (s, e) => entry.Click?.Invoke(entry, EventArgs.Empty);
                strip.Items.Add(menuItem);
            }
            strip.Closed += (s, e) => control.BeginInvoke(new Action(strip.Dispose));
            strip.Show(control, point);
        }
    }
}
