/*
 * Fetches shell icons for existing files and folders through SHGetFileInfo. It caches them per
 * path and size in a single process-wide instance. GetIcon first trims trailing "\." and "\.."
 * entries, then answers from the cache if it can. Otherwise it loads an icon only for paths that
 * exist on disk, and it caches the result even when the load yields null.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Lobster.FolderBrowser
{
    public sealed class FileIconManager
    {
        public enum IconSize
        {
            Small   = 0,
            Large   = 1
        }

        private class Win32
        {
            public const uint SHGFI_ICON      = 0x000000100;
            public const uint SHGFI_LARGEICON = 0x000000000;
            public const uint SHGFI_SMALLICON = 0x000000001;

            [DllImport("shell32.dll", CharSet = CharSet.Auto)]
            public static extern IntPtr SHGetFileInfo(
                string pszPath,
                uint dwFileAttributes,
                ref SHFILEINFO psfi,
                uint cbSizeFileInfo,
                uint uFlags
            );

            [DllImport("user32.dll", CharSet = CharSet.Auto)]
            public static extern uint DestroyIcon(IntPtr hIcon);
        }

        [StructLayout(LayoutKind.Sequential,CharSet=CharSet.Auto)]
        public struct SHFILEINFO
        {
            public IntPtr hIcon;
            public IntPtr iIcon;
            public uint dwAttributes;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        };

        /// <summary>
        /// Cache key: two keys are equal only when both name and size match. Names are compared by
        /// exact string value, so paths differing in case are cached separately.
        /// </summary>
        struct IconInfo : IComparable<IconInfo>
        {
            public IconInfo(string Name, IconSize Size) : this() { this.Name = Name; this.Size = Size; }
            public string   Name { get; private set; }
            public IconSize Size { get; private set; }

            public int CompareTo(IconInfo other)
            {
                if (Name != other.Name) return Name.CompareTo(other.Name);
                // Subtracting the enum values orders Small (0) before Large (1) for the same name.
                return Size - other.Size;
            }
        }

        public static FileIconManager Instance
        {
            get
            {
                // Double-checked locking. The volatile field lets the first check skip the lock
                // once the instance exists. The second check inside the lock keeps two threads
                // from each creating an instance.
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null) instance = new FileIconManager();
                    }
                }

                return instance;
            }
        }

        static volatile FileIconManager                 instance;
        static         object                           syncRoot = new Object();

        SortedDictionary <IconInfo, Icon>   knownIcons = new SortedDictionary <IconInfo,Icon>();

        private FileIconManager() {}

        private Icon loadIcon(IconInfo iconInfo)
        {
            Icon heapIcon = null;

            SHFILEINFO fileInfo = new SHFILEINFO();

            string pszPath          = iconInfo.Name;
            UInt32 dwFileAttributes = 0;
            UInt32 cbSizeFileInfo   = (UInt32)Marshal.SizeOf(fileInfo);
            // SHGFI_ICON asks the shell for an icon handle, and the second flag chooses its size.
            UInt32 uFlags           = Win32.SHGFI_ICON | (iconInfo.Size == IconSize.Large ? Win32.SHGFI_LARGEICON : Win32.SHGFI_SMALLICON);

            Win32.SHGetFileInfo(pszPath, dwFileAttributes, ref fileInfo, cbSizeFileInfo, uFlags);

            // When the shell returns no handle, null is returned.
            if (fileInfo.hIcon != IntPtr.Zero)
            {
                heapIcon = Icon.FromHandle(fileInfo.hIcon);
            }

            return heapIcon;
        }

        public Icon GetIcon(string fileName, IconSize size)
        {
            // "C:\Data\.." and "C:\Data\." both become "C:\Data", so these entries show the icon
            // of the folder they are listed in.
            if (fileName.EndsWith(@"\..")) fileName = fileName.Substring(0, fileName.Length - 3);
            if (fileName.EndsWith(@"\.")) fileName = fileName.Substring(0, fileName.Length - 2);

            IconInfo iconInfo = new IconInfo(fileName, size);

            // A cached null is returned here too, so a failed load is not retried.
            if (knownIcons.ContainsKey(iconInfo)) return knownIcons[iconInfo];

            if (System.IO.Directory.Exists(fileName) || System.IO.File.Exists(fileName))
            {
                Icon newIcon = loadIcon(iconInfo);
                knownIcons.Add(iconInfo, newIcon);
                return newIcon;
            }

            // Paths that do not exist return null and are not cached, so they are checked again on
            // the next call.
            return null;
        }
        
    }
}
