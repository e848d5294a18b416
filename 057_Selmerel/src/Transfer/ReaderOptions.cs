/*
 * Holds the reader settings shared by every layout type, namely the record range and the filter
 * rules, and checks them during verification. The XmlInclude list lets XmlSerializer write and
 * read the listed derived option classes through this base type.
 */
using System;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
    [Serializable]
    [XmlInclude(typeof(DelimitedReaderOptions))]
    [XmlInclude(typeof(ParquetReaderOptions))]
    [XmlInclude(typeof(DbReaderOptions))]
    [XmlInclude(typeof(QueryReaderOptions))]
    [XmlInclude(typeof(ExcelReaderOptions))]
    [XmlInclude(typeof(FixedReaderOptions))]
    [XmlInclude(typeof(XmlReaderOptions))]
    [XmlInclude(typeof(JsonReaderOptions))]
    [XmlInclude(typeof(MarkdownReaderOptions))]
    [XmlInclude(typeof(CobolReaderOptions))]
    [XmlInclude(typeof(AvroReaderOptions))]
    [XmlInclude(typeof(VectorDbReaderOptions))]
    public class ReaderOptions : IVerifiable
    {
        public ReaderOptions()
        {
        }

        /// <summary>
        /// A null source leaves the defaults; otherwise the range is copied and the rule list is
        /// rebuilt from the source's rules.
        /// </summary>
        public ReaderOptions(ReaderOptions source)
        {
            if (source == null)
                return;

            StartRecord = source.StartRecord;
            EndRecord = source.EndRecord;
            FilterRules = new DataQualityRuleList(source.FilterRules);
        }

        /// <summary>
        /// Zero means no upper bound for BaseReader.
        /// </summary>
        [XmlAttribute] public int EndRecord;
        /// <summary>
        /// Back-reference that is not serialized; Verify dereferences it, so it must be set before
        /// Verify is called.
        /// </summary>
        [XmlIgnore] internal BaseLayout Layout;
        [XmlAttribute] public int StartRecord;
        public DataQualityRuleList FilterRules { get; set; } = new DataQualityRuleList();

        public virtual void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
        {
            // Without layout meta the filter rules cannot be checked, so a single error is added
            // and rule verification is skipped.
            if (Layout.Meta == null)
            {
                var message = new VerificationMessage(Localizable.Messages.SourceLayoutIsNotDefinedProperly.Text,
                    Localizable.Messages.SourceFilterRules.Text, contextIndex, contextType);

                context.Errors.Add(message);
                return;
            }

            FilterRules.Verify(context, contextIndex, contextType);
        }

        public virtual void Clear()
        {
            StartRecord = 0;
            EndRecord = 0;
            FilterRules.Clear();
        }

        /// <summary>
        /// The accepted range is 2 to BaseReader.MaxPartitions (10): a count of 1 adds the first
        /// message, and a count of 11 adds the second.
        /// </summary>
        protected void VerifyPartitionCount(VerificationContext context, int partitionCount)
        {
            if (partitionCount < 2)
            {
                context.AddMessage(Localizable.Messages.PartitionCountMustBeTwoOrGreater.Text);
            }

            if (partitionCount > BaseReader.MaxPartitions)
            {
                context.AddMessage(string.Format(
                    Localizable.Messages.PartitionCountCannotExceedP0.Text, BaseReader.MaxPartitions));
            }
        }
    }
}
