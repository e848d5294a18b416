/*
 * Deletes the grid's selected rows from its ItemsSource, choosing the method by the source's type.
 * For ExtendedObservableCollection it makes a single RemoveRange call through reflection. For
 * ObservableCollection it calls Remove once per item. For DataView or LinqDataView it deletes each
 * DataRow and commits it at once. A source of any other type removes nothing, although
 * AfterRowDelete still runs. The command is enabled only with a selection and with both
 * DisplayDeleteCommand and CanUserDeleteRows set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Reflection;
using Selmerel.DataContracts;
using SharpCifs.Util.Sharpen;
using static Selmerel.WindowsControls.IconManager;
using static Selmerel.Localization.Localizable;

namespace Selmerel.WindowsControls
{
	public class SelmerelDataGridWpfCommandDelete : SelmerelDataGridWpfCommandsBase
	{
		public SelmerelDataGridWpfCommandDelete()
		{
			Name = "SelmerelDataGridWpfCommandDelete";
			Descriptor = Commands.SelmerelDataGridViewCommandDelete;
			MenuImage = ToolbarImage = GetImage(Images.Remove);
		}

		public override bool Enabled
		{
			get
			{
				return Grid != null && Grid.Columns.Count > 0 && Grid.Items.Count > 0
					&& (Grid.SelectedItems.Count > 0 || Grid.SelectedCells.Count > 0)
					&& Grid.DisplayDeleteCommand
					&& Grid.CanUserDeleteRows;
			}
		}

		protected override void Perform()
		{
			try
			{
				IEnumerable sourceCollection = Grid.ItemsSource;
				if (sourceCollection == null)
				{
					return;
				}

				Type type = Grid.ItemsSource.GetType();
				// The match is on the exact generic definition, so a non-generic subclass of
				// ObservableCollection fails this test.
				bool isObservableCollection = type.IsGenericType && (type.GetGenericTypeDefinition() == typeof(ObservableCollection<>));

				if (type.IsGenericType && (type.GetGenericTypeDefinition() == typeof(ExtendedObservableCollection<>)))
				{
					// This branch uses only SelectedItems; with no selected items it returns
					// before AfterRowDelete.
					var itemsToRemove = new List<object>(Grid.SelectedItems.Cast<object>());
					if (itemsToRemove.Count < 1)
					{
						return;
					}

					// The removal list is typed after the collection's item type so that RemoveRange
					// accepts it.
					IList removeCollection = Activator.CreateInstance(typeof(List<>).MakeGenericType(type.GetGenericArguments()[0])) as IList;
					foreach (var removeItem in itemsToRemove)
					{
						// Skips WPF internal placeholder items, such as the new-row placeholder,
						// which are not members of the collection.
						if (removeItem.GetType().FullName != "MS.Internal.NamedObject")
						{
							removeCollection?.Add(removeItem);
						}
					}

					// If the type has no RemoveRange method, nothing is removed and no error is
					// raised.
					type.GetMethod("RemoveRange")?.Invoke(sourceCollection, new object[] { removeCollection });
				}
				else if (isObservableCollection)
				{
					var itemsToRemove = new List<object>(Grid.SelectedItems.Cast<object>());
					if (itemsToRemove.IsEmpty())
					{
						// With only cells selected, each cell contributes its row item, so one row
						// can appear several times. ObservableCollection.Remove returns false for
						// an item already removed.
						itemsToRemove = new(Grid.SelectedCells.Select(cellInfo => cellInfo.Item).Cast<object>());
					}

					var mInfo = type.GetMethod("Remove");
					if (mInfo != null)
					{
						foreach (var removeItem in itemsToRemove)
						{
							if (removeItem.GetType().FullName != "MS.Internal.NamedObject")
							{
								mInfo.Invoke(sourceCollection, new object[] { removeItem });
							}
						}
					}

					if (!string.IsNullOrEmpty(Grid.MRUTag))
					{
						// Reassigns MRUTag its own value so that its setter runs again after the
						// removal.
						Grid.MRUTag = Grid.MRUTag;
					}
				}
				else if (type.Name == "DataView" || type.Name == "LinqDataView")
				{
					var itemsToRemove = new List<DataRowView>(Grid.SelectedItems.Cast<DataRowView>());
					if (itemsToRemove.IsEmpty())
					{
						itemsToRemove = new(Grid.SelectedCells.Select(cellInfo => cellInfo.Item).Cast<DataRowView>());
					}

					foreach (var removeItem in itemsToRemove)
					{
						removeItem.Row.Delete();
						// AcceptChanges commits every pending change in the whole table, not just
						// this row, and removes the deleted row from it.
						removeItem.Row.Table.AcceptChanges();
					}
				}

				Grid.AfterRowDelete();
			}
			catch (Exception exc)
			{
				InfoBoxInvoker.ShowError(Form, exc);
			}
		}
	}
}
