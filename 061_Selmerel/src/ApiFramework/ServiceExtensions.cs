/*
 * Extension methods that register shared services: a Redis connection with a distributed cache and
 * ICacheService, a singleton EventMiddleware, and a raised multipart upload limit.
 */
using Selmerel.Core;
using Selmerel.Core.Multitenancy;
using Selmerel.DataContracts;
using Selmerel.DataTransfer.MessageQueue;
using Microsoft.Extensions.DependencyInjection;
using System;
using Selmerel.ApiFramework.Events;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Identity;
using StackExchange.Redis;

namespace Selmerel.ApiFramework
{
    public static class ServiceExtensions
    {
        public static IServiceCollection AddRedisService(this IServiceCollection services, AppConfig appConfig)
        {
            // Any failure here, whether missing configuration or a failed connect, is written to
            // the console and swallowed. Startup then continues without the Redis registrations.
            try
            {
                var redisConfig = appConfig.RedisConfig
                                  ?? throw new CPInitializationException("Redis configuration is not set in appsettings.json");

                string connectionString = redisConfig.ConnectionString ?? throw new InvalidOperationException("Redis connection string is null");

                // Connect blocks until the connection is made. The single multiplexer is then
                // shared as a singleton.
                var connectionMultiplexer = ConnectionMultiplexer.Connect(connectionString);
                services.AddSingleton<IConnectionMultiplexer>(connectionMultiplexer);

                // The distributed cache is given the connection string, not the multiplexer
                // registered above, so it opens its own connection.
                services.AddStackExchangeRedisCache(options =>
                {
                    options.Configuration = connectionString;
                });

                services.AddSingleton<ICacheService, RedisCacheService>();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }

            return services;
        }

        public static IServiceCollection AddEventMiddleware(this IServiceCollection services)
        {
            services.AddSingleton<EventMiddleware>();
            return services;
        }

        /// <summary>
        /// Raises the multipart body length limit of the form options to long.MaxValue.
        /// </summary>
        public static IServiceCollection ConfigureFormOptions(this IServiceCollection services)
        {
            services.Configure<FormOptions>(options =>
                {
                    options.MultipartBodyLengthLimit = long.MaxValue;
                });

            return services;
        }
    }
}
