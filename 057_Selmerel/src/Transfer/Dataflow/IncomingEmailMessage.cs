/*
 * Serializable email record that adds body type, sequence number, send time, message ID and unique
 * ID to the base message.
 */
using System;

using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow;

[Serializable]
public class IncomingEmailMessage : EmailMessage
{
    public string BodyType { get; set; }

    public long SequenceNum { get; set; }

    public DateTime SentOn { get; set; }

    public string MessageId { get; set; }

    public string UniqueId { get; set; }
}
