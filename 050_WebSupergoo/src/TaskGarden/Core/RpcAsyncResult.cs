/*
 * Carries the ticket and native wait handle that the worker returns from a begin call.
 * RpcCaller.EndCall waits on NativeHandle and reads the ticket from AsyncState.
 */
using System;
using Microsoft.Win32.SafeHandles;
using System.Threading;

namespace WebSupergoo.TaskGarden.Core {
 class RpcAsyncResult : IAsyncResult, IDisposable {
  readonly object asyncState;
  readonly SafeWaitHandle waitHandle;

  public RpcAsyncResult(SafeWaitHandle waitHandle, object stateObject) {
   this.waitHandle = waitHandle;
   this.asyncState = stateObject;
  }

  public object AsyncState {
   get { return asyncState; }
  }

  /// <summary>
  /// The standard wait handle and completion flag are not offered; waiting goes through
  /// NativeHandle instead.
  /// </summary>
  public WaitHandle AsyncWaitHandle {
   get { throw new NotSupportedException(); }
  }

  public bool CompletedSynchronously {
   get { return false; }
  }

  public bool IsCompleted {
   get { throw new NotSupportedException(); }
  }

  public SafeWaitHandle NativeHandle {
   get { return waitHandle; }
  }

  public void Dispose() {
   waitHandle.Dispose();
  }
 }
}
