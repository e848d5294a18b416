using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WebSupergoo.TaskGarden {
 /// <summary>
 /// This structure is typically raised during synchronization operations.  Cleanup
 /// operations are attempted whenever a synchronization operation fails, and if those
 /// cleanup operations generate exceptions they will be added to this collective exception.
 /// The first exception added is the actual exception causing the synchronization
 /// operation to fail, and is assigned to the InnerException property.
 /// </summary>
 [Serializable]
 class CollectiveException : Exception {
  /// <summary>
  /// Initializes a new instance of the CollectiveException class.
  /// </summary>
  public CollectiveException() : this(null) {}

  List<Exception> exceptions = new List<Exception>();
  /// <summary>
  /// Initializes a new instance of the CollectiveException class.
  /// </summary>
  /// <param name="firstException">The first exception to add to the
  /// Exceptions collection.  The firstException will be returned by
  /// the InnerException property.</param>
  public CollectiveException(Exception firstException) : base(null, firstException) {}

  /// <summary>
  /// Initializes a new instance of the CollectiveException class.
  /// </summary>
  /// <param name="x">The serialization info.</param>
  /// <param name="y">The serialization context.</param>
  protected CollectiveException(SerializationInfo x, StreamingContext y) : base(x, y) {}

  /// <summary>
  /// Gets a collection of exceptions that have been added to this collective exception.
  /// </summary>
  public IList<Exception> Exceptions { get { return exceptions; } }

  internal void Add(Exception x) {
   exceptions.Add(x);
  }

  /// <summary>
  /// Serializes information about the exception.
  /// </summary>
  /// <param name="x">The serialization info.</param>
  /// <param name="y">The serialization context.</param>
  public override void GetObjectData(SerializationInfo x, StreamingContext y) {
   base.GetObjectData(x, y);
  }
 }
}
