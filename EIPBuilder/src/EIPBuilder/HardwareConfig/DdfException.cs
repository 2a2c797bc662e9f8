/*
 * Holds the exception section of a DDF: a firmware-version value and an initially empty list of
 * Error entries, each with code and description values.
 */
using System.Collections.Generic;

namespace EIPBuilder.HardwareConfig
{
    public class DdfException
    {
        public MutileValue FWVer = new MutileValue();       
        public List<Error> m_Error = new List<Error>();          
    }

    public class Error
    {
        public int index = -1;
        public MutileValue Code = new MutileValue();
        public MutileValue DescrName = new MutileValue();

    }
}
