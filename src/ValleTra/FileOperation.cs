using System.Collections.Generic;
using System.IO;

namespace ValleTra
{
    public static class FileOperation
    {
        /// <summary>
        /// Adds the paths of all files under the folder, sub-folders included; a missing folder
        /// adds none.
        /// </summary>
        public static void GetPath(string folder, ref List<string> filePaths)
        {
            if (!Directory.Exists(folder))
            {
                return;
            }
            filePaths.AddRange(Directory.GetFiles(folder, "*", SearchOption.AllDirectories));
        }
    }
}
