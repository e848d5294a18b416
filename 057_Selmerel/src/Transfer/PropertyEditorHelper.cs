/*
 * Supports a property-grid editor for one data object. It finds the object's parameter properties
 * and parameter containers by reflection and caches them after the first lookup. It reports each
 * parameter's enabled state, visibility, category and order, and it writes values back to the
 * object. An XML-serialized clone taken in the constructor holds the last known values, so
 * SetValue can compare old and new, raise OnValueSet only on a real change, refresh the item
 * source and then update the clone. Validation messages reach listeners only for the parameter
 * currently being edited.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using MassTransit.Internals;

namespace Selmerel.Transfer
{
    public class PropertyEditorHelper : IPropertyEditorHelper
    {
        private readonly PropertyEditorContext _context;
        public PropertyEditorHelper(object dataObject, PropertyEditorContext context)
        {
            _context = context;
            DataObject = dataObject;
            ItemSeparators = _context.ItemSeparators;
            // The clone is the baseline that SetChangedValue compares against; SetValue updates it
            // after every write.
            DataObjectClone = XmlConverter.CloneWithXmlSerialization(dataObject);
        }

        protected static bool AreValuesEqual(object oldValue, object value)
        {
            if (oldValue == null && value == null)
                return true;

            // Exclusive-or: when exactly one side is null, the values are unequal.
            if (oldValue == null ^ value == null)
                return false;

            switch (oldValue)
            {
                case string currentStr when value is string newStr:
                    return currentStr == newStr;
                // Strings are matched before IEnumerable because a string is itself enumerable.
                // Collections compare element by element in order, so [1,2] and [2,1] are unequal.
                case IEnumerable currentEnumerable when value is IEnumerable newEnumerable:
                    return currentEnumerable.Cast<object>().SequenceEqual(newEnumerable.Cast<object>());
                case Enum enumValue when value is Enum enumValue2:
                    return enumValue.Equals(enumValue2);
                case int intValue when value is int intValue2:
                    return intValue == intValue2;
                case double doubleValue when value is double doubleValue2:
                    return doubleValue.Equals(doubleValue2);
                // FilePath values are compared by their UncPath alone.
                case FilePath currentListFile when value is FilePath newListFile:
                    return currentListFile.UncPath == newListFile.UncPath;
                default:
                    // Any other type is compared by hash code only.
                    return oldValue.GetHashCode() == value.GetHashCode();
            }
        }

        public object GetValue(PropertyGridParameterPropertyInfo parameter)
        {
            try
            {
                return parameter.GetPropertyValue(DataObject);
            }
            catch (TargetException)
            {
                // Reported as a validation error, which is shown only if this parameter is the one
                // being edited; the caller receives null.
                RaiseValidationEvent(parameter, "Error getting value");
                return null;
            }
        }

        private IEnumerable<PropertyGridParameterPropertyInfo> ParameterInfos { get; set; }
        private IEnumerable<PropertyGridParameterPropertyInfo> ParameterContainers { get; set; }
        private object DataObjectClone { get; }

        public IEnumerable<PropertyGridParameterPropertyInfo> GetParameterInfos(object target)
        {
            // Cached on the first call; later calls return the list built for the first target,
            // whatever target is passed.
            ParameterInfos ??=
                PropertyGridParameterPropertyInfo
                    .GetParameterProperties(target, target.GetType())
                    .ToList();

            return ParameterInfos;
        }

        private IEnumerable<PropertyGridParameterPropertyInfo> GetParameterContainerInfos(object target)
        {
            // Cached the same way as ParameterInfos, keyed to the first target's type.
            ParameterContainers ??=
                PropertyGridParameterPropertyInfo.GetParameterContainerProperties(target.GetType()).ToList();

            return ParameterContainers;
        }

        public void SetEnabled<T>(System.Linq.Expressions.Expression<Func<T>> propertyExpression, bool enabled)
        {
            var param = GetParameterInfo(propertyExpression);
            if (param != null)
            {
                param.Enabled = enabled;
            }
        }

        public void SetVisibility<T>(System.Linq.Expressions.Expression<Func<T>> propertyExpression, bool visible)
        {
            var param = GetParameterInfo(propertyExpression);
            if (param != null)
            {
                param.Visible = visible;
            }

            // A container property with the same name is shown or hidden too, which affects every
            // parameter in its category.
            var parameterContainer = GetParameterContainerInfo(propertyExpression);
            if (parameterContainer != null)
            {
                parameterContainer.Visible = visible;
            }
        }

        public bool IsVisible(PropertyGridParameterPropertyInfo parameter)
        {
            var categoryName = GetCategoryNameString(parameter);
            // A hidden container hides all parameters in its category, whatever their own Visible
            // flag says.
            var parameterContainer = GetParameterContainerInfos(DataObject).FirstOrDefault(p => p.HumanLabel == categoryName);

            if (parameterContainer?.Visible == false)
            {
                return false;
            }

            return parameter.Visible;
        }

        private PropertyGridParameterPropertyInfo GetParameterInfo<T>(System.Linq.Expressions.Expression<Func<T>> propertyExpression)
        {
            var parameterName = propertyExpression.GetMemberName();
            return GetParameterInfos(DataObject).FirstOrDefault(p => p.Name == parameterName);
        }

        private PropertyGridParameterPropertyInfo GetParameterContainerInfo<T>(System.Linq.Expressions.Expression<Func<T>> propertyExpression)
        {
            var parameterName = propertyExpression.GetMemberName();
            return GetParameterContainerInfos(DataObject).FirstOrDefault(p => p.Name == parameterName);
        }

        private void SetItemSource(PropertyGridParameterPropertyInfo parameter)
        {
            // Strategies are searched from the end, so a later-registered strategy wins; if none
            // applies, ItemsSource is left unchanged.
            var strategy = _context.Strategies.LastOrDefault(s => s.CanHandle(parameter.ValueType));

            if (strategy == null)
                return;

            parameter.ItemsSource = strategy.GetItemSource(parameter, DataObject);
        }

        public void SetItemSource<T>(System.Linq.Expressions.Expression<Func<T>> propertyExpression, IEnumerable itemsSource)
        {
            var param = GetParameterInfo(propertyExpression);
            if (param != null)
            {
                param.ItemsSource = itemsSource;
            }
        }

        public delegate void OnValueSetDelegate(IPropertyEditorHelper sender, PropertyGridParameterPropertyInfo parameter, object? newValue, object? oldValue);

        public event OnValueSetDelegate OnValueSet;
        public event IRaisePropertyValidationError.ValidationEventHandler ValidationEvent;

        public event IParameterStateDelegate<IParameterEnableStateSetter>.OnParameterActionDelegate OnEnableSet;
        public event IParameterStateDelegate<IParameterVisibilityStateSetter>.OnParameterActionDelegate OnVisibilitySet;
        public event IParameterStateDelegate<IParameterItemsSourceStateSetter>.OnParameterActionDelegate OnItemSourceSet;


        public string GetRootCategoryName()
        {
            var rootParameterContainer = GetRootParameterContainer();

            // The type's container label is used only when it is present and not marked NoLabel;
            // otherwise the localized miscellaneous name is used.
            if (rootParameterContainer is { NoLabel: false, ParameterLabel: not null })
            {
                return rootParameterContainer.ParameterLabel;
            }

            return Localization.Localizable.Controls.MiscCategoryName;
        }

        private string GetCategoryNameString(PropertyGridParameterPropertyInfo parameter)
        {
            var categoryNameString = parameter.HumanLabel;

            // The category is the label up to its last backslash, so "Source\Server\Port" gives
            // "Source\Server"; a label with no backslash belongs to the root category.
            if (!categoryNameString.Contains('\\'))
            {
                return GetRootCategoryName();
            }

            var index = categoryNameString.LastIndexOf('\\');
            return categoryNameString.Substring(0, index);
        }

        public string GetCategoryName(PropertyGridParameterPropertyInfo parameter)
        {
            var categoryName = GetCategoryNameString(parameter);
            var parameterContainer = GetParameterContainerInfos(DataObject).FirstOrDefault(p => p.HumanLabel == categoryName);

            if (parameterContainer == null)
            {
                return categoryName;
            }
            
            // Parameters in a hidden container are listed under the root category instead.
            return parameterContainer.Visible ? categoryName : GetRootCategoryName();
        }

        private ParameterContainerAttribute GetRootParameterContainer()
        {
            var type = DataObject.GetType();
            var rootParameterContainer = type.GetCustomAttribute<ParameterContainerAttribute>();
            return rootParameterContainer;
        }

        public bool GetExpandedState(string categoryName)
        {
            // The root category is always expanded. Unknown categories fall back to the root
            // container's IsExpanded, or false when the type has no container attribute.
            if (categoryName == GetRootCategoryName())
            {
                return true;
            }
            
            var parameterContainers = GetParameterContainerInfos(DataObject);
            var parameterContainer = parameterContainers.FirstOrDefault(p => p.HumanLabel == categoryName);

            if (parameterContainer != null)
            {
                return parameterContainer.IsExpanded;
            }

            var rootParameterContainer = GetRootParameterContainer();
            return rootParameterContainer?.IsExpanded ?? false;
        }

        public Dictionary<string, int> GetPropertyOrder()
        {
            var properties = GetOrderedParameterDeclaration(DataObject);
            return ToDictionary(properties.Select(prop => prop.Name));
        }

        public Dictionary<string, int> GetCategoryOrder()
        {
            // The root category is prepended so that it gets index 0. Only the first path segment
            // is kept, so "Source\Server" and "Source\Login" both count as "Source", at the
            // position where it first appears.
            var categoryOrder = GetOrderedParameterContainerDeclaration(DataObject).Select(prop => prop.HumanLabel).Prepend(GetRootCategoryName());
            var orderList = categoryOrder.Select(property => property.Split('\\')[0]).Distinct().ToList();
            return ToDictionary(orderList);
        }

        private static Dictionary<string, int> ToDictionary(IEnumerable<string> orderedProperties)
        {
            // Distinct keeps first occurrences, which makes the indices consecutive and prevents
            // ToDictionary from throwing on duplicate keys.
            return orderedProperties.Distinct().Select((property, index) => (property, index)).ToDictionary(tuple => tuple.property, tuple => tuple.index);
        }

        public void RaiseValidationEvent(string parameter, string message)
        {
            ValidationEvent?.Invoke(parameter, message);
        }

        public void RaiseValidationEvent(PropertyGridParameterPropertyInfo parameter, string message)
        {
            if (parameter == null) 
                return;

            // Messages for parameters other than the one being edited are dropped.
            if (ReferenceEquals(CurrentlyEditedParameter, parameter))
            {
                RaiseValidationEvent(parameter.Name, message);
            }
        }

        public IEnumerable<string> GetItems(string value)
        {
            // Splits on any separator character, trims the entries and drops blank ones, so "a;
            // b;;c" with ';' gives a, b, c.
            return value.Split(ItemSeparators, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        }

        public string GetItemString(IEnumerable<ISelectableItem> items)
        {
            // Joins with the first separator only; First throws if ItemSeparators is empty.
            return string.Join(ItemSeparators.First(), items.Select(i => i.ToString()));
        }

        private IEnumerable<PropertyGridParameterPropertyInfo> GetOrderedParameterDeclaration(object contextObject)
        {
            var infos = GetParameterInfos(contextObject);
            return GetOrdered(infos);
        }

        private IEnumerable<PropertyGridParameterPropertyInfo> GetOrderedParameterContainerDeclaration(object contextObject)
        {
            var visibleInfos = GetParameterContainerInfos(contextObject).Where(parameterInfo => parameterInfo.Visible);
            var allInfos = GetParameterInfos(contextObject);
            // Parameter infos are added to the visible containers so that categories implied only
            // by parameter labels also receive an order.
            var allCategories = visibleInfos.Concat(allInfos);
            return GetOrderedCategory(allCategories);
        }

        protected IOrderedEnumerable<PropertyGridParameterPropertyInfo> GetOrdered(IEnumerable<PropertyGridParameterPropertyInfo> properties)
        {
            return properties.OrderBy(p => p.HierarchyLevel).ThenBy(p => p.Order);
        }

        protected IOrderedEnumerable<PropertyGridParameterPropertyInfo> GetOrderedCategory(IEnumerable<PropertyGridParameterPropertyInfo> properties)
        {
            return properties.OrderBy(p => p.HierarchyLevel).ThenBy(p => p.Order);
        }

        public DatabaseInfo GetDbInfo(string sharedConnectionName)
        {
            var context = _context.DesignerContext;

            try
            {
                // An unknown connection name ends in the KeyNotFoundException handler below and
                // returns null.
                var dbConnection = context?.DocumentContext.DbConnections[sharedConnectionName];
                if (dbConnection?.DbInfo == null)
                    return null;

                // Returns a new DatabaseInfo built from the stored one, named after the shared
                // connection.
                var dbInfo = new DatabaseInfo(dbConnection.DbInfo)
                {
                    FriendlyName = sharedConnectionName,
                    SharedConnectionName = sharedConnectionName
                };

                return dbInfo;
            }
            catch (KeyNotFoundException)
            {
                return null;
            }
        }

        public void SetValue(PropertyGridParameterPropertyInfo parameterInfo, object value)
        {
            try
            {
                parameterInfo.SetValue(DataObject, value);
            }
            catch (TargetException)
            {
                // When reflection reports a TargetException, the write falls back to the
                // PropertyDescriptor, if one exists.
                var property = parameterInfo.PropertyDescriptor;
                property?.SetValue(DataObject, value);
            }

            // Change detection must run before the clone is updated on the last line; if the clone
            // were updated first, it would always match and OnValueSet would never fire.
            SetChangedValue(parameterInfo, value);

            UiElement?.Refresh();
            parameterInfo.SetValue(DataObjectClone, value);
        }

        private void SetChangedValue(PropertyGridParameterPropertyInfo parameterInfo, object value)
        {
            var oldValue = parameterInfo.GetPropertyValue(DataObjectClone);

            if (!AreValuesEqual(oldValue, value))
                InvokeOnValueSet(parameterInfo, value, oldValue);
        }

        public void InvokeOnValueSet(PropertyGridParameterPropertyInfo parameterInfo, object? value, object? oldValue)
        {
            OnValueSet?.Invoke(this, parameterInfo, value, oldValue);
            // The item source is recomputed after the handlers have run, so it reflects any
            // changes they made.
            SetItemSource(parameterInfo);
        }

        public void InvokeEventSubscribers(PropertyGridParameterPropertyInfo parameterInfo = null)
        {
            // parameterInfo defaults to null, so subscribers may receive no specific parameter.
            OnEnableSet?.Invoke(this, parameterInfo);
            OnVisibilitySet?.Invoke(this, parameterInfo);
        }

        public void InvokeItemSourceSet(PropertyGridParameterPropertyInfo parameterInfo)
        {
            OnItemSourceSet?.Invoke(this, parameterInfo);
        }

        public RestApiConnectInfo GetRestApiConnectInfo(string sharedConnectionName)
        {
            try
            {
                var context = _context.DesignerContext;
                // Any failure, including a missing designer context, returns null instead of
                // throwing.
                if (context.DocumentContext.RestApiConnections.TryGetValue(sharedConnectionName, out var restApiConnection))
                {
                    return restApiConnection?.ApiConnectInfo;
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }


        public IRefreshable UiElement { get; set; }
        public object DataObject { get; }
        public ParameterPropertyInfo CurrentlyEditedParameter { get; set; }


        public char[] ItemSeparators { get; }
    }
}
