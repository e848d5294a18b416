/*
 * Builds the grid's row models. For the editor's own data object, it asks the editor for parameter
 * infos, resolves a PropertyDescriptor for each and wraps them in ParameterInfoDataModel; any
 * other object takes the base type-descriptor path. Before rows are grouped, parameter models
 * marked not visible are removed, and the misc category starts expanded.
 */
namespace Selmerel.TransferControls;

using Transfer;
using System.ComponentModel;
using QuaneniaSoftware.Windows.Controls.Grids.PropertyData;
using QuaneniaSoftware.Windows.Extensions;
using Localization;

internal class PropertyModelFactory : TypeDescriptorFactory
{
	IPropertyEditorHelper editor;

	public PropertyModelFactory(IPropertyEditorHelper editor)
	{
		this.editor = editor;
	}

	protected override ICategoryModel CreateCategoryModel(string name, IDataFactoryRequest request)
	{
		ICategoryModel categoryModel = base.CreateCategoryModel(name, request);

		if (categoryModel.Name == Localizable.Controls.MiscCategoryName)
		{
			categoryModel.IsExpanded = true;
		}

		return categoryModel;
	}

	protected override IList<IDataModel> CategorizeDataModels(IList<IDataModel> models, IDataFactoryRequest request)
	{
		UpdateModels(models);

		return base.CategorizeDataModels(models, request);
	}

	private void UpdateModels(IList<IDataModel> models)
	{
		models.RemoveAll(model => model is ParameterInfoDataModel { IsVisible: false });
	}

	protected override IList<IPropertyModel> GetPropertyModels(object dataObject, IDataFactoryRequest request)
	{
		// Compares references, so nested objects shown by the grid go through the default
		// descriptor-based models.
		if (dataObject != editor.DataObject)
		{
			return base.GetPropertyModels(dataObject, request);
		}

		List<IPropertyModel> models = new List<IPropertyModel>();
										 
		var parameterInfos = editor.GetParameterInfos(dataObject);

		foreach (PropertyGridParameterPropertyInfo parameter in parameterInfos)
		{
			// ignore some properties
			var propertyDescriptor = parameter.PropertyDescriptor ??
				GetPropertyDescriptor(parameter.FullyQualifiedTypeName, parameter.Name.Split('.').Last());

			// Parameters whose descriptor cannot be resolved get no row.
			if (propertyDescriptor == null)
				continue;

			var dataItem = editor.GetValue(parameter);
			try
			{
				var model = new ParameterInfoDataModel(dataItem, parameter, editor, propertyDescriptor);
				models.Add(model);
			}
			catch (ArgumentException)
			{
				// A constructor ArgumentException drops just that parameter and the loop goes on.
				continue; // get out to next item silently
			}
		}

		// Runs once after all models are built, even when the list is empty.
		editor.InvokeEventSubscribers();
		return models;
	}

	private static PropertyDescriptor? GetPropertyDescriptor(string? fullyQualifiedTypeName, string propertyName)
	{
		if (fullyQualifiedTypeName == null) return null;

		// Without an assembly-qualified name this only finds types in the calling assembly or the
		// core library; otherwise it returns null.
		var type = Type.GetType(fullyQualifiedTypeName);
		if (type == null) return null;

		var propertyInfo = type.GetProperty(propertyName);
		if (propertyInfo == null) return null;
		
		// The lookup is case-sensitive because ignoreCase is false.
		return TypeDescriptor.GetProperties(type).Find(propertyName, false);
	}
}
