/*
 * Offset-and-limit paging: a running Offset starts at InitialOffset and grows by Limit after each
 * page. Both values are written into the request fields named by OffsetParameterName and
 * LimitParameterName. Paging stops by page count, or on the end-of-data flag when ReadTillEnd is
 * set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer;

public class PaginationFieldsOffset : PaginationFieldsReadLimitBase
{
	private long _InitialOffset;

	public override Selmerel.Core.RestPaginationPattern RestPaginationPattern
	{
		get
		{
			return Selmerel.Core.RestPaginationPattern.Offset;
		}
	}

	[XmlIgnore]
	public long Offset { get; set; }

	public long InitialOffset
	{
		get
		{
			return _InitialOffset;
		}
		// Setting the start also resets the running Offset, so deserializing or copying settings
		// restarts paging from InitialOffset.
		set
		{
			_InitialOffset = value;
			Offset = value;
		}
	}

	public string OffsetParameterName { get; set; }

	public PaginationFieldsOffset()
	{
	}

	public PaginationFieldsOffset(IPaginationInfo paginationInfo)
		: base(paginationInfo)
	{
		if (paginationInfo is PaginationInfoOffset paginationInfoOffset)
		{
			InitialOffset = paginationInfoOffset.InitialOffset;
			OffsetParameterName = paginationInfoOffset.OffsetParameterName;
		}
	}

	public override void IncrementPageRequested()
	{
		base.IncrementPageRequested();
		// With InitialOffset 0 and Limit 50, requests use offsets 0, 50, 100 and so on.
		Offset += Limit;
	}

	public override bool UpdatePageParameterValue(RecordObject record, string elementName)
	{
		if (base.UpdatePageParameterValue(record, elementName))
		{
			return true;
		}
		if (elementName == OffsetParameterName)
		{
			int fieldIndex = record.Meta.Elements.IndexOf(elementName);
			record.SetValue(fieldIndex, Offset);
			return true;
		}
		return false;
	}

	public override bool Validate(List<string> messages = null)
	{
		if (messages == null)
		{
			messages = new List<string>();
		}
		// A page count is required only when paging does not stop on end of data.
		if (!ReadTillEnd && TotalPagesToRequest <= 0)
		{
			messages.Add(Localizable.Messages.TotalPagesToRequestCannotBeZero.Text);
		}
		bool flag = string.IsNullOrWhiteSpace(OffsetParameterName);
		bool flag2 = string.IsNullOrWhiteSpace(LimitParameterName);
		if (flag)
		{
			messages.Add(Localizable.Messages.OffsetParameterIsRequired.Text);
		}
		// The same-name check needs both names set, so an empty limit name is allowed.
		if (!flag && !flag2 && OffsetParameterName == LimitParameterName)
		{
			messages.Add(Localizable.Messages.LimitAndOffsetParameterCannotBeTheSame.Text);
		}
		// Counts every message in the list, so a caller's list that already holds messages makes
		// this return false.
		return messages.Count <= 0;
	}

	public override void VerifyParameters(RestParameterPropertiesList parameters, List<string> messages)
	{
		// The parameter list is checked only when the settings themselves are valid.
		if (Validate(messages))
		{
			CheckParameterExist(parameters, messages);
		}
	}

	private void CheckParameterExist(RestParameterPropertiesList parameters, List<string> messages)
	{
		if (!ParameterExist(parameters, OffsetParameterName))
		{
			messages.Add(string.Format(Localizable.Messages.PagintaionOffsetParameterP0NotInParameters.Text, OffsetParameterName));
		}
	}

	private bool ParameterExist(RestParameterPropertiesList parameters, string name)
	{
		return parameters.Any((RestParameterProperties p) => p.Name == name);
	}

	public override bool AreIterationsFinished()
	{
		if (!ReadTillEnd)
		{
			return base.AreIterationsFinished();
		}
		return IsEof;
	}
}
