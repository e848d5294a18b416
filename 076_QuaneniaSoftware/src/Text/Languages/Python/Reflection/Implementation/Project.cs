using QuaneniaSoftware.Text.Utility;
using System;
using System.Collections.Generic;

namespace QuaneniaSoftware.Text.Languages.Python.Reflection.Implementation
{
    /// <summary>Implements an <see cref="IProject" />.</summary>
    public class Project : IProject
    {
        private IActiveModuleCollection activeModules;
        private object syncLock;
        private Internal.PythonResolver resolver;

        private SimpleObservableCollection<string> searchPaths;
        private void OnSearchPathAdded(object sender, CollectionChangeEventArgs<string> e)
        {
            // The lock serializes queueing when paths are added from several threads.
            lock (syncLock)
            {
                // Null paths are skipped, and nothing is queued while no ambient repository is
                // registered, so paths added before one is set are not queued later.
                if ((e.Item != null) && (AmbientPackageRepositoryProvider.Repository != null))
                {
                    AmbientPackageRepositoryProvider.Repository.QueuePackageCacheUpdate(e.Item, true, true);
                }
            }
        }

        /// <summary>Gets an <see cref="IActiveModuleCollection" />, which provides access to modules that are available within the <see cref="IProject" />.</summary>
        public IActiveModuleCollection ActiveModules
        {
            get
            {
                // Created on first access; this check is not locked, so concurrent first calls may
                // each create an instance.
                if (activeModules == null)
                {
                    activeModules = new Internal.ActiveModuleCollection(this);
                }
                return activeModules;
            }
        }

        /// <summary>Gets an <see cref="IResolver" /> that may be used to resolve expressions within the context of an <see cref="IProject" />.</summary>
        public Resolution.IResolver Resolver
        {
            get
            {
                if (resolver == null)
                {
                    resolver = new Internal.PythonResolver(this);
                }
                return resolver;
            }
        }

        /// <summary>Gets an ordered list of package search paths.</summary>
        public IList<string> SearchPaths
        {
            get
            {
                if (searchPaths == null)
                {
                    searchPaths = new SimpleObservableCollection<string>();
                    if (searchPaths != null)
                    {
                        // Only additions are observed; removing a search path queues no cache
                        // update.
                        searchPaths.ItemAdded += new EventHandler<CollectionChangeEventArgs<string>>(OnSearchPathAdded);
                    }
                }
                return searchPaths;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Project"/> class.
        /// </summary>
        public Project()
        {
            syncLock = new object();
        }
    }
}
