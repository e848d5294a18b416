using Selmerel.Core;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Property-grid contract combining validation raising with enable, visibility and items-source
    /// state control, so one helper drives a whole editor.
    /// </summary>
    public interface IPropertyEditorHelper : IRaisePropertyValidationError,
        IParameterEnableStateSetter, IParameterVisibilityStateSetter, IParameterItemsSourceStateSetter
    {
        /// <summary>
        /// Gets or sets the currently edited parameter.
        /// </summary>
        ParameterPropertyInfo CurrentlyEditedParameter { get; set; }

        /// <summary>
        /// The UI element the helper refreshes or restores after values change; may be unset before
        /// an editor binds it.
        /// </summary>
        IRefreshable UiElement { get; set; }

        /// <summary>
        /// Sets value of a property for a dataobject.
        /// </summary>
        /// <param name="parameterInfo">Property info of the property</param>
        /// <param name="value">Value to set</param>
        void SetValue(PropertyGridParameterPropertyInfo parameterInfo, object value);

        /// <summary>
        /// Invokes OnPropertySet for the specied parameter.
        /// </summary>
        /// <param name="parameter">Parameter for which to call OnPropertySet</param>
        /// <param name="newValue">New value</param>
        /// <param name="oldValue">Old value</param>
        void InvokeOnValueSet(PropertyGridParameterPropertyInfo parameter, object newValue, object oldValue);

        /// <summary>
        /// Gets value of a property from a DataComponent
        /// </summary>
        /// <param name="parameter">Property info of the property</param>
        /// <returns>Value of the property</returns>
        object GetValue(PropertyGridParameterPropertyInfo parameter);

        /// <summary>
        /// Gets all parameter infos for a specified object.
        /// </summary>
        /// <param name="target">Object for which to get parameter infos</param>
        /// <returns>List of parameter infos for specified object</returns>
        IEnumerable<PropertyGridParameterPropertyInfo> GetParameterInfos(object target);

        /// <summary>
        /// Resolves the category a parameter is grouped under in the grid.
        /// </summary>
        string GetCategoryName(PropertyGridParameterPropertyInfo parameter);

        /// <summary>
        /// Tells whether the named category starts expanded.
        /// </summary>
        bool GetExpandedState(string categoryName);

        object DataObject { get; }

        /// <summary>
        /// Property name to sort position; lower values are shown first.
        /// </summary>
        Dictionary<string, int> GetPropertyOrder();

        /// <summary>
        /// Category name to sort position, used the same way as the property order.
        /// </summary>
        Dictionary<string, int> GetCategoryOrder();

        /// <summary>
        /// Gets DbInfo for the specified shared Connection.
        /// </summary>
        /// <param name="sharedConnectionName">Connection name</param>
        /// <returns>DbInfo for the specified shared Connection</returns>
        DatabaseInfo GetDbInfo(string sharedConnectionName);

        /// <summary>
        /// A null argument is allowed by the default, so callers may notify subscribers without
        /// naming one parameter.
        /// </summary>
        void InvokeEventSubscribers(PropertyGridParameterPropertyInfo parameterInfo = null);
        /// <summary>
        /// Called after a parameter's items source changes so dependent editors can reload their
        /// choices.
        /// </summary>
        void InvokeItemSourceSet(PropertyGridParameterPropertyInfo parameterInfo);
        string GetRootCategoryName();
        /// <summary>
        /// Lets callers skip hidden parameters when laying out or validating.
        /// </summary>
        bool IsVisible(PropertyGridParameterPropertyInfo info);
        /// <summary>
        /// REST counterpart of GetDbInfo, looked up by shared connection name.
        /// </summary>
        RestApiConnectInfo GetRestApiConnectInfo(string sharedConnectionName);
    }
}
