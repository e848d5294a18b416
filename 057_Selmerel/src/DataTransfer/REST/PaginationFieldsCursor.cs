/*
 * Implements cursor pagination, where each response carries a cursor that has to be sent with the
 * next request. PaginationFieldsServerBase reads the cursor from the response at the path from
 * GetReceivedParameterPath and stores it in PreviousCursorValue through SetReceivedValue.
 * UpdatePageParameterValue or SetParameterInputFieldValue then writes that cursor into the next
 * request, either as a named parameter or inside the request body when UseParameterFromInputBody
 * is set. Paging stops when no cursor came back, or also when the page count is reached unless
 * ReadTillEnd is set. Validate checks the settings alone, while Verify, VerifyFields and
 * VerifyParameters check them against layouts or parameter lists.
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
    public class PaginationFieldsCursor : PaginationFieldsServerBase, IVerifyPaginationFields, IVerifyInputPaginationFields
    {
        /// <summary>
        /// Upper bound on TotalPagesToRequest, enforced by Validate.
        /// </summary>
        private const int _MaxPageNumber = 10000;


        public PaginationFieldsCursor()
        {
            
        }

        public PaginationFieldsCursor(IPaginationInfo paginationInfo)
            : base(paginationInfo)
        {
            // Cursor names are copied only when the info is a PaginationInfoCursor; for any other
            // info type they stay null and Validate reports them missing.
            var cursorInfo = paginationInfo as PaginationInfoCursor;
            if (cursorInfo != null)
            {
                CursorParameterName = cursorInfo.CursorParameterName;
                CursorRecievedParameterPath = cursorInfo.CursorRecievedParameterPath;

            }
        }

        /// <summary>
        /// Next Cursor is requested as a parameter and sent through a request parameter or request body.
        /// </summary>
        public string CursorParameterName { get; set; }

        /// <summary>
        /// Next Cursor returned as part of each response
        /// </summary>
        public string CursorRecievedParameterPath { get; set; }

        /// <summary>
        /// Holds the last cursor received; null means the response gave no cursor, which
        /// AreIterationsFinished treats as the end.
        /// </summary>
        public string PreviousCursorValue { get; set; }

        /// <summary>
        /// Is set to false when parameter is added to URL.
        /// </summary>
        public bool UseParameterFromInputBody { get; set; }

        public override RestPaginationPattern RestPaginationPattern => RestPaginationPattern.Cursor;

        public IEnumerable<string> Verify(IMetaObject layout)
        {
            var errors = new List<string>();

            // When the cursor goes in a URL parameter there is no body layout to check, so an
            // empty list is returned.
            if (!UseParameterFromInputBody)
            {
                return errors;
            }

            if (layout == null || layout.Referenced.Count == 0)
            {
                errors.Add(string.Format(Localizable.Messages.CursorBodyParameterNameCannotBeEmptyP0.Text,
                    Enum.GetName(typeof(FieldLocation), FieldLocation)));
                return errors;
            }

            var paths = RestApiLayoutHelper.GetElementPaths(layout);

            // Exact, case-sensitive match of the configured name against the element paths of the
            // request body layout.
            if (!paths.Any(x => x == CursorParameterName))
            {
                errors.Add(string.Format(Localizable.Messages.PaginationCursorParameterP0NotInParameters.Text,
                    CursorParameterName));
            }

            return errors;
        }

        /// <summary>
        /// Checks the response layout rather than the request one: the path the cursor is read from
        /// must be one of its element paths, and a null or empty layout fails with the same
        /// message.
        /// </summary>
        public List<string> VerifyFields(IMetaObject layout)
        {
            var errors = new List<string>();

            if (layout == null || layout.Referenced.Count == 0)
            {
                errors.Add(string.Format(Localizable.Messages.CursorBodyParameterNameCannotBeEmptyP0.Text,
                    Enum.GetName(typeof(FieldLocation), FieldLocation)));
                return errors;
            }

            var paths = RestApiLayoutHelper.GetElementPaths(layout);

            if (!paths.Any(x => x == CursorRecievedParameterPath))
            {
                errors.Add(string.Format(Localizable.Messages.CursorBodyParameterNameCannotBeEmptyP0.Text,
                    Enum.GetName(typeof(FieldLocation), FieldLocation)));
            }

            return errors;
        }

        protected override string GetReceivedParameterPath()
        {
            return CursorRecievedParameterPath;
        }

        protected override void SetReceivedValue(string value)
        {
            PreviousCursorValue = value;
        }

        public override bool UpdatePageParameterValue(RecordObject record, string elementName)
        {
            // Limit is handled first; the cursor is written only for the element named by
            // CursorParameterName, and a null cursor is written as null.
            if (base.UpdatePageParameterValue(record, elementName))
                return true;

            if (elementName == CursorParameterName)
            {
                var index = record.Meta.Elements.IndexOf(elementName);
                record.SetValue(index, PreviousCursorValue);
                return true;
            }

            return false;
        }

        public override bool AreIterationsFinished()
        {
            if (ReadTillEnd)
                // cursor parameter value is set to null when last page is reached
                return PreviousCursorValue == null;

            // Without ReadTillEnd, either the page limit or a missing cursor ends paging,
            // whichever comes first.
            return base.AreIterationsFinished() || PreviousCursorValue == null;
        }

        public override bool Validate(List<string> messages = null)
        {
            if (messages == null)
                messages = new List<string>();

            // Too many pages is reported, but checking continues.
            if (TotalPagesToRequest > _MaxPageNumber)
                messages.Add(Localizable.Messages.NumofpageCannotBeGreaterThan10000.Text);

            // When both names are empty, one combined message replaces the two separate ones
            // below.
            if (string.IsNullOrWhiteSpace(CursorRecievedParameterPath) && string.IsNullOrWhiteSpace(CursorParameterName))
            {
                messages.Add(string.Format(Localizable.Messages.CursorParameterandFieldRequired.Text, Enum.GetName(typeof(FieldLocation), FieldLocation)));
                // The result counts every entry in the list, so messages the caller added earlier
                // also make this return false.
                return messages.Count <= 0;
            }

            if(string.IsNullOrWhiteSpace(CursorRecievedParameterPath))
            {
                messages.Add(string.Format(Localizable.Messages.CursorBodyParameterNameCannotBeEmptyP0.Text, Enum.GetName(typeof(FieldLocation), FieldLocation)));
            }

            if(string.IsNullOrWhiteSpace(CursorParameterName))
            {
                messages.Add(Localizable.Messages.CursorParameterIsRequired.Text);
            }

            return messages.Count <= 0;
        }

        public override void VerifyParameters(RestParameterPropertiesList parameters, List<string> messages)
        {
            // Parameter lookups are skipped when the settings themselves are invalid, since an
            // empty name cannot be matched meaningfully.
            if (!Validate(messages))
            {
                return;
            }

            // no need to check the parameter if it will be passed as part of the body.
            if (UseParameterFromInputBody)
            {
                return;
            }

            // The cursor has to be one of the request's declared parameters and, below, a query
            // parameter; a missing one stops checking after a single message.
            if (!parameters.Any(p => p.Name == CursorParameterName))
            {
                messages.Add(string.Format(Localizable.Messages.PaginationCursorParameterP0NotInParameters.Text, CursorParameterName));
                return;
            }

            if (parameters.Any(p => p.Name == CursorParameterName && p.ParameterType != RestParameterLocationType.Query))
            {
                messages.Add(Localizable.Messages.CursorParameterMustBeAQueryParameter.Text);
            }
        }

        public override bool IsNextParamAddedToBody()
        {
            return UseParameterFromInputBody;
        }

        /// <summary>
        /// Resolves the cursor's path for this record, validates it against the record's metadata
        /// and stores the last received cursor there.
        /// </summary>
        public override void SetParameterInputFieldValue(RecordObject obj)
        {
            var elementName = GetPath(obj);
            var path = new ObjectPath(elementName);
            path.Validate(obj.Meta);
            obj.SetValue(path, PreviousCursorValue);
        }

        private string GetPath(RecordObject obj)
        {
            // Records whose metadata is named "Body" or "JSON_Body" take the full configured name;
            // any other record uses the name after RemoveFirstNode('.').
            var metaName = obj.Meta.Name;
            var isBody = metaName == "Body" || metaName == "JSON_Body";
            if (!isBody)
                return CursorParameterName.RemoveFirstNode('.');

            return CursorParameterName;
        }
    }
}
