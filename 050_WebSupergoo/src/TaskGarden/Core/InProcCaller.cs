/*
 * Runs methods on an object created in the current process, optionally with a timeout. Start must
 * be called before Call; it creates the instance with the type's parameterless constructor.
 */
using System;
using System.Reflection;
using System.Threading;

namespace WebSupergoo.TaskGarden.Core {

 class InProcCaller : ICaller {
  object instance;
  Type instanceType;

  public InProcCaller(Type x) {
   instanceType = x;
  }

  public void Start() {
   instance = Activator.CreateInstance(instanceType);
   isStarted = true;
  }

  public void Dispose() {
   IDisposable d = instance as IDisposable;
   if (d != null) d.Dispose();
  }

  bool isStarted;
  object syncLock = new object();

  public object Call(MethodBase x, params object[] y) {
   if (!isStarted) throw new InvalidOperationException(@"The Instance must first be started.");

   // With no timeout the method runs on the caller's thread; with a timeout it runs on a new
   // thread that is aborted if Join does not return in time.
   if (timeout == null) {
    return x.Invoke(instance, y);
   } else {
    object result = null;
    Exception error = null;

    Thread thread = new Thread(delegate() {
     try {
      result = x.Invoke(instance, y);
     } catch (Exception e) {
      error = e;
     }
    });

    thread.Start();
    bool threadCompleted = thread.Join(timeout.Value);

    if (!threadCompleted) {
     thread.Abort();
     throw new OperationTimedOutException();
    }

    // An exception from the invoked method is rethrown on the caller's thread.
    if (error != null) throw error;
    return result;
   }
  }

  int? timeout;

  public int? Timeout {
   get { return timeout; }
   set {
    // Null means no timeout; zero or a negative value is rejected.
    if (value <= 0 && value != null) throw new ArgumentException(@"The timeout value must be greater than zero.");
    timeout = value;
   }
  }
 }
}
