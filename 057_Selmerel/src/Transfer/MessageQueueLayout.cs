/*
 * Layout for queue messages whose fields come from an internal layout chosen by the message
 * format: delimited, fixed or XML. The constructor and the Format setter both call
 * CreateInternalLayout, which builds a layout only when none exists yet. Assigning InternalLayout
 * also takes its Fields, so the queue layout's fields follow the current format.
 */
using Selmerel.Core;
using Selmerel.Localization;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;

namespace Selmerel.Transfer
{
    public partial class MessageQueueLayout : BaseLayout
    {
        /// <summary>
        /// Backing field for Format; the constructor builds the internal layout from its default
        /// value.
        /// </summary>
        private MessageFormat _Format;
        private BaseLayout _InternalLayout;
        
        public MessageQueueLayout()
        {
            ReaderOptions = new MessageQueueReaderOptions();
            CreateInternalLayout();
        }

        public MessageQueueProviderType MessageQueueProviderType { get; set; }

        public MessageQueueInfo MessageQueueInfo { get; set; }

        /// <summary>
        /// Gets/sets the message format
        /// </summary>
        public MessageFormat Format
        {
            get => _Format;
            // Changing Format to a different value replaces the internal layout with one for
            // that format.
            set
            {
                // Setting the same format keeps the current internal layout and its fields.
                if (_Format != value)
                    _InternalLayout = null;
                _Format = value;
                CreateInternalLayout();
            }
        }

        /// <summary>
        /// Gets/sets internal layout
        /// </summary>
        public BaseLayout InternalLayout
        {
            get => _InternalLayout;
            // A null value throws a NullReferenceException when reading its Fields.
            set
            {
                _InternalLayout = value;
                Fields = value.Fields;
            }
        }

        [XmlIgnore]
        public override RecordType RecordType => RecordType.MessageQueue;

        public override BaseLayout CreateLayout()
        {
            return new MessageQueueLayout();
        }

        public override BaseField CreateField()
        {
            return new BaseField();
        }

        /// <summary>
        /// Does nothing while an internal layout exists, so a layout assigned earlier is kept until
        /// the format changes.
        /// </summary>
        private void CreateInternalLayout()
        {
            if (_InternalLayout != null)
                return;
             
            switch (Format)
            {
                case MessageFormat.Delimited:
                    CreateDelimitedLayout();
                    break;
                case MessageFormat.Fixed:
                    CreateFixedLayout();
                    break;
                case MessageFormat.Xml:
                    CreateXmlLayout();
                    break;
                default:
                    // Any other format throws a TransferException naming that format.
                    throw new TransferException(string.Format(Localizable.Messages.CannotCreateLayoutForUnsupportedMessageFormatP0.Text, Format));
            }
        }

        private void CreateDelimitedLayout()
        {
            InternalLayout = new DelimitedLayout();
        }

        private void CreateFixedLayout()
        {
            InternalLayout = new FixedLayout();
        }

        private void CreateXmlLayout()
        {
            InternalLayout = new XmlLayout();
        }
    }
}
