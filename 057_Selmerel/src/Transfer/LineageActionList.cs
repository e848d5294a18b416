/*
 * Holds lineage actions under "document||action" keys and keeps a per-document index, so all of a
 * document's actions can be dropped at once. Get with an action creates and adds a missing node,
 * and OnInsert updates the index on every insertion.
 */
using System;
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.Transfer
{
	public class LineageActionList : NamedObjectList<LineageAction>
	{
		private readonly Dictionary<string, List<LineageAction>> DocumentHash = new Dictionary<string, List<LineageAction>>();

		public LineageActionList() : base(false) { }

		public LineageAction Get(string documentPath, string actionName)
		{
			var key = documentPath + "||" + actionName;
			return this[key];
		}

		public LineageAction Get(string documentPath, FlowDocumentItemAction action)
		{
            var key = documentPath + "||" + action.Name;
            if (TryGet(key, out var act))
				return act;

            // When Contains reports the action's UniqueId as already present, the action gets a
            // fresh id before the new node copies it.
            if (Contains(action.UniqueId))
                action.UniqueId = Guid.NewGuid();

            act = new LineageAction(documentPath, action)
			{
				Name = key,
				TemplateName = action.ActionTemplateName,
			};

			Add(act);
			return act;
		}

		protected override void OnInsert(int index, object value)
		{
			base.OnInsert(index, value);
			var act = (LineageAction)value;
			var documentPath = act.DocumentName;

			if (!DocumentHash.TryGetValue(documentPath, out var self))
			{
				self = new List<LineageAction>();
				DocumentHash.Add(documentPath, self);
			}

			self.Add(act);
		}

		/// <summary>
		/// Removes every action indexed under the document, appends each to itemsRemoved, then
		/// drops the index entry. An unknown path does nothing.
		/// </summary>
		public void RemoveDocument(string documentPath, List<LineageItem> itemsRemoved)
		{
			if (!DocumentHash.ContainsKey(documentPath))
			{
				return;
			}

			var items = DocumentHash[documentPath];

			foreach (var item in items)
			{
				Remove(item);
				itemsRemoved.Add(item);
			}

			DocumentHash.Remove(documentPath);
		}
	}
}
