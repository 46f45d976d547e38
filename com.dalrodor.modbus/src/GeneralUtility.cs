/*
 * Appends one line of text to a named file in a Log folder beside the executable, creating the
 * folder when absent; failures while opening or writing the file are swallowed.
 */
using System;
using System.Windows.Forms;
using System.IO;

namespace com.dalrodor.modbus
{
    public class GeneralUtility
    {
        private static readonly object locker = new object();

        public static void TraceService(string strFileName, string strContent)
        {
            string strFilePath = Application.StartupPath + "\\Log";

            if (!Directory.Exists(strFilePath)) Directory.CreateDirectory(strFilePath);

            strFilePath = strFilePath + "\\" + strFileName;

            try
            {
                // The shared lock stops concurrent callers in this process from interleaving
                // lines; seeking to the end makes OpenOrCreate append rather than overwrite.
                lock (locker)
                {
                    FileStream fs = new FileStream(strFilePath, FileMode.OpenOrCreate, FileAccess.Write);
                    StreamWriter m_streamWriter = new StreamWriter(fs);
                    m_streamWriter.BaseStream.Seek(0, SeekOrigin.End);
                    m_streamWriter.WriteLine(strContent);
                    m_streamWriter.Flush();
                    m_streamWriter.Close();
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
