using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using Lobster.Components;

namespace Lobster.MVVM
    {
    //
    // Dostarcza obsługę dla okien.
    //
    public class WindowServices : IWindowServices
        {
        //
        // ID dla okna.
        //
        int currentID;
        /// <summary>
        /// Returns the current value and then increments it, so the first ID handed out is 0.
        /// </summary>
        int getNewID()
            {
            return currentID++;
            }

        //
        // Rejestruje okno w systemie.
        // Okno może zostać potem stworzone.
        //
        public void Add(string name, Type t)
            {
            // Dictionary.Add throws ArgumentException when the name is already registered, so a
            // name cannot be registered twice.
            dialogTypes.Add(name, t);
            }

        //
        // Wyrejestrowuje okno z systemu.
        //
        public bool Remove(string name)
            {
            return dialogTypes.Remove(name);
            }

        /// <summary>
        /// Maps a registered name to the window type that Activator creates, which needs a public
        /// parameterless constructor.
        /// </summary>
        Dictionary<string, Type> dialogTypes = new Dictionary<string, Type>();

        /// <summary>
        /// Every created window stays in this list until it closes.
        /// </summary>
        List<WindowHandle> windows = new List<WindowHandle>();

        IWindowHandle _Create(string name, UIElementVM viewModel, UIElementVM parentViewModel)
            {
            if (!dialogTypes.ContainsKey(name))
                {
                // Unregistered names are rejected before any window instance is created.
                throw new ArgumentException();
                }

            Type wT = dialogTypes[name];
            Window wnd = (Window) Activator.CreateInstance(wT);

            if (parentViewModel != null)
                {
                // The owner is set only when the parent view model belongs to a window created
                // here; otherwise the window has no owner.
                WindowHandle h = windows.Where(x => x.ViewModel == parentViewModel).FirstOrDefault();
                if (h != null)
                    {
                    wnd.Owner = h.Window;
                    }
                }

            // The DataContext is set before the handle is stored, so the view binds to the given
            // view model.
            wnd.DataContext = viewModel;

            WindowHandle hwnd = new WindowHandle(wnd, viewModel);
            windows.Add(hwnd);
            wnd.Closed += (o, e) => windows.Remove(hwnd);

            return hwnd;
            }


        //
        // Tworzy niemodalne okno i zwraca hwnd
        //
        public IWindowHandle Create(string name, WindowVM viewModel, WindowVM parentViewModel)
            {
            IWindowHandle dlgHandle = _Create(name, viewModel, parentViewModel);
            // When the view model raises RequestClose, it closes its own window through the handle
            // it captured.
            viewModel.RequestClose += (object o, EventArgs p) =>
                {
                dlgHandle.Close();
                };
            return dlgHandle;
            }

        //
        // Zamyka wszystkie okna stworzone przez WindowServices
        //
        public void CloseAllWindows()
            {
            // Closed windows have left the list; a copy is walked, as each close removes its handle.
            foreach (var window in windows.ToList())
                {
                window.Close();
                }
            }

        //
        // Zwraca OkienkoHnd powiązane z podanym VM
        //
        public IWindowHandle GetWindowHandle(WindowVM viewModel)
            {
            foreach (WindowHandle window in windows)
                {
                if (window.ViewModel == viewModel)
                    return window;
                }
            // Returns null when no window created here uses this view model.
            return null;
            }
        }
    }
