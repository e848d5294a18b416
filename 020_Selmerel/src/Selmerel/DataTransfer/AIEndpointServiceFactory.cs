/*
 * Resolves endpoint services by name from one static table shared by every factory instance.
 * Lookup is case-sensitive, and an unknown name throws ArgumentException.
 */
using System;
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.DataContracts.PythonServer;
using Selmerel.Services;

namespace Selmerel.DataTransfer;

public class AIEndpointServiceFactory
{
  /// <summary>
  /// Each service is built on its first request only, with AppInitializer.AppConfig as it stands
  /// then, and is reused afterwards.
  /// </summary>
  private static readonly Dictionary<string, Lazy<IEndpointService>> Services = new()
  {
    { "FeaturesApi", new Lazy<IEndpointService>(() => new AIFeaturesApiService(AppInitializer.AppConfig)) },
    { "PythonServer", new Lazy<IEndpointService>(() => new PythonServerService(AppInitializer.AppConfig)) }
  };

  public IEndpointService GetService(string serviceName)
  {
    if (Services.TryGetValue(serviceName, out var value))
    {
      return value.Value;
    }

    throw new ArgumentException($"Invalid service name: {serviceName}");
  }
}
