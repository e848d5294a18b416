/*
 * Collects named resolver results (fields, functions, modules, packages, parameters, types,
 * variables) either into the innermost open module scope or, when none is open, into a root
 * dictionary, and for each name the first entry added wins. TryResolveName opens a scope keyed by
 * the upper-cased module name, and the caller fills it through the Add methods. ExitScope then
 * pops that scope and moves its results, filtered and renamed by the enclosing scope's names map,
 * into that enclosing scope or the root, optionally caching them. A later TryResolveName for a
 * cached module replays those results instead of opening a scope. GetResultSet reads only the
 * root.
 */
#pragma warning disable 436

using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Languages.Python.Reflection;
using QuaneniaSoftware.Text.Languages.Python.Resolution;
using QuaneniaSoftware.Text.Languages.Python.Resolution.Implementation;
using QuaneniaSoftware.Text.Languages.Python.Ast.Implementation;

namespace QuaneniaSoftware.Internal
{
    internal class PythonScopeBuilder
    {
        /// <summary>
        /// Per-parameter type hints keyed by parameter name, created lazily by TypeResults and
        /// consulted by AddParameter only when no other type is known; ClearResults drops them.
        /// </summary>
        private IDictionary<string, ITypeResolverResult> typeResults;
        /// <summary>
        /// Nesting level; CreateNestedScope gives the child builder this value plus one.
        /// </summary>
        private int depth;
        private IModuleDefinition module;
        /// <summary>
        /// Per cache key, whether replaying cached scope results is allowed; ExitScope writes it,
        /// and TryResolveName gives up when the stored flag is false.
        /// </summary>
        private IDictionary<string, bool> cacheFlags;
        /// <summary>
        /// Results of exited scopes keyed by upper-cased module name; the stored dictionary is the
        /// scope's own, which TryResolveName replays without opening a new scope.
        /// </summary>
        private IDictionary<string, Dictionary<string, IResolverResult>> cachedScopeResults;
        /// <summary>
        /// Scopes opened by TryResolveName and closed by ExitScope; while any is open, every Add
        /// method writes to the top one instead of the root results.
        /// </summary>
        private Stack<ResolverScope> scopes;
        private PythonModuleLoader options;
        private IResolverRequest request;
        private IDictionary<string, IPackageDefinition> packages;
        private string sourceModulePath;
        /// <summary>
        /// Holds the first result added to the root since construction or the last ClearResults,
        /// not the most recent one.
        /// </summary>
        private IResolverResult lastResult;
        /// <summary>
        /// Root results keyed by name; null until EnsureResults runs and set back to null by
        /// ClearResults.
        /// </summary>
        private IDictionary<string, IResolverResult> results;
        /// <summary>
        /// Shared by reference with builders made by CreateNestedScope, as are the directory, file
        /// and package maps.
        /// </summary>
        private IDictionary<Expression, ITypeDefinition> expressionTypes;
        private IDictionary<string, IDictionary<string, DirectoryInfo>> directories;
        private IDictionary<string, IDictionary<string, FileInfo>> files;

        /// <summary>
        /// Every collection is created before the argument checks; a null request or loader throws
        /// ArgumentNullException, while module, path and depth may stay at their defaults.
        /// </summary>
        public PythonScopeBuilder(IResolverRequest resolverRequest, PythonModuleLoader loader, IModuleDefinition moduleDefinition = null, string modulePath = null, int nestingDepth = 0)
        {
            isEnabled = true;
            cacheFlags = new Dictionary<string, bool>();
            cachedScopeResults = new Dictionary<string, Dictionary<string, IResolverResult>>();
            scopes = new Stack<ResolverScope>();
            packages = new Dictionary<string, IPackageDefinition>();
            expressionTypes = new Dictionary<Expression, ITypeDefinition>();
            directories = new Dictionary<string, IDictionary<string, DirectoryInfo>>();
            files = new Dictionary<string, IDictionary<string, FileInfo>>();
            if (resolverRequest == null)
            {
                throw new ArgumentNullException("request");
            }
            if (loader == null)
            {
                throw new ArgumentNullException("resolver_parameter1");
            }
            request = resolverRequest;
            options = loader;
            module = moduleDefinition;
            sourceModulePath = modulePath;
            depth = nestingDepth;
        }

        /// <summary>
        /// Dictionary.Add throws on a duplicate name, so every caller checks ContainsKey first;
        /// lastResult is assigned only while it is still null.
        /// </summary>
        private void AddRootResult(string name, IResolverResult result)
        {
            if (lastResult == null)
            {
                lastResult = result;
            }
            results.Add(name, result);
        }

        /// <summary>
        /// Takes the file name of the document behind the request context's snapshot, only when no
        /// path is set yet and that document is an ICodeDocument; otherwise the path stays null and
        /// the SourceModulePath getter tries again on its next read.
        /// </summary>
        private void LoadSourceModulePath()
        {
            if (sourceModulePath == null
                && request != null
                && request.Context != null
            )
            {
                TextSnapshotOffset snapshotOffset = request.Context.SnapshotOffset;
                if (snapshotOffset.Snapshot != null
                    && snapshotOffset.Snapshot.Document is ICodeDocument document
                )
                {
                    sourceModulePath = document.FileName;
                }
            }
        }

        /// <summary>
        /// Needed because ClearResults sets the root dictionary to null and AddRootResult writes to
        /// it without checking.
        /// </summary>
        private void EnsureResults()
        {
            if (results == null)
            {
                results = new Dictionary<string, IResolverResult>();
            }
        }

        /// <summary>
        /// Registers under name, or the field's own name when name is null, and adds nothing when
        /// neither exists. The type falls back to field.Type; an existing entry with the same name,
        /// in the top scope or the root, is kept.
        /// </summary>
        public void AddField(IFieldDefinition field, string name, ITypeDefinition type)
        {
            if (field == null)
            {
                throw new ArgumentNullException("field");
            }
            EnsureResults();
            string resultName = name ?? field.Name;
            if (resultName == null)
            {
                return;
            }
            if (scopes.Count > 0)
            {
                ResolverScope scope = scopes.Peek();
                if (!scope.Results.ContainsKey(resultName))
                {
                    scope.Results.Add(resultName, new FieldResolverResult(field, resultName, type ?? field.Type, true));
                }
            }
            else if (!results.ContainsKey(resultName))
            {
                AddRootResult(
                    resultName
                    , new FieldResolverResult(
                        field
                        , resultName
                        , type ?? field.Type
                        , true
                    )
                );
            }
        }

        /// <summary>
        /// Same naming and first-wins rules as AddField, with the return type falling back to
        /// function.ReturnType; the key uses the fallback name, but the FunctionResult is built
        /// with the name argument as passed, which may be null.
        /// </summary>
        public void AddFunction(IFunctionDefinition function, string name, FunctionReferenceKind kind, ITypeDefinition returnType, IList<Argument> arguments)
        {
            if (function == null)
            {
                throw new ArgumentNullException("function");
            }
            EnsureResults();
            string resultName = name ?? function.Name;
            if (resultName != null)
            {
                if (scopes.Count > 0)
                {
                    ResolverScope scope = scopes.Peek();
                    if (!scope.Results.ContainsKey(resultName))
                    {
                        scope.Results.Add(
                            resultName
                            , new FunctionResult(
                                function
                                , name
                                , kind
                                , returnType ?? function.ReturnType
                                , true
                                , arguments
                            )
                        );
                        return;
                    }
                }
                else if (!results.ContainsKey(resultName))
                {
                    AddRootResult(
                        resultName
                        , new FunctionResult(
                            function
                            , name
                            , kind
                            , returnType ?? function.ReturnType
                            , true
                            , arguments
                        )
                    );
                }
            }
        }

        /// <summary>
        /// Wraps the dotted name in a ModuleReference so AddModule's naming and first-wins rules
        /// apply.
        /// </summary>
        public void AddModuleByName(string qualifiedName, string name, bool flag1, bool flag2)
        {
            if (qualifiedName == null)
            {
                throw new ArgumentNullException("qualifiedName");
            }
            AddModule(new ModuleReference(qualifiedName), name, flag1, flag2);
        }

        /// <summary>
        /// The key is name or the reference's Name; the ModuleResult receives the name argument as
        /// passed.
        /// </summary>
        public void AddModule(IModuleReference moduleReference, string name, bool flag1, bool flag2)
        {
            if (moduleReference == null)
            {
                throw new ArgumentNullException("moduleReference");
            }
            EnsureResults();
            string resultName = name ?? moduleReference.Name;
            if (resultName == null)
            {
                return;
            }
            if (scopes.Count > 0)
            {
                ResolverScope scope = scopes.Peek();
                if (!scope.Results.ContainsKey(resultName))
                {
                    scope.Results.Add(resultName, new ModuleResult(moduleReference, name, flag1, flag2));
                }
            }
            else if (!results.ContainsKey(resultName))
            {
                AddRootResult(resultName, new ModuleResult(moduleReference, name, flag1, flag2));
            }
        }

        /// <summary>
        /// Builds a PackageReference from qualifiedName and registers it under name or that
        /// reference's Name, keeping any existing entry with the same key.
        /// </summary>
        public void AddImport(string qualifiedName, string name, bool flag1, bool flag2)
        {
            if (qualifiedName == null)
            {
                throw new ArgumentNullException("typeReference");
            }
            EnsureResults();
            PackageReference packageReference = new PackageReference(qualifiedName);
            string resultName = name ?? packageReference.Name;
            if (resultName == null)
            {
                return;
            }
            if (scopes.Count > 0)
            {
                ResolverScope scope = scopes.Peek();
                if (!scope.Results.ContainsKey(resultName))
                {
                    scope.Results.Add(resultName, new PackageResult(packageReference, name, flag1, flag2));
                }
            }
            else if (!results.ContainsKey(resultName))
            {
                AddRootResult(resultName, new PackageResult(packageReference, name, flag1, flag2));
            }
        }

        /// <summary>
        /// The type comes from the argument, then parameter.Type, then TypeResults looked up by
        /// parameter.Name rather than the name argument; for example, a parameter "x" with no
        /// declared type and a TypeResults["x"] entry whose TypeIsInstance is true is added with
        /// that type as an instance, whatever typeIsInstance was passed.
        /// </summary>
        public void AddParameter(IParameterDefinition parameter, string name, ITypeDefinition type, bool typeIsInstance)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException("parameter");
            }
            if (type == null)
            {
                type = parameter.Type;
            }
            if (type == null
                && typeResults != null
                && typeResults.TryGetValue(parameter.Name, out ITypeResolverResult typeResult)
            )
            {
                type = typeResult.Type;
                typeIsInstance = typeResult.TypeIsInstance;
            }
            EnsureResults();
            string resultName = name ?? parameter.Name;
            if (resultName == null)
            {
                return;
            }
            if (scopes.Count > 0)
            {
                ResolverScope scope = scopes.Peek();
                if (!scope.Results.ContainsKey(resultName))
                {
                    scope.Results.Add(resultName, new ParameterResult(parameter, name, type, typeIsInstance));
                }
            }
            else if (!results.ContainsKey(resultName))
            {
                AddRootResult(resultName, new ParameterResult(parameter, name, type, typeIsInstance));
            }
        }

        /// <summary>
        /// Adds a prebuilt result under its own Name; ExitScope and TryResolveName use it to move
        /// results into the enclosing scope or root, where an existing entry with that name is
        /// kept.
        /// </summary>
        public void AddResult(IResolverResult result)
        {
            if (result == null)
            {
                throw new ArgumentNullException("result");
            }
            EnsureResults();
            string resultName = result.Name;
            if (resultName == null)
            {
                return;
            }
            if (scopes.Count > 0)
            {
                ResolverScope scope = scopes.Peek();
                if (!scope.Results.ContainsKey(resultName))
                {
                    scope.Results.Add(resultName, result);
                }
            }
            else if (!results.ContainsKey(resultName))
            {
                AddRootResult(resultName, result);
            }
        }

        /// <summary>
        /// Registers a type under name or its own Name, first entry wins; the result receives the
        /// name argument as passed.
        /// </summary>
        public void AddType(ITypeDefinition typeDefinition, string name, bool typeIsInstance)
        {
            if (typeDefinition == null)
            {
                throw new ArgumentNullException("typeDefinition");
            }
            EnsureResults();
            string resultName = name ?? typeDefinition.Name;
            if (resultName == null)
            {
                return;
            }
            if (scopes.Count > 0)
            {
                ResolverScope scope = scopes.Peek();
                if (!scope.Results.ContainsKey(resultName))
                {
                    scope.Results.Add(resultName, new TypeResolverResult(typeDefinition, name, typeIsInstance));
                }
            }
            else if (!results.ContainsKey(resultName))
            {
                AddRootResult(resultName, new TypeResolverResult(typeDefinition, name, typeIsInstance));
            }
        }

        /// <summary>
        /// Same rules as AddField, with the type falling back to variable.Type.
        /// </summary>
        public void AddVariable(IVariableDefinition variable, string name, ITypeDefinition type)
        {
            if (variable == null)
            {
                throw new ArgumentNullException("variable");
            }
            EnsureResults();
            ResolverScope scope;
            string resultName = name ?? variable.Name;
            if (resultName != null)
            {
                if (scopes.Count > 0)
                {
                    scope = scopes.Peek();
                    if (!scope.Results.ContainsKey(resultName))
                    {
                        scope.Results.Add(
                            resultName
                            , new VariableResolverResult(
                                variable
                                , name
                                , type ?? variable.Type
                                , true
                            )
                        );
                        return;
                    }
                }
                else if (!results.ContainsKey(resultName))
                {
                    AddRootResult(
                        resultName
                        , new VariableResolverResult(
                            variable
                            , name
                            , type ?? variable.Type
                            , true
                        )
                    );
                }
            }
        }

        /// <summary>
        /// Starts true in the constructor and is copied into builders made by CreateNestedScope.
        /// </summary>
        private bool isEnabled;

        public bool IsEnabled
        {
            get
            {
                return isEnabled;
            }
            set
            {
                isEnabled = value;
            }
        }

        /// <summary>
        /// Created on first access so callers can fill hints before AddParameter runs; after
        /// ClearResults the next access returns a new empty dictionary.
        /// </summary>
        public IDictionary<string, ITypeResolverResult> TypeResults
        {
            get
            {
                if (typeResults == null)
                {
                    typeResults = new Dictionary<string, ITypeResolverResult>();
                }
                return typeResults;
            }
        }

        /// <summary>
        /// Resets only root results, lastResult and type hints; open scopes, cache flags and cached
        /// scope results are kept.
        /// </summary>
        public void ClearResults()
        {
            typeResults = null;
            lastResult = null;
            results = null;
        }

        /// <summary>
        /// The child shares the directory, file, package and expression-type maps by reference, so
        /// entries added through it are visible here, but it starts with its own empty scopes,
        /// caches and results; the initializer replaces the fresh maps the constructor made.
        /// </summary>
        public PythonScopeBuilder CreateNestedScope()
        {
            return new PythonScopeBuilder(request, options, module, sourceModulePath, depth + 1)
            {
                isEnabled = isEnabled
                , directories = directories
                , files = files
                , packages = packages
                , expressionTypes = expressionTypes
            };
        }

        /// <summary>
        /// Copies only root results and skips null values; results still held in open scopes appear
        /// only after ExitScope moves them out.
        /// </summary>
        public IResolverResultSet GetResultSet()
        {
            IResolverResultSet resultSet = new ResolverResultSet();
            if (results != null)
            {
                foreach (IResolverResult result in results.Values)
                {
                    if (result != null)
                    {
                        resultSet.Results.Add(result);
                    }
                }
            }
            return resultSet;
        }

        public IDictionary<string, IDictionary<string, DirectoryInfo>> Directories
        {
            get
            {
                return directories;
            }
        }

        public IDictionary<string, IDictionary<string, FileInfo>> Files
        {
            get
            {
                return files;
            }
        }

        public IModuleDefinition Module
        {
            get
            {
                return module;
            }
        }

        public PythonModuleLoader Options
        {
            get
            {
                return options;
            }
        }

        public IResolverRequest Request
        {
            get
            {
                return request;
            }
        }

        public IDictionary<string, IPackageDefinition> Packages
        {
            get
            {
                return packages;
            }
        }

        /// <summary>
        /// Read lazily from the request context; setting null makes the next read try the context
        /// again.
        /// </summary>
        public string SourceModulePath
        {
            get
            {
                if (sourceModulePath == null)
                {
                    LoadSourceModulePath();
                }
                return sourceModulePath;
            }
            set
            {
                sourceModulePath = value;
            }
        }

        public IResolverResult LastResult
        {
            get
            {
                return lastResult;
            }
        }

        /// <summary>
        /// With no names map, results of a child scope exiting into this one pass through
        /// unfiltered and unrenamed.
        /// </summary>
        public void ClearCurrentScopeNames()
        {
            if (scopes.Count > 0)
            {
                scopes.Peek().SetNames(null);
            }
        }

        /// <summary>
        /// Records useCache under cacheKey even when no scope is open. Otherwise it pops the top
        /// scope and passes each result to AddResult, which places it in the new top scope or the
        /// root. If that enclosing scope has a names map, only keys in it pass, and a non-empty
        /// alias different from the result's Name is added as a clone; for example, with names
        /// {"path": "p"} the result keyed "path" goes in as its clone for "p" and "sep" is dropped.
        /// With cacheResults set, the popped dictionary is stored under its module name.
        /// </summary>
        public void ExitScope(bool cacheResults, string cacheKey, bool useCache)
        {
            if (cacheKey != null)
            {
                cacheFlags[cacheKey] = useCache;
            }
            if (scopes.Count <= 0)
            {
                return;
            }
            ResolverScope scope = scopes.Pop();
            IDictionary<string, string> names = null;
            if (scopes.Count > 0)
            {
                names = scopes.Peek().GetNames();
            }
            foreach (KeyValuePair<string, IResolverResult> pair in scope.Results)
            {
                string alias = null;
                if (names != null && !names.TryGetValue(pair.Key, out alias))
                {
                    continue;
                }
                if (!string.IsNullOrEmpty(alias) && pair.Value.Name != alias)
                {
                    AddResult(pair.Value.Clone(alias));
                }
                else
                {
                    AddResult(pair.Value);
                }
            }
            if (cacheResults)
            {
                cachedScopeResults[scope.GetModuleName()] = scope.Results;
            }
        }

        /// <summary>
        /// The map applies when the next child scope exits into the top scope or when
        /// TryResolveName replays cached results into it; with no open scope this call does
        /// nothing.
        /// </summary>
        public void SetScopeNames(IDictionary<string, string> names)
        {
            if (scopes.Count <= 0)
            {
                return;
            }
            scopes.Peek().SetNames(names);
        }

        /// <summary>
        /// Returns true only when it opens a new scope, which the caller must fill and close with
        /// ExitScope. It returns false when a scope for the same module is already open, which
        /// stops re-entry, or when cacheKey was marked not to use the cache. It also returns false
        /// after replaying cached results into the current scope, using the same filtering and
        /// aliasing as ExitScope.
        /// </summary>
        public bool TryResolveName(string qualifiedName, string cacheKey)
        {
            // Upper-casing makes the open-scope check and the cache lookup ignore case, so
            // "os.Path" and "OS.path" both become "OS.PATH"; a null name throws
            // NullReferenceException here.
            qualifiedName = qualifiedName.ToUpperInvariant();
            if (Enumerable.Any(scopes, (ResolverScope scope) => scope.GetModuleName() == qualifiedName))
            {
                return false;
            }
            if (cacheKey != null
                && cacheFlags.TryGetValue(cacheKey, out bool useCache)
                && !useCache
            )
            {
                return false;
            }
            // With no cached entry, a scope for this module is opened, and later Add calls go into
            // it until ExitScope.
            if (!cachedScopeResults.TryGetValue(qualifiedName, out Dictionary<string, IResolverResult> cachedResults))
            {
                scopes.Push(new ResolverScope(qualifiedName));
                return true;
            }
            IDictionary<string, string> names = null;
            if (scopes.Count > 0)
            {
                names = scopes.Peek().GetNames();
            }
            foreach (KeyValuePair<string, IResolverResult> pair in cachedResults)
            {
                string alias = null;
                if (names != null && !names.TryGetValue(pair.Key, out alias))
                {
                    continue;
                }
                if (!string.IsNullOrEmpty(alias) && pair.Value.Name != alias)
                {
                    AddResult(pair.Value.Clone(alias));
                }
                else
                {
                    AddResult(pair.Value);
                }
            }
            return false;
        }

        public IDictionary<Expression, ITypeDefinition> ExpressionTypes
        {
            get
            {
                return expressionTypes;
            }
        }

        /// <summary>
        /// One open module scope: its collected results, the module name used as the cache key and
        /// for the re-entry check, and an optional names map that filters and renames results of a
        /// child scope exiting into it.
        /// </summary>
        private class ResolverScope
        {

            private Dictionary<string, IResolverResult> results = new Dictionary<string, IResolverResult>();
            private IDictionary<string, string> names;
            private string moduleName;

            public ResolverScope(string name)
            {
                SetModuleName(name);
            }

            public IDictionary<string, string> GetNames()
            {
                return names;
            }

            public void SetNames(IDictionary<string, string> value)
            {
                names = value;
            }

            public Dictionary<string, IResolverResult> Results => results;

            public string GetModuleName()
            {
                return moduleName;
            }

            private void SetModuleName(string value)
            {
                moduleName = value;
            }
        }
    }
}
