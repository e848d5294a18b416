/*
 * Models a three-part firmware version with a region type, parsed from or printed as text like
 * "5.14.0.EU" and packed into one integer for ordering. CompareTo and Check use only the packed
 * number, while Equals also compares Type, so 5.14.0.EU and 5.14.0.US order as equal yet are not
 * Equals. A failed parse leaves 1.0.0 Universal with Valid false.
 */
using System;

namespace JaldaLin
{
  public class FirmwareVersion : IComparable, IComparable<FirmwareVersion>
  {
    /// <summary>
    /// Matches three groups of one to three digits separated by dots, e.g. the 5.14.0 inside a
    /// longer string.
    /// </summary>
    public static string PATTERN = @"\d{1,3}\.\d{1,3}\.\d{1,3}";
    public static FirmwareVersion CreateFromVersionNumber(int n)
    {
      return new FirmwareVersion
      {
        VersionNumber = n
      };
    }

    public FirmwareVersion(string v)
    {
      VersionString = v;
    }

    public FirmwareVersion()
    {
    }

    public FirmwareVersion(int v1, int v2, int v3, VersionType type)
    {
      V1 = v1;
      V2 = v2;
      V3 = v3;
      Type = type;
    }

    private static VersionType GetFirmwareTypeFromString(string s)
    {
      switch (s)
      {
        case "EU":
          return VersionType.EU;
        case "US":
          return VersionType.US;
        case "RU":
          return VersionType.RU;
        default:
          return VersionType.Universal;
      }
    }

    /// <summary>
    /// Universal and any unlisted type print ".U" in the internal form and nothing in the user
    /// form.
    /// </summary>
    private static string GetStringFromFirmwareType(VersionType ft, bool user)
    {
      switch (ft)
      {
        case VersionType.EU:
          return ".EU";
        case VersionType.US:
          return ".US";
        case VersionType.RU:
          return ".RU";
        default:
          return user ? "" : ".U";
      }
    }

    public void SetInvalid()
    {
      V1 = 1;
      V2 = 0;
      V3 = 0;
      Type = VersionType.Universal;
      Valid = false;
    }

    public bool Valid { get; private set; }
    public int V1 { get; private set; } = 1;
    public int V2 { get; private set; }
    public int V3 { get; private set; }
    public VersionType Type { get; private set; }

    private string GetVersionString(bool user)
    {
      var typeString = GetStringFromFirmwareType(Type, user);
      return string.Format("{0:d}.{1:d}.{2:d}{3}", V1, V2, V3, typeString);
    }

    private void SetVersionString(string value)
    {
      // Every V is removed and both backslash and dot split, so "V5.14.0" gives 5, 14, 0. A fourth
      // part picks the region, with unknown suffixes falling back to Universal, and any further
      // parts are ignored.
      value = value.Replace("V", "");
      var parts = value.Split(new[] {'\\', '.'}, StringSplitOptions.RemoveEmptyEntries);
      try
      {
        V1 = int.Parse(parts[0]);
        V2 = int.Parse(parts[1]);
        V3 = int.Parse(parts[2]);
        if (parts.Length == 3)
        {
          Type = VersionType.Universal;
        }
        else
        {
          Type = GetFirmwareTypeFromString(parts[3]);
        }

        Valid = true;
      }
      catch (Exception)
      {
        // Fewer than three parts or a non-numeric part throws above and lands here, giving the
        // same state as SetInvalid.
        V1 = 1;
        V2 = 0;
        V3 = 0;
        Type = VersionType.Universal; 
        Valid = false;
      }
    }

    public string VersionString
    {
      get => GetVersionString(false);
      set => SetVersionString(value);
    }

    public string VersionStringUser => GetVersionString(true);

    public override string ToString()
    {
      return VersionStringUser;
    }

    public int VersionNumber
    {
      // Each part is masked to 8 bits and packed, so 5.14.0 becomes 5*65536 + 14*256 = 331264;
      // parts above 255 lose their high bits.
      get { return ((V1 & 0xff) << 16) | ((V2 & 0xff) << 8) | (V3 & 0xff); }
      private set
      {
        V1 = (value >> 16) & 0xff;
        V2 = (value >> 8) & 0xff;
        V3 = (value >> 0) & 0xff;
        Valid = true;
        // A version built from a number is marked valid with Type None, which prints the Universal
        // suffix.
        Type = VersionType.None;
      }
    }

    /// <summary>
    /// True when this version is at least v1.v2.v3, e.g. 5.15.42 passes Check(5, 14, 0); the type
    /// plays no part.
    /// </summary>
    public bool Check(int v1, int v2, int v3)
    {
      var o = new FirmwareVersion(v1, v2, v3, VersionType.Universal);
      return CompareTo(o) >= 0;
    }

    public override bool Equals(object obj)
    {
      var o = obj as FirmwareVersion;
      if (o == null)
        return false;
      return V1 == o.V1 && V2 == o.V2 && V3 == o.V3 && Type == o.Type;
    }

    public override int GetHashCode()
    {
      return V1.GetHashCode() ^ V2.GetHashCode() ^ V3.GetHashCode() ^ Type.GetHashCode();
    }

    public int CompareTo(FirmwareVersion other)
    {
      return VersionNumber.CompareTo(other.VersionNumber);
    }

    public static VersionType GetFirmwareTypeFromRegion(RadioFreqRegion region)
    {
      // SI_11 is handled as EU_0, so both give EU; any region other than EU_0, SI_11 and US_1
      // gives Universal.
      if (region == RadioFreqRegion.SI_11)
        region = RadioFreqRegion.EU_0;

      var t = VersionType.Universal;
      if (region == RadioFreqRegion.EU_0)
        t = VersionType.EU;
      else if (region == RadioFreqRegion.US_1)
        t = VersionType.US;
      return t;
    }

    public int CompareTo(object obj)
    {
      // A null argument sorts before this version.
      if (obj == null)
        return 1;

      var other = obj as FirmwareVersion;
      return CompareTo(other);
    }
  }

  public static class FirmwareVersionAwareExtensions
  {
    public static bool CheckFirmwareVersion_5_15_42(this IFirmwareVersionAware me)
    {
      return me.CheckFirmwareVersion(5, 15, 42);
    }

    public static bool CheckFirmwareVersion_5_14_0(this IFirmwareVersionAware me)
    {
      return me.CheckFirmwareVersion(5, 14, 0);
    }

    public static bool CheckFirmwareVersion_5_12_0(this IFirmwareVersionAware me)
    {
      return me.CheckFirmwareVersion(5, 12, 0);
    }
  }
}
