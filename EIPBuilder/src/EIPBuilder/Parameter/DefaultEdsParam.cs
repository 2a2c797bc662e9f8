/*
 * Stores an EDS path with groups and uint-keyed parameters, running each group and each parameter
 * value through DataHandling.DeepClone when constructed.
 */
using System.Collections.Generic;
using System.Linq;
using EIPBuilder.Utility;

namespace EIPBuilder.Parameter
{
    public class DefaultEdsParam
    {
        public string EdsPath { get; set; }
        /// <summary>
        /// The only constructor replaces both initial collections.
        /// </summary>
        public List<EdsGroup> Groups = new List<EdsGroup>();
        public Dictionary<uint, EdsParaItem> Parameters = new Dictionary<uint, EdsParaItem>();

        public DefaultEdsParam(string edsPath, List<EdsGroup> groups, Dictionary<uint, EdsParaItem> parameters)
        {
            EdsPath = edsPath;
            // A null groups or parameters argument throws here or on the next line.
            Groups = groups.ConvertAll(DataHandling.DeepClone);
            Parameters = parameters.ToDictionary(entry => entry.Key, entry => DataHandling.DeepClone(entry.Value));
        }
    }
}
