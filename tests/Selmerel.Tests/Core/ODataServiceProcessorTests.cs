using Microsoft.AspNetCore.Http;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Selmerel.ApiFramework;
using Selmerel.ApiFramework.Services;

namespace Selmerel.Tests.Core;

[TestClass]
public class ODataServiceProcessorTests
{
    /// <summary>
    /// A query on a model that does not exist fails; the request completes with that error, not with an empty success.
    /// </summary>
    [TestMethod]
    public void AFailedQueryCompletesWithItsError()
    {
        var http = new DefaultHttpContext();
        http.Request.Path = "/api/OData/nosuchdb/Orders";
        var context = new ODataServiceContext(http) { Path = "nosuchdb/Orders" };
        EndpointResult result = null;
        context.Completed += (_, e) => result = e.Result;

        using (var processor = new ODataServiceProcessor())
            processor.Process(context);

        Assert.IsNotNull(result);
        Assert.IsFalse(result.CanMoveNext);
        Assert.AreEqual(500, result.StatusCode);
    }
}
