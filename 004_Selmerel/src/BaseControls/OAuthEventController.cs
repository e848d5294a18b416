/*
 * Provides one process-wide event hub for OAuth-related notifications. Lazy creates the single
 * instance on first access, and the private constructor prevents any other instance. Each public
 * method raises one parameterless event, and raising an event with no subscribers does nothing.
 */
using System;

namespace Selmerel.BaseControls
{
    public class OAuthEventController
    {
        private OAuthEventController() { }

        static readonly Lazy<OAuthEventController> OAuthController =
            new Lazy<OAuthEventController>(() => new OAuthEventController());

        public static OAuthEventController GetCurrentInstance()
        {
            return OAuthController.Value;
        }

        public event AuthenticationModeChanged OnAuthModeChanged;

        public event SaveClusterSettings OnSaveClusterSettings;

        public event PerformActionBeforeSavingClusterSettings OnPerformActionBeforeSavingClusterSettings;

        public delegate void AuthenticationModeChanged();

        public delegate void SaveClusterSettings();

        public delegate void PerformActionBeforeSavingClusterSettings();

        public void ChangedAuthenticationMode()
        {
            OnAuthModeChanged?.Invoke();
        }

        public void SaveClusterSettingsInstance()
        {
            OnSaveClusterSettings?.Invoke();
        }

        public void PerformPreSavePrerequisiteAction()
        {
            OnPerformActionBeforeSavingClusterSettings?.Invoke();
        }
    }
}
