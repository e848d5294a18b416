/*
 * Exception with a fixed message about invalid license information. It keeps the standard
 * serialization constructor so it can be rebuilt on the far side of a serialization boundary.
 */
namespace WebSupergoo.TaskGarden
{
  using System;
  using System.Runtime.Serialization;

  [Serializable()]
  class InvalidLicenseException : Exception
  {
    /// <summary>
    /// Chains to the other constructor with no inner exception.
    /// </summary>
    public InvalidLicenseException()
      : this(null)
    {
    }
    public InvalidLicenseException(Exception innerException)
      : base(@"The supplied license information is invalid.", innerException)
    {
    }

    protected InvalidLicenseException(SerializationInfo info, StreamingContext context)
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
