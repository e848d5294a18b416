namespace Selmerel.Localization
{
    public class LocWizardPages : LocNamedObjectList<LocWizardPageDesc>
    {
        public static LocWizardPages LoadFromResource()
        {
            // The resource name must match the embedded file's namespace-qualified path, or
            // loading fails at startup.
            return (LocWizardPages)LoadFromResource("Selmerel.Localization.WizardPages.wizardpages.xml",
                "Wizard Pages", typeof(LocWizardPages));
        }
    }
}
