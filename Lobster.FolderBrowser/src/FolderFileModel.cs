/*
 * Item model for one file in a folder listing, exported for composition. UpdateDetails copies the
 * size, attributes, creation time and last-write time from the file system.
 */
using System;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.IO;

namespace Lobster.FolderBrowser
{
    [Export(typeof(IPathItemModel))]
    public class FolderFileModel : FolderItemModelBase
    {
        /// <summary>
        /// Parameterless constructor, with no path or configuration, used for composition.
        /// </summary>
        public FolderFileModel() : base(null, null) { }

        public FolderFileModel(String _Pathname, FolderModelConfiguration conf) : base(_Pathname, conf)
        {
        }

        [DebuggerStepThrough]
        public override void UpdateDetails()
        {
            // If the file no longer exists, the earlier values stay in place.
            if (!File.Exists(this.pathname))
            {
                return;
            }

            // Any exception while reading, such as the file vanishing after the check, is caught,
            // and properties already assigned keep their new values.
            try
            {
                FileInfo fileInfo = new FileInfo(this.pathname);
                
                this.FileSize = fileInfo.Length;
                this.Attributes = fileInfo.Attributes;
                
                this.CreationTime = fileInfo.CreationTime;
                this.ChangeTime   = fileInfo.LastWriteTime;
            }
            catch (Exception) { }
        }

        public override string NameID
        {
            get { return "File"; }
        }

        public override int MajorSortIndex
        {
            get { return 101; }
        }
    }
}
