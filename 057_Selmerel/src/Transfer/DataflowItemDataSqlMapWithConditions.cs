/*
 * Defines a database lookup whose single editable layout serves as inbound, outbound and display
 * metadata, matched either through a list of lookup conditions or, when parametered, through its
 * input fields. The field editor methods add and remove layout fields and then call
 * LayoutModified, which clears every value derived from the layout: input, lookup and condition
 * fields, detached parameters, return type and key comparer. Any other code that changes
 * Layout.Fields must call LayoutModified too, or those caches keep describing the old layout.
 * Verify checks inputs, conditions, detached rules, field roles and field order.
 */
using Selmerel.Core;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

public abstract class DataflowItemDataSqlMapWithConditions : DataflowItemDataCachedLookupMapDb, ISupportsFieldEditor, IRefreshesLayout, ISupportsBuildingLayouts
{
	public abstract BaseLayout BuildLayout(IFlowContext context);

	public readonly LookupConditionList LookupConditions = new LookupConditionList();

	public override IMetaObject OutboundMeta => Layout;

	protected override MetaUsage SingleMetaUsage => MetaUsage.Both;

	public override IMetaObject InboundMeta => Layout;

	public override IMetaObject DisplayMeta => Layout;

	public IEnumerable<IMetaElement> InboundElements => InboundMeta.Elements.Cast<IMetaElement>();

	public IEnumerable<IMetaElement> OutboundElements => OutboundMeta.Elements.Cast<IMetaElement>();

	#region Properties

	public bool MayReturnMultipleRecords { get; set; }

	public virtual bool IsParametered { get; set; }

	#endregion

	/// <summary>
	/// Cached key comparer over field positions. Not parametered, it uses the layout positions of
	/// the conditions' database elements, so conditions on CUST_ID at position 3 and REGION at 0
	/// give indices [3, 0]; parametered, it uses the Index of each input field in layout order.
	/// </summary>
	public override KeyComparerFlat Comparer
	{
		get
		{
			if (_Comparer != null)
				return _Comparer;
			
			if (!IsParametered)
			{
				var lookupFieldNames = LookupConditions.DbElements;
				int[] indices = new int[lookupFieldNames.Length];
				for (int i = 0; i < lookupFieldNames.Length; i++)
				{
					indices[i] = Layout.Fields.IndexOf(lookupFieldNames[i]);
				}

				return _Comparer = KeyComparer.Create(indices);
			}

			int[] indexes = new int[InputFields.Length];

			for (int i = 0; i < InputFields.Length; i++)
			{
				var elm = InputFields[i];
				
				indexes[i] = elm.Index;
			}
			return _Comparer = KeyComparer.Create(indexes);
		}
	}

	KeyComparerFlat _Comparer;

	[XmlIgnore]
	public virtual BaseField[] InputFields => _InputFields ?? (_InputFields = Layout.Fields.Cast<BaseField>().Where(element => element.IsInput).ToArray());
	private BaseField[] _InputFields;

	[XmlIgnore]
	public virtual BaseField[] LookupFields => _LookupFields ?? (_LookupFields = Layout.Fields.Cast<BaseField>().Where(element => element.FieldRoles.HasFlag(FieldRoles.Lookup)).ToArray());
	private BaseField[] _LookupFields;

	/// <summary>
	/// Parametered lookups use the input fields as parameters; otherwise each condition parameter
	/// name is resolved to its layout field.
	/// </summary>
	[XmlIgnore]
	public virtual BaseField[] ConditionParameters => _ConditionParameters ?? (_ConditionParameters = IsParametered ? InputFields : LookupConditions.Parameters.Select(param => Layout.Fields[param]).ToArray());
	BaseField[] _ConditionParameters;

	/// <summary>
	/// A path of one node is accepted. For a deeper path such as Lookup.Amount, the last node must
	/// name a layout field that has the Input role and not the Lookup role.
	/// </summary>
	public virtual bool CanAddElement(string objectPath)
	{
		if (objectPath.GetNodeCount('.') == 1)
		{
			return true;
		}
		else
		{
			var fieldName = objectPath.GetLastNode('.');

			if (!Layout.Fields.Contains(fieldName))
			{
				return false;
			}

			var field = Layout.Fields[fieldName];

			// adding any cpz element from output is not allowed
			if (field.FieldRoles.HasFlag(FieldRoles.Lookup) || !field.FieldRoles.HasFlag(FieldRoles.Input))
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Copies the template into a new field marked both input and output. A prefix goes before the
	/// name, so src_ and Amount give src_Amount, and GetUniqueName then settles any clash with an
	/// existing field.
	/// </summary>
	public IMetaElement AddElement(string objectPath, IMetaElement template, string prefix = null)
	{
		var field = new DbLayoutField(template);
		var name = prefix == null ? field.Name : prefix + field.Name;
		field.Name = Layout.GetUniqueName(name);
		field.IsInput = field.IsOutput = true;
		Layout.Fields.Add(field);
		LayoutModified();

		return field;
	}

	/// <summary>
	/// Unknown names and fields that are not input are left alone; only input fields can be
	/// removed.
	/// </summary>
	public void RemoveElement(string elementPath)
	{
		var removeFieldName = elementPath.GetLastNode('.');

		if (!Layout.Fields.Contains(removeFieldName))
		{
			return;
		}

		var removeField = Layout.Fields[removeFieldName];

		// cannot remove any cpz element from output
		if (!removeField.IsInput)
		{
			return;
		}

		Layout.Fields.Remove(removeFieldName);
		LayoutModified();
	}

	public void RemoveAllElements(string objectPath)
	{
		Layout.Clear();
		LayoutModified();
	}

	public void AddElements(IMetaObject sourceMeta, ObjectPath endPath, string prefix = null)
	{
		// Elements reporting CanRead false are skipped; elements without that interface are added.
		foreach (var element in sourceMeta.Elements.Cast<IMetaElement>().Where(element => (element as IMetaElementWithReadWrite)?.CanRead != false))
		{
			AddElement(null, element, prefix);
		}

		LayoutModified();
	}

	public void ClearLayout(string objectPath)
	{
		Layout.Clear();
		LayoutModified();
	}

	public override void ActionModified(DesignerContext context)
	{
		base.ActionModified(context);
		Layout.Name = Name;
	}

	public override void Verify(string name, FlowDocumentVerifier verifier)
	{
		base.Verify(name, verifier);
		if (InputFields.Length == 0)
		{
			verifier.AddMessage(name, Messages.LookupMustSpecifyAtLeastOneInputElement.Text);
		}

		// The assign-this-value option passes only when exactly one lookup field is also an
		// output; zero or two such fields add a message.
		if (UnmappedValueOption == UnmappedValueOption.SetToDefault)
		{
			if (LookupFields.Count(item => item.IsOutput) != 1)
			{
				verifier.AddMessage(name, Messages.AssignThisValueOptionIsValidOnlyForLookupsWithASingleColumnOutput.Text);
			}
		}

		// Without parameters the conditions are what the comparer matches on, so at least one is
		// required.
		if (!IsParametered && LookupConditions.Count == 0)
		{
			verifier.AddMessage(name, Messages.AtLeastOneLookupConditionMustBePresent.Text);
		}


		VerifyDetached(name, verifier);
		VerifyParametered(name, verifier);
		LookupConditions.Verify(name, verifier, Layout);

		this.VerifyPersistentLookup(name, verifier);
		VerifyInputFieldsMustNotPrecedeDbFields(name, verifier);
		VerifyFieldRoleCompatibility(name, verifier);
	}

	public bool IsSingleProcessor => MultipleMatchesFoundOption != MultipleRecordsFoundOption.ReturnAll;

	public BaseLayout GetLayout(string objectPath)
	{
		return Layout;
	}

	public override bool SupportsLoadAtStart => true;

	[XmlIgnore]
	public override IMetaElement[] DetachedParameters => _DetachedParameters ?? (_DetachedParameters = InputFields.Cast<IMetaElement>().ToArray());
	private IMetaElement[] _DetachedParameters;

	[XmlIgnore]
	public override DataType DetachedReturnDataType
	{
		get
		{
			// Unknown marks a value not yet computed. The first field with the Return role
			// supplies the type and sets ReturnFieldIndex; with no such field ReturnFieldIndex
			// becomes -1, Unknown is returned and nothing is cached, so the search repeats on
			// every access.
			if (_DetachedReturnType != DataType.Unknown)
				return _DetachedReturnType;
			var returnField = Layout.Fields.Cast<BaseField>().FirstOrDefault(element => element.FieldRoles.HasFlag(FieldRoles.Return));

			ReturnFieldIndex = returnField?.Index ?? -1;

			return returnField != null ? _DetachedReturnType = returnField.DataType : DataType.Unknown;
		}
	}
	private DataType _DetachedReturnType = DataType.Unknown;
	internal int ReturnFieldIndex = -1;

	public virtual BaseLayout Layout
	{
		// Created empty on first access and named after the action; the setter also copies the
		// action name, and a layout that is not a DbLayout throws InvalidCastException at the
		// cast.
		get => _Layout ?? (_Layout = new DbLayout { Name = Name });
		set
		{
			_Layout = (DbLayout)value;
			if (_Layout != null)
				_Layout.Name = Name;
		}
	}
	private DbLayout _Layout;

	#region IRefreshesLayout Members

	public bool RefreshEnabled => true;

	public void RefreshItemDataLayout(IFlowContext context)
	{
		// The rebuilt layout replaces the old one before the derived caches are cleared.
		Layout = BuildLayout(context);
		LayoutModified();
	}

	#endregion

	public virtual FieldPropertyTypes[] SupportedFieldProperties
	{
		get
		{
			// The Return property is offered only in the detached role, where exactly one return
			// field is required.
			if (ActionRole == FlowActionRole.Detached)
				return [
					FieldPropertyTypes.Name,
					FieldPropertyTypes.ColumnName,
					FieldPropertyTypes.DataType,
					FieldPropertyTypes.Input,
					FieldPropertyTypes.Output,
					FieldPropertyTypes.Return,
				];

			return [
				FieldPropertyTypes.Name,
				FieldPropertyTypes.ColumnName,
				FieldPropertyTypes.DataType,
				FieldPropertyTypes.Input,
				FieldPropertyTypes.Output,
			];
		}
	}

	public IReadOnlyList<DataType> SupportedDataTypes => DataTypeExtensionMethods.AllTypes.ToArray();

	public void BuildLayout(IFlowContext context, LayoutBuildingModes mode)
	{
	}

	public async Task BuildLayoutAsync(IFlowContext context, LayoutBuildingModes mode)
	{
	}

	public LayoutBuildingModes SupportedLayoutBuildingModes => LayoutBuildingModes.None;

	public bool IsDestination => false;

	public bool RefreshDependent()
	{
		return false;
	}

	public ScopedTransformationOutputCount OutputCount => ScopedTransformationOutputCount.ZeroOrMorePerSource;

	public override MetaUsage GetPathUsage(ObjectPath path)
	{
		return MetaUsage.Both;
	}

	protected override void OnRenamed(string oldName, string newName)
	{
		Layout.Name = newName;
	}

	/// <summary>
	/// Carries user fields from the current layout into a rebuilt one. An input field that is not a
	/// lookup field is added when its name is missing. A return field that is not a lookup field
	/// adds the Return role to the same-named field, or is added itself when the name is missing.
	/// </summary>
	protected void AddUserFields(BaseLayout layout)
	{
		foreach (var field in Layout.Fields)
		{
			if (!layout.Fields.Contains(field.Name) && field.FieldRoles.HasFlag(FieldRoles.Input) && !field.FieldRoles.HasFlag(FieldRoles.Lookup))
			{
				layout.Fields.Add(field);
			}
			else if (field.FieldRoles.HasFlag(FieldRoles.Return) && !field.FieldRoles.HasFlag(FieldRoles.Lookup))
			{
				if (layout.Fields.Contains(field.Name))
				{
					layout.Fields[field.Name].FieldRoles = layout.Fields[field.Name].FieldRoles.Add(FieldRoles.Return);
				}
				else
				{
					layout.Fields.Add(field);
				}
			}
		}
	}

	public void LayoutModified()
	{
		_InputFields = _LookupFields = _ConditionParameters = null;
		_DetachedParameters = null;
		_DetachedReturnType = DataType.Unknown;
		_Comparer = null;
	}

	private void VerifyDetached(string name, FlowDocumentVerifier verifier)
	{
		if(!IsDetached)
			return;

		// A detached lookup needs exactly one Return field; zero or two add a message stating the
		// actual count.
		var returnCount = Layout.Fields.Cast<BaseField>().Where(field => field.FieldRoles.HasFlag(FieldRoles.Return)).ToArray().Length;

		if (returnCount != 1)
		{
			verifier.AddMessage(name, string.Format(Messages.DetachedSQLLookupMustSpecifyExactlyOneElementAsReturn_P0ReturnsP1.Text, name, returnCount));
		}
	}

	protected virtual void VerifyParametered(string name, FlowDocumentVerifier verifier)
	{
	}

	private void VerifyFieldRoleCompatibility(string name, FlowDocumentVerifier verifier)
	{

		foreach (var field in Layout.Fields)
		{
			VerifyFieldRoleCompatibility(field, name, verifier);
		}
	}

	private void VerifyFieldRoleCompatibility(BaseField field, string name, FlowDocumentVerifier verifier)
	{
		// A field may not be both lookup and input, nor both input and return; each such pairing
		// adds its own message.
		if (field.FieldRoles.HasFlag(FieldRoles.Lookup) && field.IsInput)
		{
			verifier.AddMessage(name, string.Format(Messages.FieldP0IsDesignatedAsLookupAndInput_ThisIsNotPermitted.Text, field.Name));
		}

		if (field.IsInput && field.FieldRoles.HasFlag(FieldRoles.Return))
		{
			verifier.AddMessage(name, string.Format(Messages.FieldP0IsDesignatedAsInputAndReturn_InputFieldsCannotBeDesignatedAsReturn.Text, field.Name));
		}
	}

	private void VerifyInputFieldsMustNotPrecedeDbFields(string name, FlowDocumentVerifier verifier)
	{
		// Tracks the latest input field seen. After any input, the first lookup field adds one
		// message naming that latest input and ends the scan, so fields In1, In2, Key give one
		// message about In2.
		BaseField inputField = null;
		foreach (var field in Layout.Fields)
		{
			if (field.IsInput)
			{
				inputField = field;
			}
			else if (field.FieldRoles.HasFlag(FieldRoles.Lookup) && inputField != null)
			{
				verifier.AddMessage(name, string.Format(Messages.InputFieldP0CannotAppearBeforeALookupFieldInTheLayout.Text, inputField.Name));
				break;
			}
		}
	}
	public void BuildLayout()
	{

	}
}
