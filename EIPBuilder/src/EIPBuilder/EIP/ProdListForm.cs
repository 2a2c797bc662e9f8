/*
 * Fills the device tree from one of two sources, chosen by ProjectInfo.BuilderCode. ECAT reads
 * ESICache.xml under the EtherCAT project path and nests devices under vendor and group nodes.
 * Other protocols read the EDS product catalog and hand each entry to the base class's
 * AddNodeToTreeView. ParseProductList clears and refills the tree between BeginUpdate and
 * EndUpdate, and sorts it afterwards even when parsing throws. RefreshProductList stores a physics
 * filter that stays in force for every later ECAT parse until it is set again.
 */
namespace EIPBuilder.EIP
{
	using EIPBuilder.Utility;
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Windows.Forms;
	using System.Xml.Linq;
	using DevExpress.XtraEditors;

	/// <summary>
	/// 產品清單 (主視窗右側): EIP 模式列出 File Manager 安裝的 EDS 裝置 (產品目錄 ProdCatalog.edsit),
	/// ECAT 模式列出 ESI 裝置 (ESICache.xml). 拖曳或雙擊裝置即加入網路.
	/// 與 HwProdListForm (硬體設定的 DDF 產品清單) 共用畫面與操作.
	/// </summary>
	public class ProdListForm : HwProdListForm
	{
		/// <summary>ECAT 裝置節點的 Tag 是 Dictionary, 這些鍵放裝置的檔案路徑</summary>
		public const string TAGMAP_ESI_INI_FILE_PATH = "ESI_INI_FILE_PATH";
		public const string TAGMAP_ESI_XML_FILE_PATH = "ESI_XML_FILE_PATH";

		int currentNodeId = -1;
		/// <summary>
		/// Null or empty lists every ESI device; otherwise it holds the characters that a device's
		/// Physics must start with.
		/// </summary>
		string filterPhysics = null;

		public ProdListForm(Form callingForm)
			: base(callingForm)
		{
		}

		public void SetCurrectNodeId(int nodeId)
		{
			currentNodeId = nodeId;
		}

		/// <summary>
		/// ECAT: 只列出能接在所選從站之後的裝置 (裝置的第一個埠的實體層是從站的實體層之一)
		/// </summary>
		public void RefreshProductList(string physics, uint vendorId)
		{
			filterPhysics = physics;
			ParseProductList(null);
		}

		public override void ParseProductList(string SeriesName)
		{
			TreeView tree = GetProductList();
			try
			{
				// The tree is cleared before BeginUpdate, and the finally block always calls
				// EndUpdate and sorts, so a parse that fails halfway still shows its partial tree
				// sorted.
				tree.Nodes.Clear();
				tree.ImageList = imageList;
				tree.BeginUpdate();
				if (ProjectInfo.BuilderCode == NodeProtocol.ECAT)
					ParseEsiList(tree);
				else
					ParseEdsList();
			}
			catch (Exception ex)
			{
				// Any file or XML error is shown in full instead of being thrown, and the nodes
				// added before the failure stay in the tree.
				XtraMessageBox.Show(ex.ToString());
			}
			finally
			{
				tree.EndUpdate();
				// Sorting by node text orders vendors, classes, groups and devices alphabetically,
				// whatever their order in the files.
				tree.Sort();
			}
		}

		/// <summary>
		/// 產品目錄: ProdCatalog / ProdVendor[VendorName] / ProdClass[ClassName] / EdsName...[ProdName]
		/// </summary>
		void ParseEdsList()
		{
			string catalogPath = ProjectInfo.GetEdsXmlListPath();
			if (!File.Exists(catalogPath))
				return;
			XElement root = XElement.Parse(File.ReadAllText(catalogPath));
			foreach (XElement vendor in root.Elements())
			{
				string vendorName = (string)vendor.Attribute("VendorName") ?? vendor.Name.LocalName;
				foreach (XElement prodClass in vendor.Elements())
				{
					string className = (string)prodClass.Attribute("ClassName") ?? prodClass.Name.LocalName;
					foreach (XElement eds in prodClass.Elements())
					{
						// The file name follows the "EdsName" prefix in the element name:
						// EdsNameABC gives ABC and the path GetEdsPath() + "ABC.eds". A shorter
						// element name makes Substring throw, which ends the whole parse in the
						// catch.
						string edsName = eds.Name.LocalName.Substring("EdsName".Length);
						string prodName = (string)eds.Attribute("ProdName") ?? edsName;
						AddNodeToTreeView(vendorName, className, prodName, "", ProjectInfo.GetEdsPath() + edsName + ".eds");
					}
				}
			}
		}

		/// <summary>
		/// ESI 快取: ESICache / Devices / Device (VendorID, ProductCode, RevisionNo, DeviceIdx, Name, Physics, GroupID, IniPath, XmlPath), 依廠商與群組分類
		/// </summary>
		void ParseEsiList(TreeView tree)
		{
			string cachePath = ProjectInfo.EcatProjectPath + "\\ESICache.xml";
			// A missing cache file or Devices element leaves the tree empty and shows no message.
			if (!File.Exists(cachePath))
				return;
			Dictionary<string, string[]> vendorDic = CreateVendorDic();
			XElement root = XElement.Parse(File.ReadAllText(cachePath));
			XElement devices = root.Element("Devices");
			if (devices == null)
				return;
			foreach (XElement device in devices.Elements("Device"))
			{
				string physics = (string)device.Element("Physics") ?? "";
				// With a filter set, only the first character of the device's Physics is tested.
				// With filter "AB", Physics "BX" passes, "CX" is skipped, and an empty Physics is
				// always skipped.
				if (!string.IsNullOrEmpty(filterPhysics) && (physics == "" || filterPhysics.IndexOf(physics[0]) < 0))
					continue;
				string vendorId = (string)device.Element("VendorID") ?? "";
				// A vendor ID that is not in the dictionary shows the raw ID as the vendor node
				// text.
				string vendorName = vendorDic.ContainsKey(vendorId) ? vendorDic[vendorId][0] : vendorId;
				string group = (string)device.Element("GroupID") ?? "";
				string name = (string)device.Element("Name") ?? "";

				// Vendor and group nodes are keyed by their own text, so each one is created once
				// and reused for later devices; an empty GroupID gives a group node with empty
				// text.
				TreeNode vendorNode = tree.Nodes.ContainsKey(vendorName) ? tree.Nodes[vendorName]
					: tree.Nodes.Add(vendorName, vendorName, ICON_TYPE, ICON_TYPE);
				TreeNode groupNode = vendorNode.Nodes.ContainsKey(group) ? vendorNode.Nodes[group]
					: vendorNode.Nodes.Add(group, group, ICON_TYPE, ICON_TYPE);
				// 鍵: 裝置序號_廠商碼產品碼版本 (十進位), 掃描加入從站時以此尋找 (ECATScanForm)
				string key = (string)device.Element("DeviceIdx") + "_" + vendorId + (string)device.Element("ProductCode") + (string)device.Element("RevisionNo");
				TreeNode deviceNode = groupNode.Nodes.Add(key, name, ICON_UNKNOW, ICON_UNKNOW);
				Dictionary<string, string> pathDict = new Dictionary<string, string>();
				// The cached path is appended to EcatProjectPath with no separator added.
				pathDict[TAGMAP_ESI_INI_FILE_PATH] = ProjectInfo.EcatProjectPath + (string)device.Element("IniPath");
				pathDict[TAGMAP_ESI_XML_FILE_PATH] = ProjectInfo.EcatProjectPath + (string)device.Element("XmlPath");
				deviceNode.Tag = pathDict;
			}
		}
	}
}
