/*
 * Builds InteractionDialog instances for messages, text input, confirmations and yes/no/cancel
 * questions. It shows them through IModalDialogService and maps the index of the clicked button to
 * each method's result. Buttons are passed in order, so index 0 is always the confirming or
 * submitting button, and Cancel comes last where one is given. File paths come from an open or a
 * save dialog, and Lock and Unlock pass straight to the application window provider.
 */
using System;
using System.Threading.Tasks;
using Cyteno.CalriRex.Services;
using Cyteno.CamProps.Windows;
using Microsoft.Win32;

namespace Cyteno.CamProps.Services;

/// <summary>
/// Asks the user through InteractionDialog and the file dialogs, all shown modally over the
/// application window.
/// </summary>
public class UserInteractionService : IUserInteractionService
{
    private const string CancelButtonText = "Cancel";

    private readonly IModalDialogService _modalDialogService;
    private readonly IApplicationWindowProvider _applicationWindowProvider;

    public UserInteractionService( IModalDialogService modalDialogService, IApplicationWindowProvider applicationWindowProvider )
    {
        _modalDialogService = modalDialogService;
        _applicationWindowProvider = applicationWindowProvider;
    }

    public async Task ShowMessageAsync( string title, string message, string? closeButtonLabel = null )
    {
        await ShowAsync( new InteractionDialog( title, message, null, null, null, closeButtonLabel ?? "Close" ) );
    }

    public Task<string?> GetStringAsync( string title, string message, string inputFieldLabelText, string? submitButtonText = null, string? defaultValue = null )
    {
        // This validator never fails, so any text, empty included, can be submitted.
        return GetStringAsync( ( title, message, inputFieldLabelText, submitButtonText ?? "OK" ), _ => ( false, string.Empty ), defaultValue );
    }

    public async Task<string?> GetStringAsync( (string Title, string Message, string InputFieldLabelText, string SubmitButtonText) texts, Func<string?, (bool CheckFailed, string CheckFailedMessage)> validator, string? defaultValue = null )
    {
        var dialog = new InteractionDialog( texts.Title, texts.Message, texts.InputFieldLabelText, defaultValue, validator, texts.SubmitButtonText, CancelButtonText );
        // Only the submit button, index 0, returns the text; Cancel at index 1 or closing the
        // window gives null.
        return await ShowAsync( dialog ) == 0 ? dialog.InputText : null;
    }

    /// <summary>
    /// A path that must exist is asked with an open dialog, any other with a save dialog.
    /// </summary>
    public async Task<string?> GetFilePathAsync( string title, bool mustExist, string filter = "", string? defaultValue = null )
    {
        // CheckFileExists makes the open dialog refuse names of files that do not exist.
        FileDialog fileDialog = mustExist ? new OpenFileDialog { CheckFileExists = true } : new SaveFileDialog();
        fileDialog.Title = title;
        fileDialog.Filter = filter;
        fileDialog.FileName = defaultValue ?? string.Empty;
        // FileName is read only after a true result, so a cancelled dialog gives null.
        return await _modalDialogService.ShowDialogAsync( fileDialog ) ? fileDialog.FileName : null;
    }

    public async Task<bool> ConfirmAsync( string title, string question, string confirmButtonText, string? additionalNotes = null )
    {
        return await ShowAsync( new InteractionDialog( title, WithNotes( question, additionalNotes ), null, null, null, confirmButtonText, CancelButtonText ) ) == 0;
    }

    public async Task<ConfirmationDialogResult> AskForYesNoCancel( string title, string question, string yesButtonText, string noButtonText, string? additionalNotes = null )
    {
        // Index 0 is yes and 1 is no; Cancel at index 2 and a dialog closed without a button (-1)
        // both map to Cancel.
        return await ShowAsync( new InteractionDialog( title, WithNotes( question, additionalNotes ), null, null, null, yesButtonText, noButtonText, CancelButtonText ) ) switch
        {
            0 => ConfirmationDialogResult.Yes,
            1 => ConfirmationDialogResult.No,
            _ => ConfirmationDialogResult.Cancel
        };
    }

    public void Lock()
    {
        _applicationWindowProvider.LockInteractions();
    }

    public void Unlock()
    {
        _applicationWindowProvider.UnlockInteractions();
    }

    /// <summary>
    /// Returns the index of the button that closed the dialog, -1 when it was closed otherwise.
    /// </summary>
    private async Task<int> ShowAsync( InteractionDialog dialog )
    {
        // The dialog's own result is ignored; only the clicked button index matters.
        await _modalDialogService.ShowDialogAsync( dialog );
        return dialog.ClickedButtonIndex;
    }

    private static string WithNotes( string question, string? additionalNotes )
    {
        // Notes appear after a blank line below the question, and with no notes the question is
        // returned unchanged.
        return additionalNotes == null ? question : question + Environment.NewLine + Environment.NewLine + additionalNotes;
    }
}
