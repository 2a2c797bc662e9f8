/*
 * Holds one entry as settable text fields for its index, type, size, offset, unit, value range,
 * flags and info data, plus four collections for its comments, names, info entries and properties.
 * Nothing here parses or checks a value, so callers do that.
 */
namespace Obledex.ESIPaser.EntityDataModel
{
    using System;
    using System.Collections.Generic;

    public partial class ObjectType
    {
        /// <summary>
        /// Object dictionary entry; all child collections start empty.
        /// </summary>
        public ObjectType()
        {
            // Because these are HashSets, adding an element the set already holds under its
            // equality leaves the count unchanged.
            this.ObjectType_Comment = new HashSet<ObjectType_Comment>();
            this.ObjectType_Name = new HashSet<ObjectType_Name>();
            this.ObjectType_ObjectInfoType = new HashSet<ObjectType_ObjectInfoType>();
            this.ObjectType_PropertyType = new HashSet<ObjectType_PropertyType>();
        }

        public long id { get; set; }
        /// <summary>
        /// Index and sub-index are text, so comparisons are string comparisons unless parsed.
        /// </summary>
        public string Index { get; set; }
        public string Type { get; set; }
        public string SubIdx { get; set; }
        public string BitSize { get; set; }
        public string BitOffs { get; set; }
        public string InfoUnit { get; set; }
        public string DefaultValue { get; set; }
        /// <summary>
        /// Range checks need parsing first: compared as strings, "10" sorts before "9".
        /// </summary>
        public string MinValue { get; set; }
        public string MaxValue { get; set; }
        /// <summary>
        /// Category, access and related flags are kept as plain text.
        /// </summary>
        public string Flags_Category { get; set; }
        public string Flags_Access { get; set; }
        public string Flags_PdoMapping { get; set; }
        public string Flags_Object2String { get; set; }
        public string InfoType_MinData { get; set; }
        public string InfoType_MaxData { get; set; }
        public string InfoType_DefaultData { get; set; }

        /// <summary>
        /// The setters are public, so assigning null replaces the empty set and a later Add call
        /// would throw.
        /// </summary>
        public virtual ICollection<ObjectType_Comment> ObjectType_Comment { get; set; }
        public virtual ICollection<ObjectType_Name> ObjectType_Name { get; set; }
        public virtual ICollection<ObjectType_ObjectInfoType> ObjectType_ObjectInfoType { get; set; }
        public virtual ICollection<ObjectType_PropertyType> ObjectType_PropertyType { get; set; }
    }
}
