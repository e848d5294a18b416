/*
 * Supplies the builtin tables and loads builtin modules from source embedded in the assembly.
 * ResolveModule is the entry point for modules and first checks a static cache keyed by module
 * name. On a miss, GetModuleSource reads one manifest resource and cuts out the text between a
 * start and an end marker built from the module name. LoadModuleDefinition then parses that text
 * and passes the compilation unit to the resolver, and only definitions that load successfully are
 * cached. The other static getters each create their object on first call and return the stored
 * one afterwards; none of them takes a lock.
 */
#pragma warning disable
namespace QuaneniaSoftware.Internal {
    using System.Collections.Generic;
    using System.IO;
    using QuaneniaSoftware.Text;
    using QuaneniaSoftware.Text.Implementation;
    using QuaneniaSoftware.Text.Languages.Python;
    using QuaneniaSoftware.Text.Languages.Python.Ast.Implementation;
    using QuaneniaSoftware.Text.Languages.Python.Implementation;
    using QuaneniaSoftware.Text.Languages.Python.Reflection;
    using QuaneniaSoftware.Text.Languages.Python.Resolution;
    using QuaneniaSoftware.Text.Parsing;
    using QuaneniaSoftware.Text.Parsing.Implementation;
    using QuaneniaSoftware.Text.Parsing.LLParser;

    /// <summary>Provides access to the builtin definitions and loads builtin <see cref="IModuleDefinition"/> objects.</summary>
    internal abstract class ModuleLoader {
        /// <summary>
        /// Each of these fields stays null until its getter, or ResolveModule for the definition
        /// cache, first runs, and holds the same object from then on.
        /// </summary>
        private static BuiltinVariables typeRegistry;
        private static BuiltinFunctions builtins;
        private static IModuleReference builtinModule;
        private static TypeFactory typeFactory;
        private static ModuleDefinitionCollection moduleDefinitions;

        /// <summary>Loads a <see cref="IModuleDefinition"/> using the specified <see cref="IResolver">resolver</see> and <see cref="IModuleReference">module reference</see>.</summary>
        private static IModuleDefinition LoadModuleDefinition(
            IResolver resolver,
            IModuleReference moduleReference,
            string moduleSource
        ) {
            // Returns null before any parse request is built when there is no source text.
            if (string.IsNullOrEmpty(moduleSource))
                return null;

            // Parse the module
            ParseRequest parseRequest = new ParseRequest(
                CryptoHelper.DecodeResourceString(11240) + moduleReference.Name,
                new StringTextBufferReader(moduleSource),
                new PythonParser(),
                null
            );
            // Both pattern checks must pass: the parser must return IPythonParseData, and its Ast
            // must be a CompilationUnit. Otherwise the method falls through to null. The resolver
            // receives the reference's Path, which for BuiltinModuleReference is derived from the
            // module name.
            if (parseRequest.Parser.Parse((IParseRequest)parseRequest) is IPythonParseData parseData &&
                parseData.Ast is CompilationUnit compilationUnit) {
                // Ensure the module is resolved
                return resolver.LoadAndResolveModule(moduleReference.Path, compilationUnit, false);
            }

            return null;
        }

        /// <summary>Gets the module source from a resource file</summary>
        /// <param name="moduleName">The name of the module.</param>
        /// <returns> The module source.</returns>
        private static string GetModuleSource(string moduleName) {
            // The resource name does not depend on moduleName, so every module is looked up in the
            // same embedded resource.
            string resourceName = CryptoHelper.DecodeResourceString(11262);
            resourceName += CryptoHelper.DecodeResourceString(11354);
            // A missing resource makes GetManifestResourceStream return null, and the StreamReader
            // constructor then throws ArgumentNullException. That is an ArgumentException, so the
            // lookup ends in the null return below rather than escaping.
            try {
                using Stream stream = typeof(ModuleLoader).Assembly.GetManifestResourceStream(resourceName);
                using StreamReader streamReader = new StreamReader(stream);
                // The whole resource is read again on every call; only the resulting definitions
                // are cached, in ResolveModule.
                string fileContent = streamReader.ReadToEnd();
                if (!string.IsNullOrEmpty(fileContent)) {
                    // The start and end markers share a prefix and the module name and differ only
                    // in their suffix, so each module has its own pair.
                    string startComment = CryptoHelper.DecodeResourceString(11408) + moduleName + CryptoHelper.DecodeResourceString(11416);
                    string endComment = CryptoHelper.DecodeResourceString(11408) + moduleName + CryptoHelper.DecodeResourceString(11432);
                    // Ordinal search matches the marker text exactly, without culture-sensitive
                    // comparison.
                    int start = fileContent.IndexOf(startComment, System.StringComparison.Ordinal);
                    if (start != -1) {
                        // Moves past the start marker so it is left out of the result. For
                        // example, a marker found at index 100 with length 20 gives start 120, and
                        // the end search begins there. An end marker at 500 then yields the 380
                        // characters from 120 to 499.
                        start += startComment.Length;
                        int end = fileContent.IndexOf(endComment, start, System.StringComparison.Ordinal);
                        // A start marker without a later end marker yields null, the same as a
                        // missing start marker.
                        if (end != -1)
                            return fileContent.Substring(start, end - start);
                    }
                }
            } catch (System.ArgumentException) {
            } catch (IOException) {
            } catch (System.UnauthorizedAccessException) { }

            return null;
        }

        /// <summary>Gets the <see cref="BuiltinVariables"/> object.</summary>
        public static BuiltinVariables GetTypeRegistry() {
            // Created on first call and returned unchanged afterwards.
            return typeRegistry ?? (typeRegistry = new BuiltinVariables());
        }

        /// <summary>Gets the <see cref="BuiltinFunctions"/> object.</summary>
        public static BuiltinFunctions GetBuiltins() {
            // Constructing BuiltinFunctions builds its whole function table, so that work happens
            // on the first call here.
            return builtins ?? (builtins = new BuiltinFunctions());
        }

        /// <summary>Resolves the specified module with the specified <see cref="IResolver">resolver</see> and <see cref="IModuleReference">module reference</see>.</summary>
        public static IModuleDefinition ResolveModule(IResolver resolver, IModuleReference moduleReference) {
            // Both arguments are checked before the cache is touched or created.
            if (resolver == null)
                throw new System.ArgumentNullException(CryptoHelper.DecodeResourceString(56));
            if (moduleReference == null)
                throw new System.ArgumentNullException(CryptoHelper.DecodeResourceString(996));

            // The cache is created on the first resolve call rather than when the type is first
            // used.
            if (moduleDefinitions == null)
                moduleDefinitions = new ModuleDefinitionCollection();

            // Lazily load known modules
            var moduleDefinition = moduleDefinitions[moduleReference.Name];
            // A null lookup result is treated as a cache miss and sends the call down the load
            // path.
            if (moduleDefinition == null) {
                string moduleSource = ModuleLoader.GetModuleSource(moduleReference.Name);
                if (!string.IsNullOrEmpty(moduleSource)) {
                    moduleDefinition = ModuleLoader.LoadModuleDefinition(resolver, moduleReference, moduleSource);
                    // Only non-null definitions are cached, so a module whose source is missing or
                    // fails to parse is read and parsed again on every later call.
                    if (moduleDefinition != null)
                        moduleDefinitions.Add(moduleDefinition);
                }
            }

            // Null means there was no embedded source for the name or its parse gave no usable
            // compilation unit.
            return moduleDefinition;
        }

        /// <summary>
        /// Gets a distinct list of available builtin modules.
        /// </summary>
        public static IList<string> GetBuiltinNames() {
            // A new array is built on every call, so changing an element of the returned list does
            // not affect later calls.
            return new string[] {
                CryptoHelper.DecodeResourceString(11444),
                CryptoHelper.DecodeResourceString(11458),
                CryptoHelper.DecodeResourceString(11474),
                CryptoHelper.DecodeResourceString(11492),
                CryptoHelper.DecodeResourceString(11512),
                CryptoHelper.DecodeResourceString(11526),
                CryptoHelper.DecodeResourceString(11540),
                CryptoHelper.DecodeResourceString(11568),
                CryptoHelper.DecodeResourceString(11576),
                CryptoHelper.DecodeResourceString(11598),
                CryptoHelper.DecodeResourceString(11616),
                CryptoHelper.DecodeResourceString(11628),
                CryptoHelper.DecodeResourceString(11640),
                CryptoHelper.DecodeResourceString(11656),
                CryptoHelper.DecodeResourceString(11672),
                CryptoHelper.DecodeResourceString(11688),
                CryptoHelper.DecodeResourceString(11698),
                CryptoHelper.DecodeResourceString(11710),
                CryptoHelper.DecodeResourceString(11726),
            };
        }

        /// <summary>Gets the builtin <see cref="IModuleReference"/> object.</summary>
        public static IModuleReference GetBuiltinModule() {
            // The name passed here is the same string that BuiltinModuleReference.Path compares
            // against, so this reference's path has no name suffix.
            return builtinModule ?? (builtinModule = new BuiltinModuleReference(CryptoHelper.DecodeResourceString(11160)));
        }

        /// <summary>Gets the <see cref="TypeFactory"/> object.</summary>
        public static TypeFactory GetTypeFactory() {
            // BuiltinFunctions calls this for most of its entries, so building that table also
            // creates the factory if nothing has yet.
            return typeFactory ?? (typeFactory = new TypeFactory());
        }
    }
}
