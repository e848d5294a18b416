/*
 * Turns index.txt text into firmware sources carrying product keys. Each nonblank line that
 * doesn't start with # is parsed by FirmwareSourceFactory, and AssignSourcesProducts then keeps
 * one source per product.
 */
namespace JaldaLin;

public static class IndexTxtParser
{
    private const string TAG = "Downloads/IndexTxtParser";

    static IEnumerable<string> GetContent(string text = null)
    {
        if (text == null)
        {
            text = DownloadsTestData.CurrentIndexTxt;
        }

        // Splitting on '\n' alone is enough because Parse trims each line, which also removes a
        // trailing '\r'.
        return text.Split(new char[] { '\n' }, StringSplitOptions.None);
    }

    public static IEnumerable<FirmwareSource> Parse(string text = null, FirmwareType firmwareType = default)
    {
        var result = new List<FirmwareSource>();

        var lines = GetContent(text);
        foreach (var line in lines)
        {
            var fileName = line.Trim();
            if (string.IsNullOrEmpty(fileName))
                continue;

            if (fileName.StartsWith("#"))
                continue;

            var entry = FirmwareSourceFactory.Parse(firmwareType, fileName);
            result.Add(entry);
        }

        result = AssignSourcesProducts(result).ToList();

        return result;
    }

    static IEnumerable<FirmwareSource> AssignSourcesProducts(IEnumerable<FirmwareSource> sources)
    {
        Logger.Info(TAG, "");

        var entries = new List<FirmwareSource>();
        var keys = new Dictionary<ProductKey, string>();

        foreach (var source in sources)
        {
            var product = ProductRepository.FindProductByPrefix(source.Prefix);
            // Sources whose prefix matches no product are dropped.
            if (product == null)
            {
                Logger.Warn(TAG, "product == null");
                continue;
            }

            // The first source for a product wins. Each later one is dropped and overwrites
            // DownloadManager.ErrorMessage, so only the last duplicate is reported. In the test
            // data, the two AX3 lines collide if both map to the same product.
            if (keys.ContainsKey(product.Key))
            {
                string errorMessage = $"Multiple entries found for {product.Name}/{source.Type}: {source.Value} and {keys[product.Key]}";
                Logger.Warn(TAG, $"errorMessage:{errorMessage}");
                DownloadManager.ErrorMessage = errorMessage;
            }
            else
            {
                keys.Add(product.Key, source.Value);

                source.Key = new ProductKey(product.Key.ProdId, product.Key.HwRev);
                entries.Add(source);
            }
        }

        return entries;
    }
}

public class IndexTxtParserException(string message) : Exception(message)
{
}
