// Stand-in for the maker's Delta.IO.DDF_Elements: one element of a device description (DDF) as
// DDFParser gives it, with its attributes and child elements.
using System.Collections.Generic;

namespace Delta.IO
{
    public class DDF_Elements
    {
        public string ElementName { get; set; } = "";
        public Dictionary<string, string> Attributes { get; set; } = new Dictionary<string, string>();
        public List<DDF_Elements> ChildElements { get; set; } = new List<DDF_Elements>();
    }
}
