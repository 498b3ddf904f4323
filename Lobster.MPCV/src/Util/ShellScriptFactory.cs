/*
 * Hands out shell scripts from one shared component-library factory. The factory is created on the
 * first Create call and reused for every later call.
 */
namespace Lobster.MPCV.Util {
    public static class ShellScriptFactory {
        private static Lobster.Components.PowerShell.ShellScriptFactory shellScriptFactory = null;
        private static Lobster.Components.PowerShell.ShellScriptFactory Get() {
            if (null == shellScriptFactory) {
                shellScriptFactory = new Lobster.Components.PowerShell.ShellScriptFactory();
            }

            return shellScriptFactory;
        }

        public static Lobster.Components.PowerShell.IShellScript Create(Lobster.Components.PowerShell.ShellScriptType type) {
            return Get().Create(type);
        }
    }
}
