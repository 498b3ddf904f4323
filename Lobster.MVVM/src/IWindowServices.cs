/*
 * Registers window types by name, then creates, finds and closes windows tied to view models.
 */
using System;

namespace Lobster.MVVM
{
  public interface IWindowServices
  {
    void Add(string name, Type t);
    bool Remove(string name);
    IWindowHandle Create(string name, WindowVM viewModel, WindowVM parentViewModel);
    void CloseAllWindows();
    IWindowHandle GetWindowHandle(WindowVM viewModel);
  }
}
