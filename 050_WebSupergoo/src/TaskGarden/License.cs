/*
 * Holds one license record. The order reference, licensee, type and optional expiry are fixed at
 * construction. Description can still be set from inside the assembly. The class is marked
 * Serializable, and kStructureVersion records a version number for its layout.
 */
namespace WebSupergoo.TaskGarden
{
  using System;

  [Serializable()]
  sealed class License
  {
    internal const int kStructureVersion = 1;

    readonly string _orderRef;
    readonly string _licensee;
    readonly LicenseType _type;
    /// <summary>
    /// A null value means no expiry date is recorded.
    /// </summary>
    readonly DateTime? _expiry;

    string _description;

    internal License(string orderRef, string licensee, LicenseType type, DateTime? expiry)
    {
      _orderRef = orderRef;
      _type = type;
      _expiry = expiry;
      _licensee = licensee;
    }

    public string Description
    {
      get { return _description; }
      // Setting it is limited to the assembly, and it is not a constructor argument, so it stays
      // null until assigned.
      internal set{ _description = value; }
    }

    public string OrderRef
    {
      get { return _orderRef; }
    }

    public string Licensee
    {
      get { return _licensee; }
    }

    public LicenseType Type
    {
      get { return _type; }
    }

    public DateTime? Expiry
    {
      get { return _expiry; }
    }
  }
}
