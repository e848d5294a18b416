/*
 * Base for model-info settings. It holds a mapped data type, a minimum field count with its
 * message, capability flags, and public fields for counts, bounds, plot type and record count.
 * CheckMapping tests a mapped-field count against the minimum.
 */
using System;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Visualization
{
    [XmlInclude(typeof(CorrelationProperties))]
    [Serializable]
    public class ModelInfoPropertiesBase : INeedsMinimumFields, ISupportsMappedDataType
    {
        #region Properties

        public MappedDataType DataType { get; set; }
        public virtual int MinimumRequiredFields { get; set; } = 1;
        public virtual string MinimumRequiredFieldsMessage { get; set; } = Localizable.Messages.NoIncomingMapsDefined_YouMustDefineAtLeastOneIncomingMap.Text;
        public virtual bool CanAddMember => true;
        public virtual bool NeedsSorting => false;

        /// <summary>
        /// Sets the message whether or not the check passes. For example, with the default minimum
        /// of 1, n=0 returns false and n=1 returns true.
        /// </summary>
        public bool CheckMapping(int n, out string message)
        {
            message = MinimumRequiredFieldsMessage;
            return n >= MinimumRequiredFields;
        }

        public virtual bool AllowsNull => false;
        public virtual bool NeedsScriptProcessing => false;
        public virtual bool SupportsMappedDataType { get; set; }

        #endregion

        #region Fields

        public int DataSetCount;
        /// <summary>
        /// Start at the opposite extremes so that the first compared value sets both.
        /// </summary>
        public double Max = double.MinValue;
        public double Min = double.MaxValue;
        public bool IsLarge;
        public PlotType plotType;
        public int RecordCount;

        #endregion
    }
}
