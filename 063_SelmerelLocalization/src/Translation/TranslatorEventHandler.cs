/*
 * Declares the delegate type that a provider's Progress property holds.
 */
namespace Selmerel.Localization.Translation;

public delegate void TranslatorEvent(TranslatorEventArgs args);
