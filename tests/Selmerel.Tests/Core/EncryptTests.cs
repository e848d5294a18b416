using Microsoft.VisualStudio.TestTools.UnitTesting;
using Selmerel.Core;

namespace Selmerel.Tests.Core;

[TestClass]
public class EncryptTests
{
    [TestMethod]
    public void APasswordWithNonAsciiLettersDecryptsToItself()
    {
        Assert.AreEqual("Grüße-Øre1", Encrypt.Decrypt(Encrypt.DoEncrypt("Grüße-Øre1")));
    }
}
