// Stand-in for DevExpress.XtraWizard (DevExpress WinForms), written from how the parts call it: a
// WizardControl shows one page at a time under a title band, with Back, Next, Finish and Cancel buttons
// that step through its pages and raise PrevClick, NextClick, FinishClick, CancelClick and
// SelectedPageChanged.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraWizard
{
    /// <summary>
    /// Adding a page to Pages puts it under the control and hides it unless it is selected; if
    /// nothing is selected yet, it selects that page, so the first page added is the one shown
    /// first. Back and Next raise PrevClick or NextClick first, and unless a handler sets Handled,
    /// the selection moves one page and stops at either end. Selecting a page shows only that page
    /// and fills the title band from its Text and description. Finish replaces Next on the last
    /// page or on a CompletionWizardPage, and each button is enabled by the page's Allow flags.
    /// Finish and Cancel only raise their events. Layout keeps the title band at the top,
    /// right-aligns the visible buttons in the bottom band, and sizes every page to the space
    /// between them.
    /// </summary>
    public class BaseWizardPage : Panel
    {
        public bool AllowBack { get; set; } = true;
        public bool AllowNext { get; set; } = true;
        public bool AllowCancel { get; set; } = true;
        public bool AllowFinish { get; set; } = true;

        /// <summary>The line shown under the page title.</summary>
        internal virtual string Description => "";
    }

    public class WizardPage : BaseWizardPage
    {
        public string DescriptionText { get; set; } = "";
        internal override string Description => DescriptionText;
    }

    public class WelcomeWizardPage : BaseWizardPage
    {
        public string IntroductionText { get; set; } = "";
        internal override string Description => IntroductionText;
    }

    public class CompletionWizardPage : BaseWizardPage
    {
        public string FinishText { get; set; } = "";
        internal override string Description => FinishText;
    }

    public class WizardPageChangedEventArgs : EventArgs
    {
        public WizardPageChangedEventArgs(BaseWizardPage page)
        {
            Page = page;
        }

        public BaseWizardPage Page { get; }
    }

    public delegate void WizardPageChangedEventHandler(object sender, WizardPageChangedEventArgs e);

    public class WizardCommandButtonClickEventArgs : EventArgs
    {
        public WizardCommandButtonClickEventArgs(BaseWizardPage page)
        {
            Page = page;
        }

        public BaseWizardPage Page { get; }

        /// <summary>Set by a handler that moves the wizard itself, to stop the default step.</summary>
        public bool Handled { get; set; }
    }

    public delegate void WizardCommandButtonClickEventHandler(object sender, WizardCommandButtonClickEventArgs e);

    public class WizardAppearanceCollection
    {
        public AppearanceObject ExteriorPage { get; } = new AppearanceObject();
        public AppearanceObject Page { get; } = new AppearanceObject();
        public AppearanceObject PageTitle { get; } = new AppearanceObject();
    }

    public class WizardPageCollection : Collection<BaseWizardPage>
    {
        private readonly WizardControl wizard;

        internal WizardPageCollection(WizardControl wizard)
        {
            this.wizard = wizard;
        }

        public void AddRange(BaseWizardPage[] pages)
        {
            foreach (var page in pages)
                Add(page);
        }

        protected override void InsertItem(int index, BaseWizardPage item)
        {
            base.InsertItem(index, item);
            wizard.OnPageAdded(item);
        }
    }

    public class WizardControl : Control, ISupportInitialize
    {
        private readonly Panel titleBand = new Panel { Dock = DockStyle.Top, Height = 56, BackColor = SystemColors.Window };
        private readonly Label title = new Label { Dock = DockStyle.Top, Height = 24, Padding = new Padding(8, 4, 0, 0) };
        private readonly Label description = new Label { Dock = DockStyle.Fill, Padding = new Padding(16, 2, 0, 0) };
        private readonly Panel buttonBand = new Panel { Dock = DockStyle.Bottom, Height = 40 };
        private readonly Button backButton = new Button { Text = "< Back", Width = 80 };
        private readonly Button nextButton = new Button { Text = "Next >", Width = 80 };
        private readonly Button finishButton = new Button { Text = "Finish", Width = 80 };
        private readonly Button cancelButton = new Button { Text = "Cancel", Width = 80 };
        private BaseWizardPage selectedPage;

        public WizardControl()
        {
            Pages = new WizardPageCollection(this);
            title.Font = new Font(Control.DefaultFont, FontStyle.Bold);
            titleBand.Controls.Add(description);
            titleBand.Controls.Add(title);
            buttonBand.Controls.AddRange(new Control[] { backButton, nextButton, finishButton, cancelButton });
            buttonBand.Layout += (s, e) => LayoutButtons();
            Controls.Add(titleBand);
            Controls.Add(buttonBand);
            backButton.Click += (s, e) => Step(-1);
            nextButton.Click += (s, e) => Step(1);
            finishButton.Click += (s, e) => FinishClick?.Invoke(this, new CancelEventArgs());
            cancelButton.Click += (s, e) => CancelClick?.Invoke(this, new CancelEventArgs());
            Dock = DockStyle.Fill;
        }

        public WizardPageCollection Pages { get; }
        public WizardAppearanceCollection Appearance { get; } = new WizardAppearanceCollection();

        public BaseWizardPage SelectedPage
        {
            get { return selectedPage; }
            set { Select(value); }
        }

        public event WizardPageChangedEventHandler SelectedPageChanged;
        public event WizardCommandButtonClickEventHandler NextClick;
        public event WizardCommandButtonClickEventHandler PrevClick;
        public event CancelEventHandler FinishClick;
        public event CancelEventHandler CancelClick;

        internal void OnPageAdded(BaseWizardPage page)
        {
            if (page.Parent != this)
                Controls.Add(page);
            page.Visible = page == selectedPage;
            if (selectedPage == null)
                Select(page);
        }

        private void Step(int delta)
        {
            var e = new WizardCommandButtonClickEventArgs(selectedPage);
            if (delta > 0)
                NextClick?.Invoke(this, e);
            else
                PrevClick?.Invoke(this, e);
            if (e.Handled)
                return;
            int index = Pages.IndexOf(selectedPage) + delta;
            if (index >= 0 && index < Pages.Count)
                Select(Pages[index]);
        }

        private void Select(BaseWizardPage page)
        {
            if (page == null || page == selectedPage || !Pages.Contains(page))
                return;
            selectedPage = page;
            foreach (var other in Pages)
                other.Visible = other == page;
            UpdateBands();
            PerformLayout();
            SelectedPageChanged?.Invoke(this, new WizardPageChangedEventArgs(page));
        }

        private void UpdateBands()
        {
            if (selectedPage == null)
                return;
            title.Text = selectedPage.Text;
            description.Text = selectedPage.Description;
            int index = Pages.IndexOf(selectedPage);
            bool last = index == Pages.Count - 1 || selectedPage is CompletionWizardPage;
            backButton.Enabled = index > 0 && selectedPage.AllowBack;
            nextButton.Visible = !last;
            nextButton.Enabled = selectedPage.AllowNext;
            finishButton.Visible = last;
            finishButton.Enabled = selectedPage.AllowFinish;
            cancelButton.Enabled = selectedPage.AllowCancel;
            LayoutButtons();
        }

        private void LayoutButtons()
        {
            int x = buttonBand.ClientSize.Width - 8;
            foreach (var button in new[] { cancelButton, finishButton, nextButton, backButton })
            {
                if (!button.Visible)
                    continue;
                x -= button.Width;
                button.Location = new Point(x, (buttonBand.Height - button.Height) / 2);
                x -= 6;
            }
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            if (e.Control is BaseWizardPage)
                e.Control.SendToBack();
            else if (e.Control != titleBand && e.Control != buttonBand)
                e.Control.BringToFront();
        }

        /// <summary>The pages fill the space between the title band and the buttons.</summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            titleBand.SetBounds(0, 0, ClientSize.Width, titleBand.Height);
            buttonBand.SetBounds(0, ClientSize.Height - buttonBand.Height, ClientSize.Width, buttonBand.Height);
            var area = new Rectangle(0, titleBand.Bottom, ClientSize.Width, Math.Max(0, buttonBand.Top - titleBand.Bottom));
            foreach (var page in Pages)
                page.Bounds = area;
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            PerformLayout();
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            UpdateBands();
        }

        public void BeginInit() { }

        public void EndInit()
        {
            UpdateBands();
        }
    }
}
