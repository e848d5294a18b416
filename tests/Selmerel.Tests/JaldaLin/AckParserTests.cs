using global::JaldaLin;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Selmerel.Tests.JaldaLinApp;

[TestClass]
public class AckParserTests
{
    /// <summary>
    /// A light mounted turned by 180° (flag bit 1) has not silenced its alarm.
    /// </summary>
    [TestMethod]
    public void ATurnedLightKeepsItsAlarmUnsilenced()
    {
        var reply = SequentialStructParser.GetBytes(new ack_014_more_info_t { flags = 2 });

        var info = AckParser.Parse_ACK_MORE_INFO_014(reply, true);

        Assert.IsTrue(info.TurnBy180);
        Assert.AreEqual(silent_state_t.A_SILENT_NEVER, info.AlarmSilent);
    }
}
