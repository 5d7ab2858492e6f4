/*
 * Appends plain-text debug output to fixed files on the C: drive, but only when the main log file
 * already exists, so creating that file is what switches logging on. log adds a timestamped line
 * naming the class and method. logJson sends raw response text to the second file, which
 * File.AppendText creates if it is missing. Clear empties the main log and writes a header banner.
 */
using System;
using System.IO;

namespace MELMETIX.SSIS.CustomTasks.CommonGoogleAnalytics
{
    public class DebugLog
    {
        public const string MelmetixDebugLogFile = @"c:\GoogleAnalyticsDebug.txt";

        public const string MelmetixDebugLogFileResponse = @"c:\GoogleAnalyticsDebugJson.txt";

        /// <param name="_logText"></param>
        public static void logJson(string _logText)
        {
            if (File.Exists(MelmetixDebugLogFile))
            {
                using (StreamWriter w = File.AppendText(MelmetixDebugLogFileResponse))
                {
                 
                    // Breaks adjacent JSON arrays and objects onto separate lines: [1,2],[3,4]
                    // becomes [1,2], with [3,4] on the next line, and },{ is split the same way.
                    w.Write(_logText.Replace("],[","],\r\n[").Replace("},{","},\r\n{") + "\r\n");
                    
                }
            }
        }

        /// <param name="_Class"></param>
        /// <param name="_Method"></param>
        /// <param name="_logText"></param>
        public static void log(string _Class, string _Method, string _logText)
        {
            if (File.Exists(MelmetixDebugLogFile))
            {
                // The ff specifier adds hundredths of a second after a colon, so entries logged
                // within the same second can still be told apart.
                string now = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:ff");
                using (StreamWriter w = File.AppendText(MelmetixDebugLogFile))
                {
                    w.Write(now + ":" + _Class + "." + _Method + ":" + _logText + "\r\n");
                }
            }

            if (File.Exists(MelmetixDebugLogFileResponse))
            {
                using (StreamWriter w = File.AppendText(MelmetixDebugLogFileResponse))
                {
                    w.Write("");
                }
            }


            
        }

        public static void Clear()
        {
            if (File.Exists(MelmetixDebugLogFile))
            {
                // The file is truncated before the banner is appended. Because the check above
                // needs the file to exist, Clear never creates it and so never switches logging
                // on.
                File.WriteAllText(MelmetixDebugLogFile, string.Empty);

                string ClearMessage = "/********************************************************************\r\n"
                 + "* Melmetix - BIA for Google Analytics\r\n"
                 + "*\r\n"
                 + "* Debug Log File\r\n"
                 + "*\r\n"
                 + "* If you are seeing this something must be wrong.\r\n"
                 + "*\r\n"
                 + "* Format:: Date:class name:Method Name: A hopefully helpful error message.\r\n"
                 + "/********************************************************************/\r\n";



                using (StreamWriter w = File.AppendText(MelmetixDebugLogFile))
                {
                    w.Write(ClearMessage + "\r\n");

                }
             }
        }
    }
}
