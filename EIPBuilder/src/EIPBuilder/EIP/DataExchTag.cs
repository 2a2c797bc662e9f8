/*
 * Loads tag definitions from a comma-separated file in the project folder into
 * SlaveDataExchTagDic, keyed by tag name. AddTagToDataExchTagDic skips the header row, takes name,
 * address and type text from the row's columns, and turns the type into a byte length through
 * FindLengthofTAG. For array types FindLengthofTAG hands off to CheckIsArrayType, which multiplies
 * the element count by the element size found by calling FindLengthofTAG again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using EIPBuilder.Utility;

namespace EIPBuilder.EIP
{
  public  class EIPTAG
    {
        /// <summary>
        /// Tag Hex Addr
        /// </summary>
        public string Address {get;set;}

        /// <summary>
        /// Tag Lenght
        /// </summary>
        public ushort  Length {get;set;}
    }

    public static class DataExchTag
    {
        public static List<byte> DeleteConnWhenMonitor = new List<byte>();

        /// <summary>
        /// Filled by AddTagToDataExchTagDic; a repeated name in column 1 makes Dictionary.Add throw
        /// and stops the load part-way.
        /// </summary>
        public static Dictionary<string, EIPTAG> SlaveDataExchTagDic = new Dictionary<string, EIPTAG>();

        /// <summary>
        /// tag列表读取
        /// </summary>
        public static void AddTagToDataExchTagDic()
        {

            int lineIndex = 0;
            // Cleared first so each call rebuilds the dictionary from the file alone; if the file
            // is missing it stays empty.
            SlaveDataExchTagDic.Clear();
            string line;
            #region 如果路径中的文件存在，那么打开文件读指定的信息
            string filepath = ProjectInfo.IspProjectPath + "\\" + ProjectInfo.IspProjectName + ProjectInfo.EIP_TAG;
            if (File.Exists(filepath))
            {
                StreamReader sr = new StreamReader(filepath);
                while ((line = sr.ReadLine()) != null)
                {
                    string key = "";
                    // Row 0 is the header and is skipped.
                    if (lineIndex > 0)
                    {
                        EIPTAG eiptag = new EIPTAG();
                        string[] arr = line.Split(new char[] { ',' });
                        for (int i = 0; i < arr.Length; i++)
                        {
                            // Column 1 is the key, column 2 the address and column 3 the type; a
                            // row with fewer columns keeps the key empty or Length at 0.
                            if (i == 1)
                                key = arr[i];
                            else if (i == 2)
                            {
                                // A blank address column leaves Address null.
                                if (!string.IsNullOrWhiteSpace(arr[i]))
                                    eiptag.Address = arr[i];
                            }
                            else if (i == 3)
                                eiptag.Length = Convert.ToUInt16(FindLengthofTAG(arr[i]));

                        }
                        SlaveDataExchTagDic.Add(key, eiptag);//操作结果添加为一条记录
                    }
                    lineIndex++;
                }
                sr.Close();
            }
            #endregion
        }

        /// <summary>
        /// 基本数据类型判断或者数组判断
        /// </summary>
        /// <param name="typeStr"></param>
        /// <returns></returns>
        private static int FindLengthofTAG(string typeStr)
        {
            //基本数据类型
            int eiptag = 0;
            // BOOL takes 2 bytes like WORD and INT; a type that is not listed and not an array
            // gives 0.
            if (typeStr.Equals("BOOL"))
            {
                eiptag = 2;
            }
            else if (typeStr.Equals("WORD") || typeStr.Equals("INT"))
            {
                eiptag = 2;
            }
            else if (typeStr.Equals("DWORD") || typeStr.Equals("DINT") || typeStr.Equals("REAL"))
            {
                eiptag = 4;
            }
            else if (typeStr.Equals("LWORD") || typeStr.Equals("LINT") || typeStr.Equals("LREAL"))
            {
                eiptag = 8;
            }
            //进行数组判断,判断依据: "ARRAY"
            if (typeStr.Contains("ARRAY"))
            {
                //进行数组长度运算
                return CheckIsArrayType(typeStr);
            }
            return eiptag;
        }

        /// <summary>
        /// For "ARRAY [10] OF INT", TrimStart strips leading characters from the set A, R, Y, space
        /// and [, leaving "10] OF INT"; the text before ']' gives 10, and the fourth
        /// space-separated word "INT" gives 2, so the result is 20.
        /// </summary>
        private static int CheckIsArrayType(string typeStr)
        {
            //进行数值截取
            string new1 = typeStr.TrimStart("ARRAY [".ToCharArray());
            new1 = new1.Split(new char[] { ']' })[0];
            int index = Convert.ToInt16(new1);
            //类型筛选
            string type = typeStr.Split(new char[] { ' ' })[3];
            // The caller passes this product to Convert.ToUInt16, which throws when it exceeds
            // 65535.
            return index * FindLengthofTAG(type);
        }

      
    }
}
