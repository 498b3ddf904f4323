/*
 * Tests that CommandTokenReplacer fills {home} and {temp} in any command, and fills the item
 * placeholders registered with AddVar only when the command settings target the item's kind and
 * their Condition pattern matches. ReplaceVars rewrites the string through ref and returns whether
 * every placeholder was filled. When it returns false, the command is left as it was.
 */
using System;
using System.IO;
using Lobster.MPCV.Util;
using Lobster.MPCV.VM;
using Xunit;

namespace Lobster.Tests
{
    /// <summary>
    /// CommandTokenReplacer with a UICommandVM, as the context menu fills a command.
    /// </summary>
    public class CommandTokenReplacerTests
    {
        /// <summary>
        /// A fresh replacer for each call, so no assertion sees values from an earlier one; both
        /// values are of kind File.
        /// </summary>
        static CommandTokenReplacer ForSelection()
        {
            var replacer = new CommandTokenReplacer();
            replacer.AddVar("sel", "File", "/data/report.txt");
            replacer.AddVar("path", "File", "/data");
            return replacer;
        }

        [Fact]
        public void HomeAndTempFillForAnyCommand()
        {
            var command = "{home} {temp}";

            Assert.True(new CommandTokenReplacer().ReplaceVars(ref command, new UICommandVM()));
            Assert.Equal(Util.GetAppDataPath() + " " + Path.GetTempPath(), command);
        }

        [Fact]
        public void ItemPlaceholdersFillOnlyForTargetedKindsWhoseConditionMatches()
        {
            var settings = new UICommandVM(UICommandType.ContextMenu);
            var command = "edit {sel} in {path}";
            // No target IDs are set yet, so File items are not filled and the whole command stays
            // untouched.
            Assert.False(ForSelection().ReplaceVars(ref command, settings));
            Assert.Equal("edit {sel} in {path}", command);

            settings.CommandTargetIDs.Add("File");
            settings.Condition = @"\.txt$";
            // Only {sel} is used from here on. Its value /data/report.txt ends in .txt, so the
            // first condition matches and the second does not.
            command = "edit {sel}";
            Assert.True(ForSelection().ReplaceVars(ref command, settings));
            Assert.Equal("edit /data/report.txt", command);

            settings.Condition = @"\.doc$";
            command = "edit {sel}";
            Assert.False(ForSelection().ReplaceVars(ref command, settings));
        }

        [Fact]
        public void InvalidConditionRefusesThePlaceholder()
        {
            // "(" is not a valid regular expression; the test expects false rather than an
            // exception.
            var settings = new UICommandVM(UICommandType.ContextMenu) { Condition = "(" };
            settings.CommandTargetIDs.Add("File");
            var command = "open {sel}";

            Assert.False(ForSelection().ReplaceVars(ref command, settings));
            Assert.Equal("open {sel}", command);
        }

        [Fact]
        public void UnknownPlaceholderStaysAndFails()
        {
            // This form is not a registered placeholder, so it stays in the text and the result is
            // false.
            var command = "notepad {1:0:sel}";

            Assert.False(ForSelection().ReplaceVars(ref command, new UICommandVM()));
            Assert.Equal("notepad {1:0:sel}", command);
        }
    }
}
