/*
 * Holds one named parameter group read from an EDS file: its name and the numbers of the
 * parameters it lists, in file order.
 */
using System;
using System.Collections.Generic;

namespace EIPBuilder.Parameter
{
    [Serializable]
    public class EdsGroup
    {
        public EdsGroup(string name, List<uint> items)
        {
            this.Name = name;
            this.Items = items;
        }

        public string Name { get; set; }
        public List<uint> Items { get; set; }
    }
}
