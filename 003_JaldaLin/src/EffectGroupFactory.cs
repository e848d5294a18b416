/*
 * Builds the fixed effect catalogue: each Init method creates a new EffectGroup with an id and a
 * localized title, adds new Effect objects to it one by one, and returns it.
 * EffectsRepository.Init calls each method once per Init. The 25 effect ids set across these
 * methods are all distinct, which matters because EffectsRepository.GetEffect stops at the first
 * group holding an id. In most effects Value equals EffectId; the random groups are the exception.
 * Properties an effect does not set keep whatever default Effect gives them.
 */
namespace JaldaLin
{
  public static class EffectGroupFactory
  {
    /// <summary>
    /// Both effects use ChaserConfig 136 and HasBackground; 143 differs from 141 by StrobeOverride,
    /// DefaultStrobe 5 and StrobePermission 2, and both carry Value 7 rather than their own id.
    /// </summary>
    public static EffectGroup InitRandomMoverWithBg()
    {
      // The group id equals the first effect's id here, as in the random, rainbow, fire, runner
      // and spiral groups.
      var group = new EffectGroup(141, Localization.Current.effect_group_random_moving_with_bg);
      var e = new Effect
      {
        EffectId = 141, Value = 7, Name = Localization.Current.effect_ramdom_with_background, StrobePermission = 3, ChaserEnabled = true,
        ChaserConfig = 136, DefaultStrobe = 0, ColorsCount = 4, HasBackground = true, BPMRange = 3
      };
      group.AddEffect(e);

      // Rebinding e creates a new Effect and leaves the one already passed to AddEffect unchanged.
      e = new Effect
      {
        EffectId = 143, Value = 7, Name = Localization.Current.effect_moving_strobe_with_background, StrobePermission = 2,
        ChaserEnabled = true, ChaserConfig = 136, DefaultStrobe = 5, ColorsCount = 4, HasBackground = true,
        StrobeOverride = true, BPMRange = 3
      };
      group.AddEffect(e);

      return group;
    }

    /// <summary>
    /// The same pair without background: 121 sets no ChaserConfig while its strobe twin 123 uses
    /// 129, and both use SpeedMode 0 and Value 7.
    /// </summary>
    public static EffectGroup InitRandomMover()
    {
      var group = new EffectGroup(121, Localization.Current.effect_group_random_moving);
      var e = new Effect
      {
        EffectId = 121, Value = 7, Name = Localization.Current.effect_moving_random, StrobePermission = 3, ChaserEnabled = true,
        DefaultStrobe = 0, ColorsCount = 4, HasBackground = false, SpeedMode = 0, BPMRange = 3
      };
      group.AddEffect(e);

      e = new Effect
      {
        EffectId = 123, Value = 7, Name = Localization.Current.effect_random_moving_strobe, StrobePermission = 2, ChaserEnabled = true,
        ChaserConfig = 129, DefaultStrobe = 5, ColorsCount = 4, HasBackground = false, StrobeOverride = true, SpeedMode = 0,
        BPMRange = 3
      };
      group.AddEffect(e);

      return group;
    }

    /// <summary>
    /// Effects 101, 102 and 104 take Values 0, 1 and 3 rather than their ids, and SpeedMode 2,
    /// which EffectsRepository.SpeedMode names Fade.
    /// </summary>
    public static EffectGroup InitRandomFade()
    {
      var group = new EffectGroup(101, Localization.Current.effect_group_random_simple);
      // ChaserEnabled is true in every random-group effect and false wherever it is set in the
      // rainbow, fire, runner, spiral, fade and static groups.
      var e = new Effect
      {
        EffectId = 101, Value = 0, Name = Localization.Current.effect_onecolor_random, StrobePermission = 3, ChaserEnabled = true,
        DefaultStrobe = 0, ColorsCount = 4, HasBackground = false, SpeedMode = 2, BPMRange = 3
      };
      group.AddEffect(e);

      e = new Effect
      {
        EffectId = 102, Value = 1, Name = Localization.Current.effect_twocolor_random, StrobePermission = 3, ChaserEnabled = true,
        DefaultStrobe = 0, ColorsCount = 4, HasBackground = false, SpeedMode = 2, BPMRange = 3
      };
      group.AddEffect(e);

      e = new Effect
      {
        EffectId = 104, Value = 3, Name = Localization.Current.effect_fourcolor_random, StrobePermission = 3, ChaserEnabled = true,
        DefaultStrobe = 0, ColorsCount = 4, HasBackground = false, SpeedMode = 2, BPMRange = 3
      };
      group.AddEffect(e);

      return group;
    }

    /// <summary>
    /// A single-effect group whose effect reuses the group id and title; ColorsCount is 0 and
    /// SpeedMode 3.
    /// </summary>
    public static EffectGroup InitRainbow()
    {
      var group = new EffectGroup(15, Localization.Current.effect_group_rainbow);
      var rainbow = new Effect
      {
        EffectId = 15, Value = 15, Name = Localization.Current.effect_group_rainbow, StrobePermission = 3, ChaserEnabled = false,
        ColorsCount = 0, HasBackground = false, SpeedMode = 3
      };
      group.AddEffect(rainbow);
      return group;
    }

    /// <summary>
    /// Like the rainbow group, one effect with the group's id and title, but with two colours.
    /// </summary>
    public static EffectGroup InitFire()
    {
      var group = new EffectGroup(16, Localization.Current.effect_group_fire);
      var fire = new Effect
      {
        EffectId = 16,
        Value = 16,
        Name = Localization.Current.effect_group_fire,
        StrobePermission = 3,
        ChaserEnabled = false,
        ColorsCount = 2,
        HasBackground = false,
        SpeedMode = 3
      };
      group.AddEffect(fire);
      return group;
    }

    /// <summary>
    /// The lone effect has a fixed English name rather than a localized one and sets only id, value
    /// and name.
    /// </summary>
    public static EffectGroup InitCustomAnimation()
    {
      var group = new EffectGroup(999, Localization.Current.layers_layered_effects);
      var b = new Effect
      {
        EffectId = 999,
        Value = 999,
        Name = "Layered effect 1",
      };
      group.AddEffect(b);
      return group;
    }

    /// <summary>
    /// Effects are added in the order 8, 9, 11, 10, 12 rather than by id, and none of them sets
    /// SpeedMode.
    /// </summary>
    public static EffectGroup InitRunner()
    {
      var group = new EffectGroup(8, Localization.Current.effect_group_runner);
      var a = new Effect
      {
        EffectId = 8,
        Value = 8,
        Name = Localization.Current.effect_simple,
        StrobePermission = 3,
        ChaserEnabled = false,
        ColorsCount = 2,
        HasBackground = false
      };
      group.AddEffect(a);
      var b = new Effect
      {
        EffectId = 9,
        Value = 9,
        Name = Localization.Current.effect_double,
        StrobePermission = 3,
        ChaserEnabled = false,
        ColorsCount = 2,
        HasBackground = false
      };
      group.AddEffect(b);
      var c = new Effect
      {
        EffectId = 11,
        Value = 11,
        Name = Localization.Current.effect_flag,
        StrobePermission = 3,
        ChaserEnabled = false,
        ColorsCount = 4,
        HasBackground = false
      };
      group.AddEffect(c);
      var d = new Effect
      {
        EffectId = 10,
        Value = 10,
        Name = Localization.Current.effect_twocolors,
        StrobePermission = 3,
        ChaserEnabled = false,
        ColorsCount = 3,
        HasBackground = false
      };
      group.AddEffect(d);
      var e = new Effect
      {
        EffectId = 12,
        Value = 12,
        Name = Localization.Current.effect_doubleflag,
        StrobePermission = 3,
        ChaserEnabled = false,
        ColorsCount = 3,
        HasBackground = false
      };
      group.AddEffect(e);
      return group;
    }

    /// <summary>
    /// Adds 14 (two colours) before 13 (four colours); SpeedMode is left unset.
    /// </summary>
    public static EffectGroup InitSpiral()
    {
      var group = new EffectGroup(14, Localization.Current.effect_group_spiral);
      var c = new Effect
      {
        EffectId = 14,
        Value = 14,
        Name = Localization.Current.effect_spiral2color,
        StrobePermission = 3,
        ChaserEnabled = false,
        ColorsCount = 2,
        HasBackground = false
      };
      group.AddEffect(c);
      var d = new Effect
      {
        EffectId = 13,
        Value = 13,
        Name = Localization.Current.effect_spiral4color,
        StrobePermission = 3,
        ChaserEnabled = false,
        ColorsCount = 4,
        HasBackground = false
      };
      group.AddEffect(d);
      return group;
    }

    /// <summary>
    /// Group id 7 holds effects 4 to 7, so the group id is also the id of its last effect; all four
    /// take four colours.
    /// </summary>
    public static EffectGroup InitFade()
    {
      var group = new EffectGroup(7, Localization.Current.effect_group_fade);
      var a = new Effect
      {
        EffectId = 4,
        Value = 4,
        Name = Localization.Current.effect_fade1color,
        StrobePermission = 3,
        ChaserEnabled = false,
        ColorsCount = 4,
        HasBackground = false
      };
      group.AddEffect(a);
      var b = new Effect
      {
        EffectId = 5,
        Value = 5,
        Name = Localization.Current.effect_fade2colors,
        StrobePermission = 3,
        ChaserEnabled = false,
        ColorsCount = 4,
        HasBackground = false
      };
      group.AddEffect(b);
      var c = new Effect
      {
        EffectId = 6,
        Value = 6,
        Name = Localization.Current.effect_fade3colors,
        StrobePermission = 3,
        ChaserEnabled = false,
        ColorsCount = 4,
        HasBackground = false
      };
      group.AddEffect(c);
      var d = new Effect
      {
        EffectId = 7,
        Value = 7,
        Name = Localization.Current.effect_fade4colors,
        StrobePermission = 3,
        ChaserEnabled = false,
        ColorsCount = 4,
        HasBackground = false
      };
      group.AddEffect(d);
      return group;
    }

    /// <summary>
    /// Group id 3 holds effects 0 to 3, with ColorsCount rising from 1 to 4 and SpeedMode 1, which
    /// EffectsRepository.SpeedMode names Disabled.
    /// </summary>
    public static EffectGroup InitStatic()
    {
      var group = new EffectGroup(3, Localization.Current.effect_group_static);
      var a = new Effect
      {
        EffectId = 0,
        Value = 0,
        Name = Localization.Current.effect_static1color,
        StrobePermission = 3,
        ChaserEnabled = false,
        ColorsCount = 1,
        HasBackground = false,
        SpeedMode = 1
      };
      group.AddEffect(a);
      var b = new Effect
      {
        EffectId = 1,
        Value = 1,
        Name = Localization.Current.effect_static2colors,
        StrobePermission = 3,
        ChaserEnabled = false,
        ColorsCount = 2,
        HasBackground = false,
        SpeedMode = 1
      };
      group.AddEffect(b);
      var c = new Effect
      {
        EffectId = 2,
        Value = 2,
        Name = Localization.Current.effect_static3colors,
        StrobePermission = 3,
        ChaserEnabled = false,
        ColorsCount = 3,
        HasBackground = false,
        SpeedMode = 1
      };
      group.AddEffect(c);
      var d = new Effect
      {
        EffectId = 3,
        Value = 3,
        Name = Localization.Current.effect_static4colors,
        StrobePermission = 3,
        ChaserEnabled = false,
        ColorsCount = 4,
        HasBackground = false,
        SpeedMode = 1
      };
      group.AddEffect(d);
      return group;
    }
  }
}
