/*
 * Holds one parent/child element pair of a relationship, with each name stored separately from its
 * id. Every set of either name raises PropertyChanged with that property's name, even when the
 * value is unchanged. The ids start as new IdRef instances, so they are not null unless assigned.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Selmerel.Core;

namespace Selmerel.Transfer
{
	[System.Diagnostics.DebuggerDisplay("{GetType().Name} {ToString()}")]
	public class FlowDocumentRelationshipElement : IRelationshipField, INotifyPropertyChanged
	{
		private string _parentElement;
		private string _childElement;

		public event PropertyChangedEventHandler PropertyChanged;

		public string ParentElement
		{
			get => _parentElement;
			set
			{
				_parentElement = value;
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ParentElement)));
			}
		}

		public string ChildElement
		{
			get => _childElement;
			set
			{
				_childElement = value;
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ChildElement)));
			}
		}

		/// <summary>
		/// Not carried over when FlowDocumentItemRelationship copies its elements.
		/// </summary>
		public string ChildElementRole { get; set; }

		string IRelationshipField.ParentElementName => ParentElement;

		string IRelationshipField.ChildElementName => ChildElement;

		public override string ToString()
		{
			return $"{nameof(FlowDocumentRelationshipElement)} {ParentElement}->{ChildElement}";
		}

		public IdRef ParentElementId { get; set; } = new IdRef();

		public IdRef ChildElementId { get; set; } = new IdRef();
	}

	public class FlowdocumentRelationshipElementList : List<FlowDocumentRelationshipElement>
	{
		public FlowdocumentRelationshipElementList()
		{
		}
	}
}
