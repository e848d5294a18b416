/*
 * Implements next-URL pagination, where each response supplies the address of the following page.
 * PaginationFieldsServerBase reads that value from the response body or headers at
 * NextUrlReceivedParameterPath and stores it in NextPageUrl, and GetNextPageUrl hands it back.
 * Paging ends when no URL arrives, or also when the page count is reached unless ReadTillEnd is
 * set.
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
    public class PaginationFieldsNextUrl : PaginationFieldsServerBase, IVerifyPaginationFields
    {
        private const int _MaxPageNumber = 10000;

        public PaginationFieldsNextUrl()
        {
            
        }

        public PaginationFieldsNextUrl(IPaginationInfo paginationInfo)
            : base(paginationInfo)
        {
            // The path is copied only from a PaginationInfoNextUrl; otherwise it stays null and
            // Validate reports it.
            var nextUrlInfo = paginationInfo as PaginationInfoNextUrl;
            if (nextUrlInfo != null)
            {
                NextUrlReceivedParameterPath = nextUrlInfo.NextUrlReceivedParameterPath;
            }
        }

        /// <summary>
        /// Next Url is returned as part of each response
        /// </summary>
        public string NextUrlReceivedParameterPath { get; set; }

        public string NextPageUrl { get; set; }

        public override RestPaginationPattern RestPaginationPattern => RestPaginationPattern.NextUrl;

        /// <summary>
        /// Checks that the response layout contains the configured path exactly; a null or empty
        /// layout fails with the same message.
        /// </summary>
        public List<string> VerifyFields(IMetaObject layout)
        {
            var errors = new List<string>();

            if (layout == null || layout.Referenced.Count == 0)
            {
                errors.Add(string.Format(Localizable.Messages.NextUrlBodyParameterNameCannotBeEmptyP0.Text, 
                    Enum.GetName(typeof(FieldLocation), FieldLocation)));
                return errors;
            }

            var paths = RestApiLayoutHelper.GetElementPaths(layout);

            if (!paths.Any(x => x == NextUrlReceivedParameterPath))
            {
                errors.Add(string.Format(Localizable.Messages.NextUrlBodyParameterNameCannotBeEmptyP0.Text, 
                    Enum.GetName(typeof(FieldLocation), FieldLocation)));
            }

            return errors;
        }

        protected override string GetReceivedParameterPath()
        {
            return NextUrlReceivedParameterPath;
        }

        protected override void SetReceivedValue(string value)
        {
            NextPageUrl = value;
        }

        public override bool AreIterationsFinished()
        {
            // Null and empty both end paging, so the empty string that PaginationFieldsServerBase
            // reads for an unsupported field location also stops the loop.
            if (ReadTillEnd)
                return string.IsNullOrEmpty(NextPageUrl);

            // Without ReadTillEnd, whichever comes first ends paging: the base page count or a
            // missing URL.
            return base.AreIterationsFinished() || string.IsNullOrEmpty(NextPageUrl);
        }

        public override bool Validate(List<string> messages = null)
        {
            if (messages == null)
                messages = new List<string>();

            // Too many pages is reported alongside a missing path, not instead of it; the result
            // also counts messages already in the caller's list.
            if (TotalPagesToRequest > _MaxPageNumber)
                messages.Add(Localizable.Messages.NumofpageCannotBeGreaterThan10000.Text);

            if (string.IsNullOrWhiteSpace(NextUrlReceivedParameterPath))
            {
                messages.Add(string.Format(Localizable.Messages.NextUrlBodyParameterNameCannotBeEmptyP0.Text, Enum.GetName(typeof(FieldLocation), FieldLocation)));
            }

            return messages.Count <= 0;
        }

        public override void VerifyParameters(RestParameterPropertiesList parameters, List<string> messages)
        {
            // Only the settings are checked; for this pattern no request parameter is looked up.
            Validate(messages);
        }

        public override string GetNextPageUrl()
        {
            return NextPageUrl; 
        }
    }
}
