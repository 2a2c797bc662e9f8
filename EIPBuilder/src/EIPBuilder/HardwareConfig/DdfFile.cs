/*
 * Models the file section of a DDF as a small tree. DdfFile wraps one Content, which holds a
 * single BuilderDescr of date, time, version and revision values plus a list of DDFDescr entries.
 * Every member is created inline, so a fresh DdfFile has no null parts.
 */
using System.Collections.Generic;

namespace EIPBuilder.HardwareConfig
{
    public class DdfFile
    {
        public Content m_Content = new Content();
    }

    public class Content
    {
        public BuilderDescr BuilderDescr = new BuilderDescr(); 
        public List<DDFDescr> DDFDescrList = new List<DDFDescr>();
    }

    public class BuilderDescr
    {
        public MutileValue DescText = new MutileValue();
        public MutileValue CreateDate = new MutileValue();
        public MutileValue CreateTime = new MutileValue();
        public MutileValue ModDate = new MutileValue();
        public MutileValue ModTime = new MutileValue();
        public MutileValue BuilderVer = new MutileValue();
        public MutileValue Revision = new MutileValue();
        public MutileValue DDFSpecVer = new MutileValue();
    }

    public class DDFDescr
    {
        public int index = -1;
        public MutileValue Name = new MutileValue();
        public MutileValue ContentName = new MutileValue();

    }

}
