/*
 * Assigns each file kind its own bit in a 64-bit value, so a set of kinds can be stored in one
 * long, built by OR-ing members and tested by masking. One combined member covers every kind but
 * two.
 */
using System;

namespace Selmerel.Core
{
    /// <summary>
    /// Each named kind takes a distinct power of two, from bit 0 up to bit 62, so no two kinds
    /// overlap when combined.
    /// </summary>
    [Flags]
    public enum FileTypes : long
    {
        /// <summary>
        /// Zero means no kind. HasFlag(None) returns true for any value, so compare with None by
        /// equality instead.
        /// </summary>
        None = 0L,
        Xlsx = 0x01L,
        Dbf = 0x02L,
        Csv = 0x04L,
        Txt = 0x08L,
        /// <summary>
        /// All is a single bit like any other kind, not the union of the members, and the combined
        /// member clears it.
        /// </summary>
        All = 0x10L,
        Xml = 0x20L,
        Mdb = 0x40L,
        Cdc = 0x80L,
        Cs = 0x100L,
        Sql = 0x200L,
        Xsd = 0x400L,
        Xfer = 0x800L,
        Batch = 0x1000L,
        Model = 0x2000L,
        Sf = 0x4000L,
        API = 0x8000L,
        Prof = 0x10000L,
        Xlsb = 0x20000L,
        tde = 0x40000L,
        Xhtml = 0x80000L,
        Ssn = 0x100000L,
        Sact = 0x200000L,
        Format = 0x400000L,
        Prn = 0x800000L,
        Pdf = 0x1000000L,
        Html = 0x2000000L,
        Rmd = 0x4000000L,
        Cprj = 0x8000000L,
        Wf = 0x10000000L,
        Df = 0x20000000L,
        Wsdl = 0x40000000L,
        Xls = 0x80000000L,
        Dpws = 0x100000000L,
        Accdb = 0x200000000L,
        Sdf = 0x400000000L,
        xmod = 0x800000000L,
        mod = 0x1000000000L,
        Edi = 0x2000000000L,
        Tpp = 0x4000000000L,
        Car = 0x8000000000L,
        db = 0x10000000000L,
        Syn = 0x20000000000L,
        Wfs = 0x40000000000L,
        Sched = 0x80000000000L,
        Dep = 0x100000000000L,
        mdl = 0x200000000000L,
        vmdl = 0x400000000000L,
        Doc = 0x800000000000L,
        Docx = 0x1000000000000L,
        Rtf = 0x2000000000000L,
        Xps = 0x4000000000000L,
        Cfg = 0x8000000000000L,
        Xlsm = 0x10000000000000L,
        Deploy = 0x20000000000000L,
        dls = 0x40000000000000L,
        dms = 0x80000000000000L,
        Json = 0x100000000000000L,
        Schd = 0x200000000000000L,
        Sqlite = 0x400000000000000L,
        VirtualDeploy = 0x800000000000000L,
        Yaml = 0x1000000000000000L,
        capi = 0x2000000000000000L,
        ctst = 0x4000000000000000L,
        /// <summary>
        /// Every kind above but Csv, without the All bit: a combination of those members, taking no bit of its own.
        /// </summary>
        AllKnownTypesExcludingCsv = ~(Csv | All) & 0x7FFFFFFFFFFFFFFFL
    }
}
