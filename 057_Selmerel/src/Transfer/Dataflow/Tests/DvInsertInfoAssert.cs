/*
 * Test assertions that compare Data Vault insert infos by entity name and, within each info, by
 * business key.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Selmerel.Transfer;
using Selmerel.DataTransfer.DataVault;

namespace Selmerel.Transfer.Dataflow.Tests;

public static class DvInsertInfoAssert
{
    public static void AreEqual(DvEntityInsertInfos expected, DvEntityInsertInfos actual)
    {
        Assert.AreEqual(expected.Infos.Count, actual.Infos.Count);
        
        // Each expected name is looked up in actual, and with equal counts this checks that both
        // hold the same names.
        foreach (var (name, _) in expected.Infos)
        {
            var expectedInfo = expected.Infos[name];
            var actualInfo = actual.Infos[name];
            AreEqual(expectedInfo, actualInfo);
        }
    }

    /// <summary>
    /// Only the business keys are compared. They are matched by position and checked through
    /// DbLayoutAssert.
    /// </summary>
    public static void AreEqual(DvEntityInsertInfo expected, DvEntityInsertInfo actual)
    {
        Assert.AreEqual(expected.BusinessKeys.Count, actual.BusinessKeys.Count);
        
        for (var i = 0; i < expected.BusinessKeys.Count; i++)
        {
            var expectedKey = (DbLayoutField)expected.BusinessKeys[i];
            var actualKey = (DbLayoutField)actual.BusinessKeys[i];
            
            DbLayoutAssert.AreEqual(expectedKey, actualKey);
        }
    }
}
