/*
 * Handle that shows a window, modeless or modal, and closes it.
 */
namespace Lobster.MVVM
{
  public interface IWindowHandle
  {
    void Show();
    void ShowModal();
    void Close();
  }
}
