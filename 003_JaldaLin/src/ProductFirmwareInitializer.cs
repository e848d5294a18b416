/*
 * Fills product firmware collections from resource names that match a product's pattern and from
 * .FR2 files in a directory. Each entry is parsed into a FirmwareSource, wrapped in a
 * ProductFirmware and kept only if its version type suits the region fixed at construction. The
 * collection's Add ignores a repeat of version and type, so ResetProductFirmwares is needed before
 * the same sources can be loaded again.
 */
using System.Linq;

namespace JaldaLin
{
    public class ProductFirmwareInitializer
    {
        /// <summary>
        /// Region-specific version type; AddProductFirmware drops firmware whose version type is
        /// neither None nor this value.
        /// </summary>
        private readonly VersionType _currentRegionVersionType;
        public ProductFirmwareInitializer(RadioFreqRegion region)
        {
            _currentRegionVersionType = FirmwareVersion.GetFirmwareTypeFromRegion(region);
        }

        public void ResetProductFirmwares(Product product)
        {
            product.Firmwares.Clear();
        }

        public void InitProductResources(Product product, System.Collections.Generic.IEnumerable<string> allResources)
        {
            var resources = GetProductResourcesByPattern(product.FirmwarePattern, allResources);
            if ( !resources.Any() ) return;

            if ( product.HasTalkback )
            {
                var _ = resources.Count();
            }

            var sources = new System.Collections.Generic.List<FirmwareSource>();

            foreach ( var resource in resources )
            {
                var source = FirmwareSourceFactory.Parse(FirmwareType.ResourceCustom, resource);
                sources.Add(source);
            }

            if ( !sources.Any() )
            {
                System.Diagnostics.Debugger.Break();
                return;
            }

            // Every resource starts as ResourceCustom, and the greatest source by FirmwareSource's
            // own ordering is promoted to ResourceCurrent, so exactly one resource from this call
            // becomes current.
            sources.Max().Type = FirmwareType.ResourceCurrent;

            foreach ( var source in sources )
            {
                var firmware = new ProductFirmware(product, source) { Value = source.Value };
                AddProductFirmware(product, firmware);
            }
        }

        public void InitFiles(string path, FirmwareType type)
        {
            var directory = new System.IO.DirectoryInfo(path);
            if ( !directory.Exists ) return;

            // Only the top directory is searched, and a missing directory leaves every collection
            // unchanged.
            var firmwares = directory.GetFiles("*.FR2");

            foreach ( var fw in firmwares )
            {
                var source = FirmwareSourceFactory.Parse(type, fw.Name);

                var product = ProductRepository.FindProductByPrefix(source.Prefix);
                if ( product != null )
                {
                    // Unlike resources, which keep the resource name, file entries store the full
                    // path as Value; files whose prefix names no known product are skipped.
                    var firmware = new ProductFirmware(product, source) { Value = fw.FullName };
                    AddProductFirmware(product, firmware);
                }
            }
        }

        private void AddProductFirmware(Product product, ProductFirmware firmware)
        {
            try
            {
                var versionType = firmware.Version.Type;
                // VersionType.None marks region-neutral firmware and is always accepted. Any
                // exception is caught here, so one bad entry does not stop the caller's loop over
                // the rest.
                if ( versionType == VersionType.None || versionType == _currentRegionVersionType )
                {
                    product.Firmwares.Add(firmware);
                }
            }
            catch ( System.Exception )
            {
                System.Diagnostics.Debugger.Break();
            }
        }

        private System.Collections.Generic.IEnumerable<string> GetProductResourcesByPattern(string pattern, System.Collections.Generic.IEnumerable<string> resources)
        {
            var productResources = new System.Collections.Generic.List<string>();

            foreach ( var resource in resources )
            {
                if ( System.Text.RegularExpressions.Regex.Match(resource, pattern).Success )
                {
                    productResources.Add(resource);
                }
            }

            return productResources;
        }

    }
}
