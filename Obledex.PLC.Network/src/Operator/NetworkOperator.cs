/*
 * Wraps a single NetworkOperatorImp built from a network and a yes/no question callback, and hands
 * it out through one property per operator interface. Every property returns that same instance,
 * so the Node, Line, Connection, Ui, Project and protocol-specific views all act on shared state,
 * and a change made through one view is visible through the others.
 */
using System;
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Language;
using Obledex.PLC.Network.DeviceBase;
using Obledex.PLC.Network.Structure;
using Obledex.PLC.ProjectFile.V0003;

namespace Obledex.PLC.Network.Operator {
    public class NetworkOperator {
        private readonly NetworkOperatorImp _networkOperatorImp;

        /// <summary>
        /// Both arguments go straight to the NetworkOperatorImp constructor; this class keeps no
        /// other state.
        /// </summary>
        public NetworkOperator(Structure.Network network, Func<string, string, bool> askYesNoQuestion) {
            this._networkOperatorImp = new NetworkOperatorImp(network, askYesNoQuestion);
        }

        public INetworkOperatorCanopen CANopen {
            get => this._networkOperatorImp;
        }
        public INetworkOperatorConnection Connection {
            get => this._networkOperatorImp;
        }
        public INetworkOperatorEcat EtherCAT {
            get => this._networkOperatorImp;
        }
        public INetworkOperatorEip EtherNetIP {
            get => this._networkOperatorImp;
        }
        public INetworkOperatorIolink IOLink {
            get => this._networkOperatorImp;
        }
        public INetworkOperatorLine Line {
            get => this._networkOperatorImp;
        }
        public INetworkOperatorNetwork Network {
            get => this._networkOperatorImp;
        }
        public INetworkOperatorNode Node {
            get => this._networkOperatorImp;
        }
        public INetworkOperatorProject Project {
            get => this._networkOperatorImp;
        }
        public INetworkOperatorUi Ui {
            get => this._networkOperatorImp;
        }
    }
}
