/*
 * Ends the current process at once through the Win32 ExitProcess call, with exit code 1.
 */
using System.Runtime.InteropServices;
using WebSupergoo.TaskGarden.Windows;

namespace WebSupergoo.TaskGarden.Core {
 static class DebugUtils {
  [DllImport("kernel32.dll")]
  static extern void ExitProcess(uint exitCode);

  public static void Crash() {
   ExitProcess(1); // Crash.
  }
 }
}
