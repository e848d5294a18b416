/*
 * Base settings and per-run state for paging through a REST API, plus factories that pick the
 * subclass for a RestPaginationPattern. The virtual hooks write paging values into a request
 * record, read values from a response, count requested pages and decide when to stop. Subclasses
 * override them per pattern. On its own, the base writes Limit and stops after TotalPagesToRequest
 * pages.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
	/// <summary>
	/// https://stackoverflow.com/questions/44080944/check-if-the-response-from-rest-api-call-returns-empty
	/// https://developer.okta.com/docs/reference/api/factors/#catalog-request-example
	/// https://learn.microsoft.com/en-us/sharepoint/dev/sp-add-ins/work-with-list-items-rest
	/// Azure DevOps
	/// Shopify
	/// Salesforce
	/// Zendesk
	/// </summary>
	[XmlInclude(typeof(PaginationFieldsBase))]
	[XmlInclude(typeof(PaginationFieldsOffset))]
	[XmlInclude(typeof(PaginationFieldsCursor))]
	[XmlInclude(typeof(PaginationFieldsNextUrl))]
	[XmlInclude(typeof(PaginationFieldsPageNumber))]
	public class PaginationFieldsBase : IPaginationInfo
	{
		/// <summary>
		/// The page counter is runtime state, so it is kept out of XML serialization and only the
		/// settings are persisted.
		/// </summary>
		[XmlIgnore]
		public long PagesAlreadyRequested { get; protected set; }

		public bool ReadTillEnd { get; set; }

		public string LimitParameterName { get; set; }

		/// <summary>
		/// Limit and TotalPagesToRequest start at 1, so without overrides AreIterationsFinished is
		/// true after the first IncrementPageRequested.
		/// </summary>
		public long Limit { get; set; } = 1L;

		public long TotalPagesToRequest { get; set; } = 1L;

		public Selmerel.Core.FieldLocation FieldLocation { get; set; }

		public virtual Selmerel.Core.RestPaginationPattern RestPaginationPattern => Selmerel.Core.RestPaginationPattern.None;

		/// <summary>
		/// Cursor and NextUrl take their next request value from the previous response, unlike the
		/// count-based patterns.
		/// </summary>
		public bool UsesIncomingValue
		{
			get
			{
				Selmerel.Core.RestPaginationPattern restPaginationPattern = RestPaginationPattern;
				return restPaginationPattern == Selmerel.Core.RestPaginationPattern.Cursor || restPaginationPattern == Selmerel.Core.RestPaginationPattern.NextUrl;
			}
		}

		public PaginationFieldsBase()
		{
		}

		/// <summary>
		/// Copies only the shared settings; the subclass constructors copy the pattern-specific
		/// fields.
		/// </summary>
		public PaginationFieldsBase(IPaginationInfo paginationInfo)
		{
			Limit = paginationInfo.Limit;
			TotalPagesToRequest = paginationInfo.TotalPagesToRequest;
			ReadTillEnd = paginationInfo.ReadTillEnd;
			LimitParameterName = paginationInfo.LimitParameterName;
			FieldLocation = paginationInfo.FieldLocation;
		}

		public virtual bool AreIterationsFinished()
		{
			// With TotalPagesToRequest 3, the check turns true once the counter reaches 3.
			return PagesAlreadyRequested >= TotalPagesToRequest;
		}

		/// <summary>
		/// Returns true when this element was handled; the Offset and PageNumber overrides call it
		/// first and return early on true.
		/// </summary>
		public virtual bool UpdatePageParameterValue(RecordObject record, string elementName)
		{
			if (elementName == LimitParameterName)
			{
				int fieldIndex = record.Meta.Elements.IndexOf(elementName);
				record.SetValue(fieldIndex, Limit);
				return true;
			}
			return false;
		}

		public static PaginationFieldsBase CreateInstance(Selmerel.Core.RestPaginationPattern paginationPattern)
		{
			return paginationPattern switch
			{
				Selmerel.Core.RestPaginationPattern.Offset => new PaginationFieldsOffset(), 
				Selmerel.Core.RestPaginationPattern.Cursor => new PaginationFieldsCursor(), 
				Selmerel.Core.RestPaginationPattern.NextUrl => new PaginationFieldsNextUrl(), 
				Selmerel.Core.RestPaginationPattern.None => new PaginationFieldsBase(), 
				Selmerel.Core.RestPaginationPattern.PageNumber => new PaginationFieldsPageNumber(), 
				_ => throw new System.NotImplementedException(Localizable.Messages.ImplementationDoesNotExistForTheGivenPaginationPattern.Text), 
			};
		}

		/// <summary>
		/// Unlike the pattern overload, this copies settings from the info, except for None, which
		/// returns a default base instance.
		/// </summary>
		public static PaginationFieldsBase CreateInstance(IPaginationInfo paginationInfo)
		{
			return paginationInfo.RestPaginationPattern switch
			{
				Selmerel.Core.RestPaginationPattern.Offset => new PaginationFieldsOffset(paginationInfo), 
				Selmerel.Core.RestPaginationPattern.Cursor => new PaginationFieldsCursor(paginationInfo), 
				Selmerel.Core.RestPaginationPattern.NextUrl => new PaginationFieldsNextUrl(paginationInfo), 
				Selmerel.Core.RestPaginationPattern.PageNumber => new PaginationFieldsPageNumber(paginationInfo), 
				Selmerel.Core.RestPaginationPattern.None => new PaginationFieldsBase(), 
				_ => throw new System.NotImplementedException(Localizable.Messages.ImplementationDoesNotExistForTheGivenPaginationPattern.Text), 
			};
		}

		public virtual void IncrementPageRequested()
		{
			PagesAlreadyRequested++;
		}

		/// <summary>
		/// The base has no settings to check; subclasses add messages and return false when any
		/// exist.
		/// </summary>
		public virtual bool Validate(List<string> messages = null)
		{
			return true;
		}

		public virtual void VerifyParameters(RestParameterPropertiesList parameters, List<string> messages)
		{
		}

		public virtual string GetNextPageUrl()
		{
			throw new System.NotImplementedException();
		}

		public virtual void UpdatePagingParametersForNextRequest(Selmerel.DataTransfer.REST.DataflowItemDataRestOpenApi itemData, RecordObject obj, RestParameterPropertiesList headers)
		{
		}

		public virtual bool IsNextParamAddedToBody()
		{
			return false;
		}

		public virtual void SetParameterInputFieldValue(RecordObject recordObject)
		{
			throw new System.NotImplementedException();
		}

		public virtual void UpdatePagingParametersForNextRequest(RecordObject obj, Selmerel.DataTransfer.REST.ResponseContent responseContent)
		{
		}
	}
}
