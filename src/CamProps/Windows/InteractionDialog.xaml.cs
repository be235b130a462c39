/*
 * Fills the dialog's controls from the constructor arguments. The input row is collapsed when no
 * label is given, and each of the three buttons shows only when a text exists for its position. A
 * click runs the validator only for the first button, then records which button closed the window.
 * Callers read that index and InputText afterwards.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Cyteno.CalriRex.Helpers;

namespace Cyteno.CamProps.Windows
{
    /// <summary>
    /// A message, an optional labelled text box and up to three buttons. The first button submits:
    /// while the validator fails, its message is shown and the dialog stays open. The last button
    /// cancels.
    /// </summary>
    public partial class InteractionDialog : Window
    {
        /// <summary>
        /// Takes the current input text and returns whether the check failed and the message to
        /// show; when null, the first button closes the dialog without a check.
        /// </summary>
        private readonly Func<String?, (Boolean CheckFailed, String CheckFailedMessage)>? _validator;

        public InteractionDialog(String title, String message, String? inputFieldLabelText, String? defaultValue,
            Func<String?, (Boolean CheckFailed, String CheckFailedMessage)>? validator, params String[] buttonTexts)
        {
            InitializeComponent();

            Title = title;
            MessageTextBlock.Text = message;
            _validator = validator;
            if (inputFieldLabelText == null)
            {
                InputLabelTextBlock.Visibility = Visibility.Collapsed;
                InputTextBox.Visibility = Visibility.Collapsed;
            }
            else
            {
                InputLabelTextBlock.Text = inputFieldLabelText;
                // A null default starts the box empty.
                InputTextBox.Text = defaultValue ?? String.Empty;
            }

            // Buttons past the given texts are collapsed. With two texts, for example, the third
            // button is hidden and the second becomes the cancel button.
            Button[] buttons = { FirstButton, SecondButton, ThirdButton };
            for (Int32 i = 0; i < buttons.Length; i++)
            {
                buttons[i].Content = i < buttonTexts.Length ? buttonTexts[i] : null;
                buttons[i].Visibility = i < buttonTexts.Length ? Visibility.Visible : Visibility.Collapsed;
            }
            // Last throws InvalidOperationException when no button text is passed, because no
            // button is visible then, so at least one text is required.
            buttons.Last(button => button.Visibility == Visibility.Visible).IsCancel = true;
        }

        /// <summary>
        /// The index of the button that closed the dialog, or -1 when it was closed otherwise.
        /// </summary>
        public Int32 ClickedButtonIndex { get; private set; } = -1;

        public String InputText => InputTextBox.Text;

        private void HandleLoaded(Object sender, RoutedEventArgs e)
        {
            // The text box gets focus with its text selected, so typing replaces the default;
            // without an input field, the first button gets focus.
            if (InputTextBox.Visibility == Visibility.Visible)
            {
                FocusHelper.FocusAndSelectAllText(InputTextBox);
            }
            else
            {
                FocusHelper.Focus(FirstButton);
            }
        }

        private void HandleButtonClick(Object sender, RoutedEventArgs e)
        {
            if (sender == FirstButton && _validator != null)
            {
                (Boolean checkFailed, String checkFailedMessage) = _validator(InputText);
                // A failed check leaves ClickedButtonIndex at its old value and the dialog open,
                // showing the validator's message.
                if (checkFailed == true)
                {
                    CheckFailedTextBlock.Text = checkFailedMessage;
                    CheckFailedTextBlock.Visibility = Visibility.Visible;
                    return;
                }
            }

            // The index comes from the button's position in the same order as in the constructor,
            // so 0 is always the submitting button.
            ClickedButtonIndex = Array.IndexOf(new[] { FirstButton, SecondButton, ThirdButton }, sender);
            Close();
        }
    }
}
