using System;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security;
using WebSupergoo.TaskGarden.Windows;

namespace WebSupergoo.TaskGarden.Core {
 static class QualifiedInfo {
  static string[] ssep = new string[] { @"<!>" };

  public static string Serialize(MethodBase x) {
   return string.Join(@"<!>", new string[] { Serialize(x.DeclaringType), x.Name });
  }

  public static string Serialize(Type x) {
   return string.Join(@"<!>", new string[] { x.Assembly.CodeBase, x.FullName });
  }

  public static MethodInfo DeserializeMethodInfo(string x) {
   string[] s = x.Split(ssep, StringSplitOptions.RemoveEmptyEntries);

   // Empty parts are dropped on split, so a string with an empty part fails this count check.
   if (s.Length != 3) {
        throw new SerializationException("There was an unexpected problem deserializing the type.");
   }

   Assembly a = AssemblyLoader.Load(s[0]);
   Type t = a.GetType(s[1]);
   // Both static and instance, public and non-public methods are searched, but by name only, so an
   // overloaded name throws an ambiguity error.
   MethodInfo m = t.GetMethod(s[2], BindingFlags.Static | BindingFlags.Instance |
    BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.InvokeMethod);

   return m;
  }

  public static Type DeserializedType(string x) {
   string[] s = x.Split(ssep, StringSplitOptions.RemoveEmptyEntries);

   if (s.Length != 2) {
        throw new SerializationException("There was an unexpected problem deserializing the type.");
   }

   Assembly a = AssemblyLoader.Load(s[0]);
   // Returns null if the assembly has no type with that name.
   Type t = a.GetType(s[1]);

   return t;
  }
 }
}
