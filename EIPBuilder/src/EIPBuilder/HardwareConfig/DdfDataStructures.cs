/*
 * Gathers one instance of each DDF section (file, product, parameter, communication, register and
 * exception) plus a free-text string into one object. The constructor creates every part, so a new
 * instance has no null section and an empty m_UserDefine.
 */
using System;

namespace EIPBuilder.HardwareConfig
{
    [Serializable]
    public class DdfDataStructures
    {
        public DdfFile m_File;
        public DdfProduct m_Product;
        public DdfParameter m_Parameter;
        public DdfCommunication m_Communication;
        public DdfRegister m_Register;
        public DdfException m_Exception;
        public String m_UserDefine;

        public DdfDataStructures()
        {
            m_File = new DdfFile();
            m_Product = new DdfProduct();
            m_Parameter = new DdfParameter();
            m_Communication = new DdfCommunication();
            m_Register = new DdfRegister();
            m_Exception = new DdfException();
            m_UserDefine = String.Empty;
        }
    }
}
