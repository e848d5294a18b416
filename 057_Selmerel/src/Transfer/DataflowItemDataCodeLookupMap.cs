/*
 * Configures a list lookup that replaces an incoming string with a user-entered value. One string
 * element named Value serves as inbound, outbound and display metadata, and InputValue is the only
 * parameter when the lookup runs detached. The editor fills the list through SetLookuptems, Verify
 * checks its rows, and CreateProcessor hands the settings to CodeLookupProcessor at run time; only
 * the ReturnFirst multiple-match option passes verification.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

[FlowTemplateName("ListLookup")]
public class DataflowItemDataCodeLookupMap : DataflowItemDataLookupMapBase, ILookupElementProvider
{
	[XmlAttribute]
	public bool IsCaseSensitive { get; set; } = true;

	public LookupList LookupList { get; set; } = new LookupList();

	protected override MetaUsage SingleMetaUsage => MetaUsage.Both;

	/// <summary>
	/// Built on first use and shared by all three meta properties; OnRenamed clears it so the next
	/// access builds it again.
	/// </summary>
	private IMetaObject Meta => _Meta ?? (_Meta = CreateSingleValueMeta("Value", DataType.String));
	protected MetaObject _Meta;

	public override IMetaObject OutboundMeta => Meta;
	public override IMetaObject InboundMeta => Meta;
	public override IMetaObject DisplayMeta => Meta;

	[XmlIgnore]
	public override IMetaElement[] DetachedParameters => [new MetaElement { Name = "InputValue", DataType = DataType.String }];

	public IEnumerable<IMetaElement> InboundElements => DetachedParameters;
	public IEnumerable<IMetaElement> OutboundElements => [CreateOutboundElement("Value", DataType.String)];

	[XmlIgnore]
	public override DataType DetachedReturnDataType => DataType.String;

	public override bool SupportsMultipleMatches => false;

	public override MetaUsage GetPathUsage(ObjectPath path)
	{
		return MetaUsage.Both;
	}

	protected override void OnRenamed(string oldName, string newName)
	{
		base.OnRenamed(oldName, newName);
		_Meta = null;
	}

	public override IProcessor CreateProcessor(DataflowRuntimeContext context)
	{
		return new CodeLookupProcessor(context, this);
	}

	public override void Verify(string name, FlowDocumentVerifier verifier)
	{
		base.Verify(name, verifier);

		// Rows whose incoming and our values are both blank are skipped. For each other row, every
		// row with an equal IncomingValue adds a message, compared with ordinal equality whatever
		// IsCaseSensitive says, so two rows holding A give two messages, one from each side.
		for (int i = 0; i < LookupList.Count; i++)
		{
			var lookup = LookupList[i];
			if (!(string.IsNullOrWhiteSpace(lookup.IncomingValue) && string.IsNullOrWhiteSpace(lookup.OurValue)))
			{
				VerifyLookupEntry(name, verifier, i, lookup);
				foreach (var item in LookupList)
				{
					if (item != lookup && item.IncomingValue == lookup.IncomingValue)
					{
						verifier.AddMessage(name, string.Format(Messages.SourceValueP0IsRepeated.Text, item.IncomingValue));
					}
				}
			}
		}

		if (MultipleMatchesFoundOption != MultipleRecordsFoundOption.ReturnFirst)
		{
			verifier.AddMessage(name, string.Format(Messages.OnlyReturnFirstOptionIsAllowedForListLookup.Text));
		}
	}

	public void SetLookuptems(int maxEntriesCount, IEnumerable<string> uniqueSourceValues)
	{
		// The new list takes source values in order up to maxEntriesCount and keeps OurValue
		// wherever the old list, prepared by BuildHash, already has that value: with a cap of 2,
		// values A, B, C and an old entry A→X give A→X and B with an empty value.
		var lookups = new LookupList();

		LookupList.BuildHash();

		foreach (var value in uniqueSourceValues)
		{
			if (lookups.Count >= maxEntriesCount)
			{
				break;
			}

			Lookup newLookup = new Lookup(value, string.Empty);

			if (LookupList.Contains(value))
			{
				newLookup.OurValue = LookupList[value].OurValue;
			}

			lookups.Add(newLookup);
		}

		LookupList = lookups;
	}

	private void VerifyLookupEntry(string name, FlowDocumentVerifier verifier, int index, Lookup lookup)
	{
		var incomingVal = lookup.IncomingValue;

		if (string.IsNullOrWhiteSpace(incomingVal))
		{
			verifier.AddMessage(name, Messages.OneOrMoreLookupValuesAreMissingOrNull_NullsAreNotAllowedInCodeLookupMapping.Text);
		}
	}
}
