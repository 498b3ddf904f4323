/*
 * Stores per-user files in a folder under the roaming application data directory, named after the
 * executing assembly, and reads and writes XML-serialized objects there. Load and Save both
 * resolve their paths through GetAppDataPath, so the folder is created before any file access.
 * Failures are shown in a message box rather than thrown. After a failure Load returns null, the
 * same result as a missing file.
 */
namespace Lobster.MPCV.Util {
    public static class Util {
        public static string GetAppDataPath(){
            string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
            string name = global::System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;
            path = System.IO.Path.Combine(path, name);

            if (!System.IO.Directory.Exists(path))
            {
                // CreateDirectory also creates any missing parent folders.
                System.IO.Directory.CreateDirectory(path);
            }
            return path;
        }

        public static object Load(System.Type t, string path)
        {
            // path is taken relative to the app data folder; if path is rooted, Path.Combine
            // returns it unchanged.
            string fullpath = System.IO.Path.Combine(Util.GetAppDataPath(), path);
            if (!System.IO.File.Exists(fullpath))
            {
                // File doesn't exist, so nothing to load.
                return null;
            }

            try
            {
                using (System.IO.TextReader reader = new System.IO.StreamReader(fullpath))
                {
                    System.Xml.Serialization.XmlSerializer serializer
                        = new System.Xml.Serialization.XmlSerializer(t);
                    return serializer.Deserialize(reader);
                }
            }
            catch (System.Exception e)
            {
                // The message asks for a backup because a later Save to the same name replaces the
                // unreadable file.
                System.Windows.MessageBox.Show("There was an error during loading the configuration file " + fullpath + ":\n" + e.ToString()
                    + "\nPlease make a copy of this file before closing the application, otherwise it might be overwritten and lose its data.");
                return null;
            }
        }

        public static void Save(System.Type t, object o, string path)
        {
            string fullpath = System.IO.Path.Combine(Util.GetAppDataPath(), path);
            try
            {
                // This StreamWriter constructor truncates an existing file, so a serialization
                // error partway through can leave the file partly written.
                using (System.IO.TextWriter writer = new System.IO.StreamWriter(fullpath))
                {
                    System.Xml.Serialization.XmlSerializer serializer
                        = new System.Xml.Serialization.XmlSerializer(t);
                    serializer.Serialize(writer, o);
                }
            }
            catch (System.Exception e) {
                System.Windows.MessageBox.Show(e.ToString());
            }
        }
    }
}
