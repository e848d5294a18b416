using Microsoft.VisualStudio.TestTools.UnitTesting;
using Selmerel.BaseControls;
using Selmerel.Localization;

namespace Selmerel.Tests.Core;

[TestClass]
public class LocalizationTests
{
    [TestMethod]
    public void MessagesAndEnumDescriptionsLoadFromTheEmbeddedResources()
    {
        Assert.AreEqual("Creating index {0} on table {1}.", Localizable.Messages.CreatingIndexP0OnTableP1.Text);
        Assert.IsTrue(Localizable.Enums.TryGetDescForValue(typeof(CloudFileActions), CloudFileActions.Copy, out var desc));
        Assert.AreEqual("Copy", desc);
    }

    [TestMethod]
    public void ALanguageFileThatCannotBeReadThrowsLocalizationException()
    {
        Assert.ThrowsException<LocalizationException>(() => Localizable.LocalizedStringFile = Path.Combine(Path.GetTempPath(), "no-such-language.xml"));
    }
}
