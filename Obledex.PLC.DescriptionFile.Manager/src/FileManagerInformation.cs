using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace Obledex.PLC.DescriptionFile.Manager
{
	/// <summary>
	/// Each instance takes the next ID from a process-wide counter, so IDs are unique only within
	/// one run and restart at 1 after each launch.
	/// </summary>
	public class FileManagerInformation
	{
		/// <summary>
		/// 採用原因：
		///		1. 連線會使用到Device自動iD來串聯Module
		///		2. 防止資料庫的ID 重複
		/// </summary>
		private static int _autoId = 1;
		/// <summary>
		/// 用於計算此檔案是否為新增/Update
		/// Default：true
		/// </summary>
		public bool StatusValue { get; set; } = true;
		public List<string> SupportBackplaneFileList { get; set; } = new List<string>();
		public List<string> SupportPowerFileList { get; set; } = new List<string>();
		/// <summary>
		/// 增加 Status enum後得方式建立
		/// </summary>
		/// <param name="filePath"></param>
		/// <param name="parentId"></param>
		public FileManagerInformation(string filePath,int parentId = 0)
		{
			ParentID = parentId;
			// The counter is read and incremented without locking, so concurrent construction can
			// hand out the same ID twice.
			ID = _autoId++;
			// A parent ID of 0 marks a root node; real IDs start at 1, so no node has ID 0.
			IsRoot = parentId == 0;
			SourceFilePath = filePath;

			Visible = true;
		}
		/// <summary>
		/// 用於NodeCollectionInfo 顯示跳線而使用的
		/// </summary>
		/// <param name="parentId"></param>
		public FileManagerInformation(int parentId = 0)
		{
			ParentID = parentId;
			ID = _autoId++;
			// This constructor leaves SourceFilePath null, which makes FileName return null as
			// well.
			IsRoot = parentId == 0;

			Visible = true;
		}
		/// <summary>
		/// 檢查 此FileManagerInformation 是否有被選取，用於建構拓墣時需要判別
		/// </summary>
		public bool Checked { get; set; }
		/// <summary>
		/// 此數值可用於判別，此FileManagerInformation
		/// 是否有設定過正確的 DeviceName 與 FilePath
		/// </summary>
		public string DeviceName { get; set; }
		/// <summary>
		/// 檔名，以SourceFilePath加以計算而得
		/// </summary>
		public string FileName
		{
			get
			{
				// Path.GetFileName throws on invalid path characters, e.g. "C:\\dev\\a.eds" yields
				// "a.eds".
				return Path.GetFileName(SourceFilePath);
			}
		}
		/// <summary>
		///檔案來源的路徑
		/// </summary>
		public string SourceFilePath { get; set; }
		public string VendorName { get; set; }
		/// <summary>
		/// 為了繁雜的EDS判斷，以Version來判斷吧
		/// </summary>
		public string Version { get; set; }
		/// <summary>
		/// <para>裝置的類型</para>
		/// Refrence : DeviceSeries
		/// </summary>
		public string DeviceSeries { get; set; }
		public Bitmap Status { get; set; } = null;
		public string Message { get; set; } = null;
		public  Common.Interface.DescriptionFile.IFileInfo GetDeviceUnique { get; set; } = null;

		/// <summary>
		/// 表示是否為唯讀， Default false
		/// </summary>
		public bool IsReadOnly { get; set; } = false;

		public bool IsRoot { get; }

		public Bitmap Image { get; set; } = null;
		public int ID { get;  }
		public int ParentID { get;  }
		/// <summary>
		/// 是否使用 - ResetLinkage操作後,用於判別是否為Invalid	
		/// </summary>
		public bool IsModuleUsed { get; set; } = false;

		public bool Visible { get; set; }
	}
}
