/*
 * Defines line dash styles and the model data for relationship links in a data-model diagram.
 * Refresh copies cardinality from the relationship and reads alias, verb and ghost or physical
 * settings from the attached document's default view. From these it sets visibility and the
 * center, from and to labels, then calls FormatLink to pick colour, dash and width by relationship
 * type before the base refresh. The base refresh reaches SetColor through Decorate, and this class
 * overrides SetColor to call FormatLink again, so type styling replaces the normal or error brush
 * colour. Selecting the link focuses the matching tree nodes in both end nodes and unfocuses them
 * on the next selection change.
 */
using System.Windows;
using System.Windows.Media;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.TransferControls;

namespace Selmerel.TransferFlowUI
{
	public enum DashStyle
	{
		TriangleDash,
		Solid,
		ArcDash,
		ThinArcDash,
		ThinArcDot,
		ThinArcDotDot,
		DotDash,
		DotDashDot,
		DotDashDotDash,
		DashDotDot,
		RoundDot,
		SquareDot,
		SquareRing,
		Dash,
		Dot,
		Custom

	}

	public class DataModelLinkData : BaseLinkData
	{
		/// <summary>
		/// Shared brush for physical links and for relationships of any other type; IsGhostLink
		/// tells links apart by brush reference, so brushes are compared by identity.
		/// </summary>
		protected static readonly Brush Normal = new SolidColorBrush {Color = Color.FromArgb(0xFF, 90, 131, 127)};

		public override Brush NormalColor => Normal;

		protected static readonly Brush LabelBGColor = new SolidColorBrush { Color = Color.FromArgb(0xFF, 0xE9, 0xEA, 0xDC) };
		protected static readonly Brush LabelFGColor = new SolidColorBrush { Color = Color.FromArgb(0xFF, 90, 131, 127) };

		/// <summary>
		/// Width applied in Init; once a relationship is attached, FormatLink resets the pen to 1,
		/// or 3 for ghost links.
		/// </summary>
		public const float NormalLinkWidth = 1.5f;

		public DataModelLinkData()
		{
			Category = "DataModelLinkData";
		}

		/// <summary>
		/// Runs from the BaseLinkData constructor, before this class's constructor body sets
		/// Category.
		/// </summary>
		protected override void Init()
		{
			base.Init();
			Orthogonal = true;
			PenWidth = NormalLinkWidth;
			AvoidsNodes = false;
			NormalColor = Normal;
		}

		private RelationshipCardinality _Cardinality;

		public RelationshipCardinality Cardinality
		{
			get
			{
				return _Cardinality;
			}
			set
			{
				if (_Cardinality != value)
				{
					var old = _Cardinality;
					_Cardinality = value;
					RaisePropertyChanged("Cardinality", old, value);
				}
			}
		}

		private DashStyle _DashStyle;
		public DashStyle DashStyle
		{
			get
			{
				return _DashStyle;
			}
			set
			{
				if (_DashStyle != value)
				{
					var old = _DashStyle;
					_DashStyle = value;
					RaisePropertyChanged("DashStyle", old, value);
				}
			}
		}

		private Visibility _Visibility;
		public Visibility Visibility
		{
			get
			{
				return _Visibility;
			}
			set
			{
				if (_Visibility != value)
				{
					var old = _Visibility;
					_Visibility = value;
					RaisePropertyChanged("Visibility", old, value);
				}
			}
		}

		public bool ShowAlias { get; set; }
		public bool ShowVerb { get; set; }
		public bool ShowVirtual { get; set; }

		/// <summary>
		/// Must hold a DiagramDocumentDataModelBase, because DataModelDiagramDocument casts it and
		/// throws InvalidCastException otherwise.
		/// </summary>
		internal DiagramDocumentFlowModel Document { get; set; }

		internal DiagramDocumentDataModelBase DataModelDiagramDocument => (DiagramDocumentDataModelBase)Document;

		/// <summary>
		/// Null when Document is null; otherwise the document's DefaultView is cast to the WPF
		/// data-model view.
		/// </summary>
		internal DiagramViewDataModelBaseWpf DiagramViewDataModel => (DiagramViewDataModelBaseWpf)DataModelDiagramDocument?.DefaultView;

		public bool ShowLabels { get; set; } = false;
		public bool ShowFromLabels { get; set; }
		public bool ShowToLabels { get; set; }

		public bool Visible { get; private set; }


		/// <summary>
		/// Reached whenever the base RelationshipConnector setter assigns a relationship, and again
		/// on later refreshes.
		/// </summary>
		public override void Refresh()
		{
			// Runs before the Document check, so cardinality stays current even when no document
			// is attached.
			this.Cardinality = RelationshipConnector.Cardinality;
			
			if (Document == null)
			{
				return;
			}

			this.ShowAlias = this.DiagramViewDataModel.ShowAliases;
			this.ShowVerb = this.DiagramViewDataModel.ShowVerbs;

			DataModelViewOptions options = this.DiagramViewDataModel.ViewOptions;
			// Every relationship type other than Ghost counts as physical here.
			bool isPhysical = this.RelationshipConnector.RelationshipType != RelationshipType.Ghost;

			// Both flags true shows every link, and a single flag shows only links of that kind.
			// For example, with ghosts shown and physical hidden, only Ghost relationships are
			// visible. A null options object matches no arm and throws SwitchExpressionException.
			this.Visible = options switch
			{
				{ ShowGhostRelationships: true, ShowPhysicalRelationships: true } => true,
				{ ShowGhostRelationships: true } => !isPhysical,
				{ ShowPhysicalRelationships: true } => isPhysical,
				{ } => false
			};
			// Hidden links keep their layout space, because false maps to Hidden and not to
			// Collapsed.
			this.Visibility = this.Visible ? Visibility.Visible : Visibility.Hidden;

			this.CenterLabel = string.Empty;
			this.FromLabel = string.Empty;
			this.ToLabel = string.Empty;

			if (this.ShowAlias)
			{
				// Builds "parent, separator, child"; an empty alias is shown as the localized
				// placeholder so the separator always has two sides.
				CenterLabel += this.RelationshipConnector != null ? (string.IsNullOrEmpty(this.RelationshipConnector.ParentAlias) ? Selmerel.Localization.Localizable.Strings.EmptyAliasPlaceHolder : this.RelationshipConnector.ParentAlias) : string.Empty;
				CenterLabel += Selmerel.Localization.Localizable.Strings.AliasSeparatorInRelationshipLink;
				CenterLabel += this.RelationshipConnector != null ? (string.IsNullOrEmpty(this.RelationshipConnector.ChildAlias) ? Selmerel.Localization.Localizable.Strings.EmptyAliasPlaceHolder : this.RelationshipConnector.ChildAlias) : string.Empty;
			}

			if (this.ShowVerb)
			{
				FromLabel += this.RelationshipConnector != null ? string.Format(Selmerel.Localization.Localizable.Strings.LabelVerbOnRelationshipLink, this.RelationshipConnector.VerbName) : string.Empty;
				ToLabel += this.RelationshipConnector != null ? string.Format(Selmerel.Localization.Localizable.Strings.LabelVerbOnRelationshipLink, this.RelationshipConnector.ChildVerbName) : string.Empty;
			}

			// Each label is shown only when its feature is switched on and it produced text.
			this.ShowLabels = this.ShowAlias && !string.IsNullOrEmpty(CenterLabel);
			this.ShowFromLabels = this.ShowVerb && !string.IsNullOrEmpty(FromLabel);
			this.ShowToLabels = this.ShowVerb && !string.IsNullOrEmpty(ToLabel);

			// Styling runs after the labels so that the base Refresh, which calls SetColor and
			// then FormatLink, sees the final state.
			FormatLink();

			
			base.Refresh();
		}
		/// <summary>
		/// Called during construction through Init and SetColor, while no relationship is set yet,
		/// so the early return leaves the base colours.
		/// </summary>
		private void FormatLink()
		{
			if (this.RelationshipConnector == null)
			{
				return;
			}

			// Reset on every call, so the 1.5 width from Init lasts only until a relationship is
			// attached.
			PenWidth = 1;

			if (RelationshipConnector is FlowDocumentItemRelationship r)
			{
				switch (r.RelationshipType)
				{
					case RelationshipType.Physical:
						this.BrushColor = Normal;
						this.DashStyle = DashStyle.Solid;
						return;
					case RelationshipType.Ghost:
						this.BrushColor = Brushes.LightSkyBlue;
						this.DashStyle = DashStyle.DashDotDot;
						this.PenWidth = 3;
						return;
				}
			}

			this.BrushColor = Normal;
			this.DashStyle = DashStyle.Custom;
		}

		/// <summary>
		/// PenColor keeps the passed colour, for example the error colour, while FormatLink
		/// replaces BrushColor whenever a relationship is set.
		/// </summary>
		protected override void SetColor(Brush color)
		{
			this.PenColor = color;
			this.BrushColor = color;

			FormatLink();
		}

		public override bool IsSelected
		{
			get
			{
				return base.IsSelected;
			}
			// SelectForeignKey runs on every assignment, even when the value is unchanged and the
			// base raises no notification.
			set
			{
				base.IsSelected = value;
				SelectForeignKey();
			}
		}

		IDiagramTreeNodeWithPorts mFTreeNode;
		IDiagramTreeNodeWithPorts FTreeNode
		{
			get { return mFTreeNode; }
			set { mFTreeNode = value; }
		}

		IDiagramTreeNodeWithPorts mTTreeNode;
		IDiagramTreeNodeWithPorts TTreeNode
		{
			get { return mTTreeNode; }
			set { mTTreeNode = value; }
		}

		/// <summary>
		/// Works only because FormatLink assigns exactly this shared brush instance for Ghost
		/// relationships.
		/// </summary>
		public bool IsGhostLink => BrushColor == Brushes.LightSkyBlue;

		public void SelectForeignKey()
		{
			// Clears the focus left by the previous selection before deciding anything, so
			// deselecting removes the highlight.
			this.FTreeNode?.Tree?.UnfocusNode(this.FTreeNode);
			this.TTreeNode?.Tree?.UnfocusNode(this.TTreeNode);
			if (IsSelected == false)
			{
				return;
			}

			// Each element maps a parent column in the from node to a child column in the to node.
			// FTreeNode and TTreeNode are overwritten on each pass, so only the last element's
			// nodes are remembered for the next unfocus.
			foreach (FlowDocumentRelationshipElement e in this.RelationshipConnector.Elements)
			{
				var fromNode = (IFlowNode)LinkControl?.FromNode;
				if (fromNode != null)
				{
					var fLineagePath = new LineagePath(null, fromNode.Item.Name, e.ParentElement, true);
					// The lineage path is built from the node item's name plus the element and
					// turned into a string key for the tree lookup; a missing node yields null and
					// is skipped.
					this.FTreeNode = fromNode?.GetTreeNode(fLineagePath.ToString(), false);
					this.FTreeNode?.Tree.FocusNode(this.FTreeNode);
				}

				var toNode = (IFlowNode)LinkControl?.ToNode;
				if (toNode != null)
				{
					var tLineagePath = new LineagePath(null, toNode.Item.Name, e.ChildElement, true);
					this.TTreeNode = toNode?.GetTreeNode(tLineagePath.ToString(), false);
					this.TTreeNode?.Tree.FocusNode(this.TTreeNode);
				}
			}
		}
	}
}
