/*
 * Compiles a small console executable that loads a given assembly and calls one method in it.
 * GenerateLocalInvoker builds C# source from a template, sets the compiler version, target
 * platform and output path, and throws CoreException with all compiler errors if the build fails.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security;
using System.Text;
using WebSupergoo.TaskGarden.Windows;
using Microsoft.CSharp;

namespace WebSupergoo.TaskGarden.Core {
 static class ProcessGenerator {
  static string ExceptionsToString(CompilerErrorCollection errors) {
   if (errors.Count == 0) return string.Empty;
   StringBuilder b = new StringBuilder();
   foreach (CompilerError c in errors) b.AppendLine(c.ToString());
   return b.ToString();
  }

  /// <summary>
  /// Current maps to x86 in a 32-bit process (IntPtr.Size is 4) and to anycpu in a 64-bit one.
  /// </summary>
  static string ConvertToCommandLineArg(Platform x) {
   switch (x) {
    case Platform.AnyCpu:
     return "anycpu";
    case Platform.Current:
     if (IntPtr.Size == 4) {
      return "x86";
     } else {
      return "anycpu";
     }
    case Platform.x64:
     return "x64";
    case Platform.x86:
     return "x86";
    default:
     throw new ArgumentException(@"Unexpected platform.");
   }
  }

  static string ConvertToCommandLineArg(Framework x) {
   switch (x) {
    case Framework.DotNet20:
     return "6";
    case Framework.DotNet40:
     return "v4.0";
    default:
     throw new ArgumentException(@"Unexpected framework.");
   }
  }

  // Generates an executable that invokes the specified method in a separate process.

  public static void GenerateLocalInvoker(MethodInfo x, string y, Platform platform, Framework framework, LoadingStrategy ls) {
   // A process on the .NET 2 runtime cannot target .NET 4, so that pair is refused before
   // compiling.
   if (Environment.Version.Major == 2 && framework == Framework.DotNet40)
    throw new ArgumentException(@"Unable to target .NET 4 from a .NET 2 process.");

   Dictionary<string, string> compilerOptions = new Dictionary<string, string>();
   // No CompilerVersion is set for DotNet20, leaving the provider's default compiler.
   if (framework != Framework.DotNet20)
    compilerOptions.Add("CompilerVersion", ConvertToCommandLineArg(framework));

   using (CSharpCodeProvider p = new CSharpCodeProvider(compilerOptions)) {
    CompilerParameters epa = new CompilerParameters();

    epa.CompilerOptions = string.Format(CultureInfo.InvariantCulture, @"/platform:{0}", ConvertToCommandLineArg(platform));
    epa.GenerateExecutable = true;
    epa.GenerateInMemory = false;
    epa.OutputAssembly = y;
    epa.ReferencedAssemblies.Add(@"System.dll");

    string loadStatement = null;
    if (ls == LoadingStrategy.LoadBytes) {
     loadStatement = @"		    a = Assembly.Load(File.ReadAllBytes(""{0}""));";
    } else if (ls == LoadingStrategy.LoadFrom) {
     loadStatement = @"		    a = Assembly.LoadFrom(""{0}"");";
    }

    // The path goes into a normal C# string literal in the generated code, so each backslash is
    // doubled, e.g. C:\a\b.dll becomes C:\\a\\b.dll.
    loadStatement = string.Format(CultureInfo.InvariantCulture, loadStatement,
     new Uri(x.DeclaringType.Assembly.CodeBase).LocalPath.Replace(@"\", @"\\"));

    // Doubled braces are literal braces under string.Format; {0} is the load statement, {1} the
    // declaring type's full name and {2} the method name. The generated Main invokes the method
    // with a null target and no arguments, so only a static method taking no parameters will run,
    // and GetMethod by name alone finds it only when that name is not overloaded.
    string source = string.Format(CultureInfo.InvariantCulture, @"
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Remoting;
using System.Threading;
using WebSupergoo.TaskGarden;
namespace WebSupergoo.TaskGarden.Core {{
  static class LocalInvoker1 {{
	static void Main(string[] a2) {{
	  Assembly a;
	  {0}
	  Type type = a.GetType(""{1}"");
	  MethodInfo method = type.GetMethod(""{2}"");
	  method.Invoke(null, new object[]{{ }});
	}}
  }}
}}",
     loadStatement, x.DeclaringType.FullName, x.Name);

    CompilerResults res;
    res = p.CompileAssemblyFromSource(epa, source);

    // Any compiler error, warnings included, counts as failure, and all messages are joined one
    // per line into the exception text.
    if (res.Errors.Count > 0) throw new CoreException(@"Unable to generate a local invoker Errors: " + ExceptionsToString(res.Errors));
   }
  }
 }
}
