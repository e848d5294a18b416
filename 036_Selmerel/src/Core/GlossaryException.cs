/*
 * Exceptions for glossary operations; the term-not-found and term-exists types format a localized
 * message around the term.
 */
using System;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Core
{
    public class GlossaryException : Exception
    {
        public GlossaryException(string message) : base(message)
        {
        }

        public GlossaryException(string message, Exception exception) : base(message, exception)
        {
        }
    }

    /// <summary>
    /// Derives from ResourceCatalogException, not GlossaryException, so a catch for
    /// GlossaryException does not catch it; the same holds for the already-exists type.
    /// </summary>
    public class GlossaryTermNotFoundException : ResourceCatalogException
    {
        public GlossaryTermNotFoundException(string term) : base(GetMessage(term))
        {
        }

        /// <summary>
        /// Static because it runs in the base-constructor argument, before the instance exists.
        /// </summary>
        private static string GetMessage(string term)
        {
            return string.Format(Messages.GlossaryTermNotFound.Text, term);
        }
    }

    public class GlossaryTermAlreadyExistException : ResourceCatalogException
    {
        public GlossaryTermAlreadyExistException(string term) : base(GetMessage(term))
        {
        }

        private static string GetMessage(string term)
        {
            return string.Format(Messages.GlossaryTermAlreadyExist.Text, term);
        }
    }
}
