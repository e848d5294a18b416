/*
 * Decides from an activity string whether a user has been idle for more than 60 minutes. Parsing
 * errors are caught and turned into an error response, so IsUserInactive returns false instead of
 * throwing.
 */
using Selmerel.Core;
using System;

namespace Selmerel.DataTransfer.Server.Components.Python
{
    public class UserInactivityChecker
    {
        public bool IsUserInactive(string activity)
        {
            var inactivityMinutes = GetInactivityMinutes(activity);

            if (inactivityMinutes.ResponseType != CommandResponseType.Success)
                return false;
            
            int minutes = inactivityMinutes.Result; 
            // The comparison is strict: 60 minutes idle returns false, 61 returns true.
            return minutes > 60;
        }

        private Response<int> GetInactivityMinutes(string activity)
        {
            try
            {
                // Reads the "last_activity" value out of the activity text; any failure here or in
                // the minute calculation goes to the catch block below.
                var lastActivityTime = activity.ParseLastActivityTime("last_activity");
                return new Response<int>()
                {
                    Result = lastActivityTime.CalculateInactivityMinutes(),
                    ResponseType = CommandResponseType.Success
                };
            }
            catch (Exception e)
            {
                // A Result of -1 is returned with the error response, but callers check
                // ResponseType first and never use it.
                return new Response<int>()
                {
                    Result = -1,
                    ResponseType = CommandResponseType.Error,
                    ErrorInfo = new ErrorInfo(e)
                };
            }
        }
    }
}
