// Stand-in for the payConnect host's logging class (payConnectDatalayer.clsLogs), which ships with the host, not with this plug-in.
using System;
using System.IO;

namespace payConnectDatalayer
{
    public class clsLogs
    {
        string file;
        public clsLogs(string name)
        {
            file = Path.Combine(Path.GetDirectoryName(typeof(clsLogs).Assembly.Location), name + "_" + DateTime.Now.ToString("yyyyMMdd") + ".log");
        }

        public void info(string message)
        {
            File.AppendAllText(file, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + message + Environment.NewLine);
        }
    }
}
