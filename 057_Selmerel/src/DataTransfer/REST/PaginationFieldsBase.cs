/*
 * Defines the shared pagination settings and default paging behaviour for REST calls, plus
 * factories that pick the concrete subclass from a pagination pattern. The virtual members are the
 * hooks that paging works through: UpdatePageParameterValue fills a request field,
 * IncrementPageRequested advances the counters, UpdatePagingParametersForNextRequest reads state
 * from a response, and AreIterationsFinished decides when to stop. The base version only counts
 * pages, comparing PagesAlreadyRequested with TotalPagesToRequest. Subclasses override these hooks
 * to track offsets, page numbers, cursors or next-page URLs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using RestPaginationPattern = Selmerel.Core.RestPaginationPattern;
using FieldLocation = Selmerel.Core.FieldLocation;

namespace Selmerel.DataTransfer.REST
{
    /// <summary>
    /// Gives the ability to start with differnet pagination mechanism.
    /// </summary>
    [XmlInclude(typeof(PaginationFieldsBase))]
    [XmlInclude(typeof(PaginationFieldsOffset))]
    [XmlInclude(typeof(PaginationFieldsCursor))]
    [XmlInclude(typeof(PaginationFieldsNextUrl))]
    [XmlInclude(typeof(PaginationFieldsPageNumber))]
    public class PaginationFieldsBase : IPaginationInfo
    {
        /// <summary>
        /// Page parameters already used.
        /// </summary>
        [XmlIgnore]
        public long PagesAlreadyRequested { get; protected set; }

        #region IPaginationInfo

        /// <summary>
        /// Loop till all data is read on not.
        /// </summary>
        public bool ReadTillEnd { get; set; }

        /// <summary>
        /// Name of the parameter. This is used as page size.
        /// </summary>
        public string LimitParameterName { get; set; }

        /// <summary>
        /// Total pages to request.
        /// </summary>
        public long TotalPagesToRequest { get; set; } = 1;

        /// <summary>
        /// How many entries should be in the page.
        /// </summary>
        public long Limit { get; set; } = 1;

        /// <summary>
        /// Where the response will be.
        /// </summary>
        public FieldLocation FieldLocation { get; set; }
        /// <summary>
        /// The base reports None, and each subclass overrides it with its own pattern.
        /// UsesIncomingValue and the factory that takes an info object both branch on this value.
        /// </summary>
        public virtual RestPaginationPattern RestPaginationPattern => RestPaginationPattern.None;
        /// <summary>
        /// True only for the Cursor and NextUrl patterns, whose classes derive from
        /// PaginationFieldsServerBase and take their next value from the previous response.
        /// </summary>
        public bool UsesIncomingValue => RestPaginationPattern == RestPaginationPattern.Cursor || RestPaginationPattern == RestPaginationPattern.NextUrl;
        #endregion

        public PaginationFieldsBase()
        {
            
        }

        /// <summary>
        /// Copies the five settings common to every pattern; the pattern itself is not copied
        /// because each subclass reports it from its type.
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
            // With the defaults TotalPagesToRequest = 1 and PagesAlreadyRequested = 0, this is
            // false before the first increment and true after it; a TotalPagesToRequest of zero or
            // less reports finished at once.
            return PagesAlreadyRequested >= TotalPagesToRequest;
        }

        public virtual bool UpdatePageParameterValue(RecordObject record, string elementName)
        {
            // Returns true when it handled the element, so overriding versions call this first and
            // test their own parameter names only when it returns false; Limit is written at the
            // element's index in the record's metadata.
            if (elementName == LimitParameterName)
            {
                var index = record.Meta.Elements.IndexOf(elementName);
                record.SetValue(index, Limit);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Builds an empty instance of the matching subclass; an unknown pattern throws
        /// NotImplementedException with a localized message.
        /// </summary>
        public static PaginationFieldsBase CreateInstance(RestPaginationPattern paginationPattern)
        {
            switch (paginationPattern)
            {
                case RestPaginationPattern.Offset:
                    return new PaginationFieldsOffset();
                case RestPaginationPattern.Cursor:
                    return new PaginationFieldsCursor();
                case RestPaginationPattern.NextUrl:
                    return new PaginationFieldsNextUrl();
                case RestPaginationPattern.None:
                    return new PaginationFieldsBase();
                case RestPaginationPattern.PageNumber:
                    return new PaginationFieldsPageNumber();
                default:
                    throw new NotImplementedException(Localizable.Messages.ImplementationDoesNotExistForTheGivenPaginationPattern.Text);
            }
        }

        /// <summary>
        /// Copies settings from the given info into the matching subclass; for None a default base
        /// instance is returned, so the info's limit and page settings are not carried over.
        /// </summary>
        public static PaginationFieldsBase CreateInstance(IPaginationInfo paginationInfo)
        {
            switch (paginationInfo.RestPaginationPattern)
            {
                case RestPaginationPattern.Offset:
                    return new PaginationFieldsOffset(paginationInfo);
                case RestPaginationPattern.Cursor:
                    return new PaginationFieldsCursor(paginationInfo);
                case RestPaginationPattern.NextUrl:
                    return new PaginationFieldsNextUrl(paginationInfo);
                case RestPaginationPattern.PageNumber:
                    return new PaginationFieldsPageNumber(paginationInfo);
                case RestPaginationPattern.None:
                    return new PaginationFieldsBase();
                default:
                    throw new NotImplementedException(Localizable.Messages.ImplementationDoesNotExistForTheGivenPaginationPattern.Text);
            }
        }

        public virtual void IncrementPageRequested()
        {
            PagesAlreadyRequested++;
        }

        /// <summary>
        /// The base pattern has nothing to check, so it always reports valid and adds no message.
        /// </summary>
        public virtual bool Validate(List<string> messages = null)
        {
            return true;
        }

        public virtual void VerifyParameters(RestParameterPropertiesList parameters, List<string> messages)
        {
        }

        /// <summary>
        /// PaginationFieldsNextUrl overrides this; instances without an override throw
        /// NotImplementedException.
        /// </summary>
        public virtual string GetNextPageUrl()
        {
            throw new NotImplementedException();
        }

        public virtual void UpdatePagingParametersForNextRequest(DataflowItemDataRestOpenApi itemData, RecordObject obj, RestParameterPropertiesList headers)
        {
        }

        public virtual bool IsNextParamAddedToBody()
        {
            return false;
        }

        /// <summary>
        /// PaginationFieldsCursor overrides this to write its cursor into a request record;
        /// instances without an override throw NotImplementedException.
        /// </summary>
        public virtual void SetParameterInputFieldValue(RecordObject recordObject)
        {
            throw new NotImplementedException();
        }

        public virtual void UpdatePagingParametersForNextRequest(RecordObject obj, ResponseContent responseContent)
        {
        }
    }
}
