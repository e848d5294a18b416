/*
 * Image that reloads its source only when the name changes or no source is set. A null or empty
 * name leaves the current image unchanged.
 */
namespace JaldaLin
{
    public class SelmerelImage : Image
    {
        private string _prevName;

        public void SetImage(string name)
        {
            if (string.IsNullOrEmpty(name))
                return;

            if (_prevName != name || Source == null)
            {
                _prevName = name;
                Source = ResourceHelper.GetImageSource(name);
            }
        }
    }
}
