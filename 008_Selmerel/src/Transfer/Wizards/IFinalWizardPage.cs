/*
 * Events a final page raises when its run, verify or save links are clicked.
 */
using System;

namespace Selmerel.Transfer.Wizards;

internal interface IFinalWizardPage
{
    event EventHandler RunLinkClicked;

    event EventHandler VerifyLinkClicked;

    event EventHandler SaveLinkClicked;
}
