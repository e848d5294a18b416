/*
 * Holds reflected Python field metadata and an immutable, name-indexed collection of such fields,
 * then builds, caches and serves package definitions on disk. FileBasedPackageRepository turns a
 * package folder's listing into a package definition: each file is parsed and resolved into a
 * module, and each subfolder becomes a child package reference. Updates are queued through
 * CacheUpdateParser, which passes the folder path to the parse-request dispatcher as request text,
 * or runs at once when there is no dispatcher. The update path writes the serialized package to a
 * file in CachePath, and GetPackageDefinition reads that file back. All cache file access is
 * serialized on one lock object per repository.
 */
#define CODE_ANALYSIS

using QuaneniaSoftware.Internal;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Text.Languages.Python;
using QuaneniaSoftware.Text.Languages.Python.Implementation;
using QuaneniaSoftware.Text.Languages.Python.Reflection;
using QuaneniaSoftware.Text.Languages.Python.Reflection.Implementation;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Parsing.Implementation;
using QuaneniaSoftware.Text.Utility;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security;
using System.Text;

namespace QuaneniaSoftware.Internal {

    /// <summary>
    /// Plain data holder: the internal fields are filled in by the code that builds it, and the
    /// properties only expose them.
    /// </summary>
    internal class ReflectedFieldDefinition : IFieldDefinition {

        internal IModuleReference ModuleReference;
        internal ITypeDefinition OwnerType;
        internal bool IsStaticFlag;
        internal string NameValue;
        internal ITypeDefinition TypeValue;
        /// <summary>
        /// Set to TextRange.Deleted by the constructor and keeps that value unless the builder
        /// assigns a real range.
        /// </summary>
        internal TextRange TypeExpressionRange;

        public IModuleReference DeclaringModule {
            get { return this.ModuleReference; }
        }

        public ITypeDefinition DeclaringType {
            get { return this.OwnerType; }
        }

        /// <summary>
        /// Virtual, so a subclass can supply text; this base class never has a docstring.
        /// </summary>
        public virtual string Docstring {
            get { return null; }
        }

        public bool IsPublic {
            // Public-ness depends only on the field name, as judged by
            // TokenRangeHelper.IsNonSpecialName.
            get { return TokenRangeHelper.IsNonSpecialName(this.NameValue); }
        }

        public bool IsStatic {
            get { return IsStaticFlag; }
        }

        public string Name {
            get { return this.NameValue; }
        }

        public override string ToString() {
            StringBuilder strb = new StringBuilder();
            strb.Append(CryptoHelper.DecodeResourceString(63946));
            strb.Append(Name);
            strb.Append(CryptoHelper.DecodeResourceString(234));
            return strb.ToString();
        }

        public ITypeDefinition Type {
            get { return this.TypeValue; }
        }

        public TextRange TypeExpressionTextRange {
            get { return this.TypeExpressionRange; }
        }

        public ReflectedFieldDefinition() {
            this.TypeExpressionRange = TextRange.Deleted;
        }
    }

    internal class FieldDefinitionCollection : SimpleSynchronizedCollection<IFieldDefinition>, IFieldDefinitionCollection {

        /// <summary>
        /// Built lazily by GetNameLookup on the first name lookup and never rebuilt in this class,
        /// so it reflects the items present at that time.
        /// </summary>
        private IDictionary<string, IFieldDefinition> nameCache;
        /// <summary>
        /// Shared read-only instance created in the static constructor and handed out by
        /// FromEnumerable for null or empty input.
        /// </summary>
        public static readonly IFieldDefinitionCollection Empty;
        private bool readOnly;

        /// <summary>
        /// Null or empty input returns the shared Empty instance rather than a new collection.
        /// Otherwise the items are copied and the collection is frozen before it is returned, so
        /// the name cache built later matches its contents. Any() and the foreach each enumerate
        /// the source, so it is read twice.
        /// </summary>
        internal static IFieldDefinitionCollection FromEnumerable(IEnumerable<IFieldDefinition> fieldDefinitions) {
            if ((fieldDefinitions != null) && (fieldDefinitions.Any() == true)) {
                FieldDefinitionCollection coll = new FieldDefinitionCollection();
                foreach (IFieldDefinition fieldDefinition in fieldDefinitions)
                    coll.Add(fieldDefinition);
                coll.SetReadOnly(true);
                return coll;
            }
            return FieldDefinitionCollection.Empty;
        }

        /// <summary>
        /// Fields with a null name are skipped. When names repeat, the later item overwrites the
        /// earlier one; for example, two fields both named x make the lookup return the second.
        /// </summary>
        private IDictionary<string, IFieldDefinition> GetNameLookup() {
            IDictionary<string, IFieldDefinition> nameLookup = this.nameCache;
            if (nameLookup == null) {
                nameLookup = new Dictionary<string, IFieldDefinition>();
                foreach (IFieldDefinition fieldDefinition in this) {
                    if (fieldDefinition.Name != null)
                        nameLookup[fieldDefinition.Name] = fieldDefinition;
                }
                this.nameCache = nameLookup;
            }
            return nameLookup;
        }

        [SpecialName]
        internal bool GetReadOnlyFlag() { return this.readOnly; }

        [SpecialName]
        internal void SetReadOnly(bool value) { this.readOnly = value; }

        public override bool IsReadOnly {
            get { return this.GetReadOnlyFlag(); }
        }

        /// <summary>
        /// A null name throws ArgumentNullException, while an unknown name returns null instead of
        /// throwing.
        /// </summary>
        public IFieldDefinition this[string name] {
            get {
                if (name == null) { 
                    throw new ArgumentNullException(CryptoHelper.DecodeResourceString(3494)); 
                }
                IFieldDefinition value;
                return this.GetNameLookup().TryGetValue(name, out value) ? value : null;
            }
        }

        /// <summary>
        /// Initializes the static readonly Empty field exactly once, before first use of the type.
        /// </summary>
        static FieldDefinitionCollection() {
            FieldDefinitionCollection result = new FieldDefinitionCollection();
            result.SetReadOnly(true);
            FieldDefinitionCollection.Empty = result;
        }

        public FieldDefinitionCollection() {}

    }

}

namespace QuaneniaSoftware.Text.Languages.Python.Reflection.Implementation {

    public class FileBasedPackageRepository : IPackageRepository {

        /// <summary>
        /// One lock per repository, guarding reads and writes of cache files so that readers never
        /// see a half-written file from this instance.
        /// </summary>
        private object syncLock;
        private CacheUpdateParser cacheUpdateParser;
        private string cachePath;

        public FileBasedPackageRepository(string cachePath) {
            this.syncLock = new object();

            // The nested parser holds a reference back to this repository so that queued requests
            // can call UpdatePackageCache.
            this.cacheUpdateParser = new CacheUpdateParser(this);

            this.CachePath = cachePath;
        }

        /// <summary>
        /// Builds a package definition from the entries already listed for packagePath. Null
        /// entries are skipped, each file becomes a resolved module, and each directory becomes a
        /// child package reference. One parser and one Project are created lazily and reused for
        /// every file. Collections are assigned only when non-empty, so an empty folder yields a
        /// definition with just its path.
        /// </summary>
        private static IPackageDefinition CreatePackageDefinition(string packagePath, IEnumerable<FileSystemInfo> descendentInfos) {
            PythonParser pythonParser = null;
            List<IPackageReference> packageReferences = new List<IPackageReference>();
            List<IModuleDefinition> moduleDefinitions = new List<IModuleDefinition>();

            if (descendentInfos != null) {
                IProject project = null;
                foreach (System.IO.FileSystemInfo childFileSystemInfo in descendentInfos) {
                    if (childFileSystemInfo != null) {
                        System.IO.FileInfo childFileInfo = childFileSystemInfo as System.IO.FileInfo;
                        if (childFileInfo != null) {
                            // A file that cannot be read is parsed as empty text instead of being
                            // skipped.
                            string fileContents = ModuleFinder.ReadTextIfExists(childFileInfo.FullName) ?? string.Empty;
                            if (pythonParser == null)
                                pythonParser = new PythonParser();
                            IPythonParseData parseData = FileBasedPackageRepository.ParseText(pythonParser, fileContents) as IPythonParseData;
                            if (parseData != null) {
                                QuaneniaSoftware.Text.Languages.Python.Ast.Implementation.CompilationUnit compilationUnit = parseData.Ast as QuaneniaSoftware.Text.Languages.Python.Ast.Implementation.CompilationUnit;
                                if (compilationUnit != null) {
                                    if (project == null) {
                                        // Import resolution is limited to one level, so loading a
                                        // module does not pull in a deep chain of imports.
                                        project = new Project();
                                        ((QuaneniaSoftware.Internal.PythonResolver)project.Resolver).MaximumImportRecursionLevel = 1;
                                    }
                                    IModuleDefinition moduleDefinition = project.Resolver.LoadAndResolveModule(childFileInfo.FullName, compilationUnit, false);
                                    if (moduleDefinition != null) {
                                        // The last write time is stored in UTC together with the
                                        // file size.
                                        moduleDefinition.FileLastModifiedDateTime = childFileInfo.LastWriteTime.ToUniversalTime();
                                        moduleDefinition.FileSize = childFileInfo.Length;
                                        moduleDefinitions.Add(moduleDefinition);
                                    }
                                }
                            }
                        }
                        else {
                            System.IO.DirectoryInfo childFolderInfo = childFileSystemInfo as System.IO.DirectoryInfo;
                            if (childFolderInfo != null)
                                packageReferences.Add(new QuaneniaSoftware.Internal.PackageReference(childFolderInfo.FullName));
                        }
                    }
                }
            }

            QuaneniaSoftware.Internal.PackageDefinition result;
            result = new QuaneniaSoftware.Internal.PackageDefinition(packagePath);
            if (packageReferences.Count > 0)
                result.ChildPackageCollection = PackageReferenceCollection.CreateFrom(packageReferences);
            if (moduleDefinitions.Count > 0)
                result.ModuleCollection = ModuleDefinitionCollection.Create(moduleDefinitions);
            return result;
        }

        /// <summary>
        /// The SuppressMessage attribute is kept in metadata only because CODE_ANALYSIS is defined
        /// at the top of the file.
        /// </summary>
        [SuppressMessage("Microsoft.Globalization", "CA1308:NormalizeStringsToUppercase")]
        private static string GetCacheFileName(string path) {
            // The path is lowercased first, so paths that differ only in case share one cache
            // file. A null path gives a hash of 0 and a null file name.
            path = path?.ToLowerInvariant();
            int nameHash = (path != null) ? FileBasedPackageRepository.ComputeHash(path) : 0;
            string hashFileName = (path != null) ? System.IO.Path.GetFileName(path) : null;
            return string.Format(CultureInfo.InvariantCulture, CryptoHelper.DecodeResourceString(63992), hashFileName, 3, nameHash.ToString(CryptoHelper.DecodeResourceString(1580), CultureInfo.InvariantCulture), CryptoHelper.DecodeResourceString(64028));
        }

        /// <summary>
        /// Keeps two running hashes, one over characters at even indexes and one over odd indexes,
        /// each step multiplying by 33 (x &lt;&lt; 5 plus x) and XORing in the character.
        /// Arithmetic wraps in the default unchecked context. For a one-character string the loop
        /// breaks after the even step, so oddHash stays at its seed; a two-character string updates
        /// each hash once.
        /// </summary>
        private static int ComputeHash(string text) {
            int evenHash = 352654597;
            int oddHash = evenHash;
            for (int index = 0; index < text.Length; index += 2) {
                evenHash = ((evenHash << 5) + evenHash) ^ text[index];
                if (index == text.Length - 1)
                    break;
                oddHash = ((oddHash << 5) + oddHash) ^ text[index + 1];
            }
            return evenHash + oddHash * 1566083941;
        }

        /// <summary>
        /// Returns null for an empty file name, an empty or unreadable file, or a parse result that
        /// is not a CompilationUnit. A null project throws before any file access.
        /// </summary>
        internal static QuaneniaSoftware.Text.Languages.Python.Ast.Implementation.CompilationUnit ParseFileAst(IProject project, string packageFileName) {
            if (project == null)
                throw new ArgumentNullException(CryptoHelper.DecodeResourceString(340));

            if (!string.IsNullOrEmpty(packageFileName)) {
                string fileContents = ModuleFinder.ReadTextIfExists(packageFileName) ?? string.Empty;
                if (!string.IsNullOrEmpty(fileContents)) {
                    IPythonParseData parseData = FileBasedPackageRepository.ParseText(new PythonParser(), fileContents) as IPythonParseData;
                    if (parseData != null)
                        return parseData.Ast as QuaneniaSoftware.Text.Languages.Python.Ast.Implementation.CompilationUnit;
                }
            }
            return null;
        }

        /// <summary>
        /// Wraps the text in a fresh CodeDocument and parses it synchronously on the calling
        /// thread. A new GUID key makes every request distinct.
        /// </summary>
        private static IParseData ParseText(PythonParser parser, string fileContents) {
            if (parser == null)
                throw new ArgumentNullException(CryptoHelper.DecodeResourceString(11656));

            CodeDocument document = new CodeDocument();
            document.SetText(fileContents);

            var reader = document.CurrentSnapshot.GetReader(0).BufferReader;

            System.Guid fileGuid = System.Guid.NewGuid();

            ParseRequest parseRequest = new ParseRequest(fileGuid.ToString(), reader, parser, document) {
                Snapshot = document.CurrentSnapshot,
            };

            return parser.Parse(parseRequest);
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        private void UpdatePackageCache(string packageFileName) {
            if (!string.IsNullOrEmpty(this.CachePath)) {
                object cacheLock = this.syncLock;

                IList<FileSystemInfo> responseFileSystemInfos;
                responseFileSystemInfos = ModuleFinder.ListModuleEntries(packageFileName, true, true);
                if (responseFileSystemInfos == null)
                    return;

                // This hash over the listing is written into the cache file and compared on the
                // next update, so adding or changing entries causes a rebuild.
                int privateFileInfoVersion = ModuleFinder.ComputeListingHash(responseFileSystemInfos);
                string cacheFileName = FileBasedPackageRepository.GetCacheFileName(packageFileName);
                PackageSerializer serializer = new PackageSerializer();
                cacheFileName = System.IO.Path.Combine(this.CachePath, cacheFileName);

                PackageHeader cachedPackageData = null;
                // Any of the caught I/O or access exceptions leaves cachedPackageData null, which
                // is treated the same as having no cache.
                lock (cacheLock) {
                    if (File.Exists(cacheFileName)) {
                        try {
                            using (FileStream fileStream = new FileStream(cacheFileName, FileMode.Open, FileAccess.Read, FileShare.Read)) {
                                cachedPackageData = serializer.ReadPackageHeader(fileStream);
                            }
                        }
                        catch (ArgumentException) { }
                        catch (DirectoryNotFoundException) { }
                        catch (FileNotFoundException) { }
                        catch (IOException) { }
                        catch (NotSupportedException) { }
                        catch (SecurityException) { }
                        catch (UnauthorizedAccessException) { }

                        // The header is discarded if it belongs to a different path (exact
                        // comparison) or was written for a different listing.
                        if ((cachedPackageData != null) && ((cachedPackageData.Path != packageFileName) || (cachedPackageData.GetListingHash() != privateFileInfoVersion)))
                            cachedPackageData = null;
                    }
                }
                if (cachedPackageData != null)
                    return;

                // Parsing and resolution run outside the lock, so cache reads are not blocked
                // while a package is built.
                IPackageDefinition package = FileBasedPackageRepository.CreatePackageDefinition(packageFileName, responseFileSystemInfos);
                if ((package == null) || string.IsNullOrEmpty(package.Path))
                    return;

                lock (cacheLock) {
                    // Creates CachePath on demand; if creation fails, the write is skipped
                    // silently.
                    bool directoryCreated = Directory.Exists(this.CachePath);
                    if (!directoryCreated) {
                        try {
                            directoryCreated = Directory.CreateDirectory(this.CachePath) != null;
                        }
                        catch (ArgumentException) { }
                        catch (DirectoryNotFoundException) { }
                        catch (IOException) { }
                        catch (NotSupportedException) { }
                        catch (SecurityException) { }
                        catch (UnauthorizedAccessException) { }
                    }

                    if (directoryCreated) {
                        try {
                            // FileMode.Create overwrites any stale file, and FileShare.None keeps
                            // other readers out during the write. A failed write is swallowed, so
                            // the next queued update tries again.
                            using (FileStream fileStream = new FileStream(cacheFileName, FileMode.Create, FileAccess.Write, FileShare.None)) {
                                serializer.WritePackage(package, fileStream, privateFileInfoVersion);
                            }
                        }
                        catch (ArgumentException) { }
                        catch (DirectoryNotFoundException) { }
                        catch (FileNotFoundException) { }
                        catch (IOException) { }
                        catch (NotSupportedException) { }
                        catch (SecurityException) { }
                        catch (UnauthorizedAccessException) { }
                    }
                }
            }
        }

        public string CachePath {
            get { return this.cachePath; }
            set { this.cachePath = value; }
        }

        /// <summary>
        /// Reads only from the cache and never triggers a build; a miss, read failure or path
        /// mismatch returns null. Both a null and an empty path throw ArgumentNullException.
        /// </summary>
        public IPackageDefinition GetPackageDefinition(string path) {
            if (string.IsNullOrEmpty(path))
                throw new ArgumentNullException(CryptoHelper.DecodeResourceString(37680));

            if (!string.IsNullOrEmpty(this.CachePath)) {
                string fileName = GetCacheFileName(path);
                PackageSerializer serializer = new PackageSerializer();
                fileName = System.IO.Path.Combine(this.CachePath, fileName);
                IPackageDefinition packageDefinition = null;
                object cacheLock = this.syncLock;
                try {
                    lock (cacheLock) {
                        if (File.Exists(fileName)) {
                            using (FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read)) {
                                packageDefinition = serializer.ReadPackage(fileStream);
                            }
                        }
                    }
                }
                catch (ArgumentException) { }
                catch (FileNotFoundException) { }
                catch (IOException) { }
                catch (NotSupportedException) { }
                catch (SecurityException) { }
                catch (UnauthorizedAccessException) { }

                // Because cache file names come from the lowercased path and a hash, a file may
                // belong to another path; it is accepted only if its stored path equals the
                // request ignoring case.
                if ((packageDefinition != null) && (String.Compare(packageDefinition.Path, path, StringComparison.OrdinalIgnoreCase) != 0))
                    packageDefinition = null;
                if (packageDefinition != null)
                    return packageDefinition;
            }

            return null;
        }

        public void QueuePackageCacheUpdate(string path, bool isRootPath, bool recurse) {
            if (string.IsNullOrEmpty(path))
                throw new ArgumentNullException(CryptoHelper.DecodeResourceString(37680));

            if (!string.IsNullOrEmpty(this.CachePath)) {
                // Root paths are always queued, while other paths are queued only when
                // ModuleFinder.ClassifyPath returns non-zero. Recursive calls pass false, so each
                // subfolder must pass that check.
                if (isRootPath || (ModuleFinder.ClassifyPath(path) != 0)) {
                    this.cacheUpdateParser.QueueUpdate(path);
                    if (recurse) {
                        IList<FileSystemInfo> descendentInfos = ModuleFinder.ListModuleEntries(path, true, false);
                        if (descendentInfos != null) {
                            foreach (FileSystemInfo descendentInfo in descendentInfos) {
                                DirectoryInfo directoryInfo = descendentInfo as DirectoryInfo;
                                if (directoryInfo != null)
                                    this.QueuePackageCacheUpdate(directoryInfo.FullName, false, recurse);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adapts cache updates to the parser interface: the request's text is the folder path
        /// itself, and parsing means rebuilding that folder's cache file.
        /// </summary>
        private class CacheUpdateParser : IParser, IKeyedObject {

            private FileBasedPackageRepository owner;

            public CacheUpdateParser(FileBasedPackageRepository outer) {
                owner = outer;
            }

            public string Key {
                get { return CryptoHelper.DecodeResourceString(75536); }
            }

            public IParseData Parse(IParseRequest parseRequest) {
                if (parseRequest != null) {
                    // Reads the whole buffer as the path. It returns null because no parse data is
                    // produced.
                    string packageFileName = parseRequest.TextBufferReader.GetSubstring(0, parseRequest.TextBufferReader.Length);
                    owner.UpdatePackageCache(packageFileName);
                    return null;
                }
                throw new ArgumentNullException(CryptoHelper.DecodeResourceString(846));
            }

            public void QueueUpdate(string packageFileName) {
                // The request key is a fixed prefix plus the path, so requests for the same folder
                // share a key.
                ParseRequest parseRequest = new ParseRequest(CryptoHelper.DecodeResourceString(75632) + packageFileName, new QuaneniaSoftware.Text.Implementation.StringTextBufferReader(packageFileName), this, null);
                parseRequest.Priority = 100;
                parseRequest.RepeatedRequestPause = 0;

                IParseRequestDispatcher dispatcher = QuaneniaSoftware.Text.Parsing.AmbientParseRequestDispatcherProvider.Dispatcher;
                // Without an ambient dispatcher, the update runs synchronously on the calling
                // thread.
                if (dispatcher != null)
                    dispatcher.QueueRequest(parseRequest);
                else
                    parseRequest.Parser.Parse(parseRequest);
            }
        }
    }
}
