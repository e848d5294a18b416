public enum APIProductType
{
    All,
    Mine
}
