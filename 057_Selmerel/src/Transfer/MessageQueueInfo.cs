/*
 * Describes a message queue by channel name and provider type, resolves the registered provider on
 * demand, and can clone and verify itself.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;
using System;

namespace Selmerel.Transfer
{
    [Serializable]
    public partial class MessageQueueInfo : IVerifiable, ICloneable
    {
        /// <summary>
        /// Parameterless constructor, needed for XML serialization.
        /// </summary>
        public MessageQueueInfo() { }

        /// <summary>
        /// Copies Channel and the provider type.
        /// </summary>
        public MessageQueueInfo(MessageQueueInfo other)
        {
            // Both properties are strings or enum values, so the clone shares nothing that can be
            // changed.
            Channel = other.Channel;
            MessageQueueProviderType = other.MessageQueueProviderType;
        }

        public string Channel { get; set; }
        public MessageQueueProviderType MessageQueueProviderType { get; set; }

        /// <summary>
        /// Looked up in the registry on every read and never serialized; reading it throws if the
        /// provider type is not registered.
        /// </summary>
        [XmlIgnore]
        public IMessageQueueProvider Provider
        {
            get { return InstalledMessageQueueProviders.Instance[MessageQueueProviderType]; }
        }

        public object Clone()
        {
            // Returns a new MessageQueueInfo built by the copy constructor.
            return new MessageQueueInfo(this);
        }

        /// <summary>
        /// A queue is addressed by its channel, so a blank channel is an error.
        /// </summary>
        public void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
        {
            // Whitespace-only names count as missing.
            if (string.IsNullOrWhiteSpace(Channel))
                context.AddError(Localizable.Messages.PleaseProvideChannelName.Text);
        }
    }
}
