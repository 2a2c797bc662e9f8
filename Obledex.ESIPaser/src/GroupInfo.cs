/*
 * A Group element of an ESI file: its type, its names and comments in each language, and its 16x14
 * image.
 */
using System;
using System.Collections.Generic;

namespace Obledex.ESIPaser
{
    [Serializable]
    public class GroupInfo
    {
        public String Type { get; set; }

        /// <summary>
        /// No constructor fills this or CommentList, so both stay null until set.
        /// </summary>
        public List<NameTypeInfo> NameList { get; set; }

        public List<NameTypeInfo> CommentList { get; set; }

        public String Image16x14 { get; set; }

        public String ImageFile16x14 { get; set; }

        public String ImageData16x14 { get; set; }
    }
}
