/*
 * Base model data for diagram links in a GoXam GraphLinksModel with string node keys and port ids.
 * A link is backed by a map, a plain link or a relationship document item. Each of those setters
 * takes the node keys from the text before the first '.' of the start and end paths, takes port
 * ids from GetOutGoingPortId and GetIncomingPortId, then calls Refresh. Refresh derives the error
 * state from ErrorMessage, and Decorate then reapplies the normal or error colour through the
 * virtual SetColor. The notifying setters raise a change only when the value differs, passing both
 * the old and new values.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Northwoods.GoXam.Model;
using Selmerel.Transfer;
using Selmerel.Core;

namespace Selmerel.TransferFlowUI
{
	[Serializable]
	public class BaseLinkData : GraphLinksModelLinkData<string, string>
	{
		/// <summary>
		/// Create a new "MapLinkData" model data object for the given <paramref name="map"/>.
		/// </summary>
		/// <param name="map">map</param>
		public static BaseLinkData CreateMapData(FlowDocumentItemMap map)
		{
			// Assigning Map already runs the setter, which derives From, To and the ports and
			// refreshes. The following lines repeat that with the same values; for example, Start
			// "A.B" gives From "A".
			BaseLinkData lk = new MapLinkData();
			lk.Map = map;
			lk.From = map.Start.Split('.')[0];
			lk.To = map.End.Split('.')[0];
			lk.FromPort = GetOutGoingPortId(map, FlowDocumentLinkType.Common);
			lk.ToPort = GetIncomingPortId(map);
			lk.LinkLabel = map.MapValueType != MapValueType.Value ? map.MapValueType.ToString() : string.Empty;
			return lk;
		}

		public static BaseLinkData CreateRelationshipData(FlowDocumentItemRelationship relationship)
		{
			// A null relationship, or a null action name, throws NullReferenceException inside the
			// RelationshipConnector setter.
			var lk = new BaseLinkData();
			lk.RelationshipConnector = relationship;
			lk.From = relationship.ParentActionName.Split('.')[0];
			lk.To = relationship.ChildActionName.Split('.')[0];
			lk.FromPort = GetOutGoingPortId(relationship, FlowDocumentLinkType.Common);
			lk.ToPort = GetIncomingPortId(relationship);
			return lk;
		}

		/// <summary>
		/// Create a new "BaseLinkData" model data object for the given <paramref name="link"/>.
		/// </summary>
		public static BaseLinkData CreateLinkData(FlowDocumentItemLink link)
		{
			var lk = new BaseLinkData();
			lk.Connector = link;
			lk.From = link.Start.Split('.')[0];
			lk.To = link.End.Split('.')[0];
			lk.FromPort = GetOutGoingPortId(link, FlowDocumentLinkType.Common);
			lk.ToPort = GetIncomingPortId(link);
			return lk;
		}

		/// <summary>
		/// Full dotted path of the first backing item that is set, checked in the order map, link,
		/// relationship; From keeps only the first segment.
		/// </summary>
		public string FromPortPath => Map?.Start ?? Connector?.Start ?? RelationshipConnector?.ParentActionName;

		public string ToPortPath => Map?.End ?? Connector?.End ?? RelationshipConnector?.ChildActionName;

		private string _LinkLabel = string.Empty;
		public string LinkLabel
		{
			get 
			{ 
				return _LinkLabel; 
			}
			set
			{
				if (_LinkLabel != value)
				{
					var old = _LinkLabel;
					_LinkLabel = value;
					RaisePropertyChanged(nameof(LinkLabel), old, value);
				}
			}
		}

		private FlowDocumentItemMap _Map = null;
		public FlowDocumentItemMap Map
		{
			get { return _Map; }
			set
			{
				// No equality check, so every assignment re-derives ends and ports and refreshes;
				// a null value throws when Start is read.
				_Map = value;
				this.From = value.Start.Split('.')[0];
				this.To = value.End.Split('.')[0];
				this.FromPort = GetOutGoingPortId(value, FlowDocumentLinkType.Common);
				this.ToPort = GetIncomingPortId(value);
				Refresh();
			}
		}

		private FlowDocumentItemLink _Connector = null;
		public FlowDocumentItemLink Connector
		{
			get { return _Connector; }
			set
			{
				_Connector = value;
				this.From = value.Start.Split('.')[0];
				this.To = value.End.Split('.')[0];
				this.FromPort = GetOutGoingPortId(value, FlowDocumentLinkType.Common);
				this.ToPort = GetIncomingPortId(value);
				Refresh();
			}
		}

		private FlowDocumentItemRelationship _RelationshipConnector = null;
		public FlowDocumentItemRelationship RelationshipConnector
		{
			get { return _RelationshipConnector; }
			set
			{
				_RelationshipConnector = value;
				this.From = value.ParentActionName.Split('.')[0];
				this.To = value.ChildActionName.Split('.')[0];
				this.FromPort = GetOutGoingPortId(value, FlowDocumentLinkType.Common);
				this.ToPort = GetIncomingPortId(value);
				Refresh();
			}
		}

		private bool _IsSelected = false;
		public virtual bool IsSelected
		{
			get { return _IsSelected; }
			set
			{
				if (_IsSelected != value)
				{
					var old = _IsSelected;
					_IsSelected = value;
					RaisePropertyChanged(nameof(IsSelected), old, value);
				}
			}
		}

		public string FromLabel
		{
			get 
			{ 
				return _FromLabel; 
			}
			set
			{
				if (_FromLabel != value)
				{
					var old = _FromLabel;
					_FromLabel = value;
					RaisePropertyChanged(nameof(FromLabel), old, value);
				}
			}
		}
		private string _FromLabel = string.Empty;

		public string CenterLabel
		{
			get
			{
				return _CenterLabel;
			}
			set
			{
				if (_CenterLabel != value)
				{
					var old = _CenterLabel;
					_CenterLabel = value;
					RaisePropertyChanged(nameof(CenterLabel), old, value);
				}
			}
		}
		private string _CenterLabel = string.Empty;

		public string ToLabel
		{
			get 
			{ 
				return _ToLabel; 
			}
			set
			{
				if (_ToLabel != value)
				{
					var old = _ToLabel;
					_ToLabel = value;
					RaisePropertyChanged(nameof(ToLabel), old, value);
				}
			}
		}
		private string _ToLabel = string.Empty;

		public double PenWidth
		{
			get 
			{ 
				return _PenWidth; 
			}
			set
			{
				if (_PenWidth != value)
				{
					var old = _PenWidth;
					_PenWidth = value;
					RaisePropertyChanged("PenWidth", old, value);
				}
			}
		}
		/// <summary>
		/// Default before Init; derived types overwrite it, either in Init or in their
		/// constructors.
		/// </summary>
		private double _PenWidth = 1.5;

		private Brush _BrushColor = Brushes.Green;
		public Brush BrushColor
		{
			get
			{
				return _BrushColor;
			}
			set
			{
				if (_BrushColor != value)
				{
					var old = _BrushColor;
					_BrushColor = value;
					RaisePropertyChanged("BrushColor", old, value);
				}
			}
		}

		/// <summary>
		/// Set only by Refresh; it stays false until the first refresh after ErrorMessage is
		/// filled.
		/// </summary>
		public bool IsInError { get; private set; }
		public string ErrorMessage;
		public virtual Brush ErrorColor { get; set; } = Brushes.Red;

		public string ToolTipText { get; set; }

		private bool _Orthogonal = false;
		public bool Orthogonal
		{
			get 
			{ 
				return _Orthogonal; 
			}
			internal set
			{
				// Compares through the property getter, which returns the same field.
				if (Orthogonal != value)
				{
					var old = _Orthogonal;
					_Orthogonal = value;
					RaisePropertyChanged(nameof(Orthogonal), old, value);
				}
			}
		}
		public bool ToArrow { get; set; }

		public Brush PenColor { get; set; }

		public bool Selectable { get; set; }

		public BaseLinkControl LinkControl { get; set; }

		public bool AvoidsNodes { get; protected set; }
		public bool Relinkable { get; protected set; }

		public virtual Brush SelectedColor { get; set; } = Brushes.Blue;

		public virtual Brush NormalColor { get; set; } = Brushes.Green;

		/// <summary>
		/// Init is virtual and runs here, so derived overrides execute before the derived
		/// constructor bodies.
		/// </summary>
		public BaseLinkData()
		{
			this.Init();
		}

		/// <summary>
		/// Initialization common to the constructor and Clone.
		/// </summary>
		protected virtual void Init()
		{
			this.ToArrow = false;
			this.Selectable = true;
			// IsInError is still false here, so this picks NormalColor, the virtual property that
			// derived types may override.
			this.RestoreColor();
			this.HighlightPenColor = SelectedColor;
			this.Orthogonal = true;
		}

		public virtual void Refresh()
		{
			// A null or empty ErrorMessage means no error, and the tooltip text then becomes that
			// same value.
			string error_message = GetErrorMessage();
			this.IsInError = !string.IsNullOrEmpty(error_message);
			this.ToolTipText = error_message;
			// Must follow the IsInError update so that RestoreColor chooses the correct colour.
			Decorate();
		}

		protected virtual void SetColor(Brush color)
		{
			this.BrushColor = color;
			this.PenColor = color;
		}

		/// <summary>
		/// Chooses between the error and normal colours only; any type-specific styling is left to
		/// SetColor overrides.
		/// </summary>
		private void RestoreColor()
		{
			if (this.IsInError)
			{
				SetColor(ErrorColor);
				return;
			}
			else
			{
				SetColor(NormalColor);
				return;
			}
		}

		public virtual void Decorate()
		{
			this.RestoreColor();
		}

		private string GetErrorMessage()
		{
			return ErrorMessage;
		}

		public Brush HighlightPenColor { get; set; }

		/// <summary>
		/// For a link, the id is the last segment of Start, then "." plus Condition when one is
		/// set, then "Out" plus a suffix. The suffix is Yes for Normal, No for Error, empty for
		/// other types, and Map whenever a condition is present. For a map, the id is the full
		/// Start plus "OutMap". For a relationship, it is the last segment of the parent name.
		/// Other connector types throw NotSupportedException.
		/// </summary>
		public static string GetOutGoingPortId(FlowDocumentItemConnector connector, FlowDocumentLinkType type)
		{
			if(connector is FlowDocumentItemLink link)
			{
				string outValue = string.Empty;
				if(link.LinkType == FlowDocumentLinkType.Normal)
				{
					outValue = "Yes";
				}
				else if(link.LinkType == FlowDocumentLinkType.Error) 
				{ 
					outValue = "No";
				}
				string conditionValue = string.Empty;
				if(!string.IsNullOrEmpty(link.Condition))
				{
					outValue = "Map";
					conditionValue = "." + link.Condition;
				}
				// Example: Start "Flow.Step1" with Normal type gives "Step1OutYes"; with condition
				// "c1" it gives "Step1.c1OutMap".
				return $"{link.Start.Split('.').Last()}"+ $"{conditionValue}"+ $"Out{outValue}" ;
			}
			else if(connector is FlowDocumentItemMap map) 
			{
				return $"{map.Start}"+ "OutMap";
			}else if(connector is FlowDocumentItemRelationship relationship)
			{
				return $"{relationship.ParentActionName.Split('.').Last()}";
			}
			throw new NotSupportedException();
		}
		/// <summary>
		/// Mirrors GetOutGoingPortId using End and IncomingLink. For example, End "Flow.Step2"
		/// gives "Step2In", and with IncomingLink "x" it gives "Step2.xInMap".
		/// </summary>
		public static string GetIncomingPortId(FlowDocumentItemConnector connector)
		{
			if(connector is FlowDocumentItemLink link)
			{
				string incomingValue = string.Empty;
				string conditionValue = string.Empty;
				if(!string.IsNullOrEmpty(link.IncomingLink))
				{
					incomingValue = "Map";
					conditionValue = "." + link.IncomingLink;
				}
				return $"{link.End.Split('.').Last()}"+ $"{conditionValue}"+ $"In{incomingValue}";
			}
			else if(connector is FlowDocumentItemMap map) 
			{
				return $"{map.End}"+ "InMap";
			}else if(connector is FlowDocumentItemRelationship relationship) 
			{
				return $"{relationship.ChildActionName.Split('.').Last()}";
			}
			throw new NotSupportedException();
		}
	}
}
