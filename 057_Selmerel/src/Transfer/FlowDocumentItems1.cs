/*
 * Links connect named actions in a flow, and a list type keeps them unique by start, end,
 * condition and incoming link. The list's indexer finds a link by that four-part key, Add skips
 * keys already present, and Replace removes and re-adds by the same key. Renaming an action
 * rewrites matching link ends in place and returns the changed links. Each link can also carry
 * loop options for parallel execution.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Transfer
{
	[Serializable]
	[DebuggerDisplay("{GetType().Name} {Start}->{End}")]
	public sealed class FlowDocumentItemLink : FlowDocumentItemConnector, IFlowDocumentLink
	{
		public FlowDocumentItemLink()
		{
		}

		public FlowDocumentItemLink(string startItemName, string endItemName, FlowDocumentLinkType linkType = default)
		{
			Start = startItemName;
			End = endItemName;
			LinkType = linkType;
		}

		public WorkflowLoopOptions LoopOptions { get; set; }

        /// <summary>
        /// Equality uses Start, End and LinkType, while the list keys on Start, End, Condition and
        /// IncomingLink. Two links equal here can both be stored in the list, and two links unequal
        /// here can share a list key.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is not FlowDocumentItemLink link)
            {
                return false;
            }

            return Start == link.Start && End == link.End && LinkType == link.LinkType;
        }

        public override string ToString()
        {
            return $"{Start} > {End}";
        }

        public override int GetHashCode() => base.GetHashCode();
        public string Start { get; set; }
        public string End { get; set; }
        public string IncomingLink { get; set; }
        public string Condition { get; set; }
        public FlowDocumentLinkType LinkType { get; set; }
	}

	[Serializable]
	public class FlowDocumentLinkList : List<FlowDocumentItemLink>
	{
		public FlowDocumentItemLink this[string startName, string endName, string condition, string incomingLink]
		{
			get
			{
				// Linear scan that returns the first link matching all four parts, or null.
				for (int i = 0; i < Count; i++)
				{
					var link = this[i];
					if (link.Start == startName && link.End == endName && link.Condition == condition
						&& link.IncomingLink == incomingLink)
					{
						return link;
					}
				}

				return null;
			}
		}

		internal FlowDocumentItemLink[] Remove(string startAction, string endAction, string condition, string incomingLink)
		{
			List<FlowDocumentItemLink> links = new List<FlowDocumentItemLink>();
			// Walks backwards so RemoveAt doesn't shift entries not yet visited; every match is
			// removed and returned, last-listed first.
			for (int i = Count - 1; i >= 0; i--)
			{
				if (this[i].Start == startAction && this[i].End == endAction && this[i].Condition == condition
					&& this[i].IncomingLink == incomingLink)
				{
					links.Add(this[i]);
					RemoveAt(i);
				}
			}
			return links.ToArray();
		}

		/// <summary>
		/// A link whose key is already present is dropped silently. Because this hides List.Add
		/// instead of overriding it, the check runs only when called through a FlowDocumentLinkList
		/// reference.
		/// </summary>
		public new void Add(FlowDocumentItemLink item)
		{
			if (this[item.Start, item.End, item.Condition, item.IncomingLink] != null)
			{
				return;
			}

			base.Add(item);
		}

		/// <summary>
		/// Returns incoming and outgoing links together; a link from the action to itself appears
		/// once.
		/// </summary>
		public FlowDocumentItemLink[] FindAllForAction(string actionName)
		{
			return this.Where(link => link.Start == actionName || link.End == actionName).ToArray();
		}

		internal FlowDocumentItemLink[] ObjectRenamed(string oldName, string newName)
		{
			return ObjectRenamed(this, oldName, newName);
		}

		internal FlowDocumentItemLink[] GetAllOutgoingForAction(string actionName)
		{
			return this
				.Where(map => map.Start == actionName)
				.ToArray();
		}

		/// <summary>
		/// A link whose start and end both match the old name gets both renamed and is listed once.
		/// </summary>
		internal static FlowDocumentItemLink[] ObjectRenamed(IEnumerable<FlowDocumentItemLink> links, string oldName, string newName)
		{
			// The given link objects are changed in place, not copied.
			List<FlowDocumentItemLink> linksRenamed = new List<FlowDocumentItemLink>();
			foreach (var link in links)
			{
				var renamed = false;
				if (link.Start == oldName)
				{
					link.Start = newName;
					renamed = true;
				}
				if (link.End == oldName)
				{
					link.End = newName;
					renamed = true;
				}
				if (renamed)
				{
					linksRenamed.Add(link);
				}
			}
			return linksRenamed.ToArray();
		}

		/// <summary>
		/// A link with the same key is removed and the new one appended, so the replacement moves
		/// to the end of the list; with no match it is simply added.
		/// </summary>
		internal void Replace(FlowDocumentItemLink link)
		{
			FlowDocumentItemLink current =
				this[link.Start, link.End, link.Condition, link.IncomingLink];
			if (current == null)
			{
				Add(link);
				return;
			}
			
			// Removal matches the full key, condition included, so only a link with this key is removed.
			Remove(link.Start, link.End, link.Condition, link.IncomingLink);
			Add(link);
		}

	}
}

namespace Selmerel.Transfer
{
    public class WorkflowLoopOptions
    {
        /// <summary>
        /// Defaults to 1; the copy constructor copies both this and RunItemsInParallel.
        /// </summary>
        public int DegreeOfParallelism { get; set; } = 1;

        public WorkflowLoopOptions()
        {
            
        }
        
        public WorkflowLoopOptions(WorkflowLoopOptions other)
        {
            RunItemsInParallel = other.RunItemsInParallel;
            DegreeOfParallelism = other.DegreeOfParallelism;
        }

        public bool RunItemsInParallel { get; set; }
    }
}
