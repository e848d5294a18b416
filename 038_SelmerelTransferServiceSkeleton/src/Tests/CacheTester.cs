/*
 * Tests three cache implementations through one ICacheService contract, with each data-driven test
 * run once per CacheType. Setup builds a new DI container before every test, registering an
 * in-memory service, a Redis service at localhost:6379 and a file service under D:\Garbage.
 * GetCacheService then picks the service under test. Cleanup flushes Redis and clears the file
 * cache before disposing the container, so tests that reuse "testKey" start empty. The Redis and
 * File rows need a reachable Redis server and a writable directory.
 */
using Selmerel.DataContracts;
using Microsoft.Extensions.DependencyInjection;
using StackExchange.Redis;

namespace Selmerel.TransferServiceSkeleton.Tests
{
    [Microsoft.VisualStudio.TestTools.UnitTesting.TestClass]  
    public class CacheTester
{
    /// <summary>
    /// Rebuilt by Setup and disposed by Cleanup around every test, so singletons such as
    /// InMemoryCacheService live for one test only.
    /// </summary>
    private ServiceProvider _serviceProvider;
    /// <summary>
    /// Payload type with one string property; assertions compare Value rather than references,
    /// which holds however a backend stores the object.
    /// </summary>
    public class TestClass
    {
        public string Value { get; set; }
    }
    [TestInitialize]
    public void Setup()
    {
        var services = new ServiceCollection();
        services.AddMemoryCache();
        services.AddSingleton<InMemoryCacheService>();

        // Configure Redis cache
        services.AddStackExchangeRedisCache(options => {
            options.Configuration = "localhost:6379";
        });
        services.AddSingleton<RedisCacheService>();

        // Configure File cache
        services.AddSingleton(_ => new FileCacheService("D:\\Garbage"));
        // The file service is registered through a lambda because it takes a directory path the
        // container cannot supply; Factory_ReturnsCorrectCacheService passes the same path to
        // CacheServiceFactory.
        _serviceProvider = services.BuildServiceProvider();
    }

    /// <summary>
    /// Resolves the singleton registered in Setup for the requested backend; a value outside the
    /// three cases, such as (CacheType)99, reaches the discard arm and throws ArgumentException.
    /// </summary>
    private ICacheService GetCacheService(CacheType cacheType)
    {
        return cacheType switch
        {
            CacheType.InMemory => _serviceProvider.GetRequiredService<InMemoryCacheService>(),
            CacheType.File => _serviceProvider.GetRequiredService<FileCacheService>(),
            CacheType.Redis => _serviceProvider.GetRequiredService<RedisCacheService>(),
            _ => throw new ArgumentException("Invalid cache type")
        };
    }

    [TestCleanup]
    public void Cleanup()
    {
        // Cleanup opens its own connection rather than using the registered cache. FLUSHALL wipes
        // every database on that server, not only this test's keys.
        var connectionMultiplexer = ConnectionMultiplexer.Connect("localhost:6379");
        var database = connectionMultiplexer.GetDatabase();
        database.Execute("FLUSHALL");
        // The file entries are cleared before Dispose, because the service is resolved from the
        // container that Dispose tears down.
        _serviceProvider.GetService<FileCacheService>().ClearAll();
        _serviceProvider.Dispose();
        
    }
    
    [TestMethod]
    [DataRow(CacheType.InMemory)]
    [DataRow(CacheType.Redis)]
    [DataRow(CacheType.File)]
    public async Task GetAsync_KeyExists_ReturnsValue(CacheType cacheType)
    {
        // Arrange
        var key = "testKey";
        var expectedValue = new TestClass() { Value = "testValue" };
        var cacheService = GetCacheService(cacheType);
        // Seeds the key first, so the read below exercises the hit path.
        await cacheService.SetAsync(key, expectedValue);

        // Act
        var result = await cacheService.GetAsync<TestClass>(key);

        // Assert
        Assert.IsNotNull(result);
        Assert.AreEqual(expectedValue.Value, result.Value);
    }

    [TestMethod]
    [DataRow(CacheType.InMemory)]
    [DataRow(CacheType.Redis)]
    [DataRow(CacheType.File)]
    public async Task GetAsync_KeyDoesNotExist_ReturnsNull(CacheType cacheType)
    {
        // Arrange
        var cacheService = GetCacheService(cacheType);
        // Passes only because Cleanup removed the "testKey" written by earlier tests; for InMemory
        // the new container alone guarantees a miss.
        var key = "testKey";

        // Act
        var result = await cacheService.GetAsync<TestClass>(key);

        // Assert
        Assert.IsNull(result);
    }

    [TestMethod]
    [DataRow(CacheType.InMemory)]
    [DataRow(CacheType.Redis)]
    [DataRow(CacheType.File)]
    public async Task SetAsync_SetsValue(CacheType cacheType)
    {
        // Arrange
        var cacheService = GetCacheService(cacheType);
        var key = "testKey";
        var value = new TestClass() { Value = "testValue" };

        // Act
        await cacheService.SetAsync(key, value);
        var result = await cacheService.GetAsync<TestClass>(key);

        // Assert
        Assert.IsNotNull(result);
        Assert.AreEqual(value.Value, result.Value);
    }

    [TestMethod]
    [DataRow(CacheType.InMemory)]
    [DataRow(CacheType.Redis)]
    [DataRow(CacheType.File)]
    public async Task RemoveAsync_RemovesValue(CacheType cacheType)
    {
        // Arrange
        var key = "testKey";
        var value = new TestClass() { Value = "testValue" };
        var cacheService = GetCacheService(cacheType);
        await cacheService.SetAsync(key, value);

        // Act
        await cacheService.RemoveAsync(key);
        var result = await cacheService.GetAsync<TestClass>(key);

        // Assert
        Assert.IsNull(result);
    }

    [TestMethod]
    [DataRow(CacheType.InMemory)]
    [DataRow(CacheType.Redis)]
    [DataRow(CacheType.File)]
    public async Task GetOrAddAsync_KeyExists_ReturnsValue(CacheType cacheType)
    {
        // Arrange
        var key = "testKey";
        var expectedValue = new TestClass() { Value = "testValue" };
        var cacheService = GetCacheService(cacheType);
        // The factory below would produce "newValue", so getting "testValue" back shows the
        // factory result is ignored when the key is already present.
        await cacheService.SetAsync(key, expectedValue);

        // Act
        var result = await cacheService.GetOrAddAsync(key, () => new TestClass() { Value = "newValue" });

        // Assert
        Assert.IsNotNull(result);
        Assert.AreEqual(expectedValue.Value, result.Value);
    }

    [TestMethod]
    [DataRow(CacheType.InMemory)]
    [DataRow(CacheType.Redis)]
    [DataRow(CacheType.File)]
    public async Task GetOrAddAsync_KeyDoesNotExist_AddsValue(CacheType cacheType)
    {
        // Arrange
        var key = "testKey";
        var expectedValue = new TestClass() { Value = "newValue" };
        var cacheService = GetCacheService(cacheType);

        // Act
        var result = await cacheService.GetOrAddAsync(key, () => expectedValue);

        // Assert
        Assert.IsNotNull(result);
        Assert.AreEqual(expectedValue.Value, result?.Value);

        // Reads the key back separately to show GetOrAddAsync stored the value, not just returned
        // it.
        var cachedValue = await cacheService.GetAsync<TestClass>(key);
        Assert.IsNotNull(cachedValue);
        Assert.AreEqual(expectedValue.Value, cachedValue.Value);
    }
    

    [TestMethod]
    [DataRow(CacheType.InMemory)]
    [DataRow(CacheType.Redis)]
    [DataRow(CacheType.File)]
    public async Task SetAsync_ValueExpires_ReturnsNullAfterExpiry(CacheType cacheType)
    {
        // Arrange
        var key = "expiringKey";
        var value = new TestClass() { Value = "expiringValue" };
        // With a 1-second expiry and a 5500 ms wait, there are 4.5 seconds of slack past expiry
        // before the read.
        var expiry = TimeSpan.FromSeconds(1); // Set a short expiry time for testing
        var cacheService = GetCacheService(cacheType);
        // The entry is created through GetOrAddAsync's expiry argument, so this covers expiry on
        // that path rather than on SetAsync.
        await cacheService.GetOrAddAsync(key, () => value, expiry);

        // Wait for the expiry time to pass
        await Task.Delay(5500);

        // Act
        var result = await cacheService.GetAsync<TestClass>(key);

        // Assert
        Assert.IsNull(result);
    }

    /// <summary>
    /// Builds the factory from the test container and the same directory, then checks only the
    /// concrete type returned for each CacheType.
    /// </summary>
    [TestMethod]
    public void Factory_ReturnsCorrectCacheService()
    {
        // Arrange
        var factory = new CacheServiceFactory(_serviceProvider, "D:\\Garbage");

        // Act
        var inMemoryCacheService = factory.GetCacheService(CacheType.InMemory);
        var fileCacheService = factory.GetCacheService(CacheType.File);
        var redisCacheService = factory.GetCacheService(CacheType.Redis);

        // Assert
        Assert.IsInstanceOfType(inMemoryCacheService, typeof(InMemoryCacheService));
        Assert.IsInstanceOfType(fileCacheService, typeof(FileCacheService));
        Assert.IsInstanceOfType(redisCacheService, typeof(RedisCacheService));
    }

    [TestMethod]
    [DataRow(CacheType.InMemory)]
    [DataRow(CacheType.Redis)]
    [DataRow(CacheType.File)]
    public async Task SetAsync_NullValue_ThrowsArgumentNullException(CacheType cacheType)
    {
        // Arrange
        var key = "testKey";
        // The type argument is explicit because a bare null gives the compiler nothing to infer T
        // from.
        var cacheService = GetCacheService(cacheType);

        // Act & Assert
        await Assert.ThrowsExceptionAsync<ArgumentNullException>(() => cacheService.SetAsync<TestClass>(key, null));
    }

    [TestMethod]
    [DataRow(CacheType.InMemory)]
    [DataRow(CacheType.Redis)]
    [DataRow(CacheType.File)]
    public async Task GetOrAddAsync_ConcurrentAccess_AddsValueOnce(CacheType cacheType)
    {
        // Arrange
        var key = "concurrentKey";
        // One delegate is shared by all ten GetOrAddAsync calls, which are started together and
        // awaited as a group.
        Func<TestClass> addValueFactory = () => new TestClass() { Value = "testValue" };
        var cacheService = GetCacheService(cacheType);

        // Act
        await Task.WhenAll(Enumerable.Range(0, 10).Select(_ => cacheService.GetOrAddAsync(key, addValueFactory)).ToArray());

        // Assert
        var result = await cacheService.GetAsync<TestClass>(key);
        // Every call would yield "testValue", so this confirms the concurrent calls leave a single
        // readable entry holding that value.
        Assert.IsNotNull(result);
        Assert.AreEqual("testValue", result.Value);
    }
}
}
