/*
 * Moves flow-document items through the system clipboard. Copy and Cut take the given items with
 * their dependencies and serialize that transaction to a temp XML file. Only the file path is
 * stored under the document's clipboard format. Paste reads the file back, keeps the actions
 * allowed in the designer, renames clashing ones and adds the maps, links and relationships that
 * fit. The result is applied as one Paste transaction. Layouts are held directly in ClipboardData,
 * and each Copy or Cut deletes the file left by the previous one.
 */
using System;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
	public class Clipboard
	{
		public Clipboard(FlowDocument document)
		{
			Document = document;
		}
		private FlowDocument Document { get; set; }
		/// <summary>
		/// True only when data in the document's format is present, is IClipboardData and names a
		/// non-blank file. Data stored by CopyLayout has no FilePath, so this is false for it.
		/// </summary>
		public bool CanPaste
		{
			get
			{
				if (!JaldaLinContext.ClipboardManager.IsPresent(Document.ClipboardFormat)) 
                    return false;
				
                var data = GetData();
				if (data == null) 
                    return false;
				
                return !string.IsNullOrWhiteSpace(data.FilePath);
			}
		}

        /// <summary>
        /// True when the clipboard data carries a Layout, whatever its FilePath.
        /// </summary>
        public bool CanPasteLayout
        {
            get
            {
                if (!JaldaLinContext.ClipboardManager.IsPresent(Document.ClipboardFormat))
                    return false;

                var data = GetData();
                return data?.Layout != null;
            }
        }

        /// <summary>
        /// A non-null view selects the variant that also remaps relationship names, and each pasted
        /// item gets that view name. Nothing is applied when filtering leaves no items.
        /// </summary>
        public void Paste(string currentView = null)
		{           
            if (!CanPaste) return;			
			
			FlowDocumentTransaction transaction = RetrieveClipboardData();
			
			if (transaction == null) 
                return;

            FlowDocumentTransaction filteredTransaction = new FlowDocumentTransaction();

            if (currentView != null)
            {
                filteredTransaction = PreprocessPasteDataForView(transaction);
            }
            else
            {
                filteredTransaction = PreprocessPasteData(transaction);
            }

            filteredTransaction.CurrentView = currentView;

            foreach (var item in filteredTransaction.Items)
            {
                item.ViewNames.Add(currentView);
            }

            filteredTransaction.Description = Localizable.Strings.Paste;

            if (filteredTransaction.Items.Count > 0)
            {
                Document.ApplyChanges(filteredTransaction);
            }
        }

        /// <summary>
        /// Needs ClipboardData on the clipboard: null data throws on IsLayoutChild, and any other
        /// IClipboardData type fails the cast.
        /// </summary>
        public IMetaObject PasteLayout(out bool isChild)
        {
            FlowDocumentTransaction transaction = new FlowDocumentTransaction();
            transaction.Description = Localizable.Strings.PasteLayout;

            var cmd = (ClipboardData)GetData();
            isChild = cmd.IsLayoutChild;

            return cmd.Layout;
        }

        IClipboardData GetData()
		{
			return JaldaLinContext.ClipboardManager.GetData(Document.ClipboardFormat) as IClipboardData;
		}

		/// <summary>
		/// Returns null when the clipboard holds nothing of the right type; otherwise reads the
		/// transaction back from the file named in the data.
		/// </summary>
		FlowDocumentTransaction RetrieveClipboardData()
		{
			IClipboardData data = JaldaLinContext.ClipboardManager.GetData(Document.ClipboardFormat) as IClipboardData;
			if (data == null) return null;
			string filePath = data.FilePath;
			return Deserialize(filePath);
		}

        /// <summary>
        /// Builds a new transaction from the pasted one, checked against the current Document.
        /// Allowed actions are kept, shifted and renamed. Maps and links are kept only when both of
        /// their end actions are among the kept ones, and relationships only when the document
        /// lacks them.
        /// </summary>
        FlowDocumentTransaction PreprocessPasteData(FlowDocumentTransaction transaction)
        {
            FlowDocumentTransaction filteredTransaction = new FlowDocumentTransaction();
            filteredTransaction.Description = Localizable.Strings.Paste;
            NamedObjectList<FlowDocumentItemAction> actions = new NamedObjectList<FlowDocumentItemAction>();
            actions.AddRange(Document.Actions);
            int addToX = 0;
            var movedActions = new System.Collections.Generic.Dictionary<string, FlowDocumentItemAction>();
            
            var mergedActionNames = new NamedObjectList<FlowDocumentItemAction>();
            mergedActionNames.AddRange(Document.Actions);
            mergedActionNames.AddRange(transaction.Items.Actions);
            foreach (FlowDocumentItemAction d in transaction.Items.Actions)
            {
                if (!Document.IsTemplateAllowedInDesigner(d.ActionTemplate))
                {
                    continue;
                }

                // The offset grows by 20 per kept action: the first moves 20 right and down, the
                // second 40, the third 60.
                addToX += 20;
                d.NodeBounds.AddToX(addToX);
                d.NodeBounds.AddToY(addToX);
                // The clone is taken after the shift but before any rename, so it keeps the pasted
                // name; it is the additional data for AddWithAdditionalData.
                FlowDocumentItemAction clone = XmlConverter.CloneWithXmlSerialization(d);
                string newName = GetNewActionName(actions, mergedActionNames, d.Name);
                // The new name is also written into the pasted maps and item data, so the maps
                // still match movedActions below. The ActionId is cleared and the action is marked
                // as a pasting node.
                if (newName != d.Name)
                {
                    FlowDocumentMapList.ObjectRenamed(transaction.Items.Maps, d.Name, newName);
                    d.ItemData.Rename(d.Name, newName);
                    d.Name = newName;
                    d.ActionId = Guid.Empty;
                    d.IsPastingNode = true;
                }

                // Adding the action to both lists makes later pasted actions avoid its name.
                actions.Add(d);
                mergedActionNames.Add(d);
                movedActions.Add(d.Name, d);
                if (Document.AllowsItemAddWithAdditionalData)
                {
                    filteredTransaction.Items.Add(d, TransactionActionType.AddWithAdditionalData, clone);
                }
                else
                {
                    filteredTransaction.Items.Add(d, TransactionActionType.Add, null);
                }
            }

            // Maps, links and relationships are filtered from the last item to the first; those
            // kept are switched to Add.
            for (int i = transaction.Items.Count - 1; i >= 0; i--)
            {
                TransactionItem item = transaction.Items[i];
                if (item.Current.Map != null)
                {
                    // A map is kept only if the document has no map at the same End and both top
                    // nodes are pasted actions. A Scope map also queues a RefreshMeta change for
                    // its end action.
                    if (
                      (Document.Maps[item.Current.Map.End] == null) &&
                      (movedActions.ContainsKey(item.Current.Map.TopStartNode)) &&
                      (movedActions.ContainsKey(item.Current.Map.TopEndNode))
                      )
                    {
                        item.ActionType = TransactionActionType.Add;
                        filteredTransaction.Items.Add(item);
                        if (item.Current.Map.MapLinkType == MapType.Scope)
                        {
                            filteredTransaction.Items.Add(new PropertyChange()
                            {
                                ActionName = item.Current.Map.TopEndNode,
                                ActionType = TransactionActionType.RefreshMeta
                            },
                            TransactionActionType.RefreshMeta, null);
                        }
                    }
                }
                else if (item.Current.Link != null)
                {
                    // A link needs the same two things: it is not already in the document and both
                    // of its ends were pasted.
                    if (
                        (!Document.Links.Contains(item.Current.Link)) &&
                        (movedActions.ContainsKey(item.Current.Link.Start)) &&
                        (movedActions.ContainsKey(item.Current.Link.End))
                       )
                    {
                        item.ActionType = TransactionActionType.Add;
                        filteredTransaction.Items.Add(item);
                    }
                }
                else if (item.Current.Relationship != null)
                {
                    // Relationships are checked only against the document's, not against the
                    // pasted actions.
                    if (!Document.Relationships.Contains(item.Current.Relationship))
                    {
                        item.ActionType = TransactionActionType.Add;
                        filteredTransaction.Items.Add(item);
                    }
                }
            }
            return filteredTransaction;
        }

        /// <summary>
        /// Works like PreprocessPasteData but records each rename in renamedActions, so
        /// relationships can point at the new names.
        /// </summary>
        FlowDocumentTransaction PreprocessPasteDataForView(FlowDocumentTransaction transaction)
        {
            FlowDocumentTransaction filteredTransaction = new FlowDocumentTransaction();
            filteredTransaction.Description = Localizable.Strings.Paste;

            NamedObjectList<FlowDocumentItemAction> actions = new NamedObjectList<FlowDocumentItemAction>();
            NamedObjectList<FlowDocumentItemAction> actionsToPaste = new NamedObjectList<FlowDocumentItemAction>();
            var renamedActions = new System.Collections.Generic.Dictionary<string, string>();

            actions.AddRange(Document.Actions);
            int addToX = 0;
            var movedActions = new System.Collections.Generic.Dictionary<string, FlowDocumentItemAction>();

            var mergedActionNames = new NamedObjectList<FlowDocumentItemAction>();
            mergedActionNames.AddRange(Document.Actions);
            mergedActionNames.AddRange(transaction.Items.Actions);

            foreach (FlowDocumentItemAction d in transaction.Items.Actions)
            {
                if (!Document.IsTemplateAllowedInDesigner(d.ActionTemplate))
                {
                    continue;
                }

                addToX += 20;
                d.NodeBounds.AddToX(addToX);
                d.NodeBounds.AddToY(addToX);
                FlowDocumentItemAction clone = XmlConverter.CloneWithXmlSerialization(d);
                string newName = GetNewActionName(actions, mergedActionNames, d.Name);
                if (newName != d.Name)
                {
                    FlowDocumentMapList.ObjectRenamed(transaction.Items.Maps, d.Name, newName);
                    d.ItemData.Rename(d.Name, newName);
                    // Keyed by the name before renaming, for the relationship endpoints below.
                    renamedActions[d.Name] = newName;
                    d.Name = newName;
                    d.ActionId = Guid.Empty;
                    d.IsPastingNode = true;
                }

                actions.Add(d);
                actionsToPaste.Add(d);
                mergedActionNames.Add(d);
                actionsToPaste.Add(d);
                movedActions.Add(d.Name, d);
                if (Document.AllowsItemAddWithAdditionalData)
                {
                    filteredTransaction.Items.Add(d, TransactionActionType.AddWithAdditionalData, clone);
                }
                else
                {
                    filteredTransaction.Items.Add(d, TransactionActionType.Add, null);
                }
            }

            for (int i = transaction.Items.Count - 1; i >= 0; i--)
            {
                TransactionItem item = transaction.Items[i];
                if (item.Current.Map != null)
                {
                    if (
                      (Document.Maps[item.Current.Map.End] == null) &&
                      (movedActions.ContainsKey(item.Current.Map.TopStartNode)) &&
                      (movedActions.ContainsKey(item.Current.Map.TopEndNode))
                      )
                    {
                        item.ActionType = TransactionActionType.Add;
                        filteredTransaction.Items.Add(item);
                        if (item.Current.Map.MapLinkType == MapType.Scope)
                        {
                            filteredTransaction.Items.Add(new PropertyChange()
                            {
                                ActionName = item.Current.Map.TopEndNode,
                                ActionType = TransactionActionType.RefreshMeta
                            },
                            TransactionActionType.RefreshMeta, null);
                        }
                    }
                }
                else if (item.Current.Link != null)
                {
                    if (
                        (!Document.Links.Contains(item.Current.Link)) &&
                        (movedActions.ContainsKey(item.Current.Link.Start)) &&
                        (movedActions.ContainsKey(item.Current.Link.End))
                       )
                    {
                        item.ActionType = TransactionActionType.Add;
                        filteredTransaction.Items.Add(item);
                    }
                }
                else if (item.Current.Relationship != null)
                {
                    // The relationship is cloned before names are remapped to pasted actions. An
                    // endpoint whose action was renamed on paste takes the new name.
                    FlowDocumentItemRelationship itemRelationshipWithLatestNames = XmlConverter.CloneWithXmlSerialization(item.Current.Relationship);
                    string mappedName;
                    if (itemRelationshipWithLatestNames.ParentActionName != null &&
                        renamedActions.TryGetValue(itemRelationshipWithLatestNames.ParentActionName, out mappedName))
                    {
                        itemRelationshipWithLatestNames.ParentActionName = mappedName;
                    }
                    if (itemRelationshipWithLatestNames.ChildActionName != null &&
                        renamedActions.TryGetValue(itemRelationshipWithLatestNames.ChildActionName, out mappedName))
                    {
                        itemRelationshipWithLatestNames.ChildActionName = mappedName;
                    }
                    if (!Document.Relationships.Contains(itemRelationshipWithLatestNames))
                    {
                        item.Current.Relationship = itemRelationshipWithLatestNames;
                        item.ActionType = TransactionActionType.Add;
                        filteredTransaction.Items.Add(item);
                    }
                }
            }
            return filteredTransaction;
        }

        /// <summary>
        /// A name that is free in existingActions is kept as is. Otherwise the proposed name is
        /// checked again against uniqueList, which also holds pasted actions not yet processed, so
        /// it cannot collide with one of them.
        /// </summary>
        static string GetNewActionName(NamedObjectList<FlowDocumentItemAction> existingActions,
            NamedObjectList<FlowDocumentItemAction> uniqueList, string actionName)
        {
            string newName = existingActions.GetUniqueName(actionName);
            if (newName != actionName)
            {
                newName = uniqueList.GetUniqueName(newName);
            }

            return newName;
        }

        /// <summary>
        /// A CPException from reading is rethrown as TransferException with the same message.
        /// </summary>
        FlowDocumentTransaction Deserialize(string dataFilePath)
		{
			try
			{
				return (FlowDocumentTransaction)XmlConverter.XmlFileToClassObject(dataFilePath, typeof(FlowDocumentTransaction));
			}
			catch (CPException e)
			{
				throw new TransferException(e.Message, e);
			}
		}
		
        /// <summary>
        /// The clipboard gets the items with their dependencies before the items are removed from
        /// the document. When exactly one item was cut, the description adds that item's text.
        /// </summary>
        public void Cut(FlowDocumentTransaction items)
		{
			FlowDocumentTransaction toRemove;
			toRemove = Document.GetWithDependencies(items, TransactionActionType.Remove);
			toRemove.Description = Localizable.Strings.Cut;
            if (items.Items.Count == 1)
                toRemove.Description += " " + items.BuildText();
                
            AddToClipboard(toRemove);
			Document.RemoveItems(items);
		}

		/// <summary>
		/// Works like Cut but leaves the document unchanged; dependencies are gathered with the
		/// Remove action type here as well.
		/// </summary>
		public void Copy(FlowDocumentTransaction transaction)
		{
            FlowDocumentTransaction toRemove;
            toRemove = Document.GetWithDependencies(transaction, TransactionActionType.Remove);
            AddToClipboard(toRemove);
        }
        /// <summary>
        /// Stores the layout object itself with no file path, so CanPaste is then false while
        /// CanPasteLayout is true for a non-null layout.
        /// </summary>
        public void CopyLayout(IMetaObject meta, bool isChild)
        {
            var command = new ClipboardData
            {
                Layout = meta,
                IsLayoutChild = isChild
            };

            SetData(command);
        }

        /// <summary>
        /// The previous temp file is deleted before the new one is written and its path put on the
        /// clipboard.
        /// </summary>
        void AddToClipboard(FlowDocumentTransaction toRemove)
        {
            DeleteAnyPriorClipboardData();

            var dataFilePath = Serialize(toRemove);

            var data = new ClipboardData
            {
                FilePath = dataFilePath
            };

            SetData(data);
        }

		/// <summary>
		/// Does nothing when the current data has no file path or the file is gone; a failed delete
		/// is ignored so the copy still proceeds.
		/// </summary>
		void DeleteAnyPriorClipboardData()
		{
			var existing = GetData();
			if (string.IsNullOrEmpty(existing?.FilePath)) 
                return;

            if (!FilePath.FileExists(existing.FilePath)) 
                return;

            try
            {
                FilePath.DeleteFile(existing.FilePath);
            }
            catch (Exception)
            {
            }
        }

		void SetData(ClipboardData data)
		{
			JaldaLinContext.ClipboardManager.SetData(Document.ClipboardFormat, data);
		}

		/// <summary>
		/// Writes to a new temp file from TempFileManager and returns its path; a CPException from
		/// writing becomes TransferException.
		/// </summary>
		string Serialize(FlowDocumentTransaction toRemove)
		{
            var dataFilePath = TempFileManager.GetTempFileName("Clipboard");

			try
			{
				XmlConverter.ClassObjectToXmlFile(toRemove, dataFilePath);
			}
			catch (CPException e)
			{
				throw new TransferException(e.Message, e);
			}

			return dataFilePath;
		}
	}
}
