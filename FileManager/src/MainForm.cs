/*
 * Runs a multi-page wizard whose actual work is done by a file operator built from the first key
 * in Utility.DescrFilePath. The constructor hands that operator delegates returning this form's
 * progress bars, tree lists, repository editors and window handle, so the operator fills and
 * drives the controls itself. Next and Prev clicks are marked handled and choose the next page
 * from the selected action and import option. SelectedPageChanged then does each page's work, and
 * for the reading, installing and uninstalling pages it moves straight on to the review or
 * completion page. Install, uninstall and image-change pages reach the operator through direct
 * casts to IInstall, IUninstall or IImgChange, which throw if the operator lacks that interface.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using DevExpress.LookAndFeel;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraWizard;

namespace FileManager
{
    public partial class MainForm : XtraForm
    {
        /// <summary>
        /// Set once in the constructor and used by every handler below; it stays null when the
        /// constructor returns early.
        /// </summary>
        private Base FileOperator;

        #region event handler
        /// <summary>
        /// Compared against Action, which holds the value of the selected welcome-page radio item.
        /// Items are numbered in the order GetActionOption returns them, so the first option means
        /// import, the second delete and the third image change.
        /// </summary>
        private enum ActionCode
        {
            ACTION_IMPORT,
            ACTION_DELETE,
            ACTION_IMAGE,
        }
        /// <summary>
        /// Matched against ImportOption, which is numbered in the order GetInstallOption returns
        /// its options: 0 picks individual files, 1 scans a directory.
        /// </summary>
        private enum ImportCode
        {
            IMPORT_FILES,
            IMPORT_FROM_DIR,
        }

        /// <summary>
        /// Starts at 0 (ACTION_IMPORT) and changes only when the radio selection changes, so Next
        /// on the welcome page takes the import path until then.
        /// </summary>
        private int Action
        {
            get; set;
        }
        /// <summary>
        /// Starts at 0 (IMPORT_FILES) until radioGroup_Import_SelectedIndexChanged runs.
        /// </summary>
        private int ImportOption
        {
            get; set;
        }

        public MainForm()
        {
            // When the command read fails, the form is closed from its Load event, and the early
            // return skips InitializeComponent and all operator setup.
            if (!Utility.ReadCommands())
            {
                this.Load += (sender, e) => this.Close();
                return;
            }

            // The culture is set before InitializeComponent so the resource lookups made there use
            // the chosen culture.
            InitUICulture();
            this.InitializeComponent();
            UserLookAndFeel.Default.SkinName = "Office 2010 Blue";
            DevExpress.Utils.AppearanceObject.DefaultFont = new Font("Tahoma", 9F);

            // Replaces the prompts loaded by the designer with text from MultiLanguage, so all
            // three search boxes share one string.
            this.searchControl1.Properties.NullValuePrompt = Resource.Resx.MultiLanguage.GetString("FileManager", "SEARCH_TEXT");
            this.searchControl2.Properties.NullValuePrompt = Resource.Resx.MultiLanguage.GetString("FileManager", "SEARCH_TEXT");
            this.searchControl3.Properties.NullValuePrompt = Resource.Resx.MultiLanguage.GetString("FileManager", "SEARCH_TEXT");

            // Only the first entry's key chooses the operator; any other entries are ignored here.
            string key = Utility.DescrFilePath.FirstOrDefault().Key;
            Factory factory = new Factory(key);
            FileOperator = factory.CreateFileOperator();

            // These delegates give the operator access to this form's controls. They are assigned
            // before any wizard event can reach the operator.
            FileOperator.GetInstallingProgressBar = GetInstallingProgressBar;
            FileOperator.GetInstallPredecessingProgressBar = GetInstallPredecessingProgressBar;
            FileOperator.GetUninstallingProgressBar = GetUninstallingProgressBar;
            FileOperator.GetInstallReviewTree = GetInstallReviewTree;
            FileOperator.GetUninstallReviewTree = GetUninstallReviewTree;
            FileOperator.GetPictureColumnEdit = GetPictureColumnEdit;
            FileOperator.GetPictureBtnColumnEdit = GetPictureBtnColumnEdit;
            FileOperator.GetDisablePictureBtnColumnEdit = GetDisablePictureBtnColumnEdit;
            FileOperator.GetUninstallCheckColumnEdit = GetUninstallCheckColumnEdit;
            FileOperator.GetImgChangeTree = GetImgChangeTree;
            FileOperator.GetLoadImgColumnEdit = GetLoadImgColumnEdit;
            FileOperator.GetHandle = GetHandle;

            // create radio group of action
            int i = 0;
            foreach (string str in FileOperator.GetActionOption())
            {
                // Each item's value is its index boxed as a short. The change handler unboxes
                // EditValue with (Int16), which throws if the value is any other type.
                RadioGroupItem radioGroupItem = new RadioGroupItem((short)i, str);

                radioGroup_Action.Properties.Items.Add(radioGroupItem);
                i++;
            }

            // The install, uninstall and image interfaces are optional here; their labels and
            // folders are set up only when the operator implements them.
            IInstall installer = FileOperator as IInstall;
            if (installer != null)
            {
                label_PreImport.Text = installer.GetLabelPreImportText();
                label_Import.Text = installer.GetLabelImportText();
                label_PreimportNotice.Text = installer.GetLabelPreimportNoticeText();

                installer.InitialFolder();

                // create radio group of import option
                i = 0;
                // Removes the two items the designer loaded from resources, so only the operator's
                // options remain.
                radioGroup_PreImport.Properties.Items.Clear();
                foreach (string str in installer.GetInstallOption())
                {
                    RadioGroupItem radioGroupItem = new RadioGroupItem((short)i, str);

                    radioGroup_PreImport.Properties.Items.Add(radioGroupItem);
                    i++;
                }
            }

            IUninstall uninstaller = FileOperator as IUninstall;
            if (uninstaller != null)
            {
                label_Uninstall.Text = uninstaller.GetLabelUninstallText();
            }

            IImgChange imgChanger = FileOperator as IImgChange;
            if (imgChanger != null)
            {
                imgChanger.InitialFolder();
            }
        }
        
        private void radioGroup_Action_SelectedIndexChanged(object sender, EventArgs e)
        {
            // EditValue holds the short set when the item was created; the cast must match it
            // exactly.
            Action = (Int16)radioGroup_Action.EditValue;
        }

        private void radioGroup_Import_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Switching options discards any paths collected so far, so files picked in one mode
            // never carry into the other.
            ImportOption = (Int16)radioGroup_PreImport.EditValue;
            ((IInstall)FileOperator).CleanFilePaths();

            // For example, choosing IMPORT_FROM_DIR disables the file button and enables the
            // directory text box and folder button.
            if (ImportOption == (int)ImportCode.IMPORT_FILES)
            {
                button_BrowseFiles.Enabled = true;
                textBox_directory.Enabled = false;
                button_BrowseFromDir.Enabled = false;
            }
            else if (ImportOption == (int)ImportCode.IMPORT_FROM_DIR)
            {
                button_BrowseFiles.Enabled = false;
                textBox_directory.Enabled = true;
                button_BrowseFromDir.Enabled = true;
            }
        }

        /// <summary>
        /// Both browse buttons share this handler, and it branches on ImportOption rather than on
        /// which button raised it. Paths are cleared first, so each browse replaces the previous
        /// selection.
        /// </summary>
        private void button_Broswe_Click(object sender, EventArgs e)
        {
            ((IInstall)FileOperator).CleanFilePaths();

            if (ImportOption == (int)ImportCode.IMPORT_FILES)
            {
                // In file mode the operator receives the dialog and records the chosen paths
                // itself.
                OpenFileDialog openFileDialog = new OpenFileDialog();

                ((IInstall)FileOperator).BrowseBtnClick(openFileDialog);
            }
            else if (ImportOption == (int)ImportCode.IMPORT_FROM_DIR)
            {
                // In directory mode only the text box is filled; the files are gathered when Next
                // is clicked.
                FolderSelect.FolderSelectDialog folderSelectDialog = new FolderSelect.FolderSelectDialog();
                if (folderSelectDialog.ShowDialog())
                {
                    textBox_directory.Text = folderSelectDialog.FileName;
                }
            }
        }

        private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker's thread and only forwards to the operator.
            FileOperator.backgroundWorker_DoWork(sender, e);
        }

        #region wizardControl event handler
        private void wizardControl_SelectedPageChanged(object sender, WizardPageChangedEventArgs e)
        {
            // The menu button is enabled by default and disabled on the welcome page and on each
            // page that does work.
            simpleButton_Menu.Enabled = true;

            if (e.Page == welcomeWizardPage)
            {
                simpleButton_Menu.Enabled = false;
            }
            else if (e.Page == wizardPage_Reading)
            {
                simpleButton_Menu.Enabled = false;

                // The progress bar is reset, Predecessor and the review tree build run directly
                // inside this event, and then the wizard jumps to the review page. The reading
                // page is therefore visible only while that work runs.
                progressBarControl_PreImport.EditValue = 0;
                progressBarControl_PreImport.Show();

                ((IInstall)FileOperator).Predecessor();
                ((IInstall)FileOperator).CreatReviewTreeList();

                wizardControl.SelectedPage = wizardPage_ImportView;
            }
            else if (e.Page == wizardPage_Broswe)
            {
                // action is import
                ((IInstall)FileOperator).OnWizardPageBrosweShow();
            }
            else if (e.Page == wizardPage_Installing)
            {
                simpleButton_Menu.Enabled = false;

                progressBarControl_Import.EditValue = 0;
                progressBarControl_Import.Show();
                // Update repaints the reset bar before Install blocks the UI thread.
                progressBarControl_Import.Update();

                // install
                ((IInstall)FileOperator).Install();

                // clear review data
                treeList_ImportView.Nodes.Clear();

                // The review tree is cleared after Install, so a later import starts empty. The
                // completion branch below then calls OnWizardComplete.
                wizardControl.SelectedPage = completionWizardPage;
            }
            else if (e.Page == wizardPage_UninstallList)
            {
                // The select-all box is shown only on the list page and hidden once uninstalling
                // starts.
                cB_SeletAll.Visible = true;
                ((IUninstall)FileOperator).LoadFileList();

                ((IUninstall)FileOperator).CreatUninstallTreeList();
            }
            else if (e.Page == wizardPage_Uninstalling)
            {
                cB_SeletAll.Visible = false;
                // Uninstall runs synchronously before the jump to the completion page.
                simpleButton_Menu.Enabled = false;
                
                // uninstall
                ((IUninstall)FileOperator).Uninstall();

                wizardControl.SelectedPage = completionWizardPage;
            }
            else if (e.Page == wizardPage_Changeimg)
            {
                ((IImgChange)FileOperator).LoadFileList();
                ((IImgChange)FileOperator).CreatImgChangeTreeList();
            }
            else if (e.Page == completionWizardPage)
            {
                // Last stage.
                FileOperator.OnWizardComplete();
            }
        }

        private void wizardControl_NextClick(object sender, WizardCommandButtonClickEventArgs e)
        {
            // Marking the click handled stops the default move through the Pages order, so the
            // page sequence is decided only here. If Action matches no code, Next does nothing.
            e.Handled = true;

            if (e.Page == welcomeWizardPage)
            {
                // Action is import
                if (Action == (int)ActionCode.ACTION_IMPORT)
                {
                    wizardControl.SelectedPage = wizardPage_Broswe;
                }
                else if (Action == (int)ActionCode.ACTION_DELETE)
                {
                    wizardControl.SelectedPage = wizardPage_UninstallList;
                }
                else if (Action == (int)ActionCode.ACTION_IMAGE)
                {
                    wizardControl.SelectedPage = wizardPage_Changeimg;
                }
            }
            else if (e.Page == wizardPage_Broswe)
            {
                // Stays empty unless the directory scan below runs. In file mode the operator
                // keeps the paths set while browsing.
                string[] filenames = new string[0];

                // importing from directory
                if (ImportOption == (int)ImportCode.IMPORT_FROM_DIR && textBox_directory.Text != "" && Directory.Exists(textBox_directory.Text))
                {
                    // Searches all subdirectories for the operator's extension; an extension of
                    // "xml" gives the pattern "*.xml".
                    filenames = Directory.GetFiles(textBox_directory.Text, "*." + ((IInstall)FileOperator).GetExtensionName(), SearchOption.AllDirectories);
                    ((IInstall)FileOperator).SetFilePaths(filenames);
                }
                
                // there is no file
                if (((IInstall)FileOperator).GetFilePathsCount() == 0)
                {
                    // Returning here keeps the user on the browse page until at least one path is
                    // recorded.
                    MessageBox.Show(Resource.Resx.MultiLanguage.GetString("FileManager", "Choise") + ".", Resource.Resx.MultiLanguage.GetString("FileManager", "Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                else
                {
                    wizardControl.SelectedPage = wizardPage_Reading;
                }
            }
            else if (e.Page == wizardPage_ImportView)
            {
                wizardControl.SelectedPage = wizardPage_Installing;
            }
            else if (e.Page == wizardPage_UninstallList)
            {
                wizardControl.SelectedPage = wizardPage_Uninstalling;
            }
            else if (e.Page == wizardPage_Uninstalling)
            {
                wizardControl.SelectedPage = completionWizardPage;
            }
            else if (e.Page == wizardPage_Changeimg)
            {
                ((IImgChange)FileOperator).ChangeImage();

                // clear tree data
                treeList_ChangeImg.Nodes.Clear();

                wizardControl.SelectedPage = completionWizardPage;
            }
        }

        private void wizardControl_PrevClick(object sender, WizardCommandButtonClickEventArgs e)
        {
            // Only the four pages below have a Back target; on any other page Prev does nothing.
            // The review page goes back to browsing rather than to the reading page, so the
            // reading work is not rerun.
            e.Handled = true;

            if (e.Page == wizardPage_Broswe)
            {
                wizardControl.SelectedPage = welcomeWizardPage;
            }
            else if (e.Page == wizardPage_ImportView)
            {
                wizardControl.SelectedPage = wizardPage_Broswe;
            }
            else if (e.Page == wizardPage_UninstallList)
            {
                wizardControl.SelectedPage = welcomeWizardPage;
            }
            else if (e.Page == wizardPage_Changeimg)
            {
                wizardControl.SelectedPage = welcomeWizardPage;
            }
        }

        /// <summary>
        /// The operator chooses the editor for each review cell.
        /// </summary>
        private void treeList_ImportView_CustomNodeCellEdit(object sender, GetCustomNodeCellEditEventArgs e)
        {
            ((IInstall)FileOperator).treeList_ImportView_CustomNodeCellEdit(sender, e);
        }

        private void wizardControl_FinishClick(object sender, CancelEventArgs e)
        {
            // Close raises FormClosing, whose handler notifies the operator.
            this.Close();
        }

        private void wizardControl_CancelClick(object sender, CancelEventArgs e)
        {
            // Close then raises FormClosing, which calls OnFormClosing again, so the operator sees
            // two calls on cancel.
            FileOperator.OnFormClosing();

            this.Close();
        }
        #endregion

        private void repositoryItemButtonEdit_LoadImage_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            // This one button editor is shared by the import review tree and the image-change
            // tree. Any exception from the dialog, the file or the image decoding is discarded,
            // and the node is left unchanged.
            try
            {
                //------------------------------- to load image -------------------------------
                TreeList treeList = treeList_ImportView;
                // The import tree's focused node wins; the image-change tree is used only when the
                // import tree has no focus.
                TreeListNode node = treeList_ImportView.FocusedNode;
                if (node == null)
                {
                    treeList = treeList_ChangeImg;
                    node = treeList_ChangeImg.FocusedNode;
                }

                OpenFileDialog openFileDialog = new OpenFileDialog();
                openFileDialog.Filter = "Image Files (*.png *.bmp) |*.png; *.bmp";
                openFileDialog.Multiselect = false;

                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    Image image;
                    using (FileStream fileStream = new FileStream(openFileDialog.FileName, FileMode.Open, FileAccess.Read))
                    using (Image loadedImage = Image.FromStream(fileStream))
                    {
                        // The pixels are copied into a new Bitmap, so the stream and the decoded
                        // image can be disposed without closing the file under the returned image.
                        image = new Bitmap(loadedImage);
                    }

                    if (treeList == treeList_ImportView)
                    {
                        ((IInstall)FileOperator).SetImage(node, image);
                    }
                    else if (treeList == treeList_ChangeImg)
                    {
                        ((IImgChange)FileOperator).SetImage(node, image);
                    }
                }
            }
            catch { }
        }

        private void treeList_ImportView_CustomDrawNodeCell(object sender, CustomDrawNodeCellEventArgs e)
        {
            // Rows whose "Error Message" cell has non-empty text get a gray background before
            // normal drawing.
            TreeListColumn column = ((TreeList)sender).Columns.ColumnByFieldName("Error Message");
            if (e.Node.GetDisplayText(column) != "")
            {
                System.Drawing.Brush bBrush = System.Drawing.Brushes.Gainsboro;

                // Highlight rows that carry an error message
                e.Graphics.FillRectangle(bBrush, e.Bounds);
            }

            ((TreeList)sender).Painter.DefaultPaintHelper.DrawNodeCell(e);
            // The default painter has already drawn the cell over the fill, so Handled stops a
            // second default draw.
            e.Handled = true;
        }

        private void simpleButton_Menu_Click(object sender, EventArgs e)
        {
            // Going back to the menu keeps Action and ImportOption at their previous values.
            wizardControl.SelectedPage = welcomeWizardPage;
        }

        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            FileOperator.OnFormClosing();
        }
        #endregion
        #region UICulture

        private void InitUICulture()
        {
            try
            {
                // An unknown or null culture name throws, and the form falls back to en-US.
                Infralution.Localization.CultureManager.ApplicationUICulture = new System.Globalization.CultureInfo(Utility.Culture);
            }
            catch
            {
                Infralution.Localization.CultureManager.ApplicationUICulture = new System.Globalization.CultureInfo("en-US");
            }
        }

        #endregion

        private void cB_SeletAll_CheckedChanged(object sender, EventArgs e)
        {
            // Only top-level nodes are visited. Column 0 of each node whose value differs is set
            // to match the box; for example, checking the box turns every unchecked root node
            // true. The bool cast throws on a null value.
            foreach (TreeListNode node in this.treeList_Uninstall.Nodes)
            {
                if ((bool)node.GetValue(0) == !this.cB_SeletAll.Checked)
                {
                    node.SetValue(0, this.cB_SeletAll.Checked);
                }
            }
        }

        /// <summary>
        /// These getters are the delegates handed to the operator in the constructor. Each returns
        /// a designer control, so they are valid only after InitializeComponent.
        /// </summary>
        private ProgressBarControl GetInstallingProgressBar()
        {
            return progressBarControl_Import;
        }
        private ProgressBarControl GetInstallPredecessingProgressBar()
        {
            return progressBarControl_PreImport;
        }
        private ProgressBarControl GetUninstallingProgressBar()
        {
            return progressBarControl_Uninstall;
        }
        private TreeList GetInstallReviewTree()
        {
            return treeList_ImportView;
        }
        private RepositoryItem GetPictureColumnEdit()
        {
            return repositoryItemPictureEdit;
        }
        private RepositoryItem GetPictureBtnColumnEdit()
        {
            return repositoryItemButtonEdit_LoadImage;
        }
        private RepositoryItem GetDisablePictureBtnColumnEdit()
        {
            return repositoryItemButtonEdit_LoadImageDisable;
        }
        private TreeList GetUninstallReviewTree()
        {
            return this.treeList_Uninstall;
        }
        private RepositoryItem GetUninstallCheckColumnEdit()
        {
            return this.repositoryItemCheckEdit_Uninstall;
        }
        private TreeList GetImgChangeTree()
        {
            return this.treeList_ChangeImg;
        }
        /// <summary>
        /// Returns the same editor as GetPictureBtnColumnEdit, which is why its click handler has
        /// to work out which tree it serves.
        /// </summary>
        private RepositoryItem GetLoadImgColumnEdit()
        {
            return this.repositoryItemButtonEdit_LoadImage;
        }
        private IntPtr GetHandle()
        {
            // Reading Handle creates the window handle if it does not exist yet.
            return this.Handle;
        }
    }
}
