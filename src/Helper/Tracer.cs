using System;
using System.IO;
using mveEngine;

namespace MetaVideoEditorEvolved.Helper
{
    public enum TracerLevel
    {
        Information,
        Error
    }

    /// <summary>
    /// Writes the messages at or above Level to the log file FileName.log of the data folder, when
    /// trace logging is on.
    /// </summary>
    public class Tracer
    {
        public static Tracer TracerInstance { get; } = new Tracer();

        public TracerLevel Level { get; set; } = TracerLevel.Error;

        public string FileName { get; set; } = "Application";

        public void TraceError(string message, Exception exception)
        {
            Write(TracerLevel.Error, message + Environment.NewLine + exception);
        }

        public void TraceInformation(string message)
        {
            Write(TracerLevel.Information, message);
        }

        void Write(TracerLevel level, string message)
        {
            if (!Config.Instance.EnableTraceLogging || level < Level)
                return;
            lock (this)
                File.AppendAllText(Path.Combine(ApplicationPaths.AppDataPath, FileName + ".log"), DateTime.Now.ToString("s") + " " + level + ": " + message + Environment.NewLine);
        }
    }
}
