using Selmerel.Core;


namespace Selmerel.Transfer
{
    /// <summary>
    /// Supplies the edited object and the helpers that edit it in a given context.
    /// </summary>
    public interface IPropertyEditorProvider
    {
        /// <summary>
        /// Gets the data object being edited.
        /// </summary>
        object DataObject { get; }

        /// <summary>
        /// Gets the property editor helper for the specified ContentControl context.
        /// </summary>
        /// <param name="context">ContentControl context for which to get the property editor helper</param>
        /// <returns>Property editor helper for the specified context</returns>
        IPropertyEditorHelper GetPropertyEditorHelper(PropertyEditorContext context);

        /// <summary>
        /// Creates a PropertyEditorContext from the specified DesignerContext.
        /// </summary>
        /// <param name="designerContext">DesignerContext from which to create the PropertyEditorContext</param>
        /// <returns>PropertyEditorContext for the specied DesignerContext</returns>
        PropertyEditorContext CreatePropertyEditorContext(DesignerContext designerContext);

        /// <summary>
        /// Gets or sets the property editor helper.
        /// </summary>
        IPropertyEditorHelper PropertyEditor { get; set; }

        /// <summary>
        /// Whether the editor may advance to the next step or page.
        /// </summary>
        bool CanMoveNext();
    }
}
