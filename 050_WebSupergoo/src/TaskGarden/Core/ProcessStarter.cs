using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Security;
using WebSupergoo.TaskGarden.Launcher;

namespace WebSupergoo.TaskGarden.Core {
 static class ProcessStarter {
  static ProcessStarter() {
  }

  // This can be overriden by the host application.

  internal static bool sAlwaysUseService;

  public static Process Start(string user, string domain, string pass, string fileName, string arguments) {
   bool current = false;

   if (sAlwaysUseService) {
    current = true;
   } else if (!string.IsNullOrEmpty(user) && Process.GetCurrentProcess().SessionId == 0) {
    current = true;
   }

   if (current) {
    if (!ServiceCore.IsRunning) throw new CoreException(@"The launcher service is not running.");
    return Start_Service(user, domain, pass, fileName, arguments);

   } else {
    return Start_Local(user, domain, pass, fileName, arguments);
   }
  }

  // This opens a connection to the launcher service, and asks it to start a process on our behalf.

  static Process Start_Service(string user, string domain, string pass, string fileName, string arguments) {
   using (Client client = ServiceCore.MakeClient()) {
    return client.LaunchAsUser(user, domain, pass, fileName, arguments);
   }
  }

  // This simply spawns a process locally.  If a user param is specified, the process is started under that account.

  static Process Start_Local(string user, string domain, string pass, string fileName, string arguments) {
   try {
    Process process = new Process();

    process.EnableRaisingEvents = true; // Allow Exited events.

    process.StartInfo.UseShellExecute = false; // Must be false to set AlternateUserName.

    if (!string.IsNullOrEmpty(user)) {
     process.StartInfo.UserName = user;
     process.StartInfo.Password = new SecureString();
     foreach (char x in pass) process.StartInfo.Password.AppendChar(x);
     process.StartInfo.Domain = domain;
    }

    process.StartInfo.FileName = fileName;
    process.StartInfo.Arguments = arguments;
    bool b = ClassicAspLiberator.Run<bool>(delegate() { return process.Start(); });

    if (!b) throw new CoreException(@"Unable to start the process.");

    return process;
   } catch (Win32Exception e) {
    if (e.NativeErrorCode == 5 && !string.IsNullOrEmpty(user)) { // Access Denied
     throw new CoreException(
      string.Format(CultureInfo.InvariantCulture,
       @"Unable to start a process with the path ""{0}"" as the user ""{1}"".  The Windows NT system call ""CreateProcessWithLogonW"" failed with an Access Denied error.  If this operation worked in the past,"
       + @" that may indicate that the target user has permission to start processes, but none to access the Window Station in which the process was started.  The Window Station's Access Control List (ACL) may have been damaged.",
       fileName, user), e);
    } else {
     throw;
    }
   }
  }
 }
}
