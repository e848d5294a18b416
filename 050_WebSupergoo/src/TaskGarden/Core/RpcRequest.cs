/*
 * Request object sent to the worker: either a begin call with method name, arguments and a process
 * handle, or an end call with a ticket number. Custom serialization writes the handle as its raw
 * 64-bit value.
 */
using System;
using System.Runtime.Serialization;
using WebSupergoo.TaskGarden.Windows;

namespace WebSupergoo.TaskGarden.Core {
 [Serializable]
 class RpcRequest : ISerializable {
  public string QualifiedMethodName;
  public object[] Parameters;
  public RequestProtocol Protocol;
  public int TicketNumber;
  public SafeProcessHandle RequestorProcessHandle; // This is only used by the BeginCall method.

  public RpcRequest() {}

  public RpcRequest(SerializationInfo info, StreamingContext context) {
   QualifiedMethodName = info.GetString(@"QualifiedMethodName");
   Parameters = (object[])info.GetValue(@"Parameters", typeof(object[]));
   Protocol = (RequestProtocol)info.GetInt32(@"Protocol");
   TicketNumber = info.GetInt32(@"TicketNumber");
   // Zero stands for no handle; any other value is wrapped in a SafeProcessHandle that owns it and
   // will close it.
   long l = info.GetInt64(@"RequestorProcessHandle");

   if (l != 0) {
    RequestorProcessHandle = new SafeProcessHandle(new IntPtr(l), true);
   }

  }

  public void GetObjectData(SerializationInfo info, StreamingContext context) {
   info.AddValue(@"QualifiedMethodName", QualifiedMethodName);
   info.AddValue(@"Parameters", Parameters);
   info.AddValue(@"Protocol", (int)Protocol);
   info.AddValue(@"TicketNumber", TicketNumber);

   // A missing handle is written as 0 so the reading constructor can tell it apart.
   if (RequestorProcessHandle == null) {
    info.AddValue(@"RequestorProcessHandle", 0);
   } else {
    info.AddValue(@"RequestorProcessHandle", RequestorProcessHandle.DangerousGetHandle().ToInt64());
   }
  }
 }
}
