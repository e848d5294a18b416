/*
 * Layout for REST parameter records; its factory methods create RestParamLayout instances and
 * RestParamLayoutField fields, each field carrying a parameter location type.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
  public class RestParamLayout : BaseLayout
  {
    public override RecordType RecordType => RecordType.RestParam;

    public override BaseField CreateField()
    {
      return new RestParamLayoutField();
    }

    public override BaseLayout CreateLayout()
    {
      return new RestParamLayout();
    }

  }

  public class RestParamLayoutField : BaseField
  {
    public RestParameterLocationType LocationType { get; set; }
  }
}
