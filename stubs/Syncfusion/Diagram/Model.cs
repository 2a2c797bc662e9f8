// Stand-in for the Syncfusion WinForms Diagram (Syncfusion.Windows.Forms.Diagram), written from how the EIP Builder calls it:
// the model, the root group of a diagram's nodes with the document's size and background, and the events
// it raises (a node about to be inserted or removed, which a handler may cancel, and a node moved).
using System;
using System.ComponentModel;
using System.Drawing;

namespace Syncfusion.Windows.Forms.Diagram
{
    public enum CollectionExChangeType
    {
        Insert,
        Remove
    }

    public class CollectionExEventArgs : EventArgs
    {
        public CollectionExEventArgs(CollectionExChangeType changeType, object element)
        {
            ChangeType = changeType;
            Element = element;
        }

        public CollectionExChangeType ChangeType { get; }
        public object Element { get; }
        public bool Cancel { get; set; }
    }

    public delegate void CollectionExEventHandler(CollectionExEventArgs evtArgs);

    public class PinPointChangedEventArgs : EventArgs
    {
        public PinPointChangedEventArgs(Node nodeAffected)
        {
            NodeAffected = nodeAffected;
        }

        public Node NodeAffected { get; }
    }

    public delegate void PinPointChangedEventHandler(PinPointChangedEventArgs evtArgs);

    public class ModelEventSink
    {
        public event CollectionExEventHandler NodeCollectionChanging;
        public event PinPointChangedEventHandler PinPointChanged;

        internal bool RaiseNodeCollectionChanging(CollectionExEventArgs args)
        {
            NodeCollectionChanging?.Invoke(args);
            return !args.Cancel;
        }

        internal void RaisePinPointChanged(Node node)
        {
            PinPointChanged?.Invoke(new PinPointChangedEventArgs(node));
        }
    }

    public class Model : Group, ISupportInitialize
    {
        private int updateLock;
        private bool changedInUpdate;
        private PageSize documentSize;

        public Model()
        {
            BackgroundStyle = new BackgroundStyle(Color.White) { Changed = NotifyChanged };
            DocumentSize = new PageSize(827f, 1169f);
        }

        public ModelEventSink EventSink { get; } = new ModelEventSink();

        public BackgroundStyle BackgroundStyle { get; }

        public PageSize DocumentSize
        {
            get { return documentSize; }
            set
            {
                documentSize = value ?? new PageSize();
                documentSize.Changed = NotifyChanged;
                NotifyChanged();
            }
        }

        public DocumentScale DocumentScale { get; } = new DocumentScale();

        public SizeF LogicalSize { get; set; }

        /// <summary>Raised after a change to the model or one of its nodes, once per BeginUpdate/EndUpdate.</summary>
        internal event Action ModelChanged;

        public void BeginUpdate()
        {
            updateLock++;
        }

        public void EndUpdate()
        {
            if (updateLock > 0 && --updateLock == 0 && changedInUpdate)
            {
                changedInUpdate = false;
                ModelChanged?.Invoke();
            }
        }

        /// <summary>Takes every node out of the model at once, with no NodeCollectionChanging event.</summary>
        public void Clear()
        {
            Nodes.Clear();
        }

        internal void NotifyChanged()
        {
            if (updateLock > 0)
                changedInUpdate = true;
            else
                ModelChanged?.Invoke();
        }

        internal bool OnNodeCollectionChanging(Node node, CollectionExChangeType changeType)
        {
            return EventSink.RaiseNodeCollectionChanging(new CollectionExEventArgs(changeType, node));
        }

        internal void OnPinPointChanged(Node node)
        {
            EventSink.RaisePinPointChanged(node);
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}
