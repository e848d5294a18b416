/*
 * Keeps the groups from EffectGroupFactory in a dictionary keyed by a fixed English label and
 * answers lookups by effect id across all groups. Init must run before any lookup, since _repo
 * stays null until then; calling Init again replaces every group with fresh objects.
 */
using System;
using System.Collections.Generic;

namespace JaldaLin
{
  public static class EffectsRepository
  {
    private static Dictionary<string, EffectGroup> _repo;

    /// <summary>
    /// Values of Effect.SpeedMode: 1 for effects without speed (the static colours, which take a
    /// crossfade instead), 2 for the random fades, whose speed is a fade-in time.
    /// </summary>
    public static class SpeedMode
    {
      public const int Disabled = 1;
      public const int Fade = 2;
    }

    static EffectsRepository()
    {
    }

    public static void Init()
    {
      _repo = new Dictionary<string, EffectGroup>();
      _repo["Static"] = EffectGroupFactory.InitStatic();
      _repo["Fade"] = EffectGroupFactory.InitFade();
      _repo["Spiral"] = EffectGroupFactory.InitSpiral();
      _repo["Runner"] = EffectGroupFactory.InitRunner();
      _repo["Fire"] = EffectGroupFactory.InitFire();
      _repo["Rainbow"] = EffectGroupFactory.InitRainbow();
      _repo["Layered Effects"] = EffectGroupFactory.InitCustomAnimation();
      _repo["Random fade"] = EffectGroupFactory.InitRandomFade();
      _repo["Random mover"] = EffectGroupFactory.InitRandomMover();
      _repo["Random mover with background"] = EffectGroupFactory.InitRandomMoverWithBg();
    }

    public static Effect GetEffect(int effectId)
    {
      // A missed id yields a new blank Effect, not null, so a miss cannot be found by a null
      // check; GetGroup instead returns null.
      var e = new Effect();
      // Groups are searched in dictionary enumeration order, and the first group holding the id
      // wins.
      foreach (var group in _repo.Values)
      {
        var effect = group.GetEffect(effectId);
        if (effect == null)
          continue;
        e = effect;
        break;
      }

      return e;
    }

    public static IEnumerable<EffectGroup> GetGroups()
    {
      return _repo.Values;
    }

    public static EffectGroup GetGroup(int effectId)
    {
      foreach (var g in _repo.Values)
      {
        if (g.Contains(effectId))
        {
          return g;
        }
      }

      return null;
    }
  }
}
