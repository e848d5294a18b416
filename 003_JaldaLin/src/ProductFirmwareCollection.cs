using System.Linq;

namespace JaldaLin
{
    /// <summary>
    /// Holds the firmware images known for one product, with at most one entry per pair of version
    /// and firmware type.
    /// </summary>
    public class ProductFirmwareCollection
    {
        private readonly System.Collections.Generic.List<ProductFirmware> _data;

        public ProductFirmwareCollection()
        {
            _data = new System.Collections.Generic.List<ProductFirmware>();
        }

        public System.Collections.Generic.IEnumerable<ProductFirmware> Files()
        {
            return _data.Where(firmware => firmware.Type.IsFile());
        }

        /// <summary>
        /// Maps each file-backed version to the first file entry with that version. Two files with
        /// the same version but different types yield a single entry for that version.
        /// </summary>
        public System.Collections.Generic.Dictionary<FirmwareVersion, ProductFirmware> FileVersions
        {
            get
            {
                var files = _data.Where(x => x.Type.IsFile());
                var versions = files.Select(x => x.Version);
                var result = new System.Collections.Generic.Dictionary<FirmwareVersion, ProductFirmware>();

                foreach ( var version in versions )
                {
                    var firmware = files.FirstOrDefault(x => x.Version.Equals(version));

                    if ( firmware != null )
                    {
                        result.TryAdd(version, firmware);
                    }
                }

                return result;
            }
        }

        public void Clear()
        {
            _data.Clear();
        }

        public int Count => _data.Count;

        /// <summary>
        /// A second entry with the same version and type is dropped, so the first one added wins;
        /// the debugger break only fires when a debugger is attached.
        /// </summary>
        public void Add(ProductFirmware firmware)
        {
            var product = _data.FirstOrDefault(f => f.Version.Equals(firmware.Version)
                                                        && f.Type.Equals(firmware.Type));
            if ( product != null )
            {
                if ( System.Diagnostics.Debugger.IsAttached )
                {
                    System.Diagnostics.Debugger.Break();
                }
                return;
            }

            _data.Add(firmware);
        }

        /// <summary>
        /// All three of downgrade flag, type and version must match, so the same version from
        /// another source does not count as already present.
        /// </summary>
        public bool FirmwareExists(FirmwareSource source)
        {
            return _data.Any(f => f.IsDowngrade.Equals(source.IsDowngrade)
                                    && f.Type.Equals(source.Type)
                                    && f.Version.Equals(source.Version));
        }

        /// <summary>
        /// Returns the first entry whose version is equal, whatever its type or downgrade flag, or
        /// null when none matches.
        /// </summary>
        public ProductFirmware GetFirmware(FirmwareVersion version)
        {
            return _data.FirstOrDefault(f => f.Version.Equals(version));
        }

        ///<summary>
        /// This method doesn't filter firmwares, so all firmware sources
        /// are accepted.
        ///</summary>
        public ProductFirmware GetFirmwareByVersionNumber(FirmwareVersion version)
        {
            // Matches on CompareTo rather than Equals, so versions that compare as equal count as
            // a match even when Equals would differ.
            return _data.FirstOrDefault(f => f.Version.CompareTo(version) == 0);
        }

        ///<summary>
        /// Returns a firmware with current type, last version value,
        /// and downgrade flag is true
        ///</summary>
        public FirmwareVersion GetLatest()
        {
            // Entries with the downgrade flag set sort ahead of the rest, and only then does the
            // higher version win. Null when no current-type entry exists.
            return _data.Where(f => f.Type.IsCurrent())
                            .OrderByDescending(x => x.IsDowngrade)
                            .ThenByDescending(x => x.Version).FirstOrDefault()?.Version;
        }

        ///<summary>
        /// Returns a firmware with last type
        ///</summary>
        public FirmwareVersion GetLast()
        {
            // Takes the first last-type entry in insertion order, not the highest version.
            return _data.FirstOrDefault(f => f.Type.IsLast())?.Version;
        }

        ///<summary>
        /// Returns a firmware with custom type
        ///</summary>
        public FirmwareVersion GetCustom()
        {
            // Sorting by version number first makes this the highest custom version, not the first
            // one added.
            return _data.OrderByDescending(f => f.Version.VersionNumber).FirstOrDefault(f => f.Type.IsCustom())?.Version;
        }

        ///<summary>
        /// Builds debug description of all items contained in this collection
        ///</summary>
        public string DebugDescription()
        {
            var sb = new System.Text.StringBuilder();
            sb.AppendLine($"count={_data.Count}");
            foreach (var firmware in _data)
            {
                sb.AppendLine("---");
                sb.AppendLine(firmware.DebugDescription());
            }

            return sb.ToString();
        }
    }
}
