/*
 * Serializable per-dialect settings base that the X12, EDIFACT and HL7 settings classes extend;
 * the XmlInclude attributes let XmlSerializer read and write those subclasses through a member
 * typed as DialectSetting. Subclasses supply the dialect name and fill reader/writer options,
 * interchange headers and functional-group headers. The base keeps the version, the encoding and
 * the inbound and outbound transaction maps, and Verify walks both map lists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Xml.Serialization;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Edi
{
    #region dialect settings

    [XmlInclude(typeof(X12Settings))]
    [XmlInclude(typeof(EdifactSettings))]
    [XmlInclude(typeof(HL7Settings))]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public abstract class DialectSetting
    {
        const string Utf8 = "utf-8";

        public abstract string DialectName { get; }

        [Browsable(false)] public string Version { get; set; }

        /// <summary>
        /// Defaults to UTF-8. Browsable(false) keeps this and the other hidden members out of a
        /// property grid, which leaves UseSeparatorsInFile editable there.
        /// </summary>
        [Browsable(false)] public string Encoding { get; set; } = Utf8;

        [Browsable(false)] public List<TransactionMap> InboundTransactions { get; } = new List<TransactionMap>();
        [Browsable(false)] public List<TransactionMap> OutboundTransactions { get; } = new List<TransactionMap>();
        public bool UseSeparatorsInFile { get; set; } = true;

        public abstract void SetOptions(EdiReaderWriterOptions options);

        public abstract void SetInterchangeHeader(CDataObject obj, EdiReaderWriterOptions options, string controlNumber);

        public abstract void SetFunctionalGroupHeader(string functionalGroup, CDataObject obj, string controlNumber);

        /// <summary>
        /// Checks inbound maps first, then outbound maps, each against the same context and
        /// partner.
        /// </summary>
        public virtual void Verify(VerificationContext context, EdiPartner partner)
        {
            foreach (var map in InboundTransactions)
            {
                map.Verify(context, partner);
            }

            foreach (var map in OutboundTransactions)
            {
                map.Verify(context, partner);
            }
        }
        /// <summary>
        /// Does nothing by default.
        /// </summary>
        public virtual void ApplyFormatting(EdiSegmentRef segmentRef, CDataObject segment)
        {
        }
    }
    #endregion
}
