/*
 * Picks a free path next to a given file, used by the image methods as a backup name before they
 * overwrite their output; existence is checked only at call time and nothing is created.
 */
using System.IO;

namespace PMBB30ToolBox
{
    internal class Utils
    {
        // Returns a file path that does not exist yet, numbering it with a suffix if necessary
        public static string GenerateUniqueFilename(string FileNamePath, bool generatetmpname)
        {
            string directory = Path.GetDirectoryName(FileNamePath);
            string fileName = Path.GetFileNameWithoutExtension(FileNamePath);
            string extension = Path.GetExtension(FileNamePath);

            // With generatetmpname, a.jpg is first tried as a_0.jpg; the loop then tries a_1, a_2
            // and so on.
            if (generatetmpname)
                FileNamePath = Path.Combine(directory, fileName + "_" + 0.ToString() + extension);

            int counter = 1;
            while (File.Exists(FileNamePath))
            {
                FileNamePath = Path.Combine(directory, fileName + "_" + counter.ToString() + extension);
                counter++;
            }

            return FileNamePath;
        }
    }
}
