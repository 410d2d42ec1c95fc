using System;
using System.IO;

namespace renleza.Asteroid
{
    /// <summary>
    /// Appends log lines to two text files in the working directory: the summary lines to
    /// Asteroid_Main.txt, the frame and round lines to Asteroid_Frame.txt.
    /// </summary>
    internal static class FileWrite
    {
        public static void Main(string zeile)
        {
            File.AppendAllText("Asteroid_Main.txt", zeile + Environment.NewLine);
        }

        public static void Frame(string zeile)
        {
            File.AppendAllText("Asteroid_Frame.txt", zeile + Environment.NewLine);
        }
    }
}
