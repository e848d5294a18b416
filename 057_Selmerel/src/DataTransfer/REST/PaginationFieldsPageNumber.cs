/*
 * Implements page-number pagination, sending a page index that starts at StartPageNumber and rises
 * by one with each IncrementPageRequested. Without ReadTillEnd, paging ends once the index passes
 * EndPageNumber, regardless of TotalPagesToRequest. With it, paging ends when
 * PaginationFieldsReadLimitBase marks the last response as empty. UpdatePageParameterValue writes
 * the limit or the current page index into the request element with the matching name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using RestPaginationPattern = Selmerel.Core.RestPaginationPattern;
using FieldLocation = Selmerel.Core.FieldLocation;

namespace Selmerel.DataTransfer.REST
{
    public class PaginationFieldsPageNumber : PaginationFieldsReadLimitBase
    {
        private long _StartPageNumber;
        /// <summary>
        /// Upper bound on EndPageNumber, checked by Validate.
        /// </summary>
        private const int _MaxPageNumber = 10000;

        public long StartPageNumber
        {
            get { return _StartPageNumber; }
            // Setting the start also resets the current page, so each assignment restarts paging
            // from that number.
            set
            {
                _StartPageNumber = value;
                CurrentPageNumber = value;
            }
        }
        public long EndPageNumber { get; set; }

        /// <summary>
        /// Private and so not serialized; it is rebuilt from StartPageNumber whenever that is set.
        /// </summary>
        private long CurrentPageNumber { get; set; }

        public string PageNumberParameterName { get; set; }

        public override RestPaginationPattern RestPaginationPattern => RestPaginationPattern.PageNumber;

        public PaginationFieldsPageNumber()
        {
            
        }

        public PaginationFieldsPageNumber(IPaginationInfo paginationInfo)
            : base(paginationInfo)
        {
            // Page settings are taken only from a PaginationInfoPageNumber; otherwise they stay at
            // zero and null.
            var pageNumberInfo = paginationInfo as PaginationInfoPageNumber;
            if (pageNumberInfo != null)
            {
                StartPageNumber = pageNumberInfo.StartPageNumber;
                EndPageNumber = pageNumberInfo.EndPageNumber;
                PageNumberParameterName = pageNumberInfo.PageNumberParameterName;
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
                return IsEof;

            // For StartPageNumber 1 and EndPageNumber 3, pages 1, 2 and 3 are sent; after the
            // third increment the index is 4 and this returns true.
            return CurrentPageNumber > EndPageNumber;
        }

        public override bool UpdatePageParameterValue(RecordObject record, string elementName)
        {
            if (base.UpdatePageParameterValue(record, elementName))
                return true;

            if (elementName == PageNumberParameterName)
            {
                var index = record.Meta.Elements.IndexOf(elementName);
                record.SetValue(index, CurrentPageNumber);
                return true;
            }

            return false;
        }

        public override bool Validate(List<string> messages = null)
        {
            if (messages == null)
                messages = new List<string>();

            // Checked even with ReadTillEnd, unlike the start/end order check below.
            if (EndPageNumber > _MaxPageNumber)
                messages.Add(Localizable.Messages.EndPageCannotBeGreaterThan10000.Text);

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
            if (!Validate(messages))
            {
                return;
            }

            // The page parameter has to be declared among the request parameters; its location is
            // not checked.
            if (!parameters.Any(p => p.Name == PageNumberParameterName))
            {
                messages.Add(string.Format(Localizable.Messages.PaginationPageNumberParameterP0NotInParameters.Text, PageNumberParameterName));
            }
        }
    }
}
