/*
 * Classifies a file for import by reading it twice: first as a settings backup, then as firmware
 * whose product is looked up in the repository. Exceptions from either read are swallowed. A file
 * that yields no firmware source is treated as settings, so every result Detect returns passes
 * Result.IsValid.
 */
namespace JaldaLin
{
    public static class ImportDetector
    {
        static public Result Detect(string path)
        {
            var result = new Result();

            try
            {
                using var inpstm = File.OpenRead(path);
                var info = BackupManager.ReadXml(inpstm);
                result.IsSettings = info != null;
                // A runtime backup is only recognized inside a settings backup.
                result.IsRuntime = result.IsSettings && info!.IsRuntimeBackup;
            }
            catch { }

            if (result.IsSettings)
                return result;

            // Probe for firmware.
            try
            {
                using var inpstm = File.OpenRead(path);
                var f = LegacyUpdater.Current.ProbeUpdateForImport(inpstm);

                var product = ProductRepository.GetProduct(f.ProdId, f.HwRev);
                if (product != null)
                {
                    var source = new FirmwareSource
                    {
                        Type = FirmwareType.byData, // it's imported as data
                        Value = path,
                        Prefix = product.GetImportPrefix(),
                        Version = f.Version,
                        Key = new ProductKey(product.Key.ProdId, product.Key.HwRev)
                    };

                    result.Source = source;
                }
            }
            catch { }

            if (result.Source == null)
            {
                result.IsSettings = true;
            }

            return result;
        }

        public class Result
        {
            public bool IsSettings;
            public bool IsRuntime;
            public FirmwareSource? Source;

            /// <summary>
            /// A null result is never valid.
            /// </summary>
            public static bool IsValid(Result? r) => r != null && (r.IsSettings || r.Source != null);
        }
    }
}
