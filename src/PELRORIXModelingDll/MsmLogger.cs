/*
 * Writes one line per call to a log file, opening and closing it each time.
 */
using System.IO;

namespace WelriTra
{
    public class MsmLogger
    {
        private bool bCreate;
        public MsmLogger()
        {
            bCreate = false;
        }

        public void logging(string logfile, string message)
        {
            FileMode fileMode = FileMode.Append;
            // The first call on an instance creates or truncates the file, whatever its path;
            // later calls append.
            if (!bCreate) { fileMode = FileMode.Create; bCreate = true; }
            FileStream fileStream = new FileStream(logfile, fileMode);
            StreamWriter sw = new StreamWriter(fileStream);
            sw.WriteLine(message);
            sw.Close();
            fileStream.Close();
        }
    }
}
