/*
 * Holds the records kept per document tab and per data-exchange connection table. Each class has a
 * parameterless constructor beside one that sets every property, so it can be created either empty
 * or fully filled.
 */
using System;
using EIPBuilder.NetworkNode;

namespace EIPBuilder.EIP
{
    /// <summary>
    /// 存檔時記錄的一個文件分頁 (tabslist): 標題, 是否為網路分頁, 是否為作用中的分頁
    /// </summary>
    [Serializable]
    public class TabParam
    {
        public string Name { get; set; }
        public bool IsNwForm { get; set; }
        public bool IsActive { get; set; }

        public TabParam()
        {
        }

        public TabParam(string name, bool isNwForm, bool isActive)
        {
            Name = name;
            IsNwForm = isNwForm;
            IsActive = isActive;
        }
    }

    /// <summary>
    /// 資料交換分頁 (NWDEForm) 中一個連線的表 (tabsparam): 線路名稱與連線
    /// </summary>
    [Serializable]
    public class NWDEParam
    {
        public string Name { get; set; }
        public ConnectionInfo Connection { get; set; }

        public NWDEParam()
        {
        }

        public NWDEParam(string name, ConnectionInfo connection)
        {
            Name = name;
            Connection = connection;
        }
    }
}
