/*
 * Checks a User's name and email before it is saved. It shows an error box for the first problem
 * found and returns false, or returns true when both pass. The trimmed name is checked first, so
 * at most one message appears per call.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    internal class UserValidator
    {
        public UserValidator(User user)
        {
            User = user;
        }
        public User User { get; }

        public bool ValidateUser()
        {
            var name = User.Name?.Trim();
            var emailAddress = User.EmailAddress;

            return ReturnErrorsIfAny(name, emailAddress);
        }

        private bool ReturnErrorsIfAny(string name, string emailAddress)
        {
            if (!ValidateName(name))
            {
                return false;
            }

            // The email is not trimmed, unlike the name.
            if (!emailAddress.IsValidEmail())
            {
                InfoBoxWPF.ShowError(Messages.InvalidEmailAddress.Text);
                return false;
            }

            return true;
        }

        private bool ValidateName(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                InfoBoxWPF.ShowError(Messages.NameIsEmpty.Text);
                return false;
            }
            
            // char.IsLetterOrDigit accepts Unicode letters, so "José2" passes while "john doe"
            // fails on the space. Spaces at either end were already trimmed away.
            if (name.Any(chars => !char.IsLetterOrDigit(chars)))
            {
                InfoBoxWPF.ShowError(Messages.NameContainsAlphaNumericCharacters.Text);
                return false;
            }

            return true;
        }
    }
}
