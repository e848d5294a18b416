namespace Selmerel.Transfer;

/// <summary>
/// A cache holding several reusable items per file path.
/// </summary>
internal interface IFileCacheMultipleItems<T>
{
    void Add(string fileName, T item);

    T Borrow(string fileName);

    void Return(string fileName, T item);

    void Clear();
}
