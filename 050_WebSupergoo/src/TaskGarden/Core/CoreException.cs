/*
 * Exception type raised by this namespace's core code when an operation such as process start or
 * code generation fails.
 */
using System;
using System.Runtime.Serialization;

namespace WebSupergoo.TaskGarden.Core {
 [Serializable]
 class CoreException : Exception {
  public CoreException() {}
  public CoreException(string x) : base(x) {}
  public CoreException(string x, Exception y) : base(x, y) {}

  protected CoreException(SerializationInfo x, StreamingContext y) : base(x, y) {}
 }
}
