/*
 * Maps the project's RestMethod values onto RestSharp's Method and says which verbs allow
 * pagination: only Get and Post.
 */
using RestSharp;
using System;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Core
{
    public static class RestMethodExtensionMethods
    {
        public static Method GetMethod(this RestMethod restMethod)
        {
            switch (restMethod)
            {
                case RestMethod.Get: return Method.Get;
                case RestMethod.Put: return Method.Put;
                case RestMethod.Post: return Method.Post;
                case RestMethod.Delete: return Method.Delete;
                case RestMethod.Patch: return Method.Patch;
                // Any value without a case here throws, using the localized InvalidMethodP01 text
                // formatted with that value.
                default: throw new Exception(String.Format(Messages.InvalidMethodP01.Text, restMethod));
            }
        }

        public static bool SupportsPagination(this RestMethod method)
        {
            return method == RestMethod.Get || method == RestMethod.Post;
        }
    }
}
