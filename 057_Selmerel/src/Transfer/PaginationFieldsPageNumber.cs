/*
 * Page-number paging: a private CurrentPageNumber starts at StartPageNumber, is written into the
 * request field named by PageNumberParameterName, and goes up by one per page. Without ReadTillEnd
 * it stops after EndPageNumber; with it, paging stops on the end-of-data flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer;

public class PaginationFieldsPageNumber : PaginationFieldsReadLimitBase
{
	private const int _MaxPageNumber = 10000;

	private long _StartPageNumber;

	public long StartPageNumber
	{
		get
		{
			return _StartPageNumber;
		}
		set
		{
			// Keeps the current page in step with the start, so setting StartPageNumber restarts
			// the run.
			_StartPageNumber = value;
			CurrentPageNumber = value;
		}
	}

	public long EndPageNumber { get; set; }

	/// <summary>
	/// Being private, it is not persisted with the settings, and only setting StartPageNumber
	/// restores it.
	/// </summary>
	private long CurrentPageNumber { get; set; }

	public string PageNumberParameterName { get; set; }

	public override Selmerel.Core.RestPaginationPattern RestPaginationPattern => Selmerel.Core.RestPaginationPattern.PageNumber;

	public PaginationFieldsPageNumber()
	{
	}

	public PaginationFieldsPageNumber(IPaginationInfo paginationInfo)
		: base(paginationInfo)
	{
		if (paginationInfo is PaginationInfoPageNumber paginationInfoPageNumber)
		{
			StartPageNumber = paginationInfoPageNumber.StartPageNumber;
			EndPageNumber = paginationInfoPageNumber.EndPageNumber;
			PageNumberParameterName = paginationInfoPageNumber.PageNumberParameterName;
		}
	}

	public override void IncrementPageRequested()
	{
		base.IncrementPageRequested();
		CurrentPageNumber++;
	}

	public override bool AreIterationsFinished()
	{
		if (ReadTillEnd)
		{
			return IsEof;
		}
		// With start 1 and end 3, pages 1, 2 and 3 are requested; after the third increment the
		// current page is 4 and the check is true.
		return CurrentPageNumber > EndPageNumber;
	}

	public override bool UpdatePageParameterValue(RecordObject record, string elementName)
	{
		if (base.UpdatePageParameterValue(record, elementName))
		{
			return true;
		}
		if (elementName == PageNumberParameterName)
		{
			int fieldIndex = record.Meta.Elements.IndexOf(elementName);
			record.SetValue(fieldIndex, CurrentPageNumber);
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
		// 10000 is the same limit as _MaxPageNumber, and the end page is capped even when
		// ReadTillEnd is on.
		if (EndPageNumber > 10000)
		{
			messages.Add(Localizable.Messages.EndPageCannotBeGreaterThan10000.Text);
		}
		if (!ReadTillEnd && EndPageNumber < StartPageNumber)
		{
			messages.Add(Localizable.Messages.StartPageNumberCannotBeGreaterThanEndPageNumber.Text);
		}
		if (string.IsNullOrWhiteSpace(PageNumberParameterName))
		{
			messages.Add(Localizable.Messages.PageNumberParameterIsRequired.Text);
		}
		return messages.Count <= 0;
	}

	public override void VerifyParameters(RestParameterPropertiesList parameters, List<string> messages)
	{
		// The parameter list is searched only when Validate reports no messages.
		if (Validate(messages) && !parameters.Any((RestParameterProperties p) => p.Name == PageNumberParameterName))
		{
			messages.Add(string.Format(Localizable.Messages.PagintaionPageNumberParameterP0NotInParameters.Text, PageNumberParameterName));
		}
	}
}
