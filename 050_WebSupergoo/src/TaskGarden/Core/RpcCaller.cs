/*
 * Runs methods of a type inside a separate worker process and passes requests and replies as
 * binary-serialized objects over the worker's stream. Start sends the setup values and reads back
 * the worker's process id; it must come before any call. BeginCall sends a request and returns the
 * ticket and wait handle, and EndCall waits on that handle, then sends a second request with the
 * ticket to fetch and release the result. All stream traffic is serialized by one lock, and stream
 * or handle failures become RemoteProcessTerminatedException when the worker has exited.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using WebSupergoo.TaskGarden.Windows;
using Microsoft.Win32.SafeHandles;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Diagnostics;

namespace WebSupergoo.TaskGarden.Core {
 class RpcCaller : ICaller {
  object syncLock = new object();
  bool isStarted;
  BinaryWriter bw;
  BinaryReader br;
  RpcWorker worker;
  Type type;
  int? timeout;
  Process process;
  SafeProcessHandle processHandle;

  public RpcCaller(Type x, InstanceStartInfo y, Template t) {
   type = x;
   worker = new RpcWorker(RpcServer.ServerMain, y, t);
  }

  public int? Timeout {
   get { return timeout; }
   set {
    if (value <= 0 && value != null) throw new ArgumentException(@"The timeout value must be greater than zero.");
    timeout = value;
   }
  }

  /// <summary>
  /// Only one Start per instance; a second call throws.
  /// </summary>
  public void Start() {
   lock (syncLock) {
    if (isStarted) throw new InvalidOperationException("This instance has already been started.");
    worker.Start();

    bw = new BinaryWriter(worker.Stream);
    br = new BinaryReader(worker.Stream);

    // At this point, the worker will spin up a thread and wait for the above parameters.

    bw.Write((int)worker.StartInfo.LoadingStrategy);
    // Written in order: loading strategy as an int, the serialized start info, the code base of
    // the entry (or executing) assembly, then the qualified type; Flush sends them before the
    // blocking Deserialize below.
    LooseBinaryFormatterBuilder.Instance.Serialize(worker.Stream, worker.StartInfo);

    Assembly codeAssembly = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();

    bw.Write(codeAssembly == null ? string.Empty : codeAssembly.CodeBase);
    bw.Write(QualifiedInfo.Serialize(type));

    worker.Stream.Flush();

    // Block until the worker replies that it's loaded the assembly and found the type.  If there are
    // any problems, the returned RpcReturnValue will be constructed accordingly.

    RpcReturnValue v = (RpcReturnValue)LooseBinaryFormatterBuilder.Instance.Deserialize(worker.Stream);
    VerifyReturnValue(v);

    // A successful setup reply carries the worker's process id, used to get a process object and a
    // handle for later calls.
    int processId = (int)v.ReturnValue;
    process = Process.GetProcessById(processId);

    // Obtain a handle to the worker process.

    processHandle = ClassicAspLiberator.Run<SafeProcessHandle>(ProcessHandle);

    isStarted = true;
   }
  }

  /// <summary>
  /// Rejects generic methods and any method with ref or out parameters before a request is sent.
  /// </summary>
  void VerifyMethod(MethodBase x) {
   Type[] parameters = Utils.GetParameterTypes(x);

   if (x.IsGenericMethod) throw new NotSupportedException(@"Generic methods are not supported.");

   foreach (Type tp in parameters) {
    if (tp.IsByRef) throw new NotSupportedException(@"Methods taking ref or out parameters are not supported.");
   }
  }

  /// <summary>
  /// A failure with no exception gets a generic TargetInvocationException; an existing
  /// TargetInvocationException is rethrown as is; any other is wrapped as the inner exception.
  /// </summary>
  static void VerifyReturnValue(RpcReturnValue x) {
   if (x.Status == RpcStatus.Failed) {
    if (x.Exception == null) throw new TargetInvocationException(@"There was an unexpected problem invoking the method.", null);
    if (x.Exception is TargetInvocationException) throw x.Exception;
    throw new TargetInvocationException(@"The target method generated an exception.", x.Exception);
   }
  }

  RpcReturnValue CallWithRpc(RpcRequest x) {
   RpcReturnValue v;
   try {
    // Holding the lock across write and read keeps each request paired with its own reply when
    // several threads call.
    lock (syncLock) { // Only one call at a time.
     LooseBinaryFormatterBuilder.Instance.Serialize(worker.Stream, x);
     worker.Stream.Flush();
     v = (RpcReturnValue)LooseBinaryFormatterBuilder.Instance.Deserialize(worker.Stream);
    }

   } catch (EndOfStreamException e) {
    throw new RemoteProcessTerminatedException(e);
   } catch (SerializationException e) {
    throw new RemoteProcessTerminatedException(e);
   } catch (IOException e) {
    // An IO error is treated as termination only if the worker has really exited; otherwise the
    // original error propagates.
    if (worker.HasExited) {
     throw new RemoteProcessTerminatedException(e);
    } else {
     throw;
    }
   }

   VerifyReturnValue(v);
   return v;
  }

  public IAsyncResult BeginCall(MethodBase x, params object[] y) {
   if (!isStarted) throw new InvalidOperationException("The RemoteProcess has not yet been started.");

   VerifyMethod(x);

   try {
    // The duplicated handle is sent with the request and closed by the using block after the reply
    // is read.
    using (SafeProcessHandle pform = Ipc.DuplicateCurrentProcessHandle(processHandle)) {
     RpcRequest request = new RpcRequest();
     request.Protocol = RequestProtocol.BeginCall;
     request.QualifiedMethodName = QualifiedInfo.Serialize(x);
     request.Parameters = y;
     request.RequestorProcessHandle = pform;

     RpcReturnValue r = CallWithRpc(request);
     // The reply holds the ticket that names this call on the worker side and the handle signalled
     // when it finishes.
     RpcServer.TicketWaitHandlePair ticketHandlePair = (RpcServer.TicketWaitHandlePair)r.ReturnValue;

     return new RpcAsyncResult(ticketHandlePair.WaitHandle, ticketHandlePair.Ticket);

    }
   } catch (Win32Exception) {
    if (worker.HasExited) throw new RemoteProcessTerminatedException();
    throw;
   } catch (ArgumentException) {
    if (worker.HasExited) throw new RemoteProcessTerminatedException();
    throw;
   }
  }

  RpcReturnValue CallWithRpc(int x) {
   RpcRequest request = new RpcRequest();
   request.Protocol = RequestProtocol.EndCall;
   request.TicketNumber = x;
   return CallWithRpc(request);
  }

  /// <summary>
  /// True only when the native wait returns 0, meaning the handle was signalled within the timeout.
  /// </summary>
  static bool WaitForSingleObject(SafeWaitHandle x, uint timeout) {
   return 0 == NativeMethods.WaitForSingleObject(x.DangerousGetHandle(), timeout);
  }

  public object EndCall(IAsyncResult x) {
   RpcAsyncResult r = (RpcAsyncResult)x;
   int ticket = (int)r.AsyncState;
   try {
    // Block until the IAsyncResult's WaitHandle object is signaled, or a timeout occurs.

    int acruedTimeout = 0;

    // Polls in 300 ms waits. The limit is checked before the count grows, so with Timeout 1000 the
    // count goes 300, 600, 900, 1200 and the next pass throws after about 1200 ms. A null Timeout
    // makes the comparison false, so the loop waits until the handle is signalled or the worker
    // exits.
    do {
     if (worker.HasExited) throw new RemoteProcessTerminatedException();

     if (acruedTimeout > timeout) throw new OperationTimedOutException();

     acruedTimeout += 300;

     // Hit every 20 polls, when the count is a multiple of 6000.
     if (acruedTimeout % 6000 == 0) { // Check the remote process exit state, just one more time.
      if (worker.HasExited) throw new RemoteProcessTerminatedException();
     }
    } while (!WaitForSingleObject(r.NativeHandle, 300));

   } catch (OperationTimedOutException) {
    throw;
   } catch (RemoteProcessTerminatedException) {
    throw;
   } catch (Exception) {
    // On any other error the ticket's result is still requested and thrown away, and failures of
    // that request are ignored so the first error is what surfaces.
    try {
     CallWithRpc(ticket); // Discard the results.
    } catch (Exception) {
    }
    throw;
   } finally {
    // The wait handle is disposed on every path, so an IAsyncResult can be ended only once.
    if (r != null) r.Dispose();
   }

   // At this point, the method has already returned on the remote side.  We now need to call again to tell the
   // remote side to release and discard the return value.

   RpcReturnValue v = CallWithRpc(ticket);
   // The second request returns the method's result or exception, and VerifyReturnValue turns a
   // failure into a thrown exception.
   VerifyReturnValue(v);
   return v.ReturnValue;
  }

  public object Call(MethodBase x, params object[] y) {
   IAsyncResult r = BeginCall(x, y);
   return EndCall(r);
  }

  /// <summary>
  /// Closes worker, process object, both stream wrappers and the process handle, each only if it
  /// was created, so this also works after a failed Start.
  /// </summary>
  public void Dispose() {
   if (worker != null) worker.Dispose();
   if (process != null) process.Dispose();
   if (bw != null) bw.Close();
   if (br != null) br.Close();
   if (processHandle != null) processHandle.Close();
  }

  SafeProcessHandle ProcessHandle() {
   return (SafeProcessHandle)process.Handle;
  }
 }
}
