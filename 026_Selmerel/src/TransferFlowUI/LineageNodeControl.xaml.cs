/*
 * Node control for lineage views, loaded from its XAML by InitializeComponent. It exposes a
 * diagram port, its source and destination link collections and a Visited flag, all of which other
 * code can set.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.UserInterface.WPF;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI
{
    /// <summary>
    /// Interaction logic for LineageNodeControl.xaml
    /// </summary>
    public partial class LineageNodeControl : BaseNodeControl
    {
        public LineageNodeControl()
        {
            InitializeComponent();
        }
        public IDiagramPort Port { get; set; }
        /// <summary>
        /// A List, whereas DestinationLinks accepts any sequence.
        /// </summary>
        public List<LineageLinkControl> SourceLinks { get; set; }
        public bool Visited { get; set; }
        public IEnumerable<LineageLinkControl> DestinationLinks { get; set; }
        public override BaseNodeControl GetSelectedNodeControl()
        {
            throw new System.NotImplementedException();
        }
        public void HighLight()
        {
        }
        public void RemoveLink(LineageLinkControl link)
        {
        }
    }
}
