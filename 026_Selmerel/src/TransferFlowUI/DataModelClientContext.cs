/*
 * Builds an AI-facing snapshot of the current data model document: its entities, their attributes
 * when asked, and the relationships among them, narrowed by the caller's options. The work is
 * first moved to the selected document's UI thread, then reads the document through
 * DataModelOperationHelper.
 */
using System.Windows.Controls;
using Selmerel.Core.AI;
using Selmerel.Transfer;
using Selmerel.Transfer.AiAgent;

namespace Selmerel.TransferFlowUI;

/// <summary>
/// Defines a client context for interacting with the AI data model window.
/// </summary>
/// <seealso cref="AiClientContext" />
public class DataModelClientContext : AiClientContext, IDataModelClientContext
{
	#region Properties

	/// <summary>
	/// Gets a value indicating the category.
	/// </summary>
	/// <value>The category.</value>
	public override string Category => base.Category + ".Data Model";

	#endregion

	/// <summary>
	/// Describes the current data model's entities (and their attributes when asked) and the
	/// relationships between the entities described, filtered by the options' names, types and
	/// filter expression. CurrentViewOnly, SelectedEntityNames and SelectedAttributeNames are not
	/// applied.
	/// </summary>
	public AiDataModelWindowInfo GetAiDataModelWindowInfo(AiDataModelWindowOptions options)
	{
		// Re-enters itself on the dispatcher, so every read below runs on the UI thread.
		if (SelectedDocument is UserControl windowControl && !windowControl.Dispatcher.CheckAccess())
			return windowControl.Dispatcher.Invoke(() => GetAiDataModelWindowInfo(options));

		var info = new AiDataModelWindowInfo();
		// With no data model document, an empty info with no title is returned.
		var document = DataModelOperationHelper.GetCurrentDataModelDocument();
		if (document == null)
			return info;

		info.Title = SelectedDocument?.Text;
		info.IsCurrent = true;
		info.DocumentType = document.GetType().Name;
		// Null disables the selection test, but an empty list (SelectedEntitiesOnly set with
		// nothing selected) excludes every entity.
		var selectedNames = options.SelectedEntitiesOnly
			? DataModelOperationHelper.GetSelectedEntityTables().Select(entity => entity.Name).ToList()
			: null;
		foreach (var entity in document.Actions.Select(action => action.ItemData).OfType<DataModelItemDataEntityTable>())
		{
			// An entity is skipped when it fails any active test, and empty name and type lists or
			// an empty expression switch their tests off. Selected names match case-sensitively,
			// while EntityNames and EntityTypes ignore case, so EntityNames ["customer"] keeps
			// "Customer".
			if (selectedNames != null && !selectedNames.Contains(entity.Name)
			    || options.EntityNames.Count > 0 && !options.EntityNames.Contains(entity.Name, StringComparer.OrdinalIgnoreCase)
			    || options.EntityTypes.Count > 0 && !options.EntityTypes.Contains(entity.EntityType.ToString(), StringComparer.OrdinalIgnoreCase)
			    || !string.IsNullOrEmpty(options.EntityFilterExpression) && !DataModelOperationHelper.MatchesFilter(entity, options.EntityFilterExpression, document))
				continue;

			var aiEntity = new AiDataModelEntity
			{
				Name = entity.Name,
				Type = entity.EntityType.ToString(),
				TableName = entity.TableInfo.Name,
				SchemaName = entity.TableInfo.Schema,
				Description = entity.Definition
			};
			if (options.IncludeAttributes)
			{
				// Only fields of type DbLayoutField become attributes.
				aiEntity.Attributes.AddRange(entity.DbLayout.Fields.OfType<DbLayoutField>().Select(field => new AiDataModelAttribute
				{
					Name = field.Name,
					ColumnName = field.ColumnName,
					Description = field.Description,
					Type = field.DataType.ToString(),
					IsPrimaryKey = field.IsPrimaryKey,
					IsForeignKey = field.IsForeignKey,
					IsNullable = field.AllowsNull,
					Length = (int)field.Length,
					Precision = field.DecimalLength
				}));
			}
			info.Entities.Add(aiEntity);
		}

		var names = info.Entities.Select(entity => entity.Name).ToList();
		// A relationship is kept only when both its parent and its child entity survived
		// filtering; for example, with Order kept and Customer filtered out, a Customer-Order
		// relationship is dropped.
		foreach (var relationship in document.Relationships.Where(r => names.Contains(r.ParentActionName) && names.Contains(r.ChildActionName)))
		{
			var aiRelationship = new AiDataModelRelationship
			{
				Name = relationship.DisplayName,
				Description = relationship.Description,
				ParentEntityName = relationship.ParentActionName,
				ChildEntityName = relationship.ChildActionName
			};
			// Both lists are built from the same Elements in the same order, so position i in each
			// forms one parent-child column pair.
			aiRelationship.ParentAttributes.AddRange(relationship.Elements.Select(element => element.ParentElement));
			aiRelationship.ChildAttributes.AddRange(relationship.Elements.Select(element => element.ChildElement));
			info.Relationships.Add(aiRelationship);
		}
		return info;
	}
}
