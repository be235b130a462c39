/*
 * Declares the dialogs through which callers show messages and ask the user for confirmations,
 * text and file paths, plus a Lock and Unlock pair around interaction.
 */
using System;
using System.Threading.Tasks;

using Cyteno.CamProps.Services;

namespace Cyteno.CalriRex.Services
{
    public interface IUserInteractionService
    {
        Task ShowMessageAsync(string title, string message, string? closeButtonLabel = null);

        Task<string?> GetStringAsync(string title, string message, string inputFieldLabelText, string? submitButtonText = null, string? defaultValue = null);

        /// <summary>
        /// The validator receives the entered text and returns whether the check failed, together
        /// with the message to show in that case.
        /// </summary>
        Task<string?> GetStringAsync((string Title, string Message, string InputFieldLabelText, string SubmitButtonText) texts, Func<string?, (bool CheckFailed, string CheckFailedMessage)> validator, string? defaultValue = null);

        Task<string?> GetFilePathAsync(string title, bool mustExist, string filter = "", string? defaultValue = null);

        Task<bool> ConfirmAsync(string title, string question, string confirmButtonText, string? additionalNotes = null);

        /// <summary>
        /// Returns the three-way ConfirmationDialogResult instead of a bool, so Cancel is kept
        /// apart from No.
        /// </summary>
        Task<ConfirmationDialogResult> AskForYesNoCancel(string title, string question, string yesButtonText, string noButtonText, string? additionalNotes = null);
        
        void Lock();

        void Unlock();
    }
}
