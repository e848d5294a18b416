/*
 * Item data for parameter-based actions. It keeps a parameter list and exposes an outbound meta
 * object built lazily from that list. The cached meta is cleared whenever parameters are added,
 * the action is modified or the item is renamed, so the next read of Meta rebuilds it.
 * BuildDataObject turns that meta into a data object filled with each parameter's new or current
 * value. Verify and GetNameValues work on the single-value parameters only.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer.Dataflow;

public abstract class DataflowItemDataValuesBase : DataflowItemDataWithMeta, IHasParameterInfoList
{
	private CDataObject _dataObject;

	private MetaObject MetaObject;

	public override FlowActionTemplateType TemplateType => FlowActionTemplateType.Context;

	public ParameterInfoList Parameters { get; } = new ParameterInfoList();


	protected override MetaUsage SingleMetaUsage => MetaUsage.Outbound;

	public override IMetaObject Meta => MetaObject ?? (MetaObject = FlowDocumentParameterInfo.GetParameterMeta(Name, Parameters));

	public override void ActionModified(DesignerContext context)
	{
		base.ActionModified(context);
		MetaObject = null;
	}

	public void AddParameter(ParameterInfoBase param)
	{
		Parameters.Add(param);
		MetaObject = null;
	}

	protected void ResetDataObject()
	{
		_dataObject = null;
	}

	protected override void OnRenamed(string oldName, string newName)
	{
		base.OnRenamed(oldName, newName);
		MetaObject = null;
	}

	public virtual CDataObject BuildDataObject()
	{
		// The cached object is reused only while its Meta is the same instance as the current
		// Meta. A cleared and rebuilt meta therefore forces a new object.
		if (_dataObject != null && _dataObject.Meta == Meta)
		{
			return _dataObject;
		}
		IMetaObject meta = GetMeta();
		CDataObject cDataObject = new CDataObject(meta);
		// This walks the full element list, including duplicate names, so a name that appears
		// twice is set once per occurrence. Each element's Tag must be a ParameterInfoBase, or the
		// cast throws.
		foreach (MetaElement element in Meta.Elements)
		{
			ParameterInfoBase parameterInfoBase = (ParameterInfoBase)element.Tag;
			// A new value takes precedence over the current one, and a null result leaves the
			// field unset.
			object obj = parameterInfoBase.NewValue ?? parameterInfoBase.GetCurrentValue();
			if (obj != null)
			{
				cDataObject.SetValue(element.Name, obj);
			}
		}
		_dataObject = cDataObject;
		return _dataObject;
	}

	private IMetaObject GetMeta()
	{
		List<string> list = Meta.Elements.Cast<IMetaElement>().Select((IMetaElement e) => e.Name).ToList();
		// When the names are already unique, the shared Meta is returned as is. Otherwise the
		// first element of each name is kept: names A, B, A become A, B, using the first A.
		bool flag = list.Count != list.Distinct().Count();
		if (!flag)
		{
			return Meta;
		}
		MetaObject metaObject = new MetaObject(Meta.Name);
		HashSet<string> hashSet = new HashSet<string>();
		foreach (MetaElement element in Meta.Elements)
		{
			if (!hashSet.Contains(element.Name))
			{
				hashSet.Add(element.Name);
				metaObject.Elements.Add(element);
			}
		}
		return metaObject;
	}

	public override void Verify(string name, FlowDocumentVerifier verifier)
	{
		base.Verify(name, verifier);
		foreach (ParameterInfoSingleValue item in Parameters.OfType<ParameterInfoSingleValue>())
		{
			// The new value is checked in preference to the current one. Every invalid parameter
			// adds its own error, and checking continues after an error.
			string text = item.NewValueStr ?? item.CurrentValueStr;
			if (text != null && !Common.IsValueValidForType(text, item.DataType.GetSystemType()))
			{
				verifier.AddError(Name, Localizable.Messages.ParameterP0IsAssignedValueP1WhichIsNotValidForItsDataTypeP21.Text, item.Name, text, item.DataType);
			}
		}
	}

	public NameValue[] GetNameValues(IDataObject obj, params ParameterDirection[] directions)
	{
		// Only single-value parameters whose direction is in the list are included, so calling
		// this with no directions returns an empty array. A null value stays null rather than
		// becoming a string.
		return (from item in Parameters.OfType<ParameterInfoSingleValue>()
			where directions.Contains(item.Direction)
			select item).Select((ParameterInfoSingleValue variable) => new NameValue
		{
			Name = variable.Name,
			DataType = variable.DataType,
			Value = obj.GetValue(variable.Name)?.ToString()
		}).ToArray();
	}

	public void Dispose()
	{
	}
}
