using System;

namespace SharpShell.Helpers
{
    static class logger
    {
        // A native host such as Explorer has no managed entry assembly; the log then goes beside
        // this assembly.
        public static string log_path = System.IO.Path.Combine(System.IO.Path.GetDirectoryName((System.Reflection.Assembly.GetEntryAssembly() ?? typeof(logger).Assembly).Location), "SharpShellDll.log");
        private static object _lock = new object();

        public static void log(string message)
        {
            // An error will be thrown if multiple threads attempt
            // to access the logging function at the same time.
            System.IO.StreamWriter log = null;
            try
            {
                lock (_lock)
                {
                    // The file is opened in append mode on every call and closed before the lock
                    // is released, so only one writer holds the file at a time.
                    log = new System.IO.StreamWriter(log_path, true);   // Creates if not already existing

                    System.DateTime d = System.DateTime.Now;
                    // The invariant culture keeps the date format the same whatever the machine's
                    // regional settings.
                    string daytext = d.ToString("d",
                                                System.Globalization.DateTimeFormatInfo.InvariantInfo);
                    // This is a 24-hour clock, so 13:05:07.123456 is written as 13.05.07.123456.
                    string timetext = d.ToString("HH.mm.ss.ffffff");
                    log.WriteLine(daytext + " " + timetext + " [SharpShell.SharpIconOverlayHandler] : " + message);

                    // Flush and close
                    log.Flush();
                    log.Close();
                }
            }
            catch (Exception e)
            {
                // Logging failures are only written to the console and never reach the caller.
                System.Console.Write("Logging error: " + e.ToString());
            }
            finally
            {
                // Closed on a failed write too, so the file is not left open.
                log?.Close();
            }
        }
    }
}
