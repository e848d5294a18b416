/*
 * Defines the full-text search exception family: a base taking a message and an optional inner
 * exception, and three subclasses whose messages come from localized Messages text at construction
 * time.
 */
using System;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Core
{
    public class FullTextSearchException : Exception
    {
        public FullTextSearchException(string message) : base(message)
        {
        }

        public FullTextSearchException(string message, Exception exception) : base(message, exception)
        {
        }
    }

    /// <summary>
    /// NullFullTextSearch throws this from every operation, so a handler for
    /// FullTextSearchException also catches it.
    /// </summary>
    public class FullTextSearchNotReadyException : FullTextSearchException
    {
        public FullTextSearchNotReadyException() : base(Messages.FTSNotReady.Text)
        {
        }
    }

    public class FullTextSearchIndexingError : FullTextSearchException
    {
        public FullTextSearchIndexingError()
            : base(Messages.AdvancedSearchCouldNotIndexTheFollowingFiles.Text)
        {
        }
    }

    public class AdvancedSearchDatabaseDeletedException : FullTextSearchException
    {
        public AdvancedSearchDatabaseDeletedException() : base(Messages.AdvancedSearchDatabaseDeletedMessage.Text)
        {
        }
    }
}
