/*
 * Locates the diagram links attached to this port control for the IHaveLinks contract, and exposes
 * an ActiveBrush dependency property that defaults to white. GetLinks climbs the visual tree to
 * the enclosing GoXam Node and takes either that node's outgoing or its incoming links, depending
 * on the port's Name. It keeps only the links whose matching end is this port and wraps each one
 * through BaseLinkControl.CreateDiagramLink. A port that is not yet inside a Node reports no
 * links.
 */
using System.ComponentModel;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Selmerel.WindowsControls;
using Northwoods.GoXam;
using Northwoods.GoXam.Layout;
using System.Windows.Media;
using Node = Northwoods.GoXam.Node;

namespace Selmerel.TransferFlowUI
{
    public class Port : Control, IDiagramPort, IHaveLinks
    {
        /// <summary>
        /// <see cref="IHaveLinks.Links"/>
        /// </summary>
        public IEnumerable<IDiagramLink> Links => GetLinks();

        private IEnumerable<IDiagramLink> GetLinks()
        {
            var parent = VisualTreeHelper.GetParent(this);
            // The flag is true for every Name except "IncomingPort". When it is true, outgoing
            // links whose FromPort is this port are collected; otherwise incoming links whose
            // ToPort is this port are collected.
            var isIncoming = Name != "IncomingPort";
            while (parent != null && !(parent is Node))
            {
                parent = VisualTreeHelper.GetParent(parent);
            }

            if (!(parent is Node node))
            {
                // Returned when the visual-tree walk reaches the root without finding a Node, for
                // example before the template has been loaded.
                return Enumerable.Empty<IDiagramLink>();
            }

            var result = new List<IDiagramLink>();
            var links = isIncoming ? node.LinksOutOf : node.LinksInto;

            foreach (Northwoods.GoXam.Link diagramLink in links)
            {
                if (isIncoming && diagramLink.FromPort == this)
                {
                    result.Add(BaseLinkControl.CreateDiagramLink(diagramLink));
                }
                else if (!isIncoming && diagramLink.ToPort == this)
                {
                    result.Add(BaseLinkControl.CreateDiagramLink(diagramLink));
                }
            }
            return result;
        }

        /// <summary>
        /// The field is named ActiveColor, but the property is registered under the name
        /// ActiveBrush, and that is the name bindings and styles must use.
        /// </summary>
        public static readonly System.Windows.DependencyProperty ActiveColor = System.Windows.DependencyProperty.Register(
            "ActiveBrush", typeof(System.Windows.Media.Brush), typeof(Port),
            new PropertyMetadata(Brushes.White));

        public System.Windows.Media.Brush ActiveBrush
        {
            get => (System.Windows.Media.Brush)GetValue(ActiveColor);
            set => SetValue(ActiveColor, value);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
