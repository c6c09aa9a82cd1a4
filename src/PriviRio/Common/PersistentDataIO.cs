using System.IO;
using UnityEngine;

namespace PriviRio.Common
{
    /// <summary>
    /// Reads and writes IPersistentData as whole UTF-8 text files at their NativePath.
    /// </summary>
    public static class PersistentDataIO
    {
        public static void Save(IPersistentData data)
        {
            string path = FullPath(data);
            string dir = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(dir))
                Directory.CreateDirectory(dir);

            File.WriteAllText(path, data.Serialize());
        }

        /// <summary>
        /// Overwrites data with the file's content; a missing file leaves data as it is.
        /// </summary>
        public static void ReadOverwrite(IPersistentData data)
        {
            string path = FullPath(data);
            if (File.Exists(path))
                data.Deserialize(File.ReadAllText(path));
        }

        public static bool Exists(IPersistentData data)
        {
            return File.Exists(FullPath(data));
        }

        /// <summary>
        /// Rooted paths are kept; relative ones go under the writable persistentDataPath. A null
        /// NativePath throws.
        /// </summary>
        private static string FullPath(IPersistentData data)
        {
            string path = data.NativePath;
            return Path.IsPathRooted(path) ? path : Path.Combine(Application.persistentDataPath, path);
        }
    }
}
