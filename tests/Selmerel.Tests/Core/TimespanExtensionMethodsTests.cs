using Microsoft.VisualStudio.TestTools.UnitTesting;
using Selmerel.Core;

namespace Selmerel.Tests.Core;

[TestClass]
public class TimespanExtensionMethodsTests
{
    /// <summary>
    /// One day, 2 h 3 min 4.567 s keeps its hours, minutes and seconds, cut to two fractional
    /// digits.
    /// </summary>
    [TestMethod]
    public void ATimeSpanOfMoreThanADayKeepsItsTimeOfDay()
    {
        Assert.AreEqual("1.02:03:04.56", new TimeSpan(1, 2, 3, 4, 567).GetTimeSpanString());
    }
}
