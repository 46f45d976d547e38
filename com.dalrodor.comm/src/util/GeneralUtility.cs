/*
 * Appends one line to a named file in a Log folder under the application's startup path. The
 * folder is created when it is missing, and writes from all threads are serialized by one static
 * lock.
 */
namespace com.dalrodor.comm.util
{
    using System;
    using System.IO;
    using System.Windows.Forms;

    public class GeneralUtility
    {
        //Used to lock access to the log file write operation across threads
        private static readonly object locker = new object();
        public static void TraceService(string strFileName, string strContent)
        {
            string dpath = Application.StartupPath + "\\Log";

            if (!Directory.Exists(dpath))
                Directory.CreateDirectory(dpath);

            dpath += ("\\" + strFileName);
            try
            {
                lock (locker)
                {
                    // OpenOrCreate followed by the seek to the end makes the write append. Errors
                    // inside the try are swallowed, but the folder check and creation above run
                    // outside it.
                    FileStream fsFileStream = new FileStream(dpath, FileMode.OpenOrCreate, FileAccess.Write);
                    StreamWriter strStreamWrite = new StreamWriter(fsFileStream);
                    strStreamWrite.BaseStream.Seek(0, SeekOrigin.End);
                    strStreamWrite.WriteLine(strContent);
                    strStreamWrite.Flush();
                    strStreamWrite.Close();
                }
            }
            catch (Exception) { }
        }
    }
}
