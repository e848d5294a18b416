using System;

namespace Selmerel.Core
{
    using System.ComponentModel.DataAnnotations;

    /// <summary>
    /// Batch approve or reject of access requests for the admin inbox.
    /// </summary>
    public class RCARequestsUpdateBody
    {
        /// <summary>
        /// Gets or sets the user id of the user approving the request.
        /// </summary>
        public long CurrentUserId { get; set; }

        /// <summary>
        /// Gets or sets the user name of the user approving the request.
        /// </summary>
        public string CurrentUserName { get; set; }

        /// <summary>
        /// Gets or sets the collection of ids of requests to approve or reject.
        /// </summary>
        [Required(ErrorMessage = "Id(s) are required.")]
        [MinLength(1, ErrorMessage = "Id(s) parameter must have a minimum length of 1.")]
        [MaxLength(10, ErrorMessage = "Id(s) parameter must have a maximum length of 10.")]
        [ArrayValidation(ErrorMessage = "Id(s) can't be negative.")]
        public int[] IdsToApprove { get; set; }

        /// <summary>
        /// Gets or sets the expiration date.
        /// </summary>
        public DateTime ExpirationDate { get; set; }

        /// <summary>
        /// Gets or sets the tab to filter the requests for admin inbox.
        /// </summary>
        [Required(ErrorMessage = "Tab field is required.")]
        public string Tab { get; set; }

        /// <summary>
        /// Gets or sets the date to approve the requests for admin inbox.
        /// </summary>
        [Required(ErrorMessage = "Date is required.")]
        [DateValidation(ErrorMessage = "Incorrect Date.")]
        public DateTime Date { get; set; }
    }
}
