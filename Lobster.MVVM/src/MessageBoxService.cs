/*
 * Shows modal WPF message boxes and translates their results into the application's own result
 * enums, so view models can ask questions without handling MessageBoxResult. Each call blocks
 * until the user dismisses the box.
 */
using System.Windows;
using System.Windows.Controls;

namespace Lobster.MVVM
    {
    //
    // Default MessageBoxService.
    //
    public class MessageBoxService : IMessageBoxService
        {
        public MessageBoxService()
            {
            }

        public MessageBoxYesNoResult ShowYesNoQuestion(
            string title,
            string text)
            {
            // MessageBox.Show takes the text before the caption, hence the swapped order of title
            // and text.
            MessageBoxResult res = MessageBox.Show(text, title, MessageBoxButton.YesNo, MessageBoxImage.Question);

            switch (res)
                {
                case MessageBoxResult.Yes:
                    return MessageBoxYesNoResult.Positive;
                case MessageBoxResult.No:
                    return MessageBoxYesNoResult.Negative;
                // Any result other than Yes or No is reported as Invalid rather than as an answer.
                default:
                    return MessageBoxYesNoResult.Invalid;
                }
            }

        public MessageBoxOkCancelResult ShowOkCancelWarning(
            string title,
            string text)
            {
            MessageBoxResult res = MessageBox.Show(text, title, MessageBoxButton.OKCancel, MessageBoxImage.Exclamation);

            switch (res)
                {
                case MessageBoxResult.OK:
                    return MessageBoxOkCancelResult.Ok;
                case MessageBoxResult.Cancel:
                    return MessageBoxOkCancelResult.Cancel;
                default:
                    return MessageBoxOkCancelResult.Invalid;
                }
            }

        public void ShowOkErrorMessage(
            string title,
            string text)
            {
            // Only an OK button is offered, so the result is not examined.
            MessageBox.Show(text, title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
