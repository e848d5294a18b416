using Microsoft.VisualStudio.TestTools.UnitTesting;
using Selmerel.Core;

namespace Selmerel.Tests.Core;

[TestClass]
public class VerificationContextTests
{
    /// <summary>
    /// A column check fills its own context through AddError; its errors are copied under the
    /// field's name.
    /// </summary>
    [TestMethod]
    public void AnErrorAddedByAddErrorIsCopiedToTheTransferContext()
    {
        var columnContext = new VerificationContext();
        columnContext.AddError("Column type is not supported");
        var transferContext = new VerificationContext();

        VerificationContext.AppendToTransferVerificationContext(columnContext, transferContext, "Amount");

        Assert.AreEqual(1, transferContext.Errors.Count);
        Assert.AreEqual("Column type is not supported", transferContext.Errors.Single().Message);
    }
}
