/*
 * Loads assemblies by code base and caches them by local file path, so a later request for the
 * same path gets the same Assembly object. Load first turns the code base into a local path and
 * checks that the file exists, then does all cache lookups and loads under one lock. The
 * LoadingStrategy setting picks between Assembly.LoadFrom and loading from a byte array read off
 * disk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace WebSupergoo.TaskGarden.Core {

 static class AssemblyLoader {
  static object loadLock = new object();
  /// <summary>
  /// Keyed by the full local path, not the file name; TryFind does the looser match by file name.
  /// </summary>
  static Dictionary<string, Assembly> cachedAssemblies = new Dictionary<string, Assembly>();

  static LoadingStrategy strategy = LoadingStrategy.LoadFrom;

  // Specifies how assemblies will be loaded by the Load method.
  public static LoadingStrategy LoadingStrategy {
   get { return strategy; }
   set { strategy = value; }
  }

  /// <summary>
  /// Reads the assembly into memory, so the file on disk is not held open; symbols are loaded too
  /// when a .pdb with the same base name sits beside it.
  /// </summary>
  static Assembly LoadWithShadowCopy(string codeBase) {
   string symbolPath = Path.ChangeExtension(codeBase, "pdb");

   if (File.Exists(symbolPath)) {
    return Assembly.Load(File.ReadAllBytes(codeBase),
     File.ReadAllBytes(symbolPath));

   } else {
    return Assembly.Load(File.ReadAllBytes(codeBase));
   }
  }

  static Assembly LoadWithLoadFrom(string codeBase) {
   return Assembly.LoadFrom(codeBase);
  }

  /// <summary>
  /// Matches on file name only, ignoring case, so with LoadBytes "C:\a\X.dll" is returned for a
  /// request for "D:\b\x.dll".
  /// </summary>
  static Assembly TryFind(string x) {
   foreach (KeyValuePair<string, Assembly> kvp in cachedAssemblies) {
    if (Path.GetFileName(kvp.Key).Equals(Path.GetFileName(x),
     StringComparison.OrdinalIgnoreCase)) return kvp.Value;
   }

   return null;
  }

  // This is the entry point.

  public static Assembly Load(string codeBase) {
   // Accepts a file URI or a plain absolute path; any non-file URI is rejected below.
   Uri uri = new Uri(codeBase);

   if (!uri.IsFile) {
    throw new ArgumentException("Unable to load assembly with code base "
     + codeBase);
   }

   string localPath = uri.LocalPath;

   if (!File.Exists(localPath)) {
    throw new FileNotFoundException("The specified assembly does not exist. " + localPath);
   }

   lock (loadLock) {
    if (cachedAssemblies.ContainsKey(localPath)) return cachedAssemblies[localPath];

    if (LoadingStrategy == LoadingStrategy.LoadBytes) {
     Assembly shadowAssembly = TryFind(localPath);

     // Under LoadBytes, a request for a file named like the running assembly returns the running
     // assembly rather than loading a second byte-array copy; this and the TryFind hit are not
     // added to the cache.
     if (Path.GetFileName(Assembly.GetExecutingAssembly().Location)
      .Equals(Path.GetFileName(localPath), StringComparison.OrdinalIgnoreCase)) {
      return Assembly.GetExecutingAssembly();
     }
     if (shadowAssembly != null) return shadowAssembly;
    }

    Assembly assembly = null;

    if (LoadingStrategy == LoadingStrategy.LoadFrom) {
     assembly = LoadWithLoadFrom(localPath);
    } else if (LoadingStrategy == LoadingStrategy.LoadBytes) {
     assembly = LoadWithShadowCopy(localPath);
    }

    // Cached by exact path before returning, so the next Load of this path returns early above.
    cachedAssemblies.Add(localPath, assembly);
    return assembly;
   }
  }
 }
}
