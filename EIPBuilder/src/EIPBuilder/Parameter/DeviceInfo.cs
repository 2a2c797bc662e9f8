/*
 * Pairs a port index with a creation-time string, both set once by the constructor.
 */
using EIPBuilder.Parameter;

namespace EIPBuilder.Parameter
{
    public class DeviceInfo
    {
        public int PortIndex { get; set; }
        public string CreateTime { get; set; }

        public DeviceInfo(int portIndex, string createTime)
        {
            PortIndex = portIndex;
            CreateTime = createTime;
        }
    }
}
