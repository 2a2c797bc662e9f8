/*
 * Builds a three-level tree of hardware products (series, product function, product) for one
 * series from an XML list file, storing each product's device-description file path in the leaf's
 * Tag. ParseProductList clears and refills the tree and is rerun on load, on UI culture change and
 * after deletions; AddNodeToTreeView creates missing parent levels as it goes. Leaves can be
 * dragged, double-clicked or entered to add a station through the owning MainForm. The context
 * menu opens or deletes EDS files through the EdsParser singleton, and the image list is shared
 * between the tree and icons loaded per product.
 */
namespace EIPBuilder.EIP
{
	using DevExpress.XtraEditors;
	using EdsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser;
	using Delta.IO;
	using EIPBuilder.Utility;
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Drawing;
	using System.IO;
	using System.Linq;
	using System.Windows.Forms;
	using System.Xml;
	using System.Xml.Linq;
	using System.Xml.XPath;

	public class HwProdListForm : XtraForm
	{
		/// <summary>
		/// Null when the form was built with the parameterless constructor or a caller that is not
		/// a MainForm; AddDevice dereferences it, so adding devices needs the two-argument
		/// constructor with a MainForm.
		/// </summary>
		protected readonly MainForm MainForm;
		IContainer components;
		Infralution.Localization.CultureManager cultureManager1;
		TreeView treeView_ProdList;
		SimpleButton button_search;
		TextBox textBox_search;
		protected ImageList imageList;
		ContextMenuStrip contextMenuStrip_Expend;
		ToolStripMenuItem expendAllToolStripMenuItem;
		ToolStripMenuItem collapseAllToolStripMenuItem;
		TableLayoutPanel tableLayoutPanel1;
		TableLayoutPanel tableLayoutPanel2;
		ToolStripMenuItem openEDSFileToolStripMenuItem;
		ToolStripMenuItem deleteDeviceToolStripMenuItem;
		ToolStripSeparator toolStripSeparator1;
		/// <summary>
		/// Indexes into imageList, which InitializeComponent fills with exactly four images (0 to
		/// 3) from resources; they serve as fallback icons for group and product nodes.
		/// </summary>
		protected static int ICON_UNKNOW = 2, ICON_FOLDER = 0, ICON_VENDER = 3, ICON_TYPE = 1;

		/// <summary>
		/// Series used by load, culture change and the delete handlers; ReLoadProductList rebuilds
		/// for its argument without changing this field, so later automatic rebuilds return to this
		/// value.
		/// </summary>
		string SeriesName = "AH500";

		protected override void Dispose(bool disposing)
		{
			if (disposing && (null != components))
				components.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Creates the controls and wires every event handler used below; the outer table puts the
		/// search box and button in row 0 and the tree in row 1, and layout is suspended until all
		/// properties are applied.
		/// </summary>
		private void InitializeComponent()
		{
			components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(ProdListForm));
			cultureManager1 = new Infralution.Localization.CultureManager(components);
			this.textBox_search = new TextBox();
			this.treeView_ProdList = new TreeView();
			this.contextMenuStrip_Expend = new ContextMenuStrip(components);
			this.expendAllToolStripMenuItem = new ToolStripMenuItem();
			this.collapseAllToolStripMenuItem = new ToolStripMenuItem();
			this.toolStripSeparator1 = new ToolStripSeparator();
			this.openEDSFileToolStripMenuItem = new ToolStripMenuItem();
			this.deleteDeviceToolStripMenuItem = new ToolStripMenuItem();
			this.imageList = new ImageList(components);
			this.tableLayoutPanel1 = new TableLayoutPanel();
			this.tableLayoutPanel2 = new TableLayoutPanel();
			this.button_search = new SimpleButton();
			this.contextMenuStrip_Expend.SuspendLayout();
			this.tableLayoutPanel1.SuspendLayout();
			this.tableLayoutPanel2.SuspendLayout();
			this.SuspendLayout();
			this.cultureManager1.ManagedControl = this;
			this.cultureManager1.UICultureChanged += new Infralution.Localization.CultureManager.CultureChangedHandler(this.cultureManager1_UICultureChanged);
			resources.ApplyResources(this.textBox_search, "textBox_search");
			this.textBox_search.AutoCompleteMode = AutoCompleteMode.Suggest;
			this.textBox_search.AutoCompleteSource = AutoCompleteSource.CustomSource;
			this.textBox_search.Name = "textBox_search";
			this.textBox_search.KeyDown += new KeyEventHandler(this.textBox_search_KeyDown);
			// 
			// treeView_ProdList
			// 
			this.treeView_ProdList.ContextMenuStrip = this.contextMenuStrip_Expend;
			resources.ApplyResources(this.treeView_ProdList, "treeView_ProdList");
			this.treeView_ProdList.Name = "treeView_ProdList";
			this.treeView_ProdList.ItemDrag += new ItemDragEventHandler(this.treeView_ProdList_ItemDrag);
			this.treeView_ProdList.NodeMouseClick += new TreeNodeMouseClickEventHandler(this.treeView_ProdList_NodeMouseClick);
			this.treeView_ProdList.NodeMouseDoubleClick += new TreeNodeMouseClickEventHandler(this.treeView_ProdList_NodeMouseDoubleClick);
			this.treeView_ProdList.KeyDown += new KeyEventHandler(this.treeView_ProdList_KeyDown);
			// 
			// contextMenuStrip_Expend
			// 
			this.contextMenuStrip_Expend.Items.AddRange(new ToolStripItem[] {
            this.expendAllToolStripMenuItem,
            this.collapseAllToolStripMenuItem,
            this.toolStripSeparator1,
            this.openEDSFileToolStripMenuItem,
            this.deleteDeviceToolStripMenuItem});
			this.contextMenuStrip_Expend.Name = "contextMenuStrip_Expend";
			resources.ApplyResources(this.contextMenuStrip_Expend, "contextMenuStrip_Expend");
			this.contextMenuStrip_Expend.Opening += new CancelEventHandler(this.contextMenuStrip_Expend_Opening);
			// 
			// expendAllToolStripMenuItem
			// 
			this.expendAllToolStripMenuItem.Name = "expendAllToolStripMenuItem";
			resources.ApplyResources(this.expendAllToolStripMenuItem, "expendAllToolStripMenuItem");
			this.expendAllToolStripMenuItem.Click += new EventHandler(this.expendAllToolStripMenuItem_Click);
			// 
			// collapseAllToolStripMenuItem
			// 
			this.collapseAllToolStripMenuItem.Name = "collapseAllToolStripMenuItem";
			resources.ApplyResources(this.collapseAllToolStripMenuItem, "collapseAllToolStripMenuItem");
			this.collapseAllToolStripMenuItem.Click += new EventHandler(this.collapseAllToolStripMenuItem_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
			// 
			// openEDSFileToolStripMenuItem
			// 
			this.openEDSFileToolStripMenuItem.Name = "openEDSFileToolStripMenuItem";
			resources.ApplyResources(this.openEDSFileToolStripMenuItem, "openEDSFileToolStripMenuItem");
			this.openEDSFileToolStripMenuItem.Click += new EventHandler(this.openEDSFileToolStripMenuItem_Click);
			// 
			// deleteDeviceToolStripMenuItem
			// 
			this.deleteDeviceToolStripMenuItem.Name = "deleteDeviceToolStripMenuItem";
			resources.ApplyResources(this.deleteDeviceToolStripMenuItem, "deleteDeviceToolStripMenuItem");
			this.deleteDeviceToolStripMenuItem.Click += new EventHandler(this.deleteEDSToolStripMenuItem_Click);
			// 
			// imageList
			// 
			this.imageList.ImageStream = ((ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
			this.imageList.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList.Images.SetKeyName(0, "");
			this.imageList.Images.SetKeyName(1, "");
			this.imageList.Images.SetKeyName(2, "");
			this.imageList.Images.SetKeyName(3, "");
			// 
			// tableLayoutPanel1
			// 
			resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
			this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.treeView_ProdList, 0, 1);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			// 
			// tableLayoutPanel2
			// 
			resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
			this.tableLayoutPanel2.Controls.Add(this.textBox_search, 0, 0);
			this.tableLayoutPanel2.Controls.Add(this.button_search, 1, 0);
			this.tableLayoutPanel2.Name = "tableLayoutPanel2";
			// 
			// button_search
			// 
			resources.ApplyResources(this.button_search, "button_search");
			this.button_search.Image = ((System.Drawing.Image)(resources.GetObject("button_search.Image")));
			this.button_search.Name = "button_search";
			this.button_search.Click += new EventHandler(this.button_search_Click);
			// 
			// ProdListForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.tableLayoutPanel1);
			this.Name = "ProdListForm";
			this.Load += new EventHandler(this.HwProdListForm_Load);
			this.contextMenuStrip_Expend.ResumeLayout(false);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel2.ResumeLayout(false);
			this.tableLayoutPanel2.PerformLayout();
			this.ResumeLayout(false);
		}

		public HwProdListForm()
		{
			InitializeComponent();
		}

		public HwProdListForm(Form callingForm)
		{
			// The as cast leaves MainForm null instead of throwing when the caller is another kind
			// of form.
			this.MainForm = callingForm as MainForm;
			InitializeComponent();
		}

		public TreeView GetProductList()
		{
			return this.treeView_ProdList;
		}

		public void ReLoadProductList(string SeriesName)
		{
			ParseProductList(SeriesName);
		}

		#region Data Transfer
		private void cultureManager1_UICultureChanged(System.Globalization.CultureInfo newCulture)
		{
			ParseProductList(this.SeriesName);
		}

		private void HwProdListForm_Load(object sender, EventArgs e)
		{
			ParseProductList(this.SeriesName);
		}

		/// <summary>
		/// Any exception, including a missing attribute on an XML element, is caught and shown in a
		/// message box with its full text.
		/// </summary>
		public virtual void ParseProductList(string SeriesName)
		{
			try
			{
				// Clearing before BeginUpdate and sorting after EndUpdate means each call rebuilds
				// the tree from scratch and then orders every level alphabetically by node text.
				treeView_ProdList.Nodes.Clear();
				treeView_ProdList.ImageList = imageList;
				treeView_ProdList.BeginUpdate();
				List<string> vendorList = new List<string>();
				string hwXmlPath = ProjectInfo.GetDdfXmlListPath();
				XElement rootElement = XElement.Load(hwXmlPath);
				// Root children are product-function elements, their children are series elements,
				// and only series whose SeriesName attribute equals the argument have their
				// product elements added.
				foreach (XElement prodFuncXML in rootElement.Elements())
				{
					string classname = prodFuncXML.Attribute("ClassName").Value;
					string prodFunc = prodFuncXML.Name.ToString();
					// The element name minus its first nine characters becomes the function part
					// of the .ddf file name built below.
					prodFunc = prodFunc.Substring(9);
					foreach (XElement seriesXML in prodFuncXML.Elements())
					{
						string series = seriesXML.Attribute("SeriesName").Value;
						if (SeriesName == series)
						{
							foreach (XElement nodeInfoXML in seriesXML.Elements())
							{
								string typeName = nodeInfoXML.Attribute("TypeName").Value;
								string prodName = nodeInfoXML.Attribute("ProdFunc").Value;
								// These three product functions are skipped, so they never appear
								// in the tree.
								if (prodName == "CPU" || prodName == "MBD" || prodName == "PWR")
								{
									continue;
								}
								prodName = DisplayName(prodName);
								string prodNum = nodeInfoXML.Name.ToString();
								// The product element name minus its first eight characters names
								// both the optional icon file and the .ddf file.
								prodNum = prodNum.Substring(8);
								string imagePath = "";
								if (File.Exists(ProjectInfo.GetProdIconPath() + prodNum + ".ico"))
								{
									// The icon is added to the shared image list under the series
									// name as key, and that key is passed on so the leaf looks its
									// image up by key; without an icon file the leaf gets
									// ICON_UNKNOW.
									using (FileStream fs = new FileStream(ProjectInfo.GetProdIconPath() + prodNum + ".ico", FileMode.Open, FileAccess.Read))
									{
										Image image = Image.FromStream(fs);
										imageList.Images.Add(series, image);
										imagePath = series;
									}
								}
								string filepath = ProjectInfo.GetDdfPath() + prodFunc + prodNum + ".ddf";
								// Tree levels are the series, the display name of the ProdFunc
								// attribute, and the TypeName attribute as the leaf's key and
								// text.
								AddNodeToTreeView(series, prodName, typeName, imagePath, filepath);
								vendorList.Add(series);
							}
						}
					}
				}
				// Adds the series name once per added product, feeding the search box's
				// suggestions.
				this.textBox_search.AutoCompleteCustomSource.AddRange(vendorList.ToArray());
				treeView_ProdList.EndUpdate();
				treeView_ProdList.Sort();
			}
			catch (Exception ex)
			{
				XtraMessageBox.Show(ex.ToString());
			}
		}

		/// <summary>
		/// For each name, removes Devices entries whose IniPath file name without its last four
		/// characters equals it, then removes the matching Vendors entries and their XmlPath files
		/// only if no remaining device has the vendor ID taken from the text before the first dot;
		/// the file is saved once after all names.
		/// </summary>
		private void DeleteESICach(List<string> deleteIniPathName)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(ProjectInfo.GetEipExePath() + @"\ESICache.xml");

			foreach (string iniData in deleteIniPathName)
			{
				//Delete Device of ESICache
				XmlNodeList deviceXmlNode = doc.SelectSingleNode("ESICache/Devices").ChildNodes;
				// ToList copies the nodes so RemoveChild does not alter the collection being
				// iterated.
				foreach (XmlNode dd in deviceXmlNode.Cast<XmlNode>().ToList())
				{
					XmlElement deviceElement = (XmlElement)dd;
					string prodXmlPath = Obledex.ESIPaser.Utility.GetInnerTextByTagName(deviceElement, "IniPath", "");
					if (string.IsNullOrWhiteSpace(prodXmlPath))
					{
						// A device without IniPath aborts the whole method before the cache file
						// is saved.
						throw new Exception();
					}
					string path = prodXmlPath;
					path = ProjectInfo.GetEipExePath() + path;
					string compareStr = Path.GetFileName(path).Substring(0, Path.GetFileName(path).Length - 4);
					if (iniData == compareStr)
					{
						dd.ParentNode.RemoveChild(dd);
					}
				}

				//Delete vendor of ESICache
				bool deleteVF = true;
				foreach (XmlNode cc in deviceXmlNode)
				{
					XmlElement element = (XmlElement)cc;
					string vendorId = Obledex.ESIPaser.Utility.GetInnerTextByTagName(element, "VendorID", "");
					string vendorId2 = iniData.Split('.')[0];
					if (vendorId == vendorId2)
					{
						deleteVF = false;
					}
				}

				if (deleteVF)
				{
					XmlNodeList vendorXmlNode = doc.SelectSingleNode("ESICache/Vendors").ChildNodes;
					foreach (XmlNode cc in vendorXmlNode.Cast<XmlNode>().ToList())
					{
						XmlElement element = (XmlElement)cc;
						string vendorId = Obledex.ESIPaser.Utility.GetInnerTextByTagName(element, "VendorID", "");
						string xmlPath = Obledex.ESIPaser.Utility.GetInnerTextByTagName(element, "XmlPath", "");
						string path = ProjectInfo.GetEipExePath() + xmlPath;
						string vendorId2 = iniData.Split('.')[0];
						if (vendorId == vendorId2)
						{
							cc.ParentNode.RemoveChild(cc);
							if (File.Exists(path))
							{
								File.Delete(path);
							}
						}
					}
				}
			}

			doc.Save(ProjectInfo.GetEipExePath() + @"\ESICache.xml");
		}

		/// <summary>
		/// Maps each VendorID to a two-element array of VendorName and CompanyImage; a repeated
		/// VendorID makes Dictionary.Add throw, and a vendor missing one of the three child
		/// elements leads to a null dereference.
		/// </summary>
		protected Dictionary<string, string[]> CreateVendorDic()
		{
			XmlTextReader reader = new XmlTextReader(ProjectInfo.GetEipExePath() + "\\ESICache.xml");

			reader.MoveToContent();
			XPathNavigator navigator = new XPathDocument(reader.ReadSubtree()).CreateNavigator();
			XPathNodeIterator vendorIterator = navigator.Select("ESICache/Vendors/Vendor");

			Dictionary<string, string[]> vendorDic = new Dictionary<string, string[]>();

			while (vendorIterator.MoveNext())
			{
				if (vendorIterator.Current != null)
				{
					XPathNavigator nav = vendorIterator.Current;

					XPathNavigator vendorIdInfo = nav.SelectSingleNode("VendorID");
					XPathNavigator vendorNameInfo = nav.SelectSingleNode("VendorName");
					XPathNavigator companyImgInfo = nav.SelectSingleNode("CompanyImage");
					string[] arrVendorInfo = { vendorNameInfo.ToString(), companyImgInfo.ToString() };

					vendorDic.Add(vendorIdInfo.ToString(), arrVendorInfo);
				}
			}
			reader.Close();

			return vendorDic;
		}

		/// <summary>
		/// Adds a leaf under series nodeKey and group prodFunc, creating either parent when its key
		/// is missing and calling itself again; on an empty tree one call adds the series node,
		/// recurses, adds the group, recurses and adds the leaf.
		/// </summary>
		protected void AddNodeToTreeView(string nodeKey, string prodFunc, string prodName, string iconStr, string filePath)
		{
			TreeNode addNode = null;
			if (treeView_ProdList.Nodes.ContainsKey(nodeKey))
			{
				int nodeIndex = treeView_ProdList.Nodes.IndexOfKey(nodeKey);
				TreeNode partNode = treeView_ProdList.Nodes[nodeIndex];
				if (partNode.Nodes.ContainsKey(prodFunc))
				{
					nodeIndex = partNode.Nodes.IndexOfKey(prodFunc);
					partNode = partNode.Nodes[nodeIndex];
					if (iconStr != "")
					{
						addNode = partNode.Nodes.Add(prodName, prodName, iconStr, iconStr);
					}
					else
					{
						addNode = partNode.Nodes.Add(prodName, prodName, ICON_UNKNOW, ICON_UNKNOW);
					}
				}
				else
				{
					partNode.Nodes.Add(prodFunc, prodFunc, ICON_TYPE, ICON_TYPE);
					AddNodeToTreeView(nodeKey, prodFunc, prodName, iconStr, filePath);
				}
			}
			else
			{
				treeView_ProdList.Nodes.Add(nodeKey, nodeKey, ICON_TYPE, ICON_TYPE);
				AddNodeToTreeView(nodeKey, prodFunc, prodName, iconStr, filePath);
			}

			// Only the leaf created in the innermost call carries the file path; the outer calls
			// end with addNode still null.
			if (addNode != null)
				addNode.Tag = filePath;
		}
		#endregion

		#region User Operation
		/// <summary>
		/// Find matches node keys across all levels, and only a leaf whose key equals the typed
		/// text is selected, so typing a series or group name selects nothing.
		/// </summary>
		private void button_search_Click(object sender, EventArgs e)
		{
			TreeNode[] nodes = treeView_ProdList.Nodes.Find(textBox_search.Text, true);
			foreach (TreeNode tn in nodes)
			{
				if (tn.GetNodeCount(true) == 0 && tn.Name == textBox_search.Text)
				{
					treeView_ProdList.SelectedNode = tn;
					treeView_ProdList.Focus();
					return;
				}
			}
		}

		private void textBox_search_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Enter)
				button_search_Click(sender, e);
		}

		private void treeView_ProdList_ItemDrag(object sender, ItemDragEventArgs e)
		{
			TreeNode nde = e.Item as TreeNode;
			treeView_ProdList.SelectedNode = nde;
			treeView_ProdList.Focus();
			// Only leaves start a drag, with the TreeNode itself as the copied data.
			if (nde.GetNodeCount(true) == 0)
				DoDragDrop(e.Item, DragDropEffects.Copy);
		}

		private void treeView_ProdList_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
		{
			TreeNode nde = e.Node;
			treeView_ProdList.SelectedNode = nde;
			treeView_ProdList.Focus();
			if (nde.GetNodeCount(true) == 0)
				AddDevice(nde);
		}

		private void expendAllToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.treeView_ProdList.ExpandAll();
		}

		private void collapseAllToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.treeView_ProdList.CollapseAll();
		}

		/// <summary>
		/// True when the MyObjectCheck section's ObjectExist key holds any non-blank value.
		/// </summary>
		private bool ObjectExist(string iniPath)
		{
			Ini ini = new Ini(iniPath);
			string objectExist = ini.ReadString("MyObjectCheck", "ObjectExist", "", 500);
			if (string.IsNullOrWhiteSpace(objectExist))
			{
				return false;
			}

			return true;
		}

		private void treeView_ProdList_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
		{
			// Selecting on click with any mouse button makes the clicked node the one the context
			// menu items act on.
			this.treeView_ProdList.SelectedNode = e.Node;
		}

		private void contextMenuStrip_Expend_Opening(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (treeView_ProdList.SelectedNode == null)
			{
				this.openEDSFileToolStripMenuItem.Enabled = false;
				this.deleteDeviceToolStripMenuItem.Enabled = false;
				return;
			}

			this.openEDSFileToolStripMenuItem.Enabled = true;
			this.deleteDeviceToolStripMenuItem.Enabled = true;
		}

		private void openEDSFileToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			if (this.treeView_ProdList.SelectedNode.Tag == null || this.treeView_ProdList.SelectedNode.Tag.ToString() == "")
			{
				return;
			}
			string path = this.treeView_ProdList.SelectedNode.Tag.ToString();
			EdsParser edsParser = EdsParser.GetInstance();
			// The result holds one entry per known version of the device; zero means nothing is
			// opened, one opens the Tag path with the shell's associated program, and more shows a
			// chooser dialog.
			Dictionary<string, string> versionedDevice = edsParser.GetAllEdsVersionFromXmlList(path, ProjectInfo.GetEdsXmlListPath());

			if (versionedDevice.Count == 0)
				return;

			if (versionedDevice.Count > 1)
			{
				EdsOpening edsOpening = new EdsOpening(ref versionedDevice, this.treeView_ProdList.SelectedNode.Text);
				edsOpening.ShowDialog();
			}
			else
				Process.Start(this.treeView_ProdList.SelectedNode.Tag.ToString());
		}

		private void deleteEDSToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// A group node asks for confirmation once and then deletes every leaf beneath it
			// without further prompts; a leaf goes through DeleteEDS's own prompts and the tree is
			// rebuilt only when that returns true.
			if (this.treeView_ProdList.SelectedNode.Nodes.Count != 0)
			{
				DialogResult dr = XtraMessageBox.Show(Resource.Resx.MultiLanguage.GetString("EDSHandling", "DEL_EDS_WARNING"), Resource.Resx.MultiLanguage.GetString("Common", "WARNING"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
				if (dr == DialogResult.Yes)
				{
					RecursiveDelete(this.treeView_ProdList.SelectedNode);
					ParseProductList(SeriesName);
				}
			}
			else
			{
				if (DeleteEDS(this.treeView_ProdList.SelectedNode.Tag.ToString(), this.treeView_ProdList.SelectedNode.Text, true))
					ParseProductList(SeriesName);
			}
		}

		/// <summary>
		/// Only leaves are passed to DeleteEDS; group nodes stay until ParseProductList rebuilds
		/// the tree.
		/// </summary>
		private void RecursiveDelete(TreeNode node)
		{
			if (node.Nodes.Count == 0)
			{
				DeleteEDS(node.Tag.ToString(), node.Text, false);
				return;
			}
			foreach (TreeNode tmp in node.Nodes)
			{
				RecursiveDelete(tmp);
			}
		}

		/// <summary>
		/// Returns false when no version is found or the user cancels; with several versions and
		/// endNode true the EdsDeleting dialog handles deletion and its OK result becomes true.
		/// Otherwise every version is deleted, after a confirmation only when endNode is true.
		/// </summary>
		private bool DeleteEDS(string edsPath, string nodeName, bool endNode)
		{
			EdsParser edsParser = EdsParser.GetInstance();
			Dictionary<string, string> versionedDevice = edsParser.GetAllEdsVersionFromXmlList(edsPath, ProjectInfo.GetEdsXmlListPath());

			if (versionedDevice.Count == 0)
				return false;

			if (versionedDevice.Count > 1)
			{
				if (endNode)
				{
					EdsDeleting edsDeleting = new EdsDeleting(ref versionedDevice, nodeName);

					if (edsDeleting.ShowDialog() == DialogResult.OK)
					{
						return true;
					}

					return false;
				}
			}

			if (endNode)
			{
				DialogResult dr = XtraMessageBox.Show(Resource.Resx.MultiLanguage.GetString("EDSHandling", "DEL_EDS_WARNING"), Resource.Resx.MultiLanguage.GetString("Common", "WARNING"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning);

				if (dr == DialogResult.Yes)
				{
					foreach (KeyValuePair<string, string> pair in versionedDevice)
					{
						string devname = pair.Key;
						// For each version key, the entry is removed from the EDS XML list before
						// the .eds file is deleted, and the matching product and network icons are
						// deleted when present.
						string path = ProjectInfo.GetEdsPath() + devname + ".eds";
						if (File.Exists(path))
						{
							EdsParser edsParser2 = EdsParser.GetInstance();
							edsParser2.RemoveEdsFromXmlList(path, ProjectInfo.GetEdsXmlListPath());
							File.Delete(path);
						}

						if (File.Exists(ProjectInfo.GetEdsPath() + @"\Image\ProdIcon\" + devname + ".ico"))
						{
							File.Delete(ProjectInfo.GetEdsPath() + @"\Image\ProdIcon\" + devname + ".ico");
						}
						if (File.Exists(ProjectInfo.GetEdsPath() + @"\Image\ProdNetIcon\" + devname + ".png"))
						{
							File.Delete(ProjectInfo.GetEdsPath() + @"\Image\ProdNetIcon\" + devname + ".png");
						}
					}
				}
				else
				{
					return false;
				}
			}
			else
			{
				foreach (KeyValuePair<string, string> pair in versionedDevice)
				{
					string devname = pair.Key;
					string path = ProjectInfo.GetEdsPath() + devname + ".eds";
					if (File.Exists(path))
					{
						EdsParser edsParser2 = EdsParser.GetInstance();
						edsParser2.RemoveEdsFromXmlList(path, ProjectInfo.GetEdsXmlListPath());
						File.Delete(path);
					}

					if (File.Exists(ProjectInfo.GetEdsPath() + @"\Image\ProdIcon\" + devname + ".ico"))
					{
						File.Delete(ProjectInfo.GetEdsPath() + @"\Image\ProdIcon\" + devname + ".ico");
					}
					if (File.Exists(ProjectInfo.GetEdsPath() + @"\Image\ProdNetIcon\" + devname + ".png"))
					{
						File.Delete(ProjectInfo.GetEdsPath() + @"\Image\ProdNetIcon\" + devname + ".png");
					}
				}
			}

			return true;
		}

		private void treeView_ProdList_KeyDown(object sender, KeyEventArgs e)
		{
			if (this.treeView_ProdList.SelectedNode == null)
			{
				return;
			}

			if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Enter)
			{
				if (this.treeView_ProdList.SelectedNode.GetNodeCount(true) == 0)
					AddDevice(this.treeView_ProdList.SelectedNode);
			}
		}

		/// <summary>
		/// AddStation returning -1 stops here; for the ECAT protocol the new station is connected
		/// to node 0 as a CPU module, and for EIP its station info is shown in the network form's
		/// bottom tab.
		/// </summary>
		private void AddDevice(TreeNode node)
		{
			int index = this.MainForm.AddStation(node, null);
			if (index == -1)
				return;
			if (ProjectInfo.BuilderCode == NodeProtocol.ECAT)
			{
				ProjectInfo.GetOperator().AddConnection(0, index, NetworkNode.ModuleType.CPU, 0, false, -1);
			}

			if (ProjectInfo.BuilderCode == NodeProtocol.EIP)
			{
				NetworkNode.NodeInfo ni = ProjectInfo.GetOperator().GetNode(index);
				this.MainForm.GetNWForm().ShowBottomTab_StationInfo(ni, ni.CpuModule);
			}
		}
		#endregion

		#region Language Action
		/// <summary>
		/// Maps a trimmed product-function code to an English label; any other code is returned
		/// trimmed.
		/// </summary>
		string DisplayName(string tag)
		{
			string name = string.Empty;
			if (tag.Trim() == "AIO")
			{
				return "Analog I/O Module";
			}
			if (tag.Trim() == "DIO")
			{
				return "Digital I/O Module";
			}
			if (tag.Trim() == "NIO")
			{
				return "Network Module";
			}
			if (tag.Trim() == "MIO")
			{
				return "Motion Control Module";
			}
			if (tag.Trim() == "MBD")
			{
				return "Main Backplane";
			}
			if (tag.Trim() == "EBD")
			{
				return "Extenstion Backplane";
			}
			if (tag.Trim() == "PWR")
			{
				return "Power";
			}
			if (tag.Trim() == "TIO")
			{
				return "Temperature Measurement Module";
			}
			if (tag.Trim() == "CPU")
			{
				return "CPU";
			}
			return tag.Trim();
		}
		#endregion
	}
}
