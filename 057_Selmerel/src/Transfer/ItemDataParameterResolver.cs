/*
 * Applies one ParameterContext operation to the parameters of an item data object. Resolve builds
 * the parameter data object from stored XML or from the meta, and passes each non-empty string
 * through Context.Process. It writes each result back into that object and, on ResolveExpressions,
 * into the matching properties after type conversion. Referenced sub-objects are handled
 * recursively through the PropertyInfo that the meta builder stored in each Tag. Operations
 * counted by ParamChanges also rewrite in-place properties and persist the changed parameter XML.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Selmerel.Core;
using RestSharp.Extensions;

namespace Selmerel.Transfer
{
	public class ItemDataParameterResolver : ItemDataParameterProcessor
	{
		private readonly ParameterContext Context;

		public ItemDataParameterResolver(ParameterContext context, IHasResolvableParameters itemData) : base(itemData)
		{
			Context = context;
		}

		private TraceWriter TraceWriter => Context.TraceWriter;

		/// <summary>
		/// These three operations rewrite parameter text. Any other operation runs Process but
		/// persists nothing.
		/// </summary>
		private bool ParamChanges => Context.Operation is ParameterOperation.ReplaceLegacyEnclosures
			or ParameterOperation.ResolveExpressions or ParameterOperation.ReplacePaths;

		public void Resolve()
		{
			var info = new ParameterInfo
			{
				ItemData = ItemData,
				ActionName = Context.ActionName
			};

			// In-place properties are rewritten on the item before its parameters are built.
			if (ParamChanges && ItemData.PropertyParameterOption == PropertyParameterOption.SupportsInplaceProperties)
				ResolveInplaceProperties(ItemData, info);

			var parameters = ItemDataParameters.BuildParameters(ItemData);

			// When every value is null, there is nothing to process and ParameterXml is left
			// untouched.
			if (parameters.AreAllValuesNull())
				return;

			ResolveElements(ItemData, info, parameters);
			SetReferenced(ItemData, info, parameters);

			if (ParamChanges)
				ItemDataParameters.SaveParameters(ItemData, parameters);
		}

		private void ResolveInplaceProperties(IHasResolvableParameters itemData, ParameterInfo info)
		{
			// Only properties accepted by IsInplaceParameter are processed, and blank or
			// whitespace values are skipped.
			var filter = new Func<PropertyInfo, bool>(item => IsInplaceParameter(itemData, item));
			var properties = GetProperties(filter);

			foreach (var pair in properties)
			{
				var value = pair.prop.GetValue(itemData)?.ToString();

				if (string.IsNullOrWhiteSpace(value)) continue;

				info.ParameterName = pair.prop.Name;
				info.ParameterStr = value;

				value = Context.Process(info);
				
				SetValue(itemData, pair.prop, value);
			}
		}

		/// <summary>
		/// A FilePath is updated in place through SetPath, using the value converted by ToServer.
		/// If the FilePath is null, the value is dropped. Other properties receive the string as
		/// is.
		/// </summary>
		private static void SetValue(IHasResolvableParameters itemData, PropertyInfo propInfo, string value)
		{
			if (propInfo.PropertyType == typeof(FilePath))
			{
				var filePath = propInfo.GetValue(itemData) as FilePath;
				if (filePath == null) return;

				filePath.SetPath(FilePath.ToServer(null, value), true);
			}
			else propInfo.SetValue(itemData, value);
		}

		/// <summary>
		/// The returned flags mark the indexes that held a non-empty string and were processed. For
		/// example, Schema="" and Name="T1" give [false, true], and SetComplex uses these flags to
		/// copy back only the processed values.
		/// </summary>
		private bool[] ResolveElements(object targetObject, ParameterInfo info, IEditableObject parameters)
		{
			var resolved = new bool[parameters.Meta.Elements.Count];

			for (var index = 0; index < parameters.Meta.Elements.Count; index++)
			{
				var element = (MetaElement)parameters.Meta.Elements[index];
				var parameter = parameters.GetValue(index) as string;

				if (string.IsNullOrEmpty(parameter))
					continue;

				resolved[index] = true;

				info.ParameterName = element.Name;
				info.ParameterStr = parameter;
				info.IsMasked = IsMasked(targetObject, element);

				var value = Context.Process(info);

				parameters.SetValue(index, value);

				// Only ResolveExpressions pushes the processed value into the target object's
				// property.
				if (Context.Operation == ParameterOperation.ResolveExpressions)
					SetSingleValue(targetObject, info, element, value);
			}

			return resolved;
		}


		/// <summary>
		/// Walks referenced objects depth-first. Nested references are applied to the current or
		/// newly created value before SetComplex clones it, so inner results are carried along.
		/// Null references and references whose values are all null are skipped.
		/// </summary>
		private void SetReferenced(object container, ParameterInfo info, CDataObject parameters)
		{
			for (var index = 0; index < parameters.Meta.Referenced.Count; index++)
			{
				if (parameters.IsReferencedNull(index))
					continue;

				var referenced = (IEditableObject)parameters.GetReferenced(index);
				var prop = (PropertyInfo)((MetaObject)referenced.Meta).Tag;
				// A null property value is replaced by a new instance of the property type so the
				// nested values have a target.
				var value = prop.GetValue(container) ?? Activator.CreateInstance(prop.PropertyType);

				SetReferenced(value, info, (CDataObject)referenced);

				if (referenced.AreAllValuesNull())
					continue;

				info.Container = referenced.Meta.Name;
				SetComplex(container, info, referenced, value);
			}
		}

		private void SetComplex(object container, ParameterInfo info, IEditableObject referenced, object current)
		{
			var prop = (PropertyInfo)((MetaObject)referenced.Meta).Tag;

			// Works on a clone of the current value, or of the new instance that took the nested
			// values when it is null, and only ResolveExpressions assigns it back to the container.
			var entity = (current == null ? null : XmlConverter.CloneObject<object>(current)) ?? Activator.CreateInstance(prop.PropertyType);
			var resolved = ResolveElements(entity, info, referenced);

			// If parameters were replaced then we need to transfer them back to the datamodel
			if (ParamChanges)
				referenced.SetPropertyValues(entity, i => resolved[i]);

			// Only run this piece of code when ResolveExpressions
			if (Context.Operation == ParameterOperation.ResolveExpressions)
				prop.SetMethod.Invoke(container, new[] { entity });
		}

		/// <summary>
		/// Nothing is masked in QA, debug or instrumentation mode. Otherwise an EncryptedString
		/// property is always masked, and other properties are masked only when
		/// ParameterizeAttribute sets IsMasked. If no property matches the element, the value is
		/// not masked.
		/// </summary>
		private bool IsMasked(object targetObject, MetaElement element)
		{
			if (JaldaLinContext.IsQaOrDebugOrInstrumentationOn)
				return false;

			var propInfo = GetPropertyInfo(targetObject, element);

			if (propInfo == null)
				return false;

			if (propInfo.PropertyType == typeof(EncryptedString)) return true;

			var customAttr = propInfo.GetCustomAttributes().OfType<ParameterizeAttribute>().FirstOrDefault();
			return customAttr != null
				   && customAttr.IsMasked;
		}

		/// <summary>
		/// Converts the value to the property's type and assigns it, and does nothing when no
		/// property matches the element. For example, "30" for an int? property becomes 30 through
		/// Convert.ChangeType with the current culture, and null stays null.
		/// </summary>
		private void SetSingleValue(object targetObject, ParameterInfo info, MetaElement metaElement, object value)
		{
			var propInfo = GetPropertyInfo(targetObject, metaElement);
			if (propInfo == null)
				return;

			var underlyingType = Nullable.GetUnderlyingType(propInfo.PropertyType);
			if (underlyingType != null && underlyingType.IsValueType)
			{
				value = value == null ? null : Convert.ChangeType(value, underlyingType.UnderlyingSystemType, CultureInfo.CurrentCulture);
				propInfo.SetMethod.Invoke(targetObject, new[] { value });
				return;
			}

			if (propInfo.PropertyType == typeof(FilePath))
			{
				var filePath = (FilePath)propInfo.GetValue(targetObject);
				filePath.SetPath(value?.ToString(), true);
				return;
			}

			if (propInfo.PropertyType == typeof(TableInfo))
			{
				var tableInfo = (TableInfo)propInfo.GetValue(targetObject);

				// On a TableInfo, only elements named Schema or Name are applied, and other names
				// are ignored.
				switch (metaElement.Name)
				{
					case nameof(TableInfo.Schema):
						tableInfo.Schema = value?.ToString();
						return;

					case nameof(TableInfo.Name):
						tableInfo.Name = value?.ToString();
						return;
				}

				return;
			}

			if (propInfo.PropertyType == typeof(EncryptedString))
			{
				var encryptedString = (EncryptedString)propInfo.GetValue(targetObject);
				encryptedString.Value = value?.ToString();
				return;
			}

			try
			{
				if (propInfo.PropertyType == typeof(bool))
					if (value is string strValue && string.IsNullOrEmpty(strValue))
						value = false;
				value = value == null ? null : Convert.ChangeType(value, propInfo.PropertyType, CultureInfo.CurrentCulture);
			}
			catch (Exception ex)
			{
				// Any conversion failure is rethrown as a TransferException naming the property
				// and the item.
				throw new TransferException($"{ex.Message} Property: {propInfo.Name} on {info.ItemData.Name}", null);
			}

			propInfo.SetMethod.Invoke(targetObject, new[] { value });
		}
	}
}
