/*
 * Declares serializable enumerations for access rights, PDO mapping and direction, port type and
 * transitions. PdoType also has alias members that share the TxPdo or RxPdo values, so Enum.Parse
 * turns several spellings into one of just two values.
 */
using System;
using System.Xml.Serialization;

namespace Obledex.ESIPaser
{
    [Serializable]
    public enum Access
    {
        Ro,

        Rw,

        Wo,
    }

    [Serializable]
    public enum PdoMapping
    {

        None,

        TxPdo,

        RxPdo,

        TxOrRxPdo,
    }

    [Serializable]
    public enum PdoType
    {
        TxPdo,

        RxPdo,

        /// <summary>
        /// Other spellings used by the ECAT forms, by the PDO list they read (TxPdoSections or
        /// RxPdoSections).
        /// </summary>
        TXPDO = TxPdo,
        TxPDO = TxPdo,
        Tx = TxPdo,
        Input = TxPdo,
        Inputs = TxPdo,
        /// <summary>
        /// Case matters here: OutPut parses to TxPdo while Output parses to RxPdo, so parsing these
        /// names must stay case-sensitive.
        /// </summary>
        OutPut = TxPdo,

        RXPDO = RxPdo,
        RxPDO = RxPdo,
        Rx = RxPdo,
        Output = RxPdo,
        Outputs = RxPdo,
        InPut = RxPdo,
    }

    [Serializable]
    public enum PortType
    {

        MII,

        EBUS,

        NONE,
    }

    [Serializable]
    public enum Trans
    {

        IP,

        PS,

        SO,

        SP,

        OS,
    }
}
