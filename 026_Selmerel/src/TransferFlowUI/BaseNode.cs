/*
 * Base tree node for the data model browser. Each node is keyed by its starting text and carries
 * loading and rename flags. Subclasses override the virtual hooks for images and in-place edits,
 * and their AssignImages overrides call the protected helpers to map an entity type to an image
 * key.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;


namespace Selmerel.TransferFlowUI
{
    public class BaseNode : TreeViewNode
    {
        public bool IsLoading { get; set; }

        public BaseNode(string text) : base(text)
        {
            // The key stays at the construction text, and nothing here changes it when a subclass
            // later renames the node.
            Key = text;
        }

        public bool Renamable { get; set; }

        public virtual void AssignImages()
        {
        }

        public virtual void HandleBeforeEdit(RenameNodeEventArgs e)
        {
            // Fills the edit box with the visible header before editing starts.
            e.Label = HeaderText;
        }

        public virtual void HandleAfterEdit(RenameNodeEventArgs e)
        {
        }

        protected string GetImageKeyFromEntityType(DataModelEntityType entityType)
        {
            return entityType switch
            {
                DataModelEntityType.Fact => "Fact",
                DataModelEntityType.Dimension => "Dimension",
                DataModelEntityType.Aggregate => "Aggregate",
                _ => "General",
            };
        }

        /// <summary>
        /// Unlike the overload above, this returns localized strings and splits dimensions by
        /// DimensionType, so Date gives Strings.DateDimension and any other dimension type falls
        /// back to Strings.Dimension.
        /// </summary>
        protected string GetImageKeyFromEntityType(DataModelEntityType entityType, DimensionType dimensionType)
        {
            return entityType switch
            {
                DataModelEntityType.Fact => Strings.Fact,
                DataModelEntityType.Dimension => dimensionType switch
                {
                    DimensionType.Date => Strings.DateDimension,
                    DimensionType.Time => Strings.TimeDimension,
                    _ => Strings.Dimension,
                },
                DataModelEntityType.Aggregate => Strings.Aggregate,
                _ => Strings.General,
            };
        }
    }
}
