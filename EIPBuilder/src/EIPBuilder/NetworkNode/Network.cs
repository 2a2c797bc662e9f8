/*
 * Holds the network's node, line and connection lists and a shared default instance. The
 * parameterless constructor registers itself as that instance and creates the observer list.
 * TempInstance builds an independent copy that neither replaces the default nor gets an observer
 * list.
 */
using System.Collections.Generic;
using Delta;
using DevExpress.XtraEditors;
using EIPBuilder.Utility;

namespace EIPBuilder.NetworkNode
{
    public class Network
    {
        public System.Collections.Generic.List<INetwork_Observer> Observers;

        #region Singleton object

        // EIP Editor mode is Singleton object
        private static Network objInstance;

        #endregion

        public List<NodeInfo> Nodes { get; set; }

        public List<LineInfo> Lines { get; set; }

        public List<ConnectionInfo> Connections { get; set; }

        /// <summary>
        /// 用來記錄目前node id最大值的變數
        /// </summary>
        public int _autoNodeId = -1;

        /// <summary>
        /// 用來記錄目前line id最大值的變數
        /// </summary>
        public int _autoLineId = -1;
       
        /// <summary>
        /// Every call replaces the shared instance, so Instance returns the most recently
        /// constructed Network.
        /// </summary>
        public Network()
        {
            Nodes = new List<NodeInfo>();
            Lines = new List<LineInfo>();
            Connections = new List<ConnectionInfo>();
            objInstance = this;
            Observers = new System.Collections.Generic.List<INetwork_Observer>();
        }

        public Network(bool TempInstance)
        {
            Nodes = new List<NodeInfo>();
            Lines = new List<LineInfo>();
            Connections = new List<ConnectionInfo>();
        }

        #region Singleton 不提供賦值功能(IO Load 以外使用kill就好)

        public static Network Instance
        {
            get
            {
                // Constructs a Network only when none exists yet; that constructor stores itself
                // in objInstance.
                return objInstance ?? (objInstance = new Network());
            }
        }

        public static Network TempInstance
        {
            get
            {
                // Gives a new object on each read, with Observers left null.
                return new Network(true);
            }
        }

        #endregion

    }
}
