/*
 * Derives a light's status from how long ago it last reported, and its capabilities from its
 * product id. OnlineAge counts whole seconds since UpdatedAt on the millisecond
 * Environment.TickCount clock, and the status checks compare that age to fixed thresholds.
 */
using System;

namespace JaldaLin
{
  [ProductDefinition]
  public static class ILightExtensions
  {
    public static bool IsOnline(this ILight light)
    {
      // A light counts as online within 100 s of its last update, or later while Retries is still
      // below 3.
      return light.OnlineAge() <= 100 || light.Retries < 3;
    }

    public static bool IsVisible(this ILight light)
    {
      // Between 600 s and 1800 s a light is neither visible nor yet due for deletion.
      return light.OnlineAge() <= 600;
    }

    public static bool ToDelete(this ILight light)
    {
      return light.OnlineAge() > 1800;
    }

    public static int OnlineAge(this ILight light)
    {
      return (int) ((Environment.TickCount - light.UpdatedAt) / 1000L);
    }

    public static bool HasPwm(this ILight light)
    {
      // Only the four listed product ids report PWM; any other id, unknown ones included, gives
      // false.
      var prodId = (SelmerelProductId)light.ProdId;
      switch (prodId)
      {
        case SelmerelProductId.DISCOLUX:
        case SelmerelProductId.ZIP:
        case SelmerelProductId.WASH:
        case SelmerelProductId.BANG:
          return true;
      }

      return false;
    }

    public static bool HasTheftAlarm(this ILight light)
    {
      // The inverse rule: every product has a theft alarm except the three listed ids.
      var prodId = (SelmerelProductId)light.ProdId;
      switch (prodId)
      {
        case SelmerelProductId.NYX: 
        case SelmerelProductId.OBSCURA:
        case SelmerelProductId.OBSCURA_4:
          return false;
      }

      return true;
    }

    public static bool IsNyxWithPowerStation(this ILight light)
    {
      // A battery level from 1 to 100 counts; 0 or anything above 100 does not.
      return light.ProdId == (int)SelmerelProductId.NYX && light.BatteryLevel > 0 && light.BatteryLevel <= 100;
    }

    public static bool IsFresnel(this ILight light)
    {
      return light.ProdId == (int)SelmerelProductId.LEO ||
             light.ProdId == (int)SelmerelProductId.LEO_WITH_EFFECTS ||
             light.ProdId == (int)SelmerelProductId.LEO_COMPACT ||
             light.ProdId == (int)SelmerelProductId.NORD;
    }

    public static bool IsLeoFresnel(this ILight light)
    {
      return light.ProdId == (int) SelmerelProductId.LEO;
    }

    public static bool HasOutputGain(this ILight light)
    {
      return light.ProdId == (int) SelmerelProductId.BARO_WAND;
    }
  }
}
