using System.Collections.Generic;
using System.Linq;
using EIPBuilder.Utility;

namespace EIPBuilder.Parameter
{
    /// <summary>
    /// The parameters of each EDS file as parsed once, so a file is read a single time however
    /// many modules use it.
    /// </summary>
    public class DefaultEdsCache
    {
        private static readonly DefaultEdsCache instance = new DefaultEdsCache();
        private readonly Dictionary<string, DefaultEdsParam> cache = new Dictionary<string, DefaultEdsParam>();

        public static DefaultEdsCache Instance
        {
            get { return instance; }
        }

        public bool IsExists(string edsPath)
        {
            return edsPath != null && cache.ContainsKey(edsPath);
        }

        public void AddToCache(string edsPath, List<EdsGroup> groups, Dictionary<uint, EdsParaItem> parameters)
        {
            cache[edsPath] = new DefaultEdsParam(edsPath, groups, parameters);
        }

        /// <summary>
        /// The cached groups and parameters of the file; copies that the caller may change, or the
        /// cached objects themselves when it only reads them.
        /// </summary>
        public void GetDataFromCache(string edsPath, ref List<EdsGroup> groups, ref Dictionary<uint, EdsParaItem> parameters, bool isReadonly)
        {
            DefaultEdsParam data = cache[edsPath];
            if (isReadonly)
            {
                groups = data.Groups;
                parameters = data.Parameters;
                return;
            }
            groups = data.Groups.ConvertAll(DataHandling.DeepClone);
            parameters = data.Parameters.ToDictionary(entry => entry.Key, entry => DataHandling.DeepClone(entry.Value));
        }
    }
}
