// Stand-in for DevExpress.Utils tool tips (DevExpress WinForms), written from how the parts call it: a
// ToolTipController shows per-control texts and titles through a standard ToolTip, and asks its
// GetActiveObjectInfo handlers for the text over controls that hand it the mouse position.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    public enum ToolTipIconType { None }

    public class SuperToolTip
    {
    }

    public class ToolTipControlInfo
    {
        public ToolTipControlInfo(object obj, string text)
        {
            Object = obj;
            Text = text;
        }

        public object Object { get; set; }
        public string Text { get; set; }
    }

    public class ToolTipControllerGetActiveObjectInfoEventArgs : EventArgs
    {
        public ToolTipControllerGetActiveObjectInfoEventArgs(Control control, Point position)
        {
            SelectedControl = control;
            ControlMousePosition = position;
        }

        public Control SelectedControl { get; }
        public Point ControlMousePosition { get; }
        public ToolTipControlInfo Info { get; set; }
    }

    public delegate void ToolTipControllerGetActiveObjectInfoEventHandler(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e);

    public class ToolTipController : Component
    {
        private readonly ToolTip toolTip = new ToolTip();
        private readonly Dictionary<Control, string> titles = new Dictionary<Control, string>();
        private object shownObject;

        public ToolTipController()
        {
            toolTip.Popup += (s, e) =>
            {
                string title;
                toolTip.ToolTipTitle = e.AssociatedControl != null && titles.TryGetValue(e.AssociatedControl, out title) ? title : "";
            };
        }

        public ToolTipController(IContainer container) : this()
        {
            container.Add(this);
        }

        public event ToolTipControllerGetActiveObjectInfoEventHandler GetActiveObjectInfo;

        public void SetToolTip(Control control, string text)
        {
            toolTip.SetToolTip(control, text);
        }

        public void SetTitle(Control control, string title)
        {
            titles[control] = title;
        }

        /// <summary>
        /// This stub ignores both arguments, so the standard ToolTip shows any HTML tags as plain
        /// typed text, whereas the DevExpress controller renders HTML formatting in this control's
        /// tooltips when this is set to True.
        /// </summary>
        public void SetAllowHtmlText(Control control, DefaultBoolean allow)
        {
        }

        /// <summary>
        /// This stub ignores the icon type and shows no icon, whereas the DevExpress controller
        /// shows the chosen icon in this control's tooltip.
        /// </summary>
        public void SetToolTipIconType(Control control, ToolTipIconType type)
        {
        }

        /// <summary>Called by a control that uses this controller when the mouse moves over it.</summary>
        public void OnControlMouseMove(Control control, Point position)
        {
            if (GetActiveObjectInfo == null)
                return;
            var e = new ToolTipControllerGetActiveObjectInfoEventArgs(control, position);
            GetActiveObjectInfo(this, e);
            if (e.Info == null || string.IsNullOrEmpty(e.Info.Text))
            {
                shownObject = null;
                toolTip.Hide(control);
            }
            else if (!Equals(shownObject, e.Info.Object))
            {
                shownObject = e.Info.Object;
                toolTip.Show(e.Info.Text, control, position.X + 12, position.Y + 18, 5000);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                toolTip.Dispose();
            base.Dispose(disposing);
        }
    }
}
