/*
 * Base settings for REST paging, plus a factory that picks the subclass matching an
 * IPaginationInfo's RestPaginationPattern. Each case in CreateInstance goes through the copy
 * constructor, which takes only the five shared values. Pattern-specific settings such as offsets
 * or parameter names therefore start at their defaults.
 */
using System;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Core
{
    /// <summary>
    /// XmlInclude lets XmlSerializer write and read any of the listed subclasses through a
    /// PaginationInfoBase-typed member.
    /// </summary>
    [XmlInclude(typeof(PaginationInfoBase))]
    [XmlInclude(typeof(PaginationInfoOffset))]
    [XmlInclude(typeof(PaginationInfoCursor))]
    [XmlInclude(typeof(PaginationInfoNextUrl))]
    [XmlInclude(typeof(PaginationInfoPageNumber))]
    public class PaginationInfoBase : IPaginationInfo
    {
        public long Limit { get; set; } = 1;

        public long TotalPagesToRequest { get; set; } = 1;

        public PaginationInfoBase()
        {
        }

        public PaginationInfoBase(IPaginationInfo paginationInfo)
        {
            Limit = paginationInfo.Limit;
            TotalPagesToRequest = paginationInfo.TotalPagesToRequest;
            ReadTillEnd = paginationInfo.ReadTillEnd;
            LimitParameterName = paginationInfo.LimitParameterName;
            FieldLocation = paginationInfo.FieldLocation;
        }

        public bool ReadTillEnd { get; set; }

        public string LimitParameterName { get; set; }
        public FieldLocation FieldLocation { get; set; }

        /// <summary>
        /// Subclasses override this so the type and CreateInstance's switch agree; the base reports
        /// None.
        /// </summary>
        public virtual RestPaginationPattern RestPaginationPattern => RestPaginationPattern.None;

        public static PaginationInfoBase CreateInstance(IPaginationInfo paginationInfo)
        {
            switch (paginationInfo.RestPaginationPattern)
            {
                case RestPaginationPattern.Offset:
                    return new PaginationInfoOffset(paginationInfo);
                case RestPaginationPattern.Cursor:
                    return new PaginationInfoCursor(paginationInfo);
                case RestPaginationPattern.NextUrl:
                    return new PaginationInfoNextUrl(paginationInfo);
                case RestPaginationPattern.PageNumber:
                    return new PaginationInfoPageNumber(paginationInfo);
                case RestPaginationPattern.None:
                    return new PaginationInfoBase(paginationInfo);
                default:
                    // Any other pattern value throws rather than falling back to
                    // PaginationInfoBase.
                    throw new NotImplementedException(Localizable.Messages
                        .ImplementationDoesNotExistForTheGivenPaginationPattern.Text);
            }
        }
    }
}
