using Microsoft.VisualStudio.TestTools.UnitTesting;
using Selmerel.Core;

namespace Selmerel.Tests.Core;

[TestClass]
public class DateExtensionMethodsTests
{
    /// <summary>
    /// 5 March 2024 is day 65 of the year, in the afternoon as in the morning.
    /// </summary>
    [TestMethod]
    public void AnAfternoonTimeHasTheDayOfYearOfItsDate()
    {
        Assert.AreEqual(65, new DateTime(2024, 3, 5, 15, 30, 0).GetDayOfYear());
    }
}
