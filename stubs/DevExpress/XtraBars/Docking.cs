// Stand-in for DevExpress.XtraBars.Docking (DevExpress WinForms), written from how the parts call it: a
// DockManager lays its panels out as panels docked to the form's sides with a splitter each; a panel has
// a caption with a close button, and a right click on the caption shows its context menu.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils.Menu;

namespace DevExpress.XtraBars.Docking
{
    /// <summary>
    /// This stub has only three sides, while the DevExpress DockingStyle also has Float, Top and
    /// Fill.
    /// </summary>
    public enum DockingStyle { Bottom, Left, Right }

    public class DockPanelEventArgs : EventArgs
    {
        public DockPanelEventArgs(DockPanel panel)
        {
            Panel = panel;
        }

        public DockPanel Panel { get; }
    }

    public delegate void DockPanelEventHandler(object sender, DockPanelEventArgs e);

    public class PopupMenuShowingEventArgs : CancelEventArgs
    {
        public PopupMenuShowingEventArgs(DXPopupMenu menu)
        {
            Menu = menu;
        }

        public DXPopupMenu Menu { get; }
    }

    public delegate void PopupMenuShowingEventHandler(object sender, PopupMenuShowingEventArgs e);

    public class DockPanelOptions
    {
        private readonly DockPanel panel;
        private bool showCloseButton = true;

        internal DockPanelOptions(DockPanel panel)
        {
            this.panel = panel;
        }

        public bool ShowCloseButton
        {
            get { return showCloseButton; }
            set { showCloseButton = value; panel.UpdateCaption(); }
        }
    }

    public class ControlContainer : Panel
    {
    }

    public class DockPanel : Panel
    {
        private readonly Label caption = new Label { Dock = DockStyle.Top, Height = 20, TextAlign = ContentAlignment.MiddleLeft, BackColor = SystemColors.ActiveCaption, ForeColor = SystemColors.ActiveCaptionText };
        private readonly Button closeButton = new Button { Text = "x", Padding = Padding.Empty, Font = new Font(FontFamily.GenericSansSerif, 7f), Dock = DockStyle.Right, Width = 20, FlatStyle = FlatStyle.Flat, TabStop = false, BackColor = SystemColors.Control, ForeColor = SystemColors.ControlText };

        internal DockPanel(DockManager manager)
        {
            DockManager = manager;
            Options = new DockPanelOptions(this);
            ControlContainer.Dock = DockStyle.Fill;
            Controls.Add(ControlContainer);
            caption.Controls.Add(closeButton);
            Controls.Add(caption);
            closeButton.Click += (s, e) => Close();
            caption.MouseUp += (s, e) =>
            {
                if (e.Button == MouseButtons.Right)
                    manager.ShowPanelMenu(this, caption, e.Location);
            };
        }

        public DockManager DockManager { get; }
        public ControlContainer ControlContainer { get; } = new ControlContainer { Dock = DockStyle.Fill };
        public DockPanelOptions Options { get; }
        internal Splitter Splitter { get; set; }

        public override string Text
        {
            get { return base.Text; }
            set { base.Text = value; UpdateCaption(); }
        }

        public new void Show()
        {
            Visible = true;
            if (Splitter != null)
                Splitter.Visible = true;
        }

        /// <summary>Hides the panel and raises the manager's ClosedPanel.</summary>
        public void Close()
        {
            if (!Visible && (Splitter == null || !Splitter.Visible))
                return;
            Visible = false;
            if (Splitter != null)
                Splitter.Visible = false;
            DockManager.OnClosedPanel(this);
        }

        internal void UpdateCaption()
        {
            caption.Text = base.Text;
            closeButton.Visible = Options.ShowCloseButton;
        }
    }

    public class DockManager : Component, ISupportInitialize
    {
        private readonly List<DockPanel> panels = new List<DockPanel>();
        private int updateLock;

        public DockManager()
        {
        }

        public DockManager(IContainer container) : this()
        {
            container.Add(this);
        }

        /// <summary>The form whose sides the panels dock to.</summary>
        public ContainerControl Form { get; set; }
        public BarAndDockingController Controller { get; set; }
        public BarManager MenuManager { get; set; }
        public List<string> TopZIndexControls { get; } = new List<string>();
        public IEnumerable<DockPanel> Panels => panels.ToArray();

        public event DockPanelEventHandler ClosedPanel;
        public event PopupMenuShowingEventHandler PopupMenuShowing;

        /// <summary>Adds a panel docked to one side of the form, with a splitter on its inner side.</summary>
        public DockPanel AddPanel(DockingStyle style)
        {
            var panel = new DockPanel(this) { Size = new Size(200, 150) };
            panel.Dock = style == DockingStyle.Bottom ? DockStyle.Bottom : style == DockingStyle.Left ? DockStyle.Left : DockStyle.Right;
            panel.Splitter = new Splitter { Dock = panel.Dock };
            panels.Add(panel);
            if (Form != null)
            {
                var controls = Form.Controls;
                // Bars dock first (higher index), then the panels, then the filling control.
                int barIndex = controls.Cast<Control>().Where(c => c is BarDockControl || c is ToolStrip)
                    .Select(c => controls.GetChildIndex(c)).DefaultIfEmpty(-1).Min();
                controls.Add(panel.Splitter);
                controls.Add(panel);
                if (barIndex >= 0)
                {
                    controls.SetChildIndex(panel, barIndex);
                    controls.SetChildIndex(panel.Splitter, barIndex);
                }
            }
            return panel;
        }

        private void RemovePanel(DockPanel panel)
        {
            panels.Remove(panel);
            panel.Splitter?.Dispose();
            panel.Dispose();
        }

        /// <summary>Removes every panel.</summary>
        public void Clear()
        {
            foreach (var panel in panels.ToArray())
                RemovePanel(panel);
        }

        public void BeginUpdate()
        {
            if (updateLock++ == 0)
                Form?.SuspendLayout();
        }

        public void EndUpdate()
        {
            if (updateLock > 0 && --updateLock == 0)
                Form?.ResumeLayout(true);
        }

        /// <summary>
        /// BeginInit and EndInit do nothing in this stub, unlike the DevExpress DockManager, which
        /// defers its initialization until EndInit.
        /// </summary>
        public void BeginInit() { }
        public void EndInit() { }

        internal void OnClosedPanel(DockPanel panel)
        {
            ClosedPanel?.Invoke(this, new DockPanelEventArgs(panel));
        }

        internal void ShowPanelMenu(DockPanel panel, Control control, Point point)
        {
            var menu = new DXPopupMenu();
            menu.Items.Add(new DXMenuItem("Close", (s, e) => panel.Close()) { Enabled = panel.Options.ShowCloseButton });
            var e2 = new PopupMenuShowingEventArgs(menu);
            PopupMenuShowing?.Invoke(this, e2);
            if (!e2.Cancel)
                menu.Show(control, point);
        }
    }
}
