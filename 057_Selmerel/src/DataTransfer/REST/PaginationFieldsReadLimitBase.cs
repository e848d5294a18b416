using System;
using System.ComponentModel;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.REST
{
    /// <summary>
    /// Contains properties for pagination to be processed in the client side
    /// </summary>
    public class PaginationFieldsReadLimitBase : PaginationFieldsBase
    {
        /// <summary>
        /// Used to tell if current request was the last one
        /// </summary>
        protected bool IsEof;
        /// <summary>
        /// Built from RepeatedPath on first use and then cached, so a later change to RepeatedPath
        /// is not picked up.
        /// </summary>
        private ObjectPath Path;

        /// <summary>
        /// Wathever object is used for this must be stored in a path like format
        /// </summary>
        public string RepeatedPath { get; set; }

        public PaginationFieldsReadLimitBase()
        {
            IsEof = false;
        }

        public PaginationFieldsReadLimitBase(IPaginationInfo paginationInfo)
            : base(paginationInfo)
        {
            IsEof = false;
        }

        /// <summary>
        /// Order matters: an empty response ends paging, then a null paginated object ends it, and
        /// only then the repeating item is inspected, when RepeatedPath is set.
        /// </summary>
        public override void UpdatePagingParametersForNextRequest(RecordObject obj, ResponseContent responseContent)
        {
            IsEof = responseContent.IsEmpty();
            if (IsEof)
                return;

            IsEof = obj.IsPaginatedNullObject();
            if (IsEof || string.IsNullOrWhiteSpace(RepeatedPath))
                return;

            CheckForEof(obj);
        }

        /// <summary>
        /// The end is reached when the first repeating item is missing or all of its values are
        /// blank. Any failure sets the end flag before throwing, so a caller that catches the
        /// exception stops paging.
        /// </summary>
        private void CheckForEof(RecordObject recordObject)
        {
            try
            {
                if (Path == null)
                    Path = new ObjectPath(RepeatedPath);

                Path.Validate(recordObject.Meta);

                var obj = Path.GetObject(recordObject, allowChild: true);
                IsEof = obj == null || obj.AreAllValuesNullOrWhitespace();
            }
            catch (Exception ex)
            {
                IsEof = true;
                throw new CPException(Localizable.Strings.CannotFindRepeatingItem, ex);
            }
        }
    }
}
