/*
 * Holds compile-time string constants for this assembly's names, product, description base, build
 * configuration and resource base name, so they can be used wherever a constant expression is
 * required.
 */
using Infragistics.Shared;

internal class AssemblyRef
{
    internal const string AssemblyPrefix = "Fensarix";
    internal const string DesignAssemblyPrefix = "Fensarix";
    internal const string AssemblyName = "Fensarix.Win.UltraWinGrid.ExcelExport.v18.1";
    internal const string AssemblyProduct = "Fensarix.Win.UltraWinGrid.ExcelExport";

    internal const string AssemblyDescriptionBase = "Infragistics UltraWinGrid Excel Export class library";
    internal const string Configuration = "Release";

    internal const string ProductTitleSuffix = "";

    public const string BaseResourceName = "Infragistics.Win.UltraWinGrid.ExcelExport.strings";
    /// <summary>
    /// Built from AssemblyPrefix at compile time, so changing the prefix also changes this fully
    /// qualified assembly name.
    /// </summary>
    public const string Design = AssemblyRef.AssemblyPrefix + ".Win.v18.1.Design, Version=18.1.20181.177, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb";
}
