// Stand-in for Infralution.Localization's CultureManager, written from how the parts call it: a component
// on a form that follows the application's UI culture. Setting ApplicationUICulture sets the thread's UI
// culture and raises UICultureChanged on every live manager, so each form can reload its texts.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;

namespace Infralution.Localization
{
    public class CultureManager : Component
    {
        public delegate void CultureChangedHandler(CultureInfo newCulture);

        private static readonly List<CultureManager> managers = new List<CultureManager>();

        public event CultureChangedHandler UICultureChanged;

        public CultureManager()
        {
            lock (managers)
                managers.Add(this);
        }

        public CultureManager(IContainer container) : this()
        {
            container?.Add(this);
        }

        private Control managedControl;

        /// <summary>
        /// The control (form or user control) whose texts follow the culture; the manager leaves off
        /// when that control is disposed.
        /// </summary>
        public Control ManagedControl
        {
            get { return managedControl; }
            set
            {
                managedControl = value;
                if (value != null)
                    value.Disposed += (s, e) => Dispose();
            }
        }

        public static CultureInfo ApplicationUICulture
        {
            get { return Thread.CurrentThread.CurrentUICulture; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException(nameof(value));
                Thread.CurrentThread.CurrentUICulture = value;
                CultureInfo.DefaultThreadCurrentUICulture = value;
                CultureManager[] live;
                lock (managers)
                    live = managers.ToArray();
                foreach (var manager in live)
                    manager.OnUICultureChanged(value);
            }
        }

        protected virtual void OnUICultureChanged(CultureInfo newCulture)
        {
            var control = ManagedControl;
            if (control != null && control.InvokeRequired)
                control.Invoke(new Action(() => UICultureChanged?.Invoke(newCulture)));
            else
                UICultureChanged?.Invoke(newCulture);
        }

        protected override void Dispose(bool disposing)
        {
            lock (managers)
                managers.Remove(this);
            base.Dispose(disposing);
        }
    }
}
