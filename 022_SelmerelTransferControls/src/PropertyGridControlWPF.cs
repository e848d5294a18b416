using System;
using System.Collections.Generic;
using System.Linq;
using QuaneniaSoftware.Windows.Controls.Grids;
using QuaneniaSoftware.Windows.Controls.Grids.PropertyData;
using Selmerel.Transfer;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Orders categories and then properties by the rank given in the supplied maps. Names missing
    /// from a map rank as int.MaxValue, so they sort after ranked ones and tie among themselves;
    /// ties and mixed category/property pairs fall back to the grid's default order.
    /// </summary>
    internal class CategorySortComparer : DataModelSortComparer
    {
        private Dictionary<string, int> _categoryOrder;
        private Dictionary<string, int> _propertyOrder;

        public CategorySortComparer(Dictionary<string, int> categoryOrder, Dictionary<string, int> propertyOrder)
        {
            _categoryOrder = categoryOrder;
            _propertyOrder = propertyOrder;
        }

        public override int Compare(IDataModel left, IDataModel right)
        {
            if (left is ICategoryModel leftCategory && right is ICategoryModel rightCategory)
            {
                int leftOrder = _categoryOrder.TryGetValue(leftCategory.Name, out int l) ? l : int.MaxValue;
                int rightOrder = _categoryOrder.TryGetValue(rightCategory.Name, out int r) ? r : int.MaxValue;
                if (leftOrder != rightOrder)
                    return leftOrder.CompareTo(rightOrder);
            }
            else if (left is IPropertyModel leftProperty && right is IPropertyModel rightProperty)
            {
                int leftOrder = _propertyOrder.TryGetValue(leftProperty.Name, out int l) ? l : int.MaxValue;
                int rightOrder = _propertyOrder.TryGetValue(rightProperty.Name, out int r) ? r : int.MaxValue;

                if (leftOrder != rightOrder)
                    return leftOrder.CompareTo(rightOrder);
            }

            return base.Compare(left, right);
        }
    }

    /// <summary>
    /// Gets the PropertyGrid data model that handles state maintenance.
    /// </summary>
    /// <param name="target">The target that owns the parameter.</param>
    /// <param name="propertyInfo">The property information about the parametere.</param>
    /// <param name="editor">The editor that will be used for processing.</param>
    internal class ParameterInfoDataModel : PropertyDescriptorPropertyModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterInfoDataModel"/> class.
        /// </summary>
        /// <param name="target">The target that owns the property being wrapped by this data model.</param>
        /// <param name="propertyInfo">Gets the parameter information with respect to which this instance operates.</param>
        /// <param name="editor">Gets the editor that manages the interaction.</param>
        /// <param name="propertyDescriptor">The descriptor of the wrapped property.</param>
        public ParameterInfoDataModel(object target, PropertyGridParameterPropertyInfo propertyInfo,
            IPropertyEditorHelper editor, System.ComponentModel.PropertyDescriptor propertyDescriptor)
                : base(target ?? string.Empty, propertyDescriptor)
        {
            Info = propertyInfo;
            Editor = editor;
            // Notifies the editor once on construction, with the current value as both old and
            // new, so dependent state such as visibility is set before the grid shows it.
            Editor.InvokeOnValueSet(Info, ValueCore, ValueCore);
        }

        /// <inheritdoc/>
        public PropertyGridParameterPropertyInfo Info { get; }

        /// <inheritdoc/>
        private IPropertyEditorHelper Editor { get; }

        /// <inheritdoc/>
        public override string Name
        {
            get => Info.Name;
        }

        /// <inheritdoc/>
        public override string Description
        {
            get => Info.Description;
        }

        /// <inheritdoc/>
        public override string DisplayName
        {
            // HumanLabel may be a backslash path such as "Group\Sub\Name"; only "Name" is shown.
            get => Info.HumanLabel.Split('\\').Last();
        }

        /// <inheritdoc/>
        public bool IsVisible
        {
            get => Editor.IsVisible(Info);
        }

        /// <inheritdoc/>
        public bool IsEnabled
        {
            get => Info.Enabled;
        }

        /// <inheritdoc/>
        public System.Collections.IEnumerable ItemSource
        {
            get => Info.ItemsSource ?? Enumerable.Empty<object>();
        }

        /// <inheritdoc/>
        public Core.FileType[] FileTypesAllowed
        {
            get => Info.FileTypesAllowed;
        }

        /// <inheritdoc/>
        public override string Category
        {
            get => Editor.GetCategoryName(Info);
        }

        /// <inheritdoc/>
        protected sealed override object ValueCore
        {
            get => Editor.GetValue(Info);
            set => Editor.SetValue(Info, value);
        }
    }
}
