/*
 * Reply object from the worker: a status plus either an exception or a return value, serialized
 * field by field under fixed names.
 */
using System;
using System.Runtime.Serialization;

namespace WebSupergoo.TaskGarden.Core {
 [Serializable]
 sealed class RpcReturnValue : ISerializable {
  public RpcStatus Status;
  public Exception Exception;
  public object ReturnValue;

  public RpcReturnValue() {}

  public RpcReturnValue(SerializationInfo info, StreamingContext context) {
   Status = (RpcStatus)info.GetInt32("Status");
   Exception = (Exception)info.GetValue("Exception", typeof(Exception));
   ReturnValue = (object)info.GetValue("ReturnValue", typeof(object));
  }

  /// <summary>
  /// Marks the reply as failed and leaves ReturnValue null; RpcCaller turns such a reply into a
  /// thrown exception.
  /// </summary>
  public static RpcReturnValue FromException(Exception x) {
   RpcReturnValue r = new RpcReturnValue();
   r.Status = RpcStatus.Failed;
   r.Exception = x;
   return r;
  }

  /// <summary>
  /// Marks success and leaves Exception null, so the caller reads ReturnValue.
  /// </summary>
  public static RpcReturnValue FromObject(object x) {
   RpcReturnValue r = new RpcReturnValue();
   r.Status = RpcStatus.Success;
   r.ReturnValue = x;
   return r;
  }

  public void GetObjectData(SerializationInfo info, StreamingContext context) {
   info.AddValue("Status", (int)Status);
   info.AddValue("Exception", Exception);
   info.AddValue("ReturnValue", ReturnValue);
  }
 }
}
