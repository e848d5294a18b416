/*
 * Builds one instance of each concrete BaseEvent class loaded in the current AppDomain through
 * reflection. InstantiateAllEventTypes gets the classes from GetAllEventTypes and passes each one
 * to InstantiateType, which picks a constructor and fills its arguments in turn. GetDefaultValue
 * gives fixed values for primitives and a few framework and transfer types, and enums get a
 * declared value. Interfaces and abstract types get a GetPreferredObjectFor result or the first
 * loaded implementation, and other classes are built by recursion. MockHttpRequest is the minimal
 * HttpRequest passed for HttpRequest parameters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Events;
using Selmerel.Licensing;
using Selmerel.TransferServiceSkeleton.Services;
using Selmerel.Transfer;
using Selmerel.Transfer.Server;
using Microsoft.AspNetCore.Http;
using System.Net.Http;
using NullServerComponent = Selmerel.Core.NullServerComponent;

namespace Selmerel.DataContracts.Events.EventManager.Tests.EventManager
{
    public static class TestOrchestrator
    {
        public static List<BaseEvent> InstantiateAllEventTypes()
        {
            var derivedTypes = GetAllEventTypes();

            var eventList = new List<BaseEvent>();

            // A type whose construction throws is only reported on the console and left out, so
            // the list can hold fewer events than GetAllEventTypes yields.
            foreach (var type in derivedTypes)
            {
                try
                {
                    eventList.Add((BaseEvent)InstantiateType(type));
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                }
            }
            return eventList;
        }

        public static IEnumerable<Type> GetAllEventTypes()
        {
            Type baseEventType = typeof(BaseEvent);

            // The query is lazy: each enumeration rescans the assemblies loaded at that moment. It
            // also includes BaseEvent itself if that class is concrete.
            var derivedTypes = AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(s => s.GetTypes())
                .Where(p => baseEventType.IsAssignableFrom(p) && p is { IsClass: true, IsAbstract: false });
            return derivedTypes;
        }
        /// <summary>
        /// Returns null for any type it does not list, which InstantiateType reads as still needing
        /// a value. The TransferServer case first builds its options through this same method.
        /// </summary>
        private static object GetDefaultValue(Type type)
        {
            return type switch
            {
                _ when type == typeof(string) => string.Empty,
                _ when type == typeof(int) => 0,
                _ when type == typeof(long) => 0L,
                _ when type == typeof(float) => 0f,
                _ when type == typeof(double) => 0.0,
                _ when type == typeof(decimal) => 0.0m,
                _ when type == typeof(bool) => false,
                _ when type == typeof(DateTime) => DateTime.MinValue,
                _ when type == typeof(Guid) => Guid.Empty,
                _ when type == typeof(Exception)=> new Exception(),
                _ when type == typeof(TimeSpan) => TimeSpan.Zero,
                _ when type == typeof(HttpRequest) => new MockHttpRequest { Path = "/" },

                // Extensive list added, just incase. 
                _ when type == typeof(byte) => (byte)0,
                _ when type == typeof(short) => (short)0,
                _ when type == typeof(uint) => 0u,
                _ when type == typeof(ulong) => 0UL,
                _ when type == typeof(ushort) => (ushort)0,
                _ when type == typeof(Uri) => new Uri("http://localhost"), // Placeholder for Uri
                _ when type == typeof(HttpResponseMessage) => new HttpResponseMessage()
                    { RequestMessage = new HttpRequestMessage() { RequestUri = new Uri("http://localhost")} }, // Placeholder for Uri

                _ when type == typeof(TransferServerOptions) => new TransferServerOptions() { LicenseManager = new LicenseManagerNetCore() },
                _ when type == typeof(TransferServer) => new TransferServer((TransferServerOptions)GetDefaultValue(typeof(TransferServerOptions))),

                _ => null
            };
        }
        /// <summary>
        /// Returns null for every other type, after which InstantiateType falls back to the first
        /// implementing class it finds.
        /// </summary>
        private static object GetPreferredObjectFor(Type type)
        {
            return type switch
            {
                _ when type == typeof(IProcessor) => new NullSetProcessor("Test"),
                _ when type == typeof(IServerComponent) => new NullServerComponent((TransferServer)GetDefaultValue(typeof(TransferServer)), ServerComponentTypes.AiServer),
                _ => null
            };
        }

        public static object InstantiateType(Type type)
        {
            // Picks the public constructor with the most parameters, skipping any that take the
            // class's own type, which would make the argument recursion build itself again. On a
            // tie, MaxBy keeps the first. The obsolete parameterless constructors are chosen only
            // when no other public constructor is left.
            var constructor = type.GetConstructors()
                .Where(c => c.GetParameters().All(p => p.ParameterType != type)) // Ensure that no parameter is of the same type as the class
                .MaxBy(c => c.GetParameters().Length);

            if (constructor == null)  // If no suitable constructor found, return default instance
            {
                return Activator.CreateInstance(type);
            }

            var parameters = constructor.GetParameters();

            var arguments = new object[parameters.Length];

            for (var i = 0; i < parameters.Length; i++)
            {
                Type parameterType = parameters[i].ParameterType;
                // A null here means no fixed default matched, so the checks below try enum, then
                // interface or abstract, then class, in that order.
                arguments[i] = GetDefaultValue(parameterType);
                if (arguments[i] == null)
                {
                    if (parameterType.IsEnum)
                    {
                        // Takes the first entry of Enum.GetValues, which is sorted by value rather
                        // than by declaration order; an enum with no members throws here.
                        arguments[i] = Enum.GetValues(parameterType).GetValue(0);
                    }
                    if (parameterType.IsInterface || parameterType.IsAbstract)
                    {
                        object specificValueForTy = GetPreferredObjectFor(parameterType);
                        var allTypes = AppDomain.CurrentDomain.GetAssemblies().SelectMany(s => s.GetTypes());
                        // A GetPreferredObjectFor result wins. Otherwise the first concrete class
                        // in any loaded assembly that implements the type is built recursively,
                        // and First throws if there is none.
                        arguments[i] = specificValueForTy ?? InstantiateType(allTypes.First(assemblyType => parameterType.IsAssignableFrom(assemblyType) && assemblyType is { IsClass: true, IsAbstract: false } ));
                    }

                    // Non-string classes not covered above are built recursively. Value types that
                    // match no case, such as nullable enums, stay null.
                    if (parameterType.IsClass && parameterType != typeof(string))
                    {
                        arguments[i] = InstantiateType(parameterType);
                    }
                }
                
            }

            // Exceptions thrown inside the chosen constructor surface wrapped in
            // TargetInvocationException, whose message InstantiateAllEventTypes prints.
            return constructor.Invoke(arguments);
        }





    }

    /// <summary>
    /// Plain auto-properties with no backing request. HttpContext, Headers and HasFormContentType
    /// have no setter or initializer, so they stay null or false.
    /// </summary>
    internal class MockHttpRequest : HttpRequest
    {
        public override Task<IFormCollection> ReadFormAsync(CancellationToken cancellationToken = new CancellationToken())
        {
            // Completes at once with the current Form value, which is null unless a caller set it.
            return Task.FromResult(Form);
        }

        public override HttpContext HttpContext { get; }

        public override string Method { get; set; }

        public override string Scheme { get; set; }

        public override bool IsHttps { get; set; }

        public override HostString Host { get; set; }

        public override PathString PathBase { get; set; }

        public sealed override PathString Path { get; set; }

        public override QueryString QueryString { get; set; }

        public override IQueryCollection Query { get; set; }

        public override string Protocol { get; set; }

        public override IHeaderDictionary Headers { get; }

        public override IRequestCookieCollection Cookies { get; set; }

        public override long? ContentLength { get; set; }

        public override string ContentType { get; set; }

        public override Stream Body { get; set; }

        public override bool HasFormContentType { get; }

        public override IFormCollection Form { get; set; }
    }
}
