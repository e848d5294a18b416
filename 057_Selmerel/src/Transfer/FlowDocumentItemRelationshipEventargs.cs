/*
 * Event arguments that carry one flow document item relationship as a public field.
 */
using System;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
	public class FlowDocumentItemRelationshipEventargs : EventArgs
	{
		public FlowDocumentItemRelationship Relationship;
	}
}
