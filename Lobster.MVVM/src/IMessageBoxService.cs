/*
 * Declares a message box service whose question and warning calls return enums with zero as
 * Invalid.
 */
namespace Lobster.MVVM
{
  public enum MessageBoxYesNoResult
  {
    /// <summary>
    /// A default-initialized result equals Invalid.
    /// </summary>
    Invalid = 0,
    Positive,
    Negative,
  };

  public enum MessageBoxOkCancelResult
  {
    Invalid = 0,
    Ok,
    Cancel,
  };

  public interface IMessageBoxService
  {
    MessageBoxYesNoResult ShowYesNoQuestion(string title, string text);
    MessageBoxOkCancelResult ShowOkCancelWarning(string title, string text);
    void ShowOkErrorMessage(string title, string text);
  }
}
