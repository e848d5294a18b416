using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.Models;

/// <summary>
/// Adds the layout generation choice to the base file writer options.
/// </summary>
public class JsonWriterOptions : FileWriterOptions
{
  public JsonWriterOptions()
  {
  }

  public JsonWriterOptions(JsonWriterOptions other) : base(other)
  {
    // A null source leaves the default, as in the base copy constructor.
    if (other != null)
      LayoutGenerateOption = other.LayoutGenerateOption;
  }

  public LayoutGenerateOption LayoutGenerateOption { get; set; }
}
