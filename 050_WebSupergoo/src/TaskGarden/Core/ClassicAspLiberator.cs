using System;
using System.Threading;

namespace WebSupergoo.TaskGarden.Core {

 static class ClassicAspLiberator {
/*
 Runs the delegate on a new thread, so that it executes outside the calling context
 (for example a Classic ASP context), and rethrows any exception it raised.
 */
  
  public delegate void MyAction();

  public delegate T MyFunc<T>();

  public static void Run(MyAction x) {
   Run<object>(delegate() { x(); return null; });
  }

  public static T Run<T>(MyFunc<T> x) {
   Exception exception = null;
   T r = default(T);

   Thread thread = new Thread(delegate() {
   	try {
   	 r = x();
   	} catch (Exception y) {
   	 exception = y;
   	}
   });

   thread.Start();
   thread.Join();

   if (exception != null) throw exception;
   return r;
  }
 }
}
