/*
 * Builds the password file, opened by name in "rw" mode, by setting its length to the 61-byte
 * header size and writing three 16-bit header fields: header size, record length and data length.
 * It then writes an MD5 hash of a fixed default password at offset 1025. All of the work runs
 * inside the constructor, so creating the object writes the file.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace DorveRix
{
    public class CreatePasswordFile
    {
        public CreatePasswordFile()
        {
            /* Header */
            ChartRecorderFile chartRecorderFile = null;
            try
            {
                chartRecorderFile = new ChartRecorderFile(Constants.PASSWORD_FILE, "rw");
                // Set file length
                chartRecorderFile.setLength(Constants.FILE_HEADER_SIZE);
                // Set 8:0 bytes at 0x10
                chartRecorderFile.seek(Constants.HEADER_OFFSET);
                chartRecorderFile.writeShort(Convert.ToInt16(Constants.FILE_HEADER_SIZE));//61
                // Set record length to 10 at 0x12
                chartRecorderFile.seek(Constants.RECORD_LENGTH_OFFSET);
                chartRecorderFile.writeShort(10);
                // Set data legnth as 10 at 0x14
                chartRecorderFile.seek(Constants.DATA_LENGTH_OFFSET);
                chartRecorderFile.writeShort(10);
                // Set Password
                MD5 md5Hasher = new MD5CryptoServiceProvider();
                byte[] data = new byte[Constants.MD5_SIZE];
                // ComputeHash returns a new 16-byte array, replacing the buffer allocated above.
                data = md5Hasher.ComputeHash(System.Text.Encoding.Default.GetBytes("DEFAULT_PASSWORD"));
                // Offset 1025 lies beyond the 61-byte length set earlier.
                chartRecorderFile.seek(Constants.PASSWORD_OFFSET); //1025
                chartRecorderFile.write(data);
            }
            catch (FileNotFoundException fnfexp)
            {
                // Each failure is only logged and never rethrown, so the caller cannot tell
                // whether the file was written.
                AuditTrail.IxveLixLog.WriteMsg(fnfexp.Message);
            }
            catch (IOException ioexp)
            {
                AuditTrail.IxveLixLog.WriteMsg(ioexp.Message);
            }
            catch (Exception exp)
            {
                AuditTrail.IxveLixLog.WriteMsg(exp.Message);
            }
            finally
            {
                // Stays null if opening failed, so there is nothing to close.
                if (chartRecorderFile != null)
                    chartRecorderFile.close();
            }
        }
        public static void main(String[] args)
        {
            new CreatePasswordFile();
        }
    }
}
