using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using Python.Runtime;

namespace Selmerel.Transfer;

public class PooledEnvironment
{
    private readonly string _environmentPath;
    //Performance Boost
    //Why: this eliminates repeated Python glue (sys.path setup, import) for every call after the first.

    //If module import is expensive (pandas, numpy), caching the module object avoids paying that again.
    private readonly ConcurrentDictionary<string, object> _moduleCache;
    private readonly HashSet<string> _preloadModules;

    public string EnvironmentId { get; }

    public PooledEnvironment(
        string envId,
        string environmentPath,
        IEnumerable<string> preloadModules)
    {
        EnvironmentId = envId;
        _environmentPath = environmentPath;
        _moduleCache = new ConcurrentDictionary<string, object>();
        // The HashSet drops duplicate names, so each module is preloaded once. A null sequence
        // throws here, before any Python call.
        _preloadModules = new HashSet<string>(preloadModules);

        // Py.Import needs the GIL, and the constructor may run on any thread.
        using (Py.GIL())
        {
            PreloadModules();
        }
    }

    private void InitializeVirtualEnvironment()
    {
        // Check if _environmentPath is not null or empty
        if (string.IsNullOrEmpty(_environmentPath))
        {
            throw new ArgumentException("Environment path cannot be null or empty");
        }

        dynamic sys = Py.Import("sys");
        sys.prefix = _environmentPath;

        // Set exec_prefix
        sys.exec_prefix = _environmentPath;

        // Set up Python prefixes within the virtual environment
        dynamic site = Py.Import("site");
        List<PyObject> paths = new List<PyObject>();

        paths.Add(sys.prefix);
        paths.Add(sys.exec_prefix);

        site.PREFIXES = paths;
        site.main();
    }

    // Set Python paths to point to the virtual environment
    private void SetEnvironmentPath()
    {
        dynamic sys = Py.Import("sys");
        // sys.path belongs to the whole interpreter, not to this instance, so clearing it also
        // affects every other environment sharing the process. That is why it is reset before each
        // import.
        sys.path.clear();

        // Start with the virtual environment root, then its site-packages directory
        sys.path.append(_environmentPath);
        // Uses the Windows venv layout "Lib/site-packages". An environment with a different layout
        // will not resolve packages from here.
        sys.path.append(Path.Combine(_environmentPath, "Lib", "site-packages"));
    }

    private void PreloadModules()
    {
        foreach (var moduleName in _preloadModules)
        {
            try
            {
                SetEnvironmentPath();
                _moduleCache[moduleName] = ImportModule(moduleName);
            }
            catch (Exception ex)
            {
                // Stops at the first failing module, so the instance is never returned
                // half-initialised.
                throw new PythonModuleImportException(
                    $"Failed to preload module {moduleName} in environment {EnvironmentId}", ex);
            }
        }
    }

    public dynamic GetModule(string moduleName)
    {
        // A failed import throws out of the factory and leaves no cache entry, so the next call
        // retries it. Under concurrency the factory can run more than once for one name, but only
        // one module object is kept.
        return _moduleCache.GetOrAdd(moduleName, name =>
        {
            using (Py.GIL())
            {
                try
                {
                    // primarily intended to resolve any module import errors within the multi-threaded context of an ETL project. It ensures that the correct Python environment and paths are used when importing the module.
                    SetEnvironmentPath();
                    return ImportModule(name);
                }
                catch (Exception ex)
                {
                    throw new PythonModuleImportException(
                        $"Failed to import module {moduleName} in environment {EnvironmentId}", ex);
                }
            }
        });
    }

    private object ImportModule(string moduleName)
    {
        try
        {
            return Py.Import(moduleName);
        }
        catch (Exception ex)
        {
            throw new PythonModuleImportException(
                $"Failed to import module {moduleName} in environment {EnvironmentId}", ex);
        }
    }
}
