/*
 * Maps strings to values of an enum by name, returning a set default for unknown names.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lobster.Components
{
    public class TStringToEnumConverter<TEnum> where TEnum : struct
    {
        private bool _bCaseSensitive;
        private TEnum _defaultValue;
        Dictionary<string, TEnum> dic;
        
        public TStringToEnumConverter(TEnum defaultValue, bool bCaseSensitive)
        {
            // The struct constraint admits non-enum types, so this is checked at runtime.
            if (false == typeof(TEnum).IsEnum)
                throw new ArgumentException("TEnum must be an enumeration");

            _defaultValue = defaultValue;
            _bCaseSensitive = bCaseSensitive;
            IEnumerable<TEnum> values = Enum.GetValues(typeof(TEnum)).Cast<TEnum>();
            dic = new Dictionary<string, TEnum>();
            foreach (TEnum value in values)
            {
                // In case-insensitive mode, two names that lowercase to the same key make Add
                // throw ArgumentException.
                dic.Add(_bCaseSensitive ? value.ToString() : 
                    value.ToString().ToLower(), value);
            }
        }

        public TEnum this[string index]
        {
            get
            {
                // For ShellScriptType with default NullShellScript, case-insensitive:
                // "ASYNCHRONOUS" gives Asynchronous, "foo" gives NullShellScript.
                if (false == _bCaseSensitive)
                    index = index.ToLower();
                if (dic.ContainsKey(index))
                    return dic[index];
                return _defaultValue;
            }
        }
    }
}
