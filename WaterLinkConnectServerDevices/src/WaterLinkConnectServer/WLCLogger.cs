/*
 * Writes log messages to the console and to a text file, and periodically archives and purges log
 * files. All settings are static properties, so every instance reads the same file name,
 * directories, lifetimes and suppression level. These must be set before the first Write or purge.
 * Each instance starts its own repeating timer that calls PurgeArchive. PurgeArchive reports what
 * it deletes, and any exceptions it catches, through Write.
 */
using System;
using System.IO;
using System.Timers;

namespace WaterLinkConnectServer
{
    public class WLCLogger
    {
        /// <summary>
        /// Write sends a message to the file only when its level is strictly greater than this
        /// value. Console output ignores it.
        /// </summary>
        public static LogLevel SupressionLevel { get; set; }

        public static String FileName { get; set; }

        public static TimeSpan FileTTL { get; set; }

        public static TimeSpan ArchiveTTL { get; set; }

        public static String ArchiveDirectory { get; set; }
        public static String LogDirectory { get; set; }

        public static String ArchiveFileNametemplate { get; set; }

        private Timer PurgeTimer { get; set; }

        private Boolean RanPurge { get; set; }

        public WLCLogger()
        {
            // The template receives the base file name, the active file's creation time and the
            // archive time, producing names like Name__02-05-09_PM-style stamps joined by "_to_".
            WLCLogger.ArchiveFileNametemplate = "{0}__{1}_to_{2}.txt";

            // 1000 * 60 * 2 ms = 120000 ms, so with AutoReset the purge runs every two minutes
            // until the instance is disposed.
            this.PurgeTimer = new Timer(1000 * 60 * 2);
            this.PurgeTimer.Elapsed += this.PurgeTimer_Elapsed;
            this.PurgeTimer.AutoReset = true;
            this.PurgeTimer.Start();
        }

        private void PurgeTimer_Elapsed(Object sender, ElapsedEventArgs e)
        {
            this.PurgeArchive();
        }

        /// <summary>
        /// Rotates the active log when it is too old or too large, then deletes archived files
        /// older than ArchiveTTL. Any exception is caught and logged rather than thrown.
        /// </summary>
        public void PurgeArchive()
        {
            try
            {
                // hh is the 12-hour clock and tt adds AM/PM, so 2:05:09 PM becomes
                // ...__02-05-09_PM.
                String Now = DateTime.Now.ToString("yyyy-MM-dd__hh-mm-ss_tt");
                String MyActiveFilepath = Path.Combine(WLCLogger.LogDirectory, WLCLogger.FileName + ".txt");
                DateTime FileTTLelapsed;

                if (File.Exists(MyActiveFilepath))
                {
                    FileTTLelapsed = DateTime.Now - WLCLogger.FileTTL;

                    DateTime FileCreation = File.GetCreationTime(MyActiveFilepath);
                    Int64 Sizebytes = new FileInfo(MyActiveFilepath).Length;

                    // The file is rotated by age or by size. With FileTTL of one day, a file
                    // created 30 hours ago is rotated. A file over 2147483648 bytes is rotated
                    // regardless of age.
                    if (FileCreation < FileTTLelapsed || 2147483648L < Sizebytes)
                    {
                        if (!Directory.Exists(WLCLogger.ArchiveDirectory))
                        {
                            Directory.CreateDirectory(WLCLogger.ArchiveDirectory);
                        }
                        //Archive the file
                        File.Move(MyActiveFilepath, Path.Combine(WLCLogger.ArchiveDirectory, String.Format(WLCLogger.ArchiveFileNametemplate,
                            WLCLogger.FileName,
                            File.GetCreationTime(MyActiveFilepath).ToString("yyyy-MM-dd__hh-mm-ss_tt"),
                            Now)));

                        // The message goes in the first slot and the time in the second, giving a
                        // line like "Created New Log File. -…-".
                        File.AppendAllText(MyActiveFilepath, String.Format("{1} -{0}-\n", Now, "Created New Log File."));
                        // The creation time is reset explicitly so the next age check measures
                        // from this rotation.
                        File.SetCreationTime(MyActiveFilepath, DateTime.Now);
                    }
                }

                // Archived files created before this cutoff are deleted below.
                var ArchiveTTLelapsed = DateTime.Now - WLCLogger.ArchiveTTL;
                // Nothing has been archived yet.
                if (!Directory.Exists(WLCLogger.ArchiveDirectory))
                {
                    return;
                }
                foreach (String File in Directory.EnumerateFiles(WLCLogger.ArchiveDirectory))
                {
                    DateTime Creationtime = System.IO.File.GetCreationTime(File);

                    if (Creationtime < ArchiveTTLelapsed)
                    {
                        System.IO.File.Delete(File);
                        // RunPurge is false because this call comes from inside the purge itself.
                        this.Write(String.Format("Deleted old log file: {0}", Path.GetFileName(File)),
                            LogLevel.Monitor,
                            RunPurge: false,
                            TimeFormat: "yyyy-MM-dd__hh-mm-ss_tt");
                    }
                }
            }
            catch (Exception ex)
            {
                this.Write( ex.Message,
                    LogLevel.Error,
                    TimeFormat: "yyyy-MM-dd__hh-mm-ss_tt");

                this.Write(ex.StackTrace,
                    LogLevel.Error,
                    TimeFormat: "yyyy-MM-dd__hh-mm-ss_tt");
            }
        }

        /// <summary>
        /// Write makes up to three attempts, sleeping 100 ms after each failure. If all three fail,
        /// the message reaches only the console.
        /// </summary>
        public void Write(String Message, LogLevel Level = LogLevel.Debug, Boolean RunPurge = true, String TimeFormat = "yyyy-MM-dd__hh-mm-ss_tt")
        {
            // Console output happens before any level or file check, so suppressed messages still
            // appear on the console.
            System.Console.WriteLine(Message);

            if (!System.IO.Directory.Exists(WLCLogger.LogDirectory))
            {
                System.IO.Directory.CreateDirectory(WLCLogger.LogDirectory);
            }

            Int32 TryCount = 0;
            while (TryCount < 3)
            {

                try
                {
                    String Now = DateTime.Now.ToString(TimeFormat);


                    if (Level > WLCLogger.SupressionLevel)
                    {

                        if (!String.IsNullOrEmpty(WLCLogger.FileName))
                        {
                            // The name "console", in any letter case, turns off file output,
                            // leaving only the console line above.
                            if (FileName.ToLower() != "console")
                            {
                                String MyActiveFilepath = Path.Combine(WLCLogger.LogDirectory, WLCLogger.FileName + ".txt");

                                System.IO.File.AppendAllText(MyActiveFilepath, String.Format("{1} -{0}-\n", Now, Message));
                            }
                        }


                    }
                    // A successful attempt returns here, including when nothing was written to the
                    // file.
                    return;
                }
                catch (Exception)
                {
                    System.Console.WriteLine("logger's broke");
                    System.Threading.Thread.Sleep(100);
                }
                TryCount++;
            }
        }

    }
}
