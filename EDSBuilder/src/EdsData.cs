/*
 * Holds the program's single shared store: one list of section formats and one list of section
 * data. Every object that reads Instance works on these same two lists.
 */
using System.Collections.Generic; 
using EDS_Builder.Format; 

namespace EDS_Builder
{
    internal class EdsData
    {
        #region Declare

        public List<SectionFormatInfo> FormatList;
        public List<SectionInfo> EdsInfo; 

        #endregion

        #region Constructor

        private static EdsData ObjInstance;
        private EdsData()
        {
            FormatList = new List<SectionFormatInfo>();
            EdsInfo = new List<SectionInfo>();

            ObjInstance = this;
        }

        /// <summary>
        /// The first read creates the object and every later read returns that same object.
        /// </summary>
        public static EdsData Instance
        {
            get
            {
                if(ObjInstance == null)
                {
                    ObjInstance = new EdsData();
                }
                return ObjInstance;
            }
        }
        #endregion
    }
}
