/*
 * A row for one description file in a parent and child list, with display fields and a link to its
 * IFileInfo. At construction each instance takes the next number from a static counter as its ID,
 * and a ParentID of 0 marks it as a root.
 */
using System.Drawing;
using System.ComponentModel.DataAnnotations;

using Obledex.PLC.Common.Interface.DescriptionFile;

namespace Obledex.PLC.DescriptionFile.Manager
{
    public sealed class FileInformation
    {
        // It's for set id 
        private static int _autoId = 1;

        public int ID { get; }

        public int ParentID { get; }

        public bool IsCheck { get; set; }

        #region - Property Declaration-

        public string FileName { get; set; }

        public string VendorName { get; set; }

        public string DeviceName { get; set; }

        public string Version { get; set; }


        public Image ProductImage { get; set; }


        /// <summary>
        /// AutoGenerateField = false keeps this member out of automatically generated fields or
        /// columns.
        /// </summary>
        [Display(AutoGenerateField = false)]
        public Image Status { get; set; }

        public string Message { get; set; }


        [Display(AutoGenerateField = false)]
        public bool IsReadOnly { get; set; }

        [Display(AutoGenerateField = false)]
        public IFileInfo FileInfo { get; set; }


        [Display(AutoGenerateField = false)]
        public bool IsRoot { get;}

        #endregion - Property Declaration-

        #region - Constructor Declaration -
        public FileInformation(int parentId = 0)
        {
            // Set parent id.
            ParentID = parentId;

            // Set id.
            ID = _autoId++;

            // new FileInformation() gives ParentID 0 and IsRoot true, while new FileInformation(5)
            // is a child of the row whose ID is 5.
            IsRoot = parentId == 0;
        }
        #endregion - Constructor Declaration -
    }

}
