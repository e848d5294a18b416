/*
 * Implements offset pagination, where each request sends a starting offset and a page size. Offset
 * starts at InitialOffset and grows by Limit each time IncrementPageRequested runs, and
 * UpdatePageParameterValue writes the current Offset or Limit into the matching request element.
 * Without ReadTillEnd, paging stops after TotalPagesToRequest pages. With it, paging stops when
 * PaginationFieldsReadLimitBase finds an empty response or an empty repeated item.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using RestPaginationPattern = Selmerel.Core.RestPaginationPattern;
using FieldLocation = Selmerel.Core.FieldLocation;

namespace Selmerel.DataTransfer.REST
{
    public class PaginationFieldsOffset : PaginationFieldsReadLimitBase
    {
        private long _InitialOffset;

        public override RestPaginationPattern RestPaginationPattern => RestPaginationPattern.Offset;

        /// <summary>
        /// Running position, not serialized; it is restored from InitialOffset because that setter
        /// also resets it.
        /// </summary>
        [XmlIgnore]
        public long Offset { get; set; }

        public long InitialOffset
        {
            get { return _InitialOffset; }
            // Setting the start also resets the running offset, so assigning it during
            // construction or deserialization restarts paging from this value.
            set
            {
                _InitialOffset = value;
                Offset = value;
            }
        }

        public string OffsetParameterName { get; set; }

        /// <summary>
        /// Needed for serialization
        /// </summary>
        public PaginationFieldsOffset()
        {
        }

        /// <summary>
        /// Offset settings are taken only from a PaginationInfoOffset; other info types leave them
        /// at their defaults.
        /// </summary>
        public PaginationFieldsOffset(IPaginationInfo paginationInfo)
            : base(paginationInfo)
        {
            var offSetInfo = paginationInfo as PaginationInfoOffset;

            if (offSetInfo != null)
            {
                InitialOffset = offSetInfo.InitialOffset;
                OffsetParameterName = offSetInfo.OffsetParameterName;
            }
        }

        public override void IncrementPageRequested()
        {
            base.IncrementPageRequested();
            // For InitialOffset 0 and Limit 100, successive requests send offsets 0, 100, 200 and
            // so on.
            Offset = Offset + Limit;
        }

        public override bool UpdatePageParameterValue(RecordObject record, string elementName)
        {
            if (base.UpdatePageParameterValue(record, elementName))
                return true;

            // Reached only when the element is not the limit parameter, since the base call
            // handles that first.
            if (elementName == OffsetParameterName)
            {
                var index = record.Meta.Elements.IndexOf(elementName);
                record.SetValue(index, Offset);
                return true;
            }

            return false;
        }

        public override bool Validate(List<string> messages = null)
        {
            if (messages == null)
                messages = new List<string>();

            // A page count is required only when paging is not read to the end.
            if (!ReadTillEnd && TotalPagesToRequest <= 0)
                messages.Add(Localizable.Messages.TotalPagesToRequestCannotBeZero.Text);

            bool offsetParameterIsEmpty = string.IsNullOrWhiteSpace(OffsetParameterName);
            bool limitParameterIsEmpty = string.IsNullOrWhiteSpace(LimitParameterName);

            if (offsetParameterIsEmpty)
                messages.Add(Localizable.Messages.OffsetParameterIsRequired.Text);

            if (!offsetParameterIsEmpty && !limitParameterIsEmpty)
            {
                // Identical names are rejected because UpdatePageParameterValue matches the limit
                // first, so the offset value would never be written.
                if (OffsetParameterName == LimitParameterName)
                {
                    messages.Add(Localizable.Messages.LimitAndOffsetParameterCannotBeTheSame.Text);
                }
            }

            return messages.Count <= 0;
        }

        public override void VerifyParameters(RestParameterPropertiesList parameters, List<string> messages)
        {
            if (!Validate(messages))
            {
                return;
            }

            // Only the offset parameter has to exist among the request parameters; the limit
            // parameter is not looked up.
            CheckParameterExist(parameters, messages);
        }

        private void CheckParameterExist(RestParameterPropertiesList parameters, List<string> messages)
        {
            bool offsetExists = ParameterExist(parameters, OffsetParameterName);

            if (!offsetExists)
            {
                messages.Add(string.Format(Localizable.Messages.PaginationOffsetParameterP0NotInParameters.Text, OffsetParameterName));
            }
        }

        private bool ParameterExist(RestParameterPropertiesList parameters, string name)
        {
            return parameters.Any(p => p.Name == name);
        }

        public override bool AreIterationsFinished()
        {
            // With ReadTillEnd the page count is ignored, and IsEof, set from the last response,
            // decides.
            if (!ReadTillEnd)
                return base.AreIterationsFinished();

            return IsEof;
        }
    }
}
