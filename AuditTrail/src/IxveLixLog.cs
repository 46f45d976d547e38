/*
 * Appends a line of text to a log file in the application's startup folder and rolls the file over
 * once it grows past 100 MB. Both overloads follow the same steps. If the current file exceeds the
 * limit, any earlier backup is deleted and the current file is renamed to the backup name, so only
 * one backup is kept. The file is then opened or created, the stream is moved to its end, and the
 * text is written. The first overload writes to a fixed .bin file; the second writes to a .log
 * file named by the caller.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace AuditTrail {
    public class IxveLixLog {
        //输入日志
        public static void WriteMsg(string strContent) {
            //--------------限定日志文件大小
            //限制大小
            long llogLength = 1024; //1k
            long lStandardLength = llogLength * 1024; //1M
            // 1024 * 1024 * 100 = 104,857,600 bytes; a file is rotated only when it is strictly
            // larger than this.
            lStandardLength = lStandardLength * 100; //100M
            //拼接文件名
            string szFileName;
            szFileName = Application.StartupPath + "\\audittrail.bin";
            string szReserveFileName;
            szReserveFileName = Application.StartupPath + "\\audittrail0.bin";
            //如果存在这样的文件,且文件大小大于预设值,则备份;如果存在之前的备份文件,也删除之 
            if (File.Exists(szFileName)) {
                FileInfo f = new FileInfo(szFileName);
                if (f.Length > lStandardLength) {
                    if (File.Exists(szReserveFileName)) {
                        // The old backup is deleted first because FileInfo.MoveTo throws if the
                        // destination already exists.
                        File.Delete(szReserveFileName);
                    }
                    // After the move, the write below starts a new file under the original name.
                    f.MoveTo(szReserveFileName);
                }
            }
            StreamWriter sw = null;

            //是否存在这样的文件,如果不存在则新建一个,如果存在则填加记录
            try {
                // OpenOrCreate does not truncate, so seeking to the end makes the write an append.
                FileStream fs = new FileStream(szFileName, FileMode.OpenOrCreate, FileAccess.Write);
                sw = new StreamWriter(fs);
                //移到尾部
                sw.BaseStream.Seek(0, SeekOrigin.End);
                //写入文件
                sw.WriteLine(strContent);
            } catch (System.Exception) {
            } finally {
                // sw stays null if the stream could not be opened; exceptions raised inside the
                // try are discarded.
                if (sw != null) {
                    sw.Flush();
                    sw.Close();
                }
            }
        }

	/// <summary>
	///  Write the strcontent to file strfilename
	/// </summary>
	/// <param name="strFileName"></param>
	/// <param name="strContent"></param>
        public static void WriteMsg(string strFileName, string strContent) {
            //--------------限定日志文件大小
            //限制大小
            long llogLength = 1024; //1k
            long lStandardLength = llogLength * 1024; //1M
            lStandardLength = lStandardLength * 100; //100M
            //拼接文件名
            string szFileName;
            // For example, "trade" gives trade.log with the backup trade0.log.
            szFileName = Application.StartupPath + "\\" + strFileName + ".log";
            string szReserveFileName;
            szReserveFileName = Application.StartupPath + "\\" + strFileName + "0.log";
            //如果存在这样的文件,且文件大小大于预设值,则备份;如果存在之前的备份文件,也删除之 
            if (File.Exists(szFileName)) {
                FileInfo f = new FileInfo(szFileName);
                if (f.Length > lStandardLength) {
                    if (File.Exists(szReserveFileName)) {
                        File.Delete(szReserveFileName);
                    }
                    f.MoveTo(szReserveFileName);
                }
            }
            StreamWriter sw = null;

            //是否存在这样的文件,如果不存在则新建一个,如果存在则填加记录
            try {
                FileStream fs = new FileStream(szFileName, FileMode.OpenOrCreate, FileAccess.Write);
                sw = new StreamWriter(fs);
                //移到尾部
                sw.BaseStream.Seek(0, SeekOrigin.End);
                //写入文件
                sw.WriteLine(strContent);
            } catch (System.Exception) {
            } finally {
                if (sw != null) {
                    sw.Flush();
                    sw.Close();
                }
            }
        }
    }
}
