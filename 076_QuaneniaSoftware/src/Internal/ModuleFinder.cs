using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Text;
using QuaneniaSoftware.Text.Languages.Python.Implementation;
using QuaneniaSoftware.Text.Languages.Python.Reflection;

namespace QuaneniaSoftware.Internal {

	/// <summary>
	/// Provides helper methods for working with directories.
	/// </summary>
	internal static class ModuleFinder {

		/// <summary>
		/// Searches a folder for files that match a module name.
		/// </summary>
		/// <param name="builder">The <see cref="PythonScopeBuilder"/> to use.</param>
		/// <param name="folderPath">The path to the folder to search.</param>
		/// <param name="specificModuleName">The specific name of the module to search for.  If null, all modules are added.</param>
		/// <param name="moduleNamePrefix">The prefix to prepend to module names when adding child modules.  If null, no prefix is added.</param>
		/// <param name="deferResolve">Whether resolution should be deferred until the module is accessed.</param>
		/// <param name="allowModulesInSearchPathFolder">
		/// Whether modules inside the search path folder should be searched; otherwise, packages only.
		/// </param>
		/// <param name="childNameRestrictions">An <see cref="IEnumerable{String}"/> of module names that are allowed, even within a package.  If null, allows everything.</param>
		/// <returns>A value indicating whether the folder contained any valid reference files.</returns>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		private static bool AppendChildModuleReferences(PythonScopeBuilder builder, string folderPath, string specificModuleName, string moduleNamePrefix, IEnumerable<String> childNameRestrictions, Boolean deferResolve, Boolean allowModulesInSearchPathFolder, Boolean includePrivateMembers = false) {
			// A null builder is rejected up front, while a null or empty folder path only yields
			// false, so callers can pass unvalidated search paths.
			if (builder == null) throw new ArgumentNullException(nameof(builder));

			Boolean returnValue = false;
			if (!String.IsNullOrEmpty(folderPath)) {
				try {
					if (Directory.Exists(folderPath)) {
						DirectoryInfo folderDI = new DirectoryInfo(folderPath);
						if (folderDI != null) {
							var subFolders = folderDI.EnumerateDirectories();
							if (subFolders != null)
								foreach (DirectoryInfo child in subFolders) {
									// A null specificModuleName accepts every child; otherwise
									// only the child whose folder name matches exactly, with
									// ordinal case, is considered.
									if ((specificModuleName == null) || (specificModuleName == child.Name)) {
										// Only folders whose names are valid identifiers count as
										// packages; both standard and namespace packages are
										// accepted here.
										if (ModuleFinder.GetPackageKind(child) != DirectoryKind.None) {
											if ((childNameRestrictions == null) || childNameRestrictions.Contains(child.Name)) {
												builder.AddImport(child.FullName, moduleNamePrefix, deferResolve, allowModulesInSearchPathFolder);
												returnValue = true;
											}
										}
									}
								}

							// Subfolders are handled before files, so when a package folder and a
							// module file share a name, AddImport for the folder is called before
							// AddModuleByName for the file.
							var files = ModuleFinder.GetPythonFilesInFolder(builder, folderDI, specificModuleName);
							if (files != null)
								foreach (FileInfo file in files) {
									// Passing includePrivateMembers as true lets __init__.py
									// through; with false it is skipped because the package folder
									// already stands for it.
									if (IsPythonFile(file, includePrivateMembers)) {
										// The document's own source file is never added as a child
										// module, so a file cannot import itself; the path match
										// ignores case.
										if (!String.IsNullOrEmpty(builder.SourceModulePath) && (String.Compare(file.FullName, builder.SourceModulePath, StringComparison.OrdinalIgnoreCase) == 0))
											continue;

										if (childNameRestrictions != null) {
											// Build the module name
											string moduleName = file.Name;
											// The files come from a "*.py" search, so the
											// extension is normally present, but the check keeps
											// the name intact if it is not. For example, "util.py"
											// becomes "util".
											if (moduleName.EndsWith(".py", StringComparison.OrdinalIgnoreCase))
												moduleName = moduleName.Substring(0, (moduleName.Length - 3));

											// Check against restrictions
											if (!childNameRestrictions.Contains(moduleName))
												continue;
										}

										// The return value only reports that at least one
										// reference was added, not how many.
										builder.AddModuleByName(file.FullName, moduleNamePrefix, deferResolve, allowModulesInSearchPathFolder);
										returnValue = true;
									}
								}
						}
					}
				}
				catch (ArgumentException) { }
				catch (System.IO.IOException) { }
				catch (System.Security.SecurityException) { }
				catch (System.UnauthorizedAccessException) { }
			}

			// Any argument, I/O, security or access failure while enumerating returns whatever was
			// found up to that point rather than throwing.
			return returnValue;
		}

		/// <summary>
		/// Listings are cached per folder path on the builder, so later lookups in the same builder
		/// do not pick up files added after the first listing.
		/// </summary>
		private static IEnumerable<FileInfo> GetPythonFilesInFolder(PythonScopeBuilder builder, DirectoryInfo folderDI, string specificModuleName) {
			// Get the cache entry
			IDictionary<string, FileInfo> filesByModuleName;
			// The cache keys files by full file name, with the extension, using the default
			// comparer, so lookups are case-sensitive even on case-insensitive file systems.
			if (!builder.Files.TryGetValue(folderDI.FullName, out filesByModuleName)) {
				// Build the initial cache entry
				filesByModuleName = folderDI.EnumerateFiles("*.py")
					.ToDictionary(f => f.Name);

				// Store the cached value
				builder.Files[folderDI.FullName] = filesByModuleName;
			}

			// An empty specificModuleName is treated like null and returns every cached file.
			if (!String.IsNullOrEmpty(specificModuleName)) {
				// For example, the name "os" looks up the key "os.py"; a miss yields an empty
				// array rather than null.
				if (filesByModuleName.TryGetValue(specificModuleName + ".py", out FileInfo moduleReferenceDI))
					return new FileInfo[] { moduleReferenceDI };
				else
					return new FileInfo[0];
			}
			return filesByModuleName.Values;
		}

		/// <summary>
		/// Resolves the existence of a module or package relative to a folder path.
		/// </summary>
		/// <param name="builder">The <see cref="PythonScopeBuilder"/> to use.</param>
		/// <param name="moduleNameParts">A list of module name parts to resolve.</param>
		/// <param name="moduleNamePartIndex">The module index of the part to resolve.</param>		
		/// <param name="moduleNamePrefix">The prefix to the module to use when adding a module reference.</param>		
		/// <param name="folderDI">A <see cref="DirectoryInfo"/> that represents the folder in which the module resolution should occur.</param>
		/// <param name="deferResolve">Whether resolution should be deferred until the full reference is accessed.</param>
		/// <param name="allowModulesInSearchPathFolder">
		/// Whether modules inside the search path folder should be searched; otherwise, packages only.
		/// </param>
		/// <returns>Whether the module was resolved.</returns>
		private static bool ResolveFolderPathToModuleOrPackage(PythonScopeBuilder builder, IList<string> moduleNameParts, int moduleNamePartIndex, string moduleNamePrefix, DirectoryInfo folderDI, bool deferResolve, bool allowModulesInSearchPathFolder) {
			// An index past the last part, or a null folder, ends resolution with false.
			if ((folderDI != null) && (moduleNamePartIndex < moduleNameParts.Count)) {
				// Null or empty parts stand for leading dots in a relative import; each one
				// consumed moves resolution to the parent folder.
				if (String.IsNullOrEmpty(moduleNameParts[moduleNamePartIndex])) {
					// If relative reference
					if (moduleNamePartIndex == moduleNameParts.Count - 1) {
						// Add self as a package
						builder.AddImport(folderDI.FullName, moduleNamePrefix, deferResolve, allowModulesInSearchPathFolder);
						// A relative import made only of dots resolves to the current folder
						// itself as a package.
						return true;
					}
					else {
						DirectoryInfo parentDI = folderDI.Parent;
						// Climbing stops if the parent is not a valid package name, so a relative
						// import cannot leave the package tree.
						return ((ModuleFinder.GetPackageKind(parentDI) != DirectoryKind.None) && ResolveFolderPathToModuleOrPackage(builder, moduleNameParts, moduleNamePartIndex + 1, moduleNamePrefix, parentDI, deferResolve, allowModulesInSearchPathFolder));
					}
				}
				else {
					// Package folders are looked up before module files, so a package shadows a
					// same-named module in the same folder.
					DirectoryInfo childDI = GetDirectoryChild(builder, folderDI, moduleNameParts[moduleNamePartIndex]);
					if (childDI != null) {
						// Add the package only if not the last item since if it is, it will be "imported" via __init__
						if (moduleNamePartIndex != moduleNameParts.Count - 1)
							return ResolveFolderPathToModuleOrPackage(builder, moduleNameParts, moduleNamePartIndex + 1, moduleNamePrefix, childDI, deferResolve, allowModulesInSearchPathFolder);
						else
							builder.AddImport(childDI.FullName, moduleNamePrefix, deferResolve, allowModulesInSearchPathFolder);
						// Reaching this line means a package folder was found; intermediate parts
						// return the result of the recursive call above instead.
						return true;
					}
					else {
						// Search for a module
						FileInfo moduleReferenceDI = GetPythonFilesInFolder(builder, folderDI, moduleNameParts[moduleNamePartIndex]).FirstOrDefault();
						// A module file ends resolution only when it is the last part; "a.b" where
						// "a" is a file and not a folder fails.
						if ((IsPythonFile(moduleReferenceDI, false)) && (moduleNamePartIndex == moduleNameParts.Count - 1)) {
							// Add the module only if not the same file as the owning document
							if (String.IsNullOrEmpty(builder.SourceModulePath) || (String.Compare(moduleReferenceDI.FullName, builder.SourceModulePath, StringComparison.OrdinalIgnoreCase) != 0)) {
								builder.AddModuleByName(moduleReferenceDI.FullName, moduleNamePrefix, deferResolve, allowModulesInSearchPathFolder);
								return true;
							}
						}
					}
				}
			}
			// Also reached when the only match is the document's own source file.
			return false;
		}

		/// <summary>
		/// Returns the named directory child of a directory.
		/// </summary>
		/// <param name="builder">The <see cref="PythonScopeBuilder"/> to use.</param>
		/// <param name="parent">The parent <see cref="DirectoryInfo"/> to look under.</param>
		/// <param name="name">The name of a child folder to find.</param>
		/// <returns>The child <see cref="DirectoryInfo"/> if found; otherwise, null.</returns>
		private static DirectoryInfo GetDirectoryChild(PythonScopeBuilder builder, DirectoryInfo parent, string name) {
			// Get the cache entry
			if (!builder.Directories.TryGetValue(parent.FullName, out IDictionary<string, DirectoryInfo> childDIsByName)) {
				// Build the initial cache entry
				childDIsByName = parent
					.EnumerateDirectories()
					.Where(d => ModuleFinder.GetPackageKind(d) != DirectoryKind.None)										// it's a valid module name
					.ToDictionary(d => d.Name);

				// Store the cached value
				builder.Directories[parent.FullName] = childDIsByName;
			}

			// The child cache holds only valid package folders, so a plain folder with a
			// non-identifier name never matches.
			if (childDIsByName.TryGetValue(name, out DirectoryInfo result))
				return result;

			return null;
		}

		/// <summary>
		/// Returns the <see cref="DirectoryKind"/> of the specified <see cref="DirectoryInfo"/>.
		/// </summary>
		/// <param name="directoryInfo">The directory to check.</param>
		/// <returns>One of the <see cref="DirectoryKind"/> values.</returns>
		private static DirectoryKind GetPackageKind(DirectoryInfo directoryInfo) {
			// A null directory or a name that is not a valid identifier, such as "my-lib", is not
			// a package.
			if ((directoryInfo != null) &&
				(PythonLexer.IsValidIdentifier(directoryInfo.Name)))
				return (directoryInfo.EnumerateFiles("__init__.py").Any() ? DirectoryKind.Standard : DirectoryKind.Namespace);	// A folder without an initialization module is classified as a namespace package
			return DirectoryKind.None;
		}

		private static Boolean IsPythonFile(FileInfo file, Boolean includePrivateMembers) {
			// The file name without its extension must be a valid identifier, so "my-mod.py" is
			// rejected.
			if ((file != null) &&
				(PythonLexer.IsValidIdentifier(System.IO.Path.GetFileNameWithoutExtension(file.Name))) &&		// it's a valid module name
				((includePrivateMembers) || (file.Name != "__init__.py"))										// it's not the initialization module
				)
				return true;

			return false;
		}

		/// <summary>
		/// Appends the child modules and packages of the specified package reference to the builder.
		/// </summary>
		/// <param name="builder">The <see cref="PythonScopeBuilder"/> to use.</param>
		/// <param name="reference">The <see cref="IPackageReference"/> to append.</param>
		/// <param name="specificModuleName">The specific name of the module to search for.  If null, all modules are added.</param>
		/// <param name="moduleNamePrefix">The prefix to prepend to module names when adding child modules.  If null, no prefix is added.</param>
		/// <param name="childNameRestrictions">An <see cref="IEnumerable{String}"/> of module names that are allowed.  If null, allows everything.</param>
		/// <param name="deferResolve">Whether resolution should be deferred until the module is accessed.</param>
		/// <param name="allowModulesInSearchPathFolder">
		/// Whether modules inside the search path folder should be searched; otherwise, packages only.
		/// </param>
		/// <returns>A value indicating whether the folder contained any valid reference files.</returns>
		public static bool ImportFromPackage(PythonScopeBuilder builder, IPackageReference reference, string specificModuleName, string moduleNamePrefix, IEnumerable<String> childNameRestrictions, Boolean deferResolve, Boolean allowModulesInSearchPathFolder) {
			if (builder == null) throw new ArgumentNullException(nameof(builder));
			if (reference == null) throw new ArgumentNullException(nameof(reference));

			// The null check repeats the guard above; an empty path simply returns false.
			if ((reference != null) && (!String.IsNullOrEmpty(reference.Path)))
				try {
					// Private members are excluded, so a package's own __init__.py is never listed
					// as a child.
					return ModuleFinder.AppendChildModuleReferences(builder, reference.Path, specificModuleName, moduleNamePrefix, childNameRestrictions, deferResolve, allowModulesInSearchPathFolder, false);
				}
				catch (ArgumentException) { }

			return false;
		}

		/// <summary>
		/// Appends references to all the built-in modules and to all the files in a project's search paths.
		/// </summary>
		/// <param name="builder">The <see cref="PythonScopeBuilder"/> to use.</param>
		/// <param name="project">The project whose search paths are used.</param>
		/// <returns>A value indicating whether any valid references were found.</returns>
		public static bool ImportAllSearchPaths(PythonScopeBuilder builder, IProject project) {
			if (builder == null) throw new ArgumentNullException(nameof(builder));

			if (project == null) throw new ArgumentNullException(nameof(project));

			Boolean returnValue = false;

			// Built-in modules are always added with deferred resolution and no prefix, before
			// search paths, and each one alone makes the result true.
			var builtInModuleNames = ModuleLoader.GetBuiltinNames();
			if (builtInModuleNames != null) {
				foreach (var builtInModuleName in builtInModuleNames) {
					builder.AddModule(new BuiltinModuleReference(builtInModuleName), null, true, false);
					returnValue = true;
				}
			}

			var paths = project.SearchPaths.ToArray();
			for (int i = 0; i < paths.Length; i++) {
				var path = paths[i];
				// |= keeps the result true once any path has added something; every path is
				// searched, not just until the first hit.
				returnValue |= AppendChildModuleReferences(builder, path, null, null, null, true, false, false);
			}

			return returnValue;
		}

		/// <summary>
		/// Appends references for a module by name.
		/// </summary>
		/// <param name="builder">The <see cref="PythonScopeBuilder"/> to use.</param>
		/// <param name="project">The project that owns the module.</param>
		/// <param name="moduleName">The name of the module to find.</param>
		/// <param name="moduleNamePrefix">The prefix to prepending to module names when adding child modules.  If null, no prefix is added.</param>
		/// <param name="deferResolve">Whether resolution should be deferred until the module is accessed.</param>
		/// <param name="allowModulesInSearchPathFolder">
		/// Whether modules inside the search path folder should be searched; otherwise, packages only.
		/// </param>
		/// <returns>
		/// A value indicating whether the specified module exists in the project.
		/// </returns>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		public static bool TryImportDottedName(PythonScopeBuilder builder, IProject project, string moduleName, string moduleNamePrefix, bool deferResolve, bool allowModulesInSearchPathFolder) {
			Boolean returnValue = false;

			if (builder == null) throw new ArgumentNullException(nameof(builder));

			if (project == null) throw new ArgumentNullException(nameof(project));

			if (String.IsNullOrEmpty(moduleName))
				return false;

			// Split module name into parts
			int moduleNameRelativeCount = 0;
			// Counts the leading dots. For example, "..pkg.mod" gives a count of 2 and the parts
			// ["pkg", "mod"].
			while ((moduleNameRelativeCount < moduleName.Length) && (moduleName[moduleNameRelativeCount] == '.'))
				moduleNameRelativeCount++;

			// A name made only of dots, such as "..", leaves one empty part, which
			// ResolveFolderPathToModuleOrPackage treats as the folder itself.
			var moduleNameParts = moduleName.Substring(moduleNameRelativeCount).Split('.').ToList();

			// Relative imports need the document's own path as an anchor; unsaved documents with
			// no path cannot resolve them.
			if (moduleNameRelativeCount > 0) {
				// Relative module check
				if (String.IsNullOrEmpty(builder.SourceModulePath))
					return false;

				try {
					string parentPath = System.IO.Path.GetDirectoryName(builder.SourceModulePath);
					if (!String.IsNullOrEmpty(parentPath) && Directory.Exists(parentPath)) {
						// Each additional leading dot moves up one folder
						while (--moduleNameRelativeCount > 0)
							moduleNameParts.Insert(0, null);

						DirectoryInfo folderDI = new DirectoryInfo(parentPath);
						return ResolveFolderPathToModuleOrPackage(builder, moduleNameParts, 0, moduleNamePrefix, folderDI, deferResolve, allowModulesInSearchPathFolder);
					}
				}
				catch (ArgumentException) { }
				catch (System.IO.IOException) { }
				catch (System.Security.SecurityException) { }
				catch (System.UnauthorizedAccessException) { }
			}
			else {
				// Builtin module check
				if (moduleNameParts.Count == 1) {
					// Only a single-part name can be a built-in, and built-ins win over same-named
					// search path modules.
					var builtInModuleNames = ModuleLoader.GetBuiltinNames();
					if (builtInModuleNames != null) {
						// IndexOf is an exact, case-sensitive match.
						int builtInIndex = builtInModuleNames.IndexOf(moduleNameParts[0]);
						if (builtInIndex != -1) {
							builder.AddModule(new BuiltinModuleReference(builtInModuleNames[builtInIndex]), moduleNamePrefix, deferResolve, allowModulesInSearchPathFolder);
							return true;
						}
					}
				}

				// Check each search path
				string[] paths = project.SearchPaths.ToArray();
				for (int i = 0; i < paths.Length; i++) {
					var path = paths[i];
					if (!String.IsNullOrEmpty(path)) {
						try {
							// Search paths must always be treated as folders
							if (Directory.Exists(path)) {
								DirectoryInfo folderDI = new DirectoryInfo(path);
								// The first search path that resolves wins; the order of
								// project.SearchPaths sets precedence.
								returnValue = ResolveFolderPathToModuleOrPackage(builder, moduleNameParts, 0, moduleNamePrefix, folderDI, deferResolve, allowModulesInSearchPathFolder);
								if (returnValue)
									break;
							}
						}
						catch (ArgumentException) { }
						catch (System.IO.IOException) { }
						catch (System.Security.SecurityException) { }
						catch (System.UnauthorizedAccessException) { }
					}
				}
			}

			return returnValue;
		}

		/// <summary>
		/// Returns a list of <see cref="FileSystemInfo"/> objects that represent content in the specified folder.
		/// </summary>
		/// <param name="folderPath">The path to the folder to search.</param>
		/// <param name="includeDirectories">Whether to include directories.</param>
		/// <param name="includePythonFiles">Whether to include Python files.</param>
		/// <returns>A list of <see cref="FileSystemInfo"/> objects.</returns>
		public static IList<FileSystemInfo> ListModuleEntries(string folderPath, bool includeDirectories, bool includePythonFiles) {
			var returnValue = new List<FileSystemInfo>();

			if (!String.IsNullOrEmpty(folderPath)) {
				try {
					if (Directory.Exists(folderPath)) {
						DirectoryInfo folderDI = new DirectoryInfo(folderPath);
						if (folderDI != null) {
							// Unlike import resolution, this listing is not cached and reflects
							// the folder's current contents.
							if (includeDirectories) {
								var subFolders = folderDI.EnumerateDirectories();
								if (subFolders != null)
									foreach (DirectoryInfo child in subFolders)
										if (ModuleFinder.GetPackageKind(child) != DirectoryKind.None)
											returnValue.Add(child);
							}

							if (includePythonFiles) {
								var files = folderDI.EnumerateFiles("*.py");
								if (files != null)
									foreach (FileInfo file in files)
										if (IsPythonFile(file, true))
											returnValue.Add(file);
							}
						}
					}
				}
				catch (ArgumentException) { }
				catch (System.IO.IOException) { }
				catch (System.Security.SecurityException) { }
				catch (System.UnauthorizedAccessException) { }
			}

			return returnValue;
		}

		/// <summary>
		/// Returns the source of the specified file.
		/// </summary>
		/// <param name="path">The path to the file.</param>
		/// <returns>The file's source.</returns>
		public static string ReadTextIfExists(string path) {
			try {
				// Returns null, not an empty string, when the path is empty, missing or
				// unreadable.
				if (!String.IsNullOrEmpty(path))
					if (System.IO.File.Exists(path))
						return System.IO.File.ReadAllText(path);
			}
			catch (ArgumentException) { }
			catch (System.IO.IOException) { }
			catch (System.Security.SecurityException) { }
			catch (System.UnauthorizedAccessException) { }
			return null;
		}

		/// <summary>
		/// Returns a hash code for a list of FileSystemInfo.
		/// </summary>
		/// <param name="fileSystemInfo">A list of <see cref="FileSystemInfo"/> objects.</param>
		/// <returns>A hash code.</returns>
		public static int ComputeListingHash(IList<FileSystemInfo> fileSystemInfo) {
			var hashBuilder = new StringBuilder();

			if (fileSystemInfo != null) {
				// Sorting by name makes the hash independent of enumeration order.
				foreach (var item in fileSystemInfo.OrderBy(pc => pc.Name)) {
					if (item is FileInfo file) {
						hashBuilder.Append(file.Name);
						// Write time in UTC ticks plus size catch edits that keep the same name;
						// directories contribute only their name.
						hashBuilder.Append(file.LastWriteTime.ToUniversalTime().Ticks);
						hashBuilder.Append(file.Length);
					}
					else if (item is DirectoryInfo directory) {
						hashBuilder.Append(directory.Name);
					}
				}
				// The salt is appended only for a non-null list, so a null list and an empty list
				// hash differently.
				hashBuilder.Append("<HASH_SALT>");
			}

			// string.GetHashCode is randomized per process in .NET, so these hashes are only
			// comparable within one run and must not be persisted.
			return hashBuilder.ToString().GetHashCode();
		}

		/// <summary>
		/// Returns the <see cref="DirectoryKind"/> of the specified directory.
		/// </summary>
		/// <param name="folderPath">The path to check.</param>
		/// <returns>One of the <see cref="DirectoryKind"/> values.</returns>
		public static DirectoryKind ClassifyPath(string folderPath) {
			// Null, empty, missing or inaccessible paths all classify as DirectoryKind.None.
			if (!String.IsNullOrEmpty(folderPath)) {
				try {
					if (Directory.Exists(folderPath)) {
						DirectoryInfo directoryInfo = new DirectoryInfo(folderPath);
						if (directoryInfo != null)
							return ModuleFinder.GetPackageKind(directoryInfo);
					}
				}
				catch (ArgumentException) { }
				catch (System.IO.IOException) { }
				catch (System.Security.SecurityException) { }
				catch (System.UnauthorizedAccessException) { }
			}
			return DirectoryKind.None;
		}

	}

}
