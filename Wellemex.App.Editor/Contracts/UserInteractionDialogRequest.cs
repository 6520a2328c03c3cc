/*
 * Carries the kind, title and message of a dialog shown through IUserInteractionService.
 */
using System;

namespace Wellemex.App.Editor.Contracts
{
    public class UserInteractionDialogRequest
    {
        /// <summary>
        /// Each mixed-case name aliases an upper-case one with the same value, so YesNo == YES_NO.
        /// </summary>
        public enum REQUEST_TYPE
        {
            YES_NO,
            OK,
            OK_CANCEL,
            // The same kinds as the shared screens spell them.
            YesNo = YES_NO,
            Ok = OK,
            OkCancel = OK_CANCEL
        }

        /// <summary>
        /// Private setters, set only by the constructor.
        /// </summary>
        public REQUEST_TYPE Type { get; private set; }
        public string Title { get; private set; }
        public string Message { get; private set; }

        public UserInteractionDialogRequest(REQUEST_TYPE type, string title, string message)
        {
            Type = type;
            Title = title;
            Message = message;
        }
    }
}
