// Stand-in for QuaneniaSoftware WPF grids (tree list box, property grid and its data models), written from the calls this product makes; not the vendor's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using QuaneniaSoftware.Windows.Controls.Grids.PropertyData;

namespace QuaneniaSoftware.Windows.Controls.Grids
{
    public class TreeListBoxItemAdapter
    {
        public virtual string GetSearchText(TreeListBox ownerControl, object item) => item?.ToString();
        public virtual bool GetIsExpanded(TreeListBox ownerControl, object item) => ownerControl != null && ownerControl.expanded.Contains(item);
        public virtual void SetIsExpanded(TreeListBox ownerControl, object item, bool value)
        {
            if (ownerControl == null || item == null) return;
            if (value ? ownerControl.expanded.Add(item) : ownerControl.expanded.Remove(item))
                ownerControl.OnItemExpansionChanged(item, value);
        }
        public virtual IEnumerable GetChildren(TreeListBox ownerControl, object item) => (item as ICategoryModel)?.Children;
        public virtual string GetPath(TreeListBox ownerControl, object item) => GetSearchText(ownerControl, item);
    }

    public class TreeListBoxItemExpansionEventArgs : EventArgs
    {
        public TreeListBoxItemExpansionEventArgs(object item) { Item = item; }
        public object Item { get; }
    }

    public class TreeListBox : ListBox
    {
        internal readonly HashSet<object> expanded = new HashSet<object>();
        public TreeListBoxItemAdapter ItemAdapter { get; set; } = new TreeListBoxItemAdapter();
        public bool IsRootItemVisible { get; set; } = true;
        public string PathSeparator { get; set; } = "\\";
        private object rootItem;
        public object RootItem
        {
            get => rootItem;
            set { rootItem = value; ItemsSource = value == null ? null : IsRootItemVisible ? new[] { value } : ItemAdapter?.GetChildren(this, value); }
        }
        public event EventHandler<TreeListBoxItemExpansionEventArgs> ItemExpanded;
        internal void OnItemExpansionChanged(object item, bool isExpanded)
        {
            if (isExpanded) ItemExpanded?.Invoke(this, new TreeListBoxItemExpansionEventArgs(item));
        }
        public void FocusItem(object item) { SelectedItem = item; ScrollIntoView(item); }
    }

    public class PropertyGridValueTemplateSelector : DataTemplateSelector { }

    public class PropertyGrid : TreeListBox
    {
        private object dataObject;
        public bool IsCategorized { get; set; } = true;
        public bool IsFilterActive { get; set; }
        public bool IsSummaryVisible { get; set; }
        public bool IsTextSearchEnabled { get; set; }
        public string MiscCategoryName { get; set; } = "Misc";
        public double NameColumnMaxWidth { get; set; }
        public TypeDescriptorFactory DataFactory { get; set; } = new TypeDescriptorFactory();
        public DataTemplateSelector ValueTemplateSelector { get; set; }
        public IComparer<IDataModel> SortComparer { get; set; }
        public object DataObject { get => dataObject; set { dataObject = value; RequestRefresh(); } }
        public event EventHandler<PropertyModelValueChangeEventArgs> PropertyValueChanged;

        public void RequestRefresh()
        {
            foreach (var m in ItemsSource?.OfType<IPropertyModel>() ?? Enumerable.Empty<IPropertyModel>()) m.ValueChanged -= OnValueChanged;
            var models = dataObject == null ? new List<IDataModel>() : DataFactory.GetDataModels(dataObject, this).ToList();
            if (SortComparer != null) models.Sort(SortComparer);
            foreach (var m in models.OfType<IPropertyModel>().Concat(models.OfType<ICategoryModel>().SelectMany(c => c.Children.OfType<IPropertyModel>()))) m.ValueChanged += OnValueChanged;
            ItemsSource = models;
        }
        private void OnValueChanged(object sender, EventArgs e) => PropertyValueChanged?.Invoke(this, new PropertyModelValueChangeEventArgs((IPropertyModel)sender));
    }
}

namespace QuaneniaSoftware.Windows.Controls.Grids.PropertyData
{
    public interface IDataModel
    {
        string Name { get; }
        string DisplayName { get; }
    }

    public interface IPropertyModel : IDataModel
    {
        string Category { get; }
        string Description { get; }
        object Value { get; set; }
        event EventHandler ValueChanged;
    }

    public interface ICategoryModel : IDataModel
    {
        bool IsExpanded { get; set; }
        IList<IDataModel> Children { get; }
    }

    public interface IDataFactoryRequest { }

    public class PropertyModelValueChangeEventArgs : EventArgs
    {
        public PropertyModelValueChangeEventArgs(IPropertyModel propertyModel) { PropertyModel = propertyModel; }
        public IPropertyModel PropertyModel { get; }
    }

    public class CategoryModel : ICategoryModel, INotifyPropertyChanged
    {
        private bool isExpanded;
        public CategoryModel(string name) { Name = name; }
        public string Name { get; }
        public string DisplayName => Name;
        public IList<IDataModel> Children { get; } = new List<IDataModel>();
        public bool IsExpanded { get => isExpanded; set { isExpanded = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsExpanded))); } }
        public event PropertyChangedEventHandler PropertyChanged;
        public override string ToString() => DisplayName;
    }

    public abstract class PropertyModelBase : IPropertyModel, INotifyPropertyChanged
    {
        public virtual string Name => null;
        public virtual string DisplayName => Name;
        public virtual string Description => null;
        public virtual string Category => null;
        protected abstract object ValueCore { get; set; }
        public object Value
        {
            get => ValueCore;
            set { ValueCore = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Value))); ValueChanged?.Invoke(this, EventArgs.Empty); }
        }
        public event EventHandler ValueChanged;
        public event PropertyChangedEventHandler PropertyChanged;
        public override string ToString() => DisplayName;
    }

    public class PropertyDescriptorPropertyModel : PropertyModelBase
    {
        public PropertyDescriptorPropertyModel(object target, PropertyDescriptor propertyDescriptor)
        {
            Target = target ?? throw new ArgumentNullException(nameof(target));
            PropertyDescriptor = propertyDescriptor ?? throw new ArgumentNullException(nameof(propertyDescriptor));
        }
        public object Target { get; }
        public PropertyDescriptor PropertyDescriptor { get; }
        public override string Name => PropertyDescriptor.Name;
        public override string DisplayName => PropertyDescriptor.DisplayName;
        public override string Description => PropertyDescriptor.Description;
        public override string Category => PropertyDescriptor.Category;
        protected override object ValueCore { get => PropertyDescriptor.GetValue(Target); set => PropertyDescriptor.SetValue(Target, value); }
    }

    public class DataModelSortComparer : IComparer<IDataModel>
    {
        public virtual int Compare(IDataModel left, IDataModel right) => string.Compare(left?.DisplayName, right?.DisplayName, StringComparison.CurrentCulture);
    }

    public class TypeDescriptorFactory
    {
        private sealed class Request : IDataFactoryRequest { }

        public IList<IDataModel> GetDataModels(object dataObject, PropertyGrid grid)
        {
            var request = new Request();
            IList<IDataModel> models = GetPropertyModels(dataObject, request).Cast<IDataModel>().ToList();
            return CategorizeDataModels(models, request);
        }

        protected virtual ICategoryModel CreateCategoryModel(string name, IDataFactoryRequest request) => new CategoryModel(name);

        protected virtual IList<IDataModel> CategorizeDataModels(IList<IDataModel> models, IDataFactoryRequest request)
        {
            var result = new List<IDataModel>();
            foreach (var group in models.GroupBy(m => (m as IPropertyModel)?.Category ?? "Misc"))
            {
                var category = CreateCategoryModel(group.Key, request);
                foreach (var m in group) category.Children.Add(m);
                result.Add(category);
            }
            return result;
        }

        protected virtual IList<IPropertyModel> GetPropertyModels(object dataObject, IDataFactoryRequest request)
            => TypeDescriptor.GetProperties(dataObject).Cast<PropertyDescriptor>().Where(p => p.IsBrowsable)
                .Select(p => (IPropertyModel)new PropertyDescriptorPropertyModel(dataObject, p)).ToList();
    }
}

namespace QuaneniaSoftware.Windows.Controls.Grids.Peg { internal static class NamespaceMarker { } }
