/*
 * Exception with a fixed message saying an operation timed out. It can wrap an inner exception,
 * and its serialization constructor lets it be rebuilt after crossing a serialization boundary.
 */
namespace WebSupergoo.TaskGarden
{
  using System;
  using System.Runtime.Serialization;

  [Serializable()]
  class OperationTimedOutException : Exception
  {
    /// <summary>
    /// Chains to the other constructor with no inner exception.
    /// </summary>
    public OperationTimedOutException()
      : this(null)
    {
    }
    public OperationTimedOutException(Exception innerException)
      : base(@"The operation timed-out.", innerException)
    {
    }

    protected OperationTimedOutException(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
    }

    #region Instrumentation

    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      base.GetObjectData(info, context);
    }

    #endregion
  }
}
