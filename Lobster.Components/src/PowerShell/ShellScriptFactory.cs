/*
 * Loads IShellScript prototypes from the plug-in library through MefComposer once per factory;
 * Create hands out a clone of the first prototype whose Type matches, or a NullShellScript.
 */
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Primitives;
using System.ComponentModel.Composition.Hosting;

namespace Lobster.Components.PowerShell
{
    public class ShellScriptFactory
    {
        MefComposer<IShellScript> composer;
        public ShellScriptFactory()
        {
            composer = 
                new MefComposer<IShellScript>("Lobster.Powershell.dll");
        }
        public IShellScript Create(ShellScriptType type)
        {
            // Null when loading the library failed before prototypes were built.
            if (composer.Prototypes == null)
                return new NullShellScript();
            foreach (IShellScript ss in composer.Prototypes)
                if (ss.Type == type)
                    return (IShellScript)ss.Clone();

            return new NullShellScript();
        }
    }
}
