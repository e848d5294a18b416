/*
 * Maps each LayerFx value to its localized display name in the current language, with None shown
 * as an empty string.
 */
namespace JaldaLin
{
  public static class LayerFxExtension
  {
    public static string GetName(this LayerFx fx)
    {
      switch (fx)
      {
        case LayerFx.Chaser:
          return Localization.Current.layers_fx_chaser;
        case LayerFx.Fire:
          return Localization.Current.layers_fx_fire;
        case LayerFx.Fireworks:
          return Localization.Current.layers_fx_fireworks;
        case LayerFx.Fluorescent:
          return Localization.Current.layers_fx_fluorescent;
        case LayerFx.Gradient:
          return Localization.Current.layers_fx_gradient;
        case LayerFx.Paparazzi:
          return Localization.Current.layers_fx_paparazzi;
        case LayerFx.Police:
          return Localization.Current.layers_fx_police;
        case LayerFx.RandomColor:
          return Localization.Current.layers_fx_random_color;
        case LayerFx.TV:
          return Localization.Current.layers_fx_tv; 
        case LayerFx.Welding:
          return Localization.Current.layers_fx_welding;
        case LayerFx.Zebra:
          return Localization.Current.layers_fx_zebra; 
        case LayerFx.None:
          return string.Empty;
      }
      // A value without a case, such as an undefined number cast to LayerFx, falls back to the
      // enum's ToString text, which for an undefined number is its digits.
      return fx.ToString();
    }
  }
}
