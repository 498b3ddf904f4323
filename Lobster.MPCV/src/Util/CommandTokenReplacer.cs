/*
 * Builds a table of named path values and substitutes them into command strings written with brace
 * tokens such as {1:0:sel} or {home}. Reset seeds home and temp entries that apply to every path
 * item kind ("*"), and Update rebuilds the table from the owning grid, adding three keys per
 * browser that has a selection. ReplaceVars swaps each recognised token for its value only when
 * the command targets that entry's path item kind and the value matches the command's condition
 * pattern. Otherwise the token stays in the text and the call returns false. Update has to run
 * before ReplaceVars for grid tokens to reflect the current selections.
 */
namespace Lobster.MPCV.Util {
    using System.Linq;

    public class CommandTokenReplacer {
        private struct PathItemInfo
        {
            public string NameID;
            public string Value;
        }

        private System.Collections.Generic.Dictionary<string, PathItemInfo> vars;

        public CommandTokenReplacer() {
            Reset();
        }

        /// <summary>
        /// Clears the table, or creates it on first use, and re-adds the two "*" entries, so any
        /// grid entries from an earlier Update are dropped.
        /// </summary>
        private void Reset() {
            if (vars == null) {
                vars = new System.Collections.Generic.Dictionary<string, PathItemInfo>();
            } else {
                vars.Clear();
            }

            AddVar("home", "*", Util.GetAppDataPath());
            AddVar("temp", "*", System.IO.Path.GetTempPath());
        }

        public CommandTokenReplacer(Lobster.MPCV.VM.FolderBrowserGridVM owner) : this() {
            this.Owner = owner;
        }

        public Lobster.MPCV.VM.FolderBrowserGridVM Owner { get; private set; }

        public void Update() {
            // Without an owner grid, the table keeps whatever it held before.
            if (null == Owner) {
                return;
            }

            Reset();

            foreach (Lobster.Components.Collections.Joiner.ItemBox<Lobster.MPCV.VM.FolderBrowserVM> box in Owner.FolderBrowserInfo) {
                if (null != box.Item.Selection) {
                    // Keys are row then column, e.g. browser at Y=1, X=0 gives "1:0:sel" and
                    // "1:0", both holding the same selected path, and "1:0:path", its folder.
                    AddVar(box.Y + ":" + box.X + ":sel", box.Item.Selection.Model.NameID, box.Item.Selection.Pathname);
                    AddVar(box.Y + ":" + box.X, box.Item.Selection.Model.NameID, box.Item.Selection.Pathname);
                    AddVar(box.Y + ":" + box.X + ":path", box.Item.Selection.Model.NameID, box.Item.CurrentPath);
                }
            }
        }

        public void AddVar(string key, string pathItemNameId, string value)
        {
            PathItemInfo info = new PathItemInfo { NameID = pathItemNameId, Value = value };
            // Dictionary.Add throws on a key already present, so each key can be added only once
            // between resets.
            vars.Add(key, info);
        }

        public bool ReplaceVars(ref string command, Lobster.MPCV.VM.UICommandVM settings) {
            bool bComplete = true;

            // It's one single regex now, includes everything.
            command = System.Text.RegularExpressions.Regex.Replace(
                command,
                @"{\d:\d}|{\d:\d:sel}|{\d:\d:path}|{sel}|{path}|{home}|{temp}",
                delegate(System.Text.RegularExpressions.Match m) {

                    string strMatch = m.ToString();
                    // Strips the braces, e.g. "{1:0:sel}" becomes "1:0:sel", which is the table
                    // key.
                    strMatch = strMatch.Substring(1, strMatch.Length - 2);

                    bool bAccept = false;
                    if (vars.Keys.Contains(strMatch)) {
                        // Hit in variable key, now check whether this applies to the currently selected nodes
                        if ("*" == vars[strMatch].NameID) {
                            bAccept = true;
                        } else {
                            bAccept = settings.CommandTargetIDs.Contains(vars[strMatch].NameID);

                            // Additionally, there's a condition to check as well
                            if (bAccept) {

                                try {
                                    // The entry's value is the input and the command's Condition
                                    // is the pattern; a null Condition becomes "", which matches
                                    // any value. An invalid pattern throws ArgumentException and
                                    // the token is rejected.
                                    bAccept = System.Text.RegularExpressions.Regex.IsMatch(vars[strMatch].Value ?? "", settings.Condition ?? "");
                                }
                                catch (System.ArgumentException) {
                                    bAccept = false;
                                }
                            }
                        }
                    }

                    if (bAccept)
                    {
                        return vars[strMatch].Value;
                    }
                    else
                    {
                        bComplete = false;
                        // The original token text is returned so the command shows exactly which
                        // token could not be filled.
                        return m.ToString();
                    }
                });

            // Runs the token pattern again over the result, so a substituted value that itself
            // contains token text also makes the call return false.
            return bComplete && !System.Text.RegularExpressions.Regex.IsMatch(
                command,
                @"{\d:\d}|{\d:\d:sel}|{\d:\d:path}|{sel}|{path}|{home}|{temp}");
        }
    }
}
