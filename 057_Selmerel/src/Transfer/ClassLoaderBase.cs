/*
 * Discovers plugin types through reflection. A subclass decides which types qualify via
 * TypeMeetsCriteria and may rename them via GetName. Load scans each assembly in the plugin
 * directory and then each assembly registered through AddAssembly, storing every concrete
 * qualifying type under its name. Load does its work once and is then guarded by _Loaded. GetType
 * calls Load lazily, so an assembly added after the first load is not scanned.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.RulesEngine;

namespace Selmerel.Transfer
{
    public abstract class ClassLoaderBase
    {
        /// <summary>
        /// AddAssembly keeps this list free of duplicates.
        /// </summary>
        private readonly List<Assembly> AddedAssemblies = new List<Assembly>();
        protected bool _Loaded;
        /// <summary>
        /// Keyed by GetName's result, so two types may not map to the same name.
        /// </summary>
        protected Dictionary<string, Type> LoadedTypes = new Dictionary<string, Type>();

        protected abstract bool TypeMeetsCriteria(Type type);
        protected string ItemTypeName { get; set; }
        public IEnumerable<Type> Types => LoadedTypes.Values;

        public virtual void Load()
        {
            try
            {
                if (_Loaded)
                {
                    return;
                }
                
                var cache = new Dictionary<Assembly, Assembly>();

                foreach (string path in AssemblyLoader.GetAssembliesInPluginDirectory())
                {
                    var asm = LoadAssembly(path);

                    if (!cache.ContainsKey(asm))
                    {
                        LoadTypes(asm);
                    }
                }

                foreach (Assembly asm in AddedAssemblies)
                {
                    LoadTypes(asm);
                }

                // Set only after every assembly is scanned. If any step throws, the flag stays
                // false and the next call scans again.
                _Loaded = true;
            }
            catch (Exception e)
            {
                // Every failure, including TransferExceptions raised by the helpers, is rewrapped
                // with its message preserved.
                throw new TransferException(e.Message, e);
            }
        }

        /// <summary>
        /// When an override returns null or empty, ProcessType skips that type.
        /// </summary>
        public virtual string GetName(Type type)
        {
            return type.FullName;
        }

        public Assembly AddAssembly(string assemblyPath)
        {
            // On Linux a directory separator is put in front of the path, so "opt/p/a.dll" becomes
            // "/opt/p/a.dll".
            if (JaldaLinContext.IsLinux)
            {
                assemblyPath = $"{Path.DirectorySeparatorChar}{assemblyPath}";
            }
            
            var asm = LoadAssembly(assemblyPath);

            AddAssembly(asm);
            
            return asm;
        }

        private Assembly LoadAssembly(string assemblyPath)
        {
            try
            {
                return Assembly.LoadFrom(assemblyPath);
            }
            catch (Exception e)
            {
                throw new TransferException(string.Format(Localizable.Messages.ErrorLoadingAssemblyP0_P1.Text, assemblyPath, e.Message), e);
            }
        }

        public void AddAssembly(Assembly assembly)
        {
            if (!AddedAssemblies.Contains(assembly))
            {
                AddedAssemblies.Add(assembly);
            }
        }

        private void LoadTypes(Assembly assembly)
        {
            try
            {
                // GetTypes throws ReflectionTypeLoadException when some types cannot be loaded.
                // Its loader messages are then joined one per line into the error text.
                var types = assembly.GetTypes();

                foreach (var type in types.Where(TypeMeetsCriteria))
                {
                    // Abstract types that pass the criteria are skipped, because only instantiable
                    // types are registered.
                    if (type.IsAbstract)
                    {
                        continue;
                    }

                    ProcessType(type);
                }
            }
            catch (ReflectionTypeLoadException e)
            {
                var loaderErrors = "";

                foreach (Exception exception in e.LoaderExceptions)
                {
                    loaderErrors += exception.Message + "\r\n";
                }

                throw new TransferException(string.Format(Localizable.Messages.ErrorLoadingAssemblyP1rnP0.Text, loaderErrors, assembly.FullName), e);
            }
        }

        private void ProcessType(Type type)
        {
            string name = GetName(type);

            if (string.IsNullOrEmpty(name))
            {
                return;
            }

            // Seeing the same type again under its name is ignored, for example when a rescan runs
            // after a failed load. A different type under that name throws.
            if (!LoadedTypes.TryGetValue(name, out var existingType))
            {
                LoadedTypes.Add(name, type);
            }
            else if (existingType != type)
            {
                throw new TransferException(string.Format(Localizable.Messages.ErrorLoadingP0P1_AnotherTypeWithTheSameNameHasAlreadyBeenLoaded.Text,
                    ItemTypeName, name));
            }
        }

        /// <summary>
        /// Loads the types first if they are not loaded yet; Load returns at once once they are.
        /// </summary>
        public Type GetType(string itemName)
        {
            Load();

            if (LoadedTypes.TryGetValue(itemName, out var type))
            {
                return type;
            }

            // An unknown name throws instead of returning null.
            throw new TransferException(string.Format(Localizable.Messages.NoTypeFoundForP0NameP1.Text, ItemTypeName, itemName));
        }
    }
}
