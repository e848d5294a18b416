/*
 * Holds the settings shared by lookup mappings: how unmapped values are handled, how multiple
 * matches are returned, and whether the lookup runs detached. Once both RaiseErrorForUnmappedValue
 * and UnmappedValueOption have been set, in either order, that pair is converted a single time
 * into an UnmappedValueErrorWarning level. Verify reports a missing default value and ReturnAll on
 * a detached lookup, and subclasses supply the detached parameter list and return type.
 */
using Selmerel.Core;
using System.Xml.Serialization;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

public abstract class DataflowItemDataLookupMapBase : DataflowItemDataMapBase, ISupportsActionRoleChange, ILookupBase, ISupportsDetached
{
	/// <summary>
	/// Bit 1 is set once RaiseErrorForUnmappedValue is assigned and bit 2 once UnmappedValueOption
	/// is assigned. At 3 both have been set, for example after deserialisation; 4 once that pair
	/// has been converted.
	/// </summary>
	private int UmPropSet;
	
	[XmlAttribute]
	private UnmappedValueErrorWarning _unmappedValueErrorWarning;

	#region Properties

	public string ReturnColumnName { get; set; }

	[XmlAttribute]
	public bool RaiseErrorForUnmappedValue
	{
		get => _RaiseErrorForUnmappedValue;
		set
		{
			_RaiseErrorForUnmappedValue = value;
			UmPropSet |= 1;
			SetErrorWarningOptions();
		}
	}

	private bool _RaiseErrorForUnmappedValue = true;

	public virtual bool UnmappedValueApplicable => true;

	[XmlAttribute]
	public string UnmappedValueDefault { get; set; }
	
	public UnmappedValueErrorWarning UnmappedValueErrorWarning
	{
		get => _unmappedValueErrorWarning;
		set => _unmappedValueErrorWarning = value;
	}

	[XmlAttribute]
	public UnmappedValueOption UnmappedValueOption
	{
		get => _unmappedValueOption;
		set
		{
			_unmappedValueOption = value;
			UmPropSet |= 2;
			SetErrorWarningOptions();
		}
	}
	private UnmappedValueOption _unmappedValueOption = UnmappedValueOption.SetToNull;
	#endregion

	public MultipleRecordsFoundOption MultipleMatchesFoundOption { get; set; }
	public virtual bool SupportsMultipleMatches => true;

	/// <summary>
	/// Trace: RaiseErrorForUnmappedValue = true makes the counter 1, then UnmappedValueOption =
	/// None makes it 3, so it becomes 4 and the level becomes Error; SetToNull would give Warning,
	/// and other options leave it unchanged. Later sets give 5, 6 or 7, never 3, so the conversion
	/// cannot run again.
	/// </summary>
	private void SetErrorWarningOptions()
	{
		// Runs once, after both setters have run, so the first setter never sees a half-set pair
		// and later edits keep the user's choice.
		if (UmPropSet != 3)
			return;
		UmPropSet = 4;

		// A level that is already other than None is kept, and RaiseErrorForUnmappedValue false
		// also leaves None in place.
		if (UnmappedValueErrorWarning != UnmappedValueErrorWarning.None)
			return;
		
		bool raiseErrorForUnmappedValue = RaiseErrorForUnmappedValue;

		if (raiseErrorForUnmappedValue)
		{
			if (UnmappedValueOption == UnmappedValueOption.SetToNull)
				UnmappedValueErrorWarning = UnmappedValueErrorWarning.Warning;
			else if (UnmappedValueOption == UnmappedValueOption.None)
				UnmappedValueErrorWarning = UnmappedValueErrorWarning.Error;
		}
	}

	public override void Verify(string name, FlowDocumentVerifier verifier)
	{
		base.Verify(name, verifier);

		if ( _unmappedValueOption == UnmappedValueOption.SetToDefault && string.IsNullOrEmpty(UnmappedValueDefault))
		{
			verifier.AddMessage(name, Messages.ANullOrMissingUnmappedValueIsNotAllowed_PleaseEnterAValidValueInTheAssignThisValueInput.Text);
		}

		this.VerifyDetacheed(verifier);

		if (IsDetached && MultipleMatchesFoundOption == MultipleRecordsFoundOption.ReturnAll)
		{
			verifier.AddMessage(name, Messages.ReturnAllOptionIsNotAllowedForDetachedLookups.Text);
		}
		
	}

	[XmlIgnore]
	public bool IsDetached
	{
		// Stored through ActionRole, so setting false turns any role back to Normal.
		get => ActionRole == FlowActionRole.Detached;
		set => ActionRole = value ? FlowActionRole.Detached : FlowActionRole.Normal;
	}

	public virtual FlowActionRole ActionRole { get; set; }

	public virtual bool IsActionRoleAllowed(FlowActionRole role)
	{
		// Only the detached role is ever allowed, and only while matches are not returned all at
		// once.
		return role == FlowActionRole.Detached && MultipleMatchesFoundOption != MultipleRecordsFoundOption.ReturnAll;
	}

	[XmlIgnore]
	public abstract IMetaElement[] DetachedParameters { get; }

	[XmlIgnore]
	public abstract DataType DetachedReturnDataType { get; }
}
