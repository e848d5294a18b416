/*
 * Narrows the enum combo to data provider values and marks each shown provider as not licensed,
 * not installed or preview. These marks are stripped again when the selected value is read back.
 * The filtered list leaves out CommandLine, and it shows unreleased providers only under a QA or
 * experimental package.
 */
using System;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.WindowsControls
{
    public class ProviderEnumComboBoxWPF : EnumComboBoxWPF
    {
        protected override void SelectValue()
        {
            SelectedItem = EnumProcessor.GetDescription(_EnumType, _EnumValue);
            if (SelectedItem is null)
            {
                // When the plain description is not an item, the same description with a "
                // (Preview)" suffix is tried.
                SelectedItem = EnumProcessor.GetDescription(_EnumType, _EnumValue) + " (Preview)";
            }
        }

        protected override void FilterCombo()
        {
            Items.Clear();
            foreach (object filterItem in EnumFilter)
            {
                var enumName = EnumProcessor.GetName(_EnumType, filterItem);

                if (enumName == DataProviderType.CommandLine.ToString())
                {
                    continue;
                }

                var description = EnumProcessor.GetDescription(_EnumType, filterItem);

                if (!JaldaLinContext.Client.DbProviders.IsProviderNotReleased(enumName) ||
                    JaldaLinContext.Client.LicenseManager.CurrentPackage.IsQaOrExperimental)
                {
                    // Only the first failing check adds a suffix, checked in the order licensed,
                    // installed, preview.
                    if (!JaldaLinContext.Client.DbProviders.IsProviderLicensed(enumName))
                    {
                        description += Strings.NotLicensed;
                    }
                    else if (!JaldaLinContext.Client.DbProviders.IsProviderInstalled(enumName))
                    {
                        description += Strings.NotInstalled;
                    }
                    else if (JaldaLinContext.Client.DbProviders.IsProviderPreview(enumName))
                    {
                        description += Strings.Preview;
                    }

                    if(!string.IsNullOrWhiteSpace(description))
                        Items.Add(description);
                }

            }
        }

        public override Enum CurrentEnumValue
        {
            get
            {
                if (SelectedItem is null)
                    return null;

                string description = SelectedItem.ToString();

                if (description.Contains("("))
                {
                    // Cuts at the first '(' and drops the character before it, taken to be a
                    // space. For "Foo (Preview)" the '(' is at index 4, so Substring(0, 3) gives
                    // "Foo".
                    description = description.Substring(0, description.IndexOf('(') - 1);
                }

                object enumValue = EnumProcessor.GetValueForDescription(_EnumType, description);
                return (Enum)System.Enum.ToObject(_EnumType, enumValue);
            }
            set
            {
                // Setting still selects through SelectValue, which in this class also tries the
                // preview suffix.
                base.CurrentEnumValue = value;
            }
        }
    }
}
