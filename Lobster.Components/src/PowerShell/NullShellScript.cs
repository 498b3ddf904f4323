/*
 * Do-nothing IShellScript that ShellScriptFactory returns when no matching prototype is found:
 * every call succeeds, Results stays empty, IsValid is true and Type is NullShellScript.
 */
using System;
using Lobster.Components.PowerShell;
using System.Collections.ObjectModel;

namespace Lobster.Components.PowerShell
{
    public class NullShellScript : IShellScript
    {
        Collection<object> results;
        public NullShellScript()
        {
            results = new Collection<object>();
        }
        #region IShellScript Members

        public void AddParameter(string name, object value)
        {
            
        }

        /// <summary>
        /// Starts with an empty handler, so the event is never null.
        /// </summary>
        public event Action<IShellScript> OperationCompleted = delegate { };

        public bool AddScriptFromFile(string pathName)
        {
            return true;
        }

        /// <summary>
        /// Not part of IShellScript; it is always empty.
        /// </summary>
        public string LastError
        {
            get { return ""; }
        }

        public System.Collections.ObjectModel.Collection<object> Results
        {
            get { return results; }
        }

        /// <summary>
        /// Returns true without running anything or raising OperationCompleted.
        /// </summary>
        public bool Run()
        {
            return true;
        }

        #endregion

        #region IShellScript Members


        public void AddInput(object value)
        {
        }

        #endregion

        #region IValidityProvider Members

        public bool IsValid
        {
            get { return true; }
        }

        public string ValidityMessage
        {
            get {return ""; }
        }

        #endregion

        #region IShellScript Members


        public ShellScriptType Type
        {
            get
            {
                return ShellScriptType.NullShellScript;
            }
        }

        #endregion

        #region ICloneable Members

        public object Clone()
        {
            // Each clone gets its own empty Results.
            return new NullShellScript();
        }

        #endregion
    }
}
