// Stand-in for DevExpress.XtraBars.Docking2010 (DevExpress WinForms), written from how the parts call it:
// a DocumentManager whose TabbedView shows each document (a control) as a tab of a TabControl that fills
// the rest of the container; a right click on a tab shows the document menu.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils.Menu;
using DevExpress.XtraBars.Docking2010.Views;
using DevExpress.XtraBars.Docking2010.Views.Tabbed;

namespace DevExpress.XtraBars.Docking2010
{
    public class DocumentManager : Component, ISupportInitialize
    {
        private BaseView view;
        private ContainerControl containerControl;

        public DocumentManager()
        {
        }

        public DocumentManager(IContainer container) : this()
        {
            container.Add(this);
        }

        public BarAndDockingController BarAndDockingController { get; set; }
        public BarManager MenuManager { get; set; }
        public List<BaseView> ViewCollection { get; } = new List<BaseView>();

        public ContainerControl ContainerControl
        {
            get { return containerControl; }
            set { containerControl = value; view?.Attach(value); }
        }

        public BaseView View
        {
            get { return view; }
            set { view = value; view?.Attach(containerControl); }
        }

        /// <summary>
        /// BeginInit and EndInit do nothing in this stub, unlike the DevExpress DocumentManager,
        /// which defers its initialization until EndInit.
        /// </summary>
        public void BeginInit() { }
        public void EndInit() { }
    }
}

namespace DevExpress.XtraBars.Docking2010.Views
{
    public class BaseDocument
    {
        private string caption;

        internal BaseDocument(Control control)
        {
            Control = control;
            caption = control.Text;
        }

        public Control Control { get; }
        internal TabPage Page { get; set; }

        public string Caption
        {
            get { return caption; }
            set
            {
                caption = value;
                if (Page != null)
                    Page.Text = value;
            }
        }
    }

    public class DocumentEventArgs : EventArgs
    {
        public DocumentEventArgs(BaseDocument document)
        {
            Document = document;
        }

        public BaseDocument Document { get; }
    }

    public delegate void DocumentEventHandler(object sender, DocumentEventArgs e);

    public class DocumentCancelEventArgs : DocumentEventArgs
    {
        public DocumentCancelEventArgs(BaseDocument document) : base(document)
        {
        }

        public bool Cancel { get; set; }
    }

    public delegate void DocumentCancelEventHandler(object sender, DocumentCancelEventArgs e);

    public class PopupMenuShowingEventArgs : CancelEventArgs
    {
        public PopupMenuShowingEventArgs(DXPopupMenu menu)
        {
            Menu = menu;
        }

        public DXPopupMenu Menu { get; }
    }

    public delegate void PopupMenuShowingEventHandler(object sender, PopupMenuShowingEventArgs e);

    /// <summary>The documents of a view; removing one closes its tab.</summary>
    public class DocumentCollection : IEnumerable<BaseDocument>
    {
        private readonly BaseView view;
        internal readonly List<BaseDocument> List = new List<BaseDocument>();

        internal DocumentCollection(BaseView view)
        {
            this.view = view;
        }

        public int Count => List.Count;
        public BaseDocument this[int index] => List[index];

        public void Remove(BaseDocument document)
        {
            view.RemoveDocument(document);
        }

        public IEnumerator<BaseDocument> GetEnumerator()
        {
            return List.ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public abstract class BaseView : Component, ISupportInitialize
    {
        protected BaseView()
        {
            Documents = new DocumentCollection(this);
        }

        public DocumentCollection Documents { get; }

        public abstract BaseDocument AddDocument(Control control);

        internal abstract void Attach(ContainerControl container);

        internal abstract void RemoveDocument(BaseDocument document);

        /// <summary>
        /// These do nothing in this stub, while DevExpress views defer their initialization between
        /// BeginInit and EndInit.
        /// </summary>
        public void BeginInit() { }
        public void EndInit() { }
    }
}

namespace DevExpress.XtraBars.Docking2010.Views.Tabbed
{
    public class Document : BaseDocument
    {
        internal Document(Control control) : base(control)
        {
        }
    }

    public class TabbedViewDocumentProperties
    {
        /// <summary>
        /// AllowPin is stored but never read in this stub, while a DevExpress TabbedView shows a
        /// pin button on its document tabs when it is set.
        /// </summary>
        public bool AllowPin { get; set; }
    }

    /// <summary>Activates and closes the documents of a TabbedView.</summary>
    public class TabbedViewController
    {
        private readonly TabbedView view;

        internal TabbedViewController(TabbedView view)
        {
            this.view = view;
        }

        public bool Activate(BaseDocument document)
        {
            if (document?.Page == null)
                return false;
            ((TabControl)document.Page.Parent).SelectedTab = document.Page;
            return true;
        }

        /// <summary>Moves the document into a second group beside the first, placed by the view's Orientation.</summary>
        public void CreateNewDocumentGroup(BaseDocument document)
        {
            view.NewGroup(document);
        }

        public void CloseAll()
        {
            foreach (var document in view.Documents.ToList())
                view.CloseDocument(document);
        }

        public void CloseAllButThis(BaseDocument document)
        {
            foreach (var other in view.Documents.Where(d => d != document).ToList())
                view.CloseDocument(other);
        }
    }

    public class TabbedView : BaseView
    {
        internal readonly TabControl Tabs = new TabControl { Dock = DockStyle.Fill };
        private int updateLock;
        private SplitContainer groups;
        private TabControl secondGroup;

        public TabbedView()
        {
            Controller = new TabbedViewController(this);
            Tabs.SelectedIndexChanged += (s, e) =>
            {
                var document = ActiveDocument;
                if (document != null)
                    DocumentActivated?.Invoke(this, new DocumentEventArgs(document));
            };
            Tabs.MouseUp += Tabs_MouseUp;
        }

        public TabbedView(IContainer container) : this()
        {
            container.Add(this);
        }

        public TabbedViewController Controller { get; }
        public TabbedViewDocumentProperties DocumentProperties { get; } = new TabbedViewDocumentProperties();

        /// <summary>The document of the selected tab (Mono keeps a stale index after tabs are removed).</summary>
        public BaseDocument ActiveDocument
        {
            get
            {
                int index = Tabs.SelectedIndex;
                TabPage page = index >= 0 && index < Tabs.TabCount ? Tabs.TabPages[index] : null;
                return page == null ? null : Documents.FirstOrDefault(d => d.Page == page);
            }
        }

        /// <summary>How document groups are placed: Horizontal side by side, Vertical one above the other.</summary>
        public Orientation Orientation { get; set; } = Orientation.Horizontal;

        internal void NewGroup(BaseDocument document)
        {
            if (document?.Page == null || Tabs.Parent == null)
                return;
            if (groups == null)
            {
                var parent = Tabs.Parent;
                int index = parent.Controls.GetChildIndex(Tabs);
                groups = new SplitContainer { Dock = DockStyle.Fill };
                secondGroup = new TabControl { Dock = DockStyle.Fill };
                parent.Controls.Remove(Tabs);
                groups.Panel1.Controls.Add(Tabs);
                groups.Panel2.Controls.Add(secondGroup);
                parent.Controls.Add(groups);
                parent.Controls.SetChildIndex(groups, index);
            }
            groups.Orientation = Orientation == Orientation.Horizontal ? Orientation.Vertical : Orientation.Horizontal;
            ((TabControl)document.Page.Parent).TabPages.Remove(document.Page);
            secondGroup.TabPages.Add(document.Page);
        }

        public event DocumentEventHandler DocumentActivated;
        public event DocumentCancelEventHandler DocumentClosing;
        public event PopupMenuShowingEventHandler PopupMenuShowing;

        /// <summary>Shows the control (a form is shown without its frame) as a new tab.</summary>
        public override BaseDocument AddDocument(Control control)
        {
            var form = control as Form;
            if (form != null)
            {
                form.TopLevel = false;
                form.FormBorderStyle = FormBorderStyle.None;
            }
            var document = new Document(control);
            var page = new TabPage(document.Caption ?? "");
            document.Page = page;
            control.Dock = DockStyle.Fill;
            page.Controls.Add(control);
            control.Show();
            Documents.List.Add(document);
            Tabs.TabPages.Add(page);
            if (Tabs.TabPages.Count == 1)
                DocumentActivated?.Invoke(this, new DocumentEventArgs(document));
            return document;
        }

        public void BeginUpdate()
        {
            if (updateLock++ == 0)
                Tabs.SuspendLayout();
        }

        public void EndUpdate()
        {
            if (updateLock > 0 && --updateLock == 0)
                Tabs.ResumeLayout(true);
        }

        internal override void Attach(ContainerControl container)
        {
            if (container == null || Tabs.Parent == container)
                return;
            container.Controls.Add(Tabs);
            // The tabs fill what the bars and dock panels leave, so they dock last.
            container.Controls.SetChildIndex(Tabs, 0);
        }

        internal bool CloseDocument(BaseDocument document)
        {
            var e = new DocumentCancelEventArgs(document);
            DocumentClosing?.Invoke(this, e);
            if (e.Cancel)
                return false;
            RemoveDocument(document);
            // A closed document's control (a form and what it shows) is disposed, as on .NET.
            document.Control.Dispose();
            return true;
        }

        internal override void RemoveDocument(BaseDocument document)
        {
            if (!Documents.List.Remove(document))
                return;
            if (document.Page != null)
            {
                var tabs = (TabControl)document.Page.Parent;
                // Mono keeps the selected index of a tab control that loses its last page and then
                // fails to find that page; no page is selected before the last one goes.
                if (tabs != null && tabs.TabCount == 1)
                    tabs.SelectedIndex = -1;
                tabs?.TabPages.Remove(document.Page);
                document.Page.Controls.Remove(document.Control);
                document.Page.Dispose();
                document.Page = null;
            }
        }

        private void Tabs_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
                return;
            for (int i = 0; i < Tabs.TabCount; i++)
            {
                if (!Tabs.GetTabRect(i).Contains(e.Location))
                    continue;
                var document = Documents.FirstOrDefault(d => d.Page == Tabs.TabPages[i]);
                if (document == null)
                    return;
                var menu = new DXPopupMenu();
                menu.Items.Add(new DXMenuItem("Close", (s, a) => CloseDocument(document)));
                menu.Items.Add(new DXMenuItem("Close All But This", (s, a) => Controller.CloseAllButThis(document)));
                var args = new PopupMenuShowingEventArgs(menu);
                PopupMenuShowing?.Invoke(this, args);
                if (!args.Cancel)
                    menu.Show(Tabs, e.Location);
                return;
            }
        }
    }
}
