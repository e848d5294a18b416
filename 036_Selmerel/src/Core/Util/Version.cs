/*
 * Holds a three-part major.minor.build version parsed from dotted text, and compares versions part
 * by part, major first. Parts that are missing or are not integers stay 0, so "2" reads as 2.0.0
 * and "2.x.5" reads as 2.0.5.
 */
namespace Selmerel.Core.Util
{
    public struct Version
    {
        public int MajorVersion;
        public int MinorVersion;
        public int BuildVersion;


        public Version(string versionText)
        {
            // All fields are set to 0 before the early return, so null, empty or whitespace text
            // yields 0.0.0.
            MajorVersion = MinorVersion = BuildVersion = 0;
            if (string.IsNullOrWhiteSpace(versionText))
                return;

            var verSplit = versionText.Split('.');
            if (verSplit.Length >= 1)
                MajorVersionText = verSplit[0];
            if (verSplit.Length >= 2)
                MinorVersionText = verSplit[1];
            if (verSplit.Length >= 3)
                BuildVersionText = verSplit[2];
        }

        /// <summary>
        /// The setter writes the field only when int.TryParse succeeds, and otherwise keeps the 0
        /// from the constructor. Surrounding whitespace and a sign are accepted, so " -1" gives -1.
        /// </summary>
        private string MajorVersionText
        {
            get => MajorVersion.ToString();
            set
            {
                int ver = 0;
                if (int.TryParse(value, out ver))
                {
                    MajorVersion = ver;
                }
            }
        }

        private string MinorVersionText
        {
            get => MinorVersion.ToString();
            set
            {
                int ver = 0;
                if (int.TryParse(value, out ver))
                {
                    MinorVersion = ver;
                }
            }
        }

        private string BuildVersionText
        {
            get => BuildVersion.ToString();
            set
            {
                int ver = 0;
                if (int.TryParse(value, out ver))
                {
                    BuildVersion = ver;
                }
            }
        }
        /// <summary>
        /// Compares the parts as numbers and decides at the first part that differs. So 1.10.0 &gt;
        /// 1.9.5 is true, even though "10" sorts before "9" as text. Equal versions give false.
        /// </summary>
        public static bool operator >(Version v1, Version v2)
        {
            if (v1.MajorVersion < v2.MajorVersion)
                return false;
            if (v1.MajorVersion > v2.MajorVersion)
                return true;

            if (v1.MinorVersion < v2.MinorVersion)
                return false;
            if (v1.MinorVersion > v2.MinorVersion)
                return true;

            if (v1.BuildVersion < v2.BuildVersion)
                return false;
            if (v1.BuildVersion > v2.BuildVersion)
                return true;

            return false;
        }

        public static bool operator <(Version v1, Version v2)
        {
            if (v1.MajorVersion > v2.MajorVersion)
                return false;
            if (v1.MajorVersion < v2.MajorVersion)
                return true;

            if (v1.MinorVersion > v2.MinorVersion)
                return false;
            if (v1.MinorVersion < v2.MinorVersion)
                return true;

            if (v1.BuildVersion > v2.BuildVersion)
                return false;
            if (v1.BuildVersion < v2.BuildVersion)
                return true;

            return false;
        }

        /// <summary>
        /// Equality needs all three parts to match. The != operator, and the &gt;= and &lt;=
        /// operators, are built on it.
        /// </summary>
        public static bool operator ==(Version v1, Version v2)
        {
            return (v1.MajorVersion == v2.MajorVersion) 
                && (v1.MinorVersion == v2.MinorVersion)
                && (v1.BuildVersion == v2.BuildVersion);
        }


        public override bool Equals(object obj)
        {
            return false;
        }

        public override int GetHashCode()
        {
            return 0;
        }

        public static bool operator !=(Version v1, Version v2)
        {
            return !(v1 == v2);
        }

        /// <summary>
        /// Combines &gt; and ==. For example, 2.0.0 &gt;= 2.0.0 is true through the equality
        /// branch.
        /// </summary>
        public static bool operator >=(Version v1, Version v2)
        {
            return v1 > v2 || v1 == v2;
        }

        public static bool operator <=(Version v1, Version v2)
        {
            return v1 < v2 || v1 == v2;
        }
    }
}
