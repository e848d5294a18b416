using Selmerel.Transfer;

namespace Selmerel.TransferControls;

/// <summary>
/// Base command class for any command working with a traversal.
/// </summary>
public abstract class DataModel2CommandWithTraversal : DataModel2CommandBase
{
	/// <summary>
	/// Traverser used by subclasses.
	/// </summary>
	protected DataModelTraverser<DataModelItemDataEntityTable> Traverser { get; set; }

	/// <summary>
	/// Casts Document to required <see cref="DataModelDocument"/> type since this is the only document
	/// Commands of sub-classes apply to.
	/// </summary>
	protected DataModelDocument DataModelDocument => (DataModelDocument)Document;

	/// <summary>
	/// Object enabled property performing further validation since not all sub-classes will use traversal.
	/// </summary>
	public override bool Enabled => base.Enabled && PopupEnabled;
}
