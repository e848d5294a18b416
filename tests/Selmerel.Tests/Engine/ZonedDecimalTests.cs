using System.Text;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Selmerel.Transfer;
using Selmerel.Transfer.Cobol;

namespace Selmerel.Tests.Engine;

/// <summary>
/// COBOL zoned decimal fields as a fixed-length record holds them: right-aligned, blank-padded, the sign
/// overpunched on the last digit.
/// </summary>
[TestClass]
public class ZonedDecimalTests
{
    [TestMethod]
    public void ABlankPaddedFieldWithATrailingOverpunchSignIsRead()
    {
        var value = ZonedDecimal.Convert(Encoding.ASCII.GetBytes("  12J"), Encoding.ASCII, 0, CobolPicture.SignType.ImpliedTrailing);

        Assert.AreEqual(-121d, value);
    }
}
