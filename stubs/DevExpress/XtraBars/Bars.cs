// Stand-in for DevExpress.XtraBars (DevExpress WinForms), written from how the parts call it. A
// BarManager lays its bars out as a MenuStrip (main menu), StatusStrip (status bar) or ToolStrips in
// its dock controls, and a PopupMenu shows a ContextMenuStrip; each bar item becomes a menu item,
// button or label whose click raises the item's ItemClick.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using DevExpress.Utils;
using DevExpress.XtraBars.Docking;

namespace DevExpress.XtraBars
{
    public enum BarAutoPopupMode { OnlyMenus, None }

    public enum BarCanDockStyle { Bottom }

    public enum BarDockStyle { Left, Top, Right, Bottom }

    public enum BarItemLinkAlignment { Default, Right }

    public enum BarItemPaintStyle { Standard, CaptionInMenu }

    public enum BarItemVisibility { Always, Never }

    [Flags]
    public enum BarLinkUserDefines { None = 0, PaintStyle = 1 }

    public enum BarStaticItemSize { Content, Spring }

    public class BarShortcut
    {
        public BarShortcut(Keys key)
        {
            Key = key;
        }

        public Keys Key { get; }
    }

    public class ItemClickEventArgs : EventArgs
    {
        public ItemClickEventArgs(BarItem item)
        {
            Item = item;
        }

        public BarItem Item { get; }
    }

    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    /// <summary>How an item is placed in a bar or menu, as the designer stores it.</summary>
    public class LinkPersistInfo
    {
        public LinkPersistInfo(BarItem item) : this(item, false)
        {
        }

        public LinkPersistInfo(BarItem item, bool beginGroup)
        {
            Item = item;
            BeginGroup = beginGroup;
        }

        /// <summary>
        /// The visible argument is dropped, so the link is always shown, whereas DevExpress hides a
        /// link created with visible set to false.
        /// </summary>
        public LinkPersistInfo(BarLinkUserDefines userDefines, bool beginGroup, BarItem item, bool visible) : this(item, beginGroup)
        {
        }

        public LinkPersistInfo(BarLinkUserDefines userDefines, BarItem item, BarItemPaintStyle paintStyle) : this(item)
        {
            PaintStyle = paintStyle;
        }

        /// <summary>
        /// Only the item, the group start and the paint style are kept here; the caption,
        /// visibility, width and glyph given for this link are ignored, whereas DevExpress applies
        /// them to the link.
        /// </summary>
        public LinkPersistInfo(BarLinkUserDefines userDefines, BarItem item, string caption, bool beginGroup, bool visible,
            bool mostRecentlyUsed, int width, Image glyph, BarItemPaintStyle paintStyle) : this(item, beginGroup)
        {
            PaintStyle = paintStyle;
        }

        public BarItem Item { get; }
        public bool BeginGroup { get; }
        public BarItemPaintStyle? PaintStyle { get; }
    }

    public class BarItemLink
    {
        internal BarItemLink(BarItem item, bool beginGroup)
        {
            Item = item;
            BeginGroup = beginGroup;
        }

        public BarItem Item { get; }
        public bool BeginGroup { get; set; }
    }

    public class BarItemLinkCollection : IEnumerable<BarItemLink>
    {
        private readonly List<BarItemLink> links = new List<BarItemLink>();

        internal event EventHandler Changed;

        public BarItemLink Add(BarItem item)
        {
            return Add(item, false);
        }

        public BarItemLink Add(BarItem item, bool beginGroup)
        {
            var link = new BarItemLink(item, beginGroup);
            links.Add(link);
            Changed?.Invoke(this, EventArgs.Empty);
            return link;
        }

        public void Clear()
        {
            links.Clear();
            Changed?.Invoke(this, EventArgs.Empty);
        }

        public IEnumerator<BarItemLink> GetEnumerator()
        {
            return links.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return links.GetEnumerator();
        }
    }

    public class LinksInfo
    {
        private readonly BarItemLinkCollection links;

        internal LinksInfo(BarItemLinkCollection links)
        {
            this.links = links;
        }

        public void AddRange(LinkPersistInfo[] infos)
        {
            foreach (var info in infos)
            {
                links.Add(info.Item, info.BeginGroup);
                if (info.PaintStyle.HasValue)
                    info.Item.PaintStyle = info.PaintStyle.Value;
            }
        }
    }

    public class BarMenuAppearance
    {
        public AppearanceObject HeaderItemAppearance { get; } = new AppearanceObject();
    }

    public class BarItem : Component
    {
        private readonly List<ToolStripItem> views = new List<ToolStripItem>();
        private string caption = "";
        private bool enabled = true;
        private BarItemVisibility visibility;
        private int imageIndex = -1;

        public BarManager Manager { get; set; }
        public int Id { get; set; }
        public string Name { get; set; }
        public BarShortcut ItemShortcut { get; set; }
        public BarItemPaintStyle PaintStyle { get; set; }
        public BarItemLinkAlignment Alignment { get; set; }

        public string Caption
        {
            get { return caption; }
            set { caption = value ?? ""; UpdateViews(); }
        }

        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; UpdateViews(); }
        }

        public BarItemVisibility Visibility
        {
            get { return visibility; }
            set { visibility = value; UpdateViews(); }
        }

        public int ImageIndex
        {
            get { return imageIndex; }
            set { imageIndex = value; UpdateViews(); }
        }

        public event ItemClickEventHandler ItemClick;

        public void PerformClick()
        {
            OnClick();
        }

        protected virtual void OnClick()
        {
            ItemClick?.Invoke(this, new ItemClickEventArgs(this));
        }

        /// <summary>Makes the standard strip item that shows this item in a menu or a bar.</summary>
        internal ToolStripItem CreateView(BarItemLink link, bool inMenu, BarManager manager)
        {
            Manager = Manager ?? manager;
            var view = CreateStripItem(inMenu);
            view.Tag = link;
            view.Click += (s, e) => OnClick();
            if (Alignment == BarItemLinkAlignment.Right)
                view.Alignment = ToolStripItemAlignment.Right;
            views.Add(view);
            view.Disposed += (s, e) => views.Remove(view);
            UpdateView(view);
            return view;
        }

        protected virtual ToolStripItem CreateStripItem(bool inMenu)
        {
            if (inMenu)
                return new ToolStripMenuItem();
            return new ToolStripButton { DisplayStyle = ToolStripItemDisplayStyle.ImageAndText };
        }

        protected void UpdateViews()
        {
            foreach (var view in views.ToArray())
                UpdateView(view);
        }

        protected virtual void UpdateView(ToolStripItem view)
        {
            view.Text = caption;
            view.Enabled = enabled;
            view.Visible = visibility != BarItemVisibility.Never;
            view.Image = Manager?.GetImage(imageIndex);
            var menuItem = view as ToolStripMenuItem;
            // Only menu views get the shortcut, and keys that ToolStripMenuItem rejects are
            // dropped. An item shown only as a toolbar button, or not linked anywhere, therefore
            // answers no shortcut in this stub, whereas the DevExpress bar manager handles
            // ItemShortcut for its items itself.
            if (menuItem != null && ItemShortcut != null && ItemShortcut.Key != Keys.None)
            {
                try
                {
                    menuItem.ShortcutKeys = ItemShortcut.Key;
                }
                catch (InvalidEnumArgumentException)
                {
                }
            }
            var button = view as ToolStripButton;
            if (button != null && view.Image != null)
                button.DisplayStyle = ToolStripItemDisplayStyle.Image;
            if (button != null && !string.IsNullOrEmpty(caption))
                button.ToolTipText = caption;
        }
    }

    public class BarButtonItem : BarItem
    {
    }

    public class BarCheckItem : BarItem
    {
        private bool isChecked;

        public bool Checked
        {
            get { return isChecked; }
            set
            {
                if (isChecked == value)
                    return;
                isChecked = value;
                UpdateViews();
                CheckedChanged?.Invoke(this, new ItemClickEventArgs(this));
            }
        }

        public bool BindableChecked
        {
            get { return Checked; }
            set { Checked = value; }
        }

        public event ItemClickEventHandler CheckedChanged;

        protected override void OnClick()
        {
            Checked = !Checked;
            base.OnClick();
        }

        protected override void UpdateView(ToolStripItem view)
        {
            base.UpdateView(view);
            var menuItem = view as ToolStripMenuItem;
            if (menuItem != null)
                menuItem.Checked = isChecked;
            var button = view as ToolStripButton;
            if (button != null)
                button.Checked = isChecked;
        }
    }

    public class BarStaticItem : BarItem
    {
        public BarStaticItemSize AutoSize { get; set; } = BarStaticItemSize.Content;
        public StringAlignment TextAlignment { get; set; } = StringAlignment.Near;

        protected override ToolStripItem CreateStripItem(bool inMenu)
        {
            var label = new ToolStripStatusLabel { Spring = AutoSize == BarStaticItemSize.Spring };
            label.TextAlign = TextAlignment == StringAlignment.Center ? ContentAlignment.MiddleCenter
                : TextAlignment == StringAlignment.Far ? ContentAlignment.MiddleRight : ContentAlignment.MiddleLeft;
            return label;
        }
    }

    public class BarSubItem : BarItem
    {
        public BarSubItem()
        {
            LinksPersistInfo = new LinksInfo(ItemLinks);
            ItemLinks.Changed += (s, e) => UpdateViews();
        }

        public BarItemLinkCollection ItemLinks { get; } = new BarItemLinkCollection();
        public LinksInfo LinksPersistInfo { get; }
        public BarMenuAppearance MenuAppearance { get; } = new BarMenuAppearance();

        public event EventHandler Popup;

        protected override void OnClick()
        {
        }

        protected override ToolStripItem CreateStripItem(bool inMenu)
        {
            ToolStripDropDownItem item = inMenu ? (ToolStripDropDownItem)new ToolStripMenuItem() : new ToolStripDropDownButton();
            item.DropDownOpening += (s, e) => Popup?.Invoke(this, EventArgs.Empty);
            return item;
        }

        protected override void UpdateView(ToolStripItem view)
        {
            base.UpdateView(view);
            var dropDown = (ToolStripDropDownItem)view;
            foreach (var old in dropDown.DropDownItems.Cast<ToolStripItem>().ToArray())
                old.Dispose();
            dropDown.DropDownItems.Clear();
            dropDown.DropDownItems.AddRange(BarManager.CreateViews(ItemLinks, true, Manager));
        }
    }

    /// <summary>
    /// Each option is only stored, and no strip reads it, whereas DevExpress bars honour them; for
    /// example, MultiLine wraps a bar's items onto more rows.
    /// </summary>
    public class BarOptions
    {
        public bool AllowQuickCustomization { get; set; } = true;
        public bool DisableClose { get; set; }
        public bool DisableCustomization { get; set; }
        public bool DrawDragBorder { get; set; } = true;
        public bool MultiLine { get; set; }
        public bool UseWholeRow { get; set; }
        public BarAutoPopupMode AutoPopupMode { get; set; }
    }

    public class Bar
    {
        private bool visible = true;

        public Bar()
        {
            LinksPersistInfo = new LinksInfo(ItemLinks);
            ItemLinks.Changed += (s, e) => Manager?.RebuildBar(this);
        }

        public BarManager Manager { get; internal set; }
        public string BarName { get; set; }
        public string Text { get; set; }
        public int DockCol { get; set; }
        public int DockRow { get; set; }
        public BarDockStyle DockStyle { get; set; } = BarDockStyle.Top;
        public BarCanDockStyle CanDockStyle { get; set; }
        /// <summary>
        /// A bar never floats in this stub, because FloatLocation and CanDockStyle are stored but
        /// never read, whereas DevExpress lets bars float and uses these values to place and dock
        /// them.
        /// </summary>
        public Point FloatLocation { get; set; }
        public BarOptions OptionsBar { get; } = new BarOptions();
        public BarItemLinkCollection ItemLinks { get; } = new BarItemLinkCollection();
        public LinksInfo LinksPersistInfo { get; }

        public bool Visible
        {
            get { return visible; }
            set
            {
                visible = value;
                if (Strip != null)
                    Strip.Visible = value;
                Manager?.LayoutDockControls();
            }
        }

        internal ToolStrip Strip { get; set; }
    }

    public class BarDockControl : Control
    {
        public BarDockControl()
        {
            Height = 0;
        }

        public AppearanceObject Appearance { get; } = new AppearanceObject();
    }

    public class BarAndDockingControllerPropertiesBar
    {
        public bool AllowLinkLighting { get; set; } = true;
        public Size DefaultGlyphSize { get; set; } = new Size(16, 16);
        public Size DefaultLargeGlyphSize { get; set; } = new Size(32, 32);
    }

    public class BarAndDockingController : Component, ISupportInitialize
    {
        public BarAndDockingController()
        {
        }

        public BarAndDockingController(IContainer container) : this()
        {
            container.Add(this);
        }

        /// <summary>
        /// PaintStyleName and PropertiesBar are only stored, and nothing in this stub reads them,
        /// whereas the DevExpress controller uses them to set how its bars and dock panels are
        /// painted.
        /// </summary>
        public string PaintStyleName { get; set; }
        public BarAndDockingControllerPropertiesBar PropertiesBar { get; } = new BarAndDockingControllerPropertiesBar();

        public void BeginInit() { }
        public void EndInit() { }
    }

    public class BarCollection : Collection<Bar>
    {
        private readonly BarManager manager;

        internal BarCollection(BarManager manager)
        {
            this.manager = manager;
        }

        public void AddRange(Bar[] bars)
        {
            foreach (var bar in bars)
                Add(bar);
        }

        protected override void InsertItem(int index, Bar item)
        {
            item.Manager = manager;
            base.InsertItem(index, item);
        }
    }

    public class BarItems : Collection<BarItem>
    {
        private readonly BarManager manager;

        internal BarItems(BarManager manager)
        {
            this.manager = manager;
        }

        public void AddRange(BarItem[] items)
        {
            foreach (var item in items)
                Add(item);
        }

        protected override void InsertItem(int index, BarItem item)
        {
            item.Manager = manager;
            base.InsertItem(index, item);
        }
    }

    public class BarDockControls : Collection<BarDockControl>
    {
        private static readonly DockStyle[] Sides = { DockStyle.Top, DockStyle.Bottom, DockStyle.Left, DockStyle.Right };

        internal BarDockControls()
        {
        }

        /// <summary>The dock controls come in the order top, bottom, left, right.</summary>
        protected override void InsertItem(int index, BarDockControl item)
        {
            if (Count < Sides.Length)
                item.Dock = Sides[Count];
            base.InsertItem(index, item);
        }
    }

    public class BarManager : Component, ISupportInitialize
    {
        private Control form;
        private bool initializing;
        private bool built;

        public BarManager()
        {
            Bars = new BarCollection(this);
            Items = new BarItems(this);
            DockControls = new BarDockControls();
        }

        public BarManager(IContainer container) : this()
        {
            container.Add(this);
        }

        public BarCollection Bars { get; }
        public BarItems Items { get; }
        public BarDockControls DockControls { get; }
        public Bar MainMenu { get; set; }
        public Bar StatusBar { get; set; }
        public BarAndDockingController Controller { get; set; }
        public DockManager DockManager { get; set; }
        public int MaxItemId { get; set; }
        /// <summary>
        /// These three flags are only stored; this stub offers no customization dialog and no
        /// toolbar list menu, which DevExpress shows when they are true.
        /// </summary>
        public bool AllowCustomization { get; set; } = true;
        public bool AllowQuickCustomization { get; set; } = true;
        public bool AllowShowToolbarsPopup { get; set; } = true;

        /// <summary>An ImageList or ImageCollection that ImageIndex values refer to.</summary>
        public object Images { get; set; }

        /// <summary>The form or container that shows the bars.</summary>
        public Control Form
        {
            get { return form; }
            set
            {
                form = value;
                if (!initializing)
                    Build();
            }
        }

        public void BeginInit()
        {
            initializing = true;
        }

        public void EndInit()
        {
            initializing = false;
            Build();
        }

        /// <summary>Saves the bars' names, places and visibility, and the dock panels' captions.</summary>
        public void SaveLayoutToXml(string xmlFile)
        {
            // The file is this stub's own small XML with Layout, Bar and Panel elements, not the
            // DevExpress layout format, so a layout saved by DevExpress does not carry over to
            // this stub, and one saved here does not carry over to DevExpress.
            var root = new XElement("Layout",
                Bars.Select(b => new XElement("Bar", new XAttribute("Name", b.BarName ?? ""), new XAttribute("DockStyle", b.DockStyle),
                    new XAttribute("DockRow", b.DockRow), new XAttribute("DockCol", b.DockCol), new XAttribute("Visible", b.Visible))));
            if (DockManager != null)
                root.Add(DockManager.Panels.Select(p => new XElement("Panel", new XAttribute("Text", p.Text ?? ""),
                    new XAttribute("Dock", p.Dock), new XAttribute("Visible", p.Visible))));
            root.Save(xmlFile);
        }

        /// <summary>Applies a layout written by SaveLayoutToXml: bar places and visibility, dock panels shown or hidden.</summary>
        public void RestoreLayoutFromXml(string xmlFile)
        {
            var root = XElement.Load(xmlFile);
            // Only DockRow, DockCol and Visible are applied; the saved DockStyle is not read, so
            // each bar stays on its current side, whereas DevExpress also restores where bars are
            // docked.
            foreach (var element in root.Elements("Bar"))
            {
                var bar = Bars.FirstOrDefault(b => (b.BarName ?? "") == (string)element.Attribute("Name"));
                if (bar == null)
                    continue;
                bar.DockRow = (int)element.Attribute("DockRow");
                bar.DockCol = (int)element.Attribute("DockCol");
                bar.Visible = (bool)element.Attribute("Visible");
            }
            if (DockManager == null)
                return;
            foreach (var element in root.Elements("Panel"))
            {
                var panel = DockManager.Panels.FirstOrDefault(p => (p.Text ?? "") == (string)element.Attribute("Text"));
                if (panel == null)
                    continue;
                if ((bool)element.Attribute("Visible"))
                    panel.Show();
                else
                    panel.Close();
            }
        }

        /// <summary>Non-public, as in DevExpress: lays the bars out again when their form is shown (the EIP Builder's EdsParam calls it by reflection).</summary>
        internal void Activate()
        {
            Build();
        }

        internal Image GetImage(int index)
        {
            if (index < 0)
                return null;
            var list = Images as ImageList ?? (Images as ImageCollection)?.ImageList;
            return list != null && index < list.Images.Count ? list.Images[index] : null;
        }

        internal static ToolStripItem[] CreateViews(BarItemLinkCollection links, bool inMenu, BarManager manager)
        {
            var views = new List<ToolStripItem>();
            foreach (var link in links)
            {
                if (link.BeginGroup && views.Count > 0)
                    views.Add(new ToolStripSeparator());
                views.Add(link.Item.CreateView(link, inMenu, manager));
            }
            return views.ToArray();
        }

        private void Build()
        {
            if (form == null)
                return;
            built = true;
            foreach (var bar in Bars)
                RebuildBar(bar);
            LayoutDockControls();
        }

        internal void RebuildBar(Bar bar)
        {
            if (!built || form == null)
                return;
            if (bar.Strip == null)
            {
                bar.Strip = bar == MainMenu ? new MenuStrip() : bar == StatusBar ? new StatusStrip() : new ToolStrip { GripStyle = ToolStripGripStyle.Hidden };
                bar.Strip.Text = bar.BarName;
                bar.Strip.Visible = bar.Visible;
                if (bar == MainMenu && form is Form)
                    ((Form)form).MainMenuStrip = (MenuStrip)bar.Strip;
            }
            foreach (var old in bar.Strip.Items.Cast<ToolStripItem>().ToArray())
                old.Dispose();
            bar.Strip.Items.Clear();
            bar.Strip.Items.AddRange(CreateViews(bar.ItemLinks, bar == MainMenu, this));
        }

        /// <summary>Puts each bar's strip into the dock control of its side, in DockRow order.</summary>
        internal void LayoutDockControls()
        {
            if (!built || form == null)
                return;
            foreach (var side in new[] { BarDockStyle.Top, BarDockStyle.Bottom, BarDockStyle.Left, BarDockStyle.Right })
            {
                var dock = side == BarDockStyle.Top ? DockStyle.Top : side == BarDockStyle.Bottom ? DockStyle.Bottom
                    : side == BarDockStyle.Left ? DockStyle.Left : DockStyle.Right;
                Control container = DockControls.FirstOrDefault(d => d.Dock == dock) ?? form;
                var bars = Bars.Where(b => b.DockStyle == side && b.Strip != null).OrderBy(b => b.DockRow).ThenBy(b => b.DockCol).ToList();
                int size = 0;
                // Docked controls stack from the last added, so the bars go in reverse order.
                for (int i = bars.Count - 1; i >= 0; i--)
                {
                    var strip = bars[i].Strip;
                    strip.Dock = container == form ? dock : DockStyle.Top;
                    if (side == BarDockStyle.Left || side == BarDockStyle.Right)
                        strip.LayoutStyle = ToolStripLayoutStyle.VerticalStackWithOverflow;
                    if (strip.Parent != container)
                        container.Controls.Add(strip);
                    if (container != form)
                        strip.Dock = side == BarDockStyle.Left || side == BarDockStyle.Right ? DockStyle.Left : DockStyle.Top;
                    if (bars[i].Visible)
                        size += side == BarDockStyle.Left || side == BarDockStyle.Right ? strip.PreferredSize.Width : strip.PreferredSize.Height;
                }
                if (container != form)
                {
                    if (dock == DockStyle.Top || dock == DockStyle.Bottom)
                        container.Height = size;
                    else
                        container.Width = size;
                }
            }
        }
    }

    /// <summary>A context menu of bar items, shown at a screen point.</summary>
    public class PopupMenu : Component, ISupportInitialize
    {
        private ContextMenuStrip menu;

        public PopupMenu()
        {
            LinksPersistInfo = new LinksInfo(ItemLinks);
        }

        public PopupMenu(IContainer container) : this()
        {
            container.Add(this);
        }

        public BarManager Manager { get; set; }
        public string Name { get; set; }
        public BarItemLinkCollection ItemLinks { get; } = new BarItemLinkCollection();
        public LinksInfo LinksPersistInfo { get; }

        public void ShowPopup(Point screenPoint)
        {
            menu?.Dispose();
            menu = new ContextMenuStrip();
            menu.Items.AddRange(BarManager.CreateViews(ItemLinks, true, Manager));
            menu.Show(screenPoint);
        }

        public void BeginInit() { }
        public void EndInit() { }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                menu?.Dispose();
            base.Dispose(disposing);
        }
    }
}
