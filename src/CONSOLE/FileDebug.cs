/*
 * Sends Unity log messages to a file as an ILogHandler. The constructor opens the stream once, and
 * each LogFormat call appends the formatted message, the context's name and the current stack
 * trace, then flushes.
 */
using System;
using System.IO;

using UnityEngine;

namespace CyreLor.CONSOLE
{
    public class FileDebug : ILogHandler
    {
        private FileStream stream;
        private StreamWriter writer;

        public string name = "File Debug";

        public FileDebug(string path)
        {
            // Create truncates an existing file, so each session starts from an empty log.
            stream = new FileStream(path, FileMode.Create, FileAccess.ReadWrite);
            writer = new StreamWriter(stream);
        }

        public void LogException(Exception exception, UnityEngine.Object context)
        {

        }

        public void LogFormat(LogType logType, 
            UnityEngine.Object context, string format, params object[] args)
        {
            writer.WriteLine(string.Format(format, args) + (context == null ? string.Empty : " from " + context.name) + Environment.StackTrace);

            writer.WriteLine();

            // Flushing after every entry keeps the file current even if the writer is never
            // closed.
            writer.Flush();
        }
    }
}
