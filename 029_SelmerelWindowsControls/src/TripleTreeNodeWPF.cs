using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;

namespace Selmerel.WindowsControls
{
    // A node of the filter menu's check list: a value with its text, a tri-state check and child nodes
    // (the DateTime groups). Group nodes carry int keys; DateTime leaves are MSecDateTimeNode.
    public class TripleTreeNodeWPF : INotifyPropertyChanged
    {
        private bool? _checkState;
        private FontWeight _fontWeight = FontWeights.Normal;

        public TripleTreeNodeWPF(string text, object value, bool? checkState, TripleTreeNodeWPFType nodeType)
        {
            Text = text;
            Value = value;
            _checkState = checkState;
            NodeType = nodeType;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Text { get; set; }

        public object Value { get; private set; }

        public TripleTreeNodeWPFType NodeType { get; private set; }

        public ObservableCollection<TripleTreeNodeWPF> Nodes { get; } = new ObservableCollection<TripleTreeNodeWPF>();

        public bool? CheckState
        {
            get { return _checkState; }
            set
            {
                if (_checkState != value)
                {
                    _checkState = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(CheckState)));
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Checked)));
                }
            }
        }

        public bool Checked
        {
            get { return CheckState == true; }
            set { CheckState = value; }
        }

        public FontWeight FontWeight
        {
            get { return _fontWeight; }
            set
            {
                _fontWeight = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(FontWeight)));
            }
        }

        // This node followed by all of its descendants, depth first.
        public IEnumerable<TripleTreeNodeWPF> AllNodes
        {
            get
            {
                yield return this;
                foreach (var child in Nodes)
                {
                    foreach (var n in child.AllNodes)
                    {
                        yield return n;
                    }
                }
            }
        }

        public TripleTreeNodeWPF Clone()
        {
            var clone = new TripleTreeNodeWPF(Text, Value, CheckState, NodeType) { FontWeight = FontWeight };
            foreach (var child in Nodes)
            {
                clone.Nodes.Add(child.Clone());
            }

            return clone;
        }

        // Adds a child with this node's check state: a DateTime value is a leaf, any other a group.
        public TripleTreeNodeWPF CreateChildNode(string text, object value)
        {
            var child = new TripleTreeNodeWPF(text, value, CheckState, value is DateTime ? TripleTreeNodeWPFType.MSecDateTimeNode : TripleTreeNodeWPFType.NonLeafDateTimeNode);
            Nodes.Add(child);
            return child;
        }

        public static TripleTreeNodeWPF CreateNode(string text, object value, bool? checkState)
        {
            return new TripleTreeNodeWPF(text, value, checkState, TripleTreeNodeWPFType.Default);
        }

        public static TripleTreeNodeWPF CreateAllsNode(string text, bool? checkState)
        {
            return new TripleTreeNodeWPF(text, null, checkState, TripleTreeNodeWPFType.AllsNode);
        }

        public static TripleTreeNodeWPF CreateEmptysNode(string text, bool? checkState)
        {
            return new TripleTreeNodeWPF(text, null, checkState, TripleTreeNodeWPFType.EmptysNode);
        }

        public static TripleTreeNodeWPF CreateMSecNode(string text, object value, bool? checkState)
        {
            return new TripleTreeNodeWPF(text, value, checkState, TripleTreeNodeWPFType.MSecDateTimeNode);
        }

        public static TripleTreeNodeWPF CreateYearNode(string text, object value, bool? checkState)
        {
            return new TripleTreeNodeWPF(text, value, checkState, TripleTreeNodeWPFType.NonLeafDateTimeNode);
        }
    }
}
