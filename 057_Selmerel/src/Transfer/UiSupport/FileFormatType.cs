namespace Selmerel.Transfer.UiSupport;

/// <summary>
/// File formats a reader can be marked for with <see cref="ReaderForAttribute"/>.
/// </summary>
internal enum FileFormatType
{
    Json
}
