/*
 * Wraps FTP transfers and queries against one server using one stored set of credentials. Each
 * FtpWebRequest-based method joins the stored host and a relative path with '/' to form the
 * request URI. It applies the same binary, passive, keep-alive and connection-group settings, and
 * then runs a single FTP command. The request, response and stream fields are reassigned by each
 * call, so they refer to the latest operation's objects. Downloads and uploads rethrow failures.
 * Deletes, renames, directory creation and the queries swallow failures, and the queries then fall
 * back to an empty string or to an array holding one empty string. One listing method uses
 * FluentFTP instead and copies its entries into local FtpListItem objects.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using FluentFTP;
using System.Text;

namespace com.dalrodor.util
{
    public class FtpClient
    {
		/// <summary>
		/// host must be an absolute URI that includes the ftp scheme. It is passed to
		/// WebRequest.Create, whose result is cast to FtpWebRequest, and it is also parsed by new
		/// Uri(...).Host in the FluentFTP listing.
		/// </summary>
		string host = null;
		string user = null;
        string pass = null;

        /// <summary>
        /// Per-call state shared by every method: each call overwrites these fields, so overlapping
        /// calls on one instance would also share them.
        /// </summary>
        FtpWebRequest objFtpWebRequest = null;
        FtpWebResponse objFtpWebResponse = null;
        Stream objFtpStream = null;

        /// <summary>
        /// Static, so requests from every instance go into the same named connection group. This
        /// lets System.Net reuse kept-alive control connections between requests in that group.
        /// </summary>
        static string connectionGroupName = "gtekclient";

        /// <summary>
        /// Chunk size in bytes for both transfer loops. A 5000-byte file moves as reads of at most
        /// 2048, for example 2048 + 2048 + 904, and then a read of 0 ends the loop.
        /// </summary>
        int bufferSize = 2048;

		public FtpClient (string hostIP, string userName, string password)
        {
            host = hostIP;
            user = userName;
            pass = password;
        }

        /// <summary>
        /// Copies remoteFile, relative to host, into localFile, and rethrows any failure.
        /// </summary>
        public void DownloadFile(String remoteFile, String localFile)
        {
            //
            // Download the Specified File
            //
            try
            {
                objFtpWebRequest = (FtpWebRequest)WebRequest.Create(host + "/" + remoteFile);
                objFtpWebRequest.Credentials = new NetworkCredential(user, pass);
                // UseBinary selects image type so bytes arrive unchanged, and UsePassive has the
                // client open the data connection to the server.
                objFtpWebRequest.UseBinary = true;
                objFtpWebRequest.UsePassive = true;
                objFtpWebRequest.KeepAlive = true;
                objFtpWebRequest.ConnectionGroupName = connectionGroupName;
                objFtpWebRequest.Method = WebRequestMethods.Ftp.DownloadFile;
                // GetResponse sends the retrieve command and opens the data connection. FTP errors
                // such as a missing remote file surface here as a WebException, which is rethrown.
                objFtpWebResponse = (FtpWebResponse)objFtpWebRequest.GetResponse();
                objFtpStream = objFtpWebResponse.GetResponseStream();
                
                // FileMode.Create replaces an existing local file. It is opened only after the
                // server has answered, so a failed request leaves an existing local file
                // untouched.
                FileStream objFileStream = new FileStream(localFile, FileMode.Create);

                //
                // Buffer for the Downloaded Data
                //
                byte[] aryByteBuffer = new byte[bufferSize];
                // Priming the loop with a first read means an empty remote file produces a
                // zero-length local file.
                int intReadCount = objFtpStream.Read(aryByteBuffer, 0, bufferSize);

                try
                {
                    while (intReadCount > 0)
                    {
                        objFileStream.Write(aryByteBuffer, 0, intReadCount);
                        intReadCount = objFtpStream.Read(aryByteBuffer, 0, bufferSize);
                    }
                }
                catch (Exception)
                {
                    // Both streams are closed before rethrowing, so the local file handle is
                    // released when a transfer breaks midway. The partly written file stays on
                    // disk.
                    objFileStream.Close();
                    objFtpStream.Close();
                    throw;
                }

                // Closing the local file flushes the last chunk, and closing the response
                // afterwards ends the command on the kept-alive connection.
                objFileStream.Close();
                objFtpStream.Close();
                objFtpWebResponse.Close();
                objFtpWebRequest = null;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Sends localFile to remoteFile. FileMode.Open below requires the local file to exist,
        /// otherwise the exception is rethrown.
        /// </summary>
        public void UploadFile(String remoteFile, String localFile)
        {
            //
            // Upload Specified File
            //
            try
            {
                objFtpWebRequest = (FtpWebRequest)WebRequest.Create(host + "/" + remoteFile);
                objFtpWebRequest.Credentials = new NetworkCredential(user, pass);
                objFtpWebRequest.UseBinary = true;
                objFtpWebRequest.UsePassive = true;
                objFtpWebRequest.KeepAlive = true;
                objFtpWebRequest.ConnectionGroupName = connectionGroupName;
                objFtpWebRequest.Method = WebRequestMethods.Ftp.UploadFile;

                // GetRequestStream opens the data connection for the store command. Bytes written
                // to it go to the server, and closing it below ends the upload.
                objFtpStream = objFtpWebRequest.GetRequestStream();

                FileStream objFileStream = new FileStream(localFile, FileMode.Open);

                //
                // Buffer for the Uploaded Data
                //
                byte[] aryByteBuffer = new byte[bufferSize];
                int intReadCount = objFileStream.Read(aryByteBuffer, 0, bufferSize);

                try
                {
                    // Read returns 0 at end of file, which stops the loop, so a zero-length local
                    // file sends no data.
                    while (intReadCount != 0)
                    {
                        objFtpStream.Write(aryByteBuffer, 0, intReadCount);
                        intReadCount = objFileStream.Read(aryByteBuffer, 0, bufferSize);
                    }
                }
                catch (Exception)
                {
                    objFileStream.Close();
                    objFtpStream.Close();
                    throw;
                }

                objFileStream.Close();
                objFtpStream.Close();
                objFtpWebRequest = null;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Errors are caught and ignored, so the method returns normally whether or not the server
        /// deleted the file.
        /// </summary>
        public void DeleteFile(String deleteFile)
        {
            //
            // Delete Specified File
            //
            try
            {
                objFtpWebRequest = (FtpWebRequest)WebRequest.Create(host + "/" + deleteFile);
                objFtpWebRequest.Credentials = new NetworkCredential(user, pass);
                objFtpWebRequest.UseBinary = true;
                objFtpWebRequest.UsePassive = true;
                objFtpWebRequest.KeepAlive = true;
                objFtpWebRequest.ConnectionGroupName = connectionGroupName;
                objFtpWebRequest.Method = WebRequestMethods.Ftp.DeleteFile;

                objFtpWebResponse = (FtpWebResponse)objFtpWebRequest.GetResponse();
                objFtpWebResponse.Close();
                objFtpWebRequest = null;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// currentFileNameAndPath is joined to host as usual, and any error is swallowed.
        /// </summary>
        public void RenameFile(String currentFileNameAndPath, String newFileName)
        {
            //
            // Rename a File
            // 
            try
            {
                objFtpWebRequest = (FtpWebRequest)WebRequest.Create(host + "/" + currentFileNameAndPath);
                objFtpWebRequest.Credentials = new NetworkCredential(user, pass);
                objFtpWebRequest.UseBinary = true;
                objFtpWebRequest.UsePassive = true;
                objFtpWebRequest.KeepAlive = true;
                objFtpWebRequest.ConnectionGroupName = connectionGroupName;
                objFtpWebRequest.Method = WebRequestMethods.Ftp.Rename;
                // RenameTo carries the target name for the rename, while the current name comes
                // from the request URI.
                objFtpWebRequest.RenameTo = newFileName;

                objFtpWebResponse = (FtpWebResponse)objFtpWebRequest.GetResponse();
                objFtpWebResponse.Close();
                objFtpWebRequest = null;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Sends a make-directory command for the path. Errors, including a refusal because the
        /// directory already exists, are swallowed.
        /// </summary>
        public void CreateDirectory(String newDirectory)
        {
            //
            // Create a New Directory on the FTP Server
            //
            try
            {
                objFtpWebRequest = (FtpWebRequest)WebRequest.Create(host + "/" + newDirectory);
                objFtpWebRequest.Credentials = new NetworkCredential(user, pass);
                objFtpWebRequest.UseBinary = true;
                objFtpWebRequest.UsePassive = true;
                objFtpWebRequest.KeepAlive = true;
                objFtpWebRequest.ConnectionGroupName = connectionGroupName;
                objFtpWebRequest.Method = WebRequestMethods.Ftp.MakeDirectory;

                objFtpWebResponse = (FtpWebResponse)objFtpWebRequest.GetResponse();
                objFtpWebResponse.Close();
                objFtpWebRequest = null;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns the LastModified value of the timestamp response as text in the current
        /// culture's format. It returns null if formatting throws and an empty string if the
        /// request fails.
        /// </summary>
        public String GetFileCreatedDateTime(String fileName)
        {
            //
            // Get the file's last-modified date time
            //
            try
            {
                objFtpWebRequest = (FtpWebRequest)WebRequest.Create(host + "/" + fileName);
                objFtpWebRequest.Credentials = new NetworkCredential(user, pass);
                objFtpWebRequest.UseBinary = true;
                objFtpWebRequest.UsePassive = true;
                objFtpWebRequest.KeepAlive = true;
                objFtpWebRequest.ConnectionGroupName = connectionGroupName;
                objFtpWebRequest.Method = WebRequestMethods.Ftp.GetDateTimestamp;

                objFtpWebResponse = (FtpWebResponse)objFtpWebRequest.GetResponse();
                objFtpStream = objFtpWebResponse.GetResponseStream();

                String strDateTime = null;

                try
                {
                    strDateTime = objFtpWebResponse.LastModified.ToString();
                }
                catch (Exception)
                {
                }

                objFtpStream.Close();
                objFtpWebResponse.Close();
                objFtpWebRequest = null;

                return strDateTime;
            }
            catch (Exception)
            {
            }


            return "";
        }

        /// <summary>
        /// The server's size reply is exposed as ContentLength, so a 1024-byte file yields "1024".
        /// A failed request yields an empty string.
        /// </summary>
        public String GetFileSize(String fileName)
        {
            //
            // Get the size of a file
            //
            try
            {
                objFtpWebRequest = (FtpWebRequest)WebRequest.Create(host + "/" + fileName);
                objFtpWebRequest.Credentials = new NetworkCredential(user, pass);
                objFtpWebRequest.UseBinary = true;
                objFtpWebRequest.UsePassive = true;
                objFtpWebRequest.KeepAlive = true;
                objFtpWebRequest.ConnectionGroupName = connectionGroupName;
                objFtpWebRequest.Method = WebRequestMethods.Ftp.GetFileSize;

                objFtpWebResponse = (FtpWebResponse)objFtpWebRequest.GetResponse();
                objFtpStream = objFtpWebResponse.GetResponseStream();

                String strSize = null;
                //
                // Read the Data
                // 

                try
                {
                    strSize = objFtpWebResponse.ContentLength.ToString();
                }
                catch (Exception)
                {
                }

                objFtpStream.Close();
                objFtpWebResponse.Close();
                objFtpWebRequest = null;

                return strSize;
            }
            catch (Exception)
            {
            }

            return "";
        }


        /// <summary>
        /// Name-only listing of the directory: one entry per line from the server, returned as an
        /// array.
        /// </summary>
        public String[] GetDirectoryListSimple(String directory)
        {
            //
            // Return a simple directory listing
            // 
            try
            {
                objFtpWebRequest = (FtpWebRequest)WebRequest.Create(host + "/" + directory);
                objFtpWebRequest.Credentials = new NetworkCredential(user, pass);
                objFtpWebRequest.UseBinary = true;
                objFtpWebRequest.UsePassive = true;
                objFtpWebRequest.KeepAlive = true;
                objFtpWebRequest.ConnectionGroupName = connectionGroupName;
                objFtpWebRequest.Method = WebRequestMethods.Ftp.ListDirectory;

                objFtpWebResponse = (FtpWebResponse)objFtpWebRequest.GetResponse();
                objFtpStream = objFtpWebResponse.GetResponseStream();
                StreamReader objStreamReader = new StreamReader(objFtpStream);

                String strList = null;

                try
                {
                    strList = objStreamReader.ReadToEnd();
                    StringBuilder sb = new StringBuilder(strList);
                    // Line breaks are turned into '|' so that one Split yields the entries. For
                    // example "a.txt\r\nb.txt\r\n" becomes "a.txt|b.txt|" and splits into a.txt,
                    // b.txt and a trailing empty entry. Lines ending in a bare "\n" are not
                    // separated.
                    sb.Replace("\r\n", "|");
                    strList = sb.ToString();
                }
                catch (Exception)
                {
                }

                objStreamReader.Close();
                objFtpStream.Close();
                objFtpWebResponse.Close();
                objFtpWebRequest = null;

                try
                {
                    // If reading failed, strList is still null, so Split throws and the method
                    // falls through to return a single empty string.
                    String[] list = strList.Split("|".ToCharArray());
                    return list;
                }
                catch (Exception)
                {
                }
            }
            catch (Exception)
            {
            }
            
            return (new String[] { "" });
        }


        /// <summary>
        /// Same flow as GetDirectoryListSimple but with the detailed listing command. Each entry is
        /// a whole server-formatted line whose layout depends on the server.
        /// </summary>
        public String[] GetDirectoryListDetailed(String directory)
        {
            //
            // Return a detailed directory listing
            // 
            try
            {
                objFtpWebRequest = (FtpWebRequest)WebRequest.Create(host + "/" + directory);
                objFtpWebRequest.Credentials = new NetworkCredential(user, pass);
                objFtpWebRequest.UseBinary = true;
                objFtpWebRequest.UsePassive = true;
                objFtpWebRequest.KeepAlive = true;
                objFtpWebRequest.ConnectionGroupName = connectionGroupName;
                objFtpWebRequest.Method = WebRequestMethods.Ftp.ListDirectoryDetails;

                objFtpWebResponse = (FtpWebResponse)objFtpWebRequest.GetResponse();
                objFtpStream = objFtpWebResponse.GetResponseStream();
                StreamReader objStreamReader = new StreamReader(objFtpStream);

                String strList = null;

                try
                {
                    strList = objStreamReader.ReadToEnd();
                    StringBuilder sb = new StringBuilder(strList);
                    sb.Replace("\r\n", "|");
                    strList = sb.ToString();
                }
                catch (Exception)
                {
                }

                objStreamReader.Close();
                objFtpStream.Close();
                objFtpWebResponse.Close();
                objFtpWebRequest = null;

                try
                {
                    String[] list = strList.Split("|".ToCharArray());
                    return list;
                }
                catch (Exception)
                {
                }
            }
            catch (Exception)
            {
            }

            return (new String[] { "" });
        }


        /// <summary>
        /// Uses FluentFTP instead of FtpWebRequest. Only the host name is taken from the stored
        /// URI, so a port or path in it is not passed on, and the client is disposed when the using
        /// block ends.
        /// </summary>
        public FtpListItem[] GetFtpListItemArr(String directory)
        {
            //
            // Return the directory listing as list items
            // 
            try
            {
                using (FluentFTP.FtpClient client = new FluentFTP.FtpClient())
                {
                    client.Host = new Uri(host).Host;
                    client.Credentials = new NetworkCredential(user, pass);
                    // Changing into directory first means the listing below is taken of the
                    // working directory as the server reports it back.
                    client.SetWorkingDirectory(directory);
                    
                    // Modify and Size ask FluentFTP to fetch modification time and size for the
                    // entries.
                    FluentFTP.FtpListItem[] arr = client.GetListing(client.GetWorkingDirectory(), FtpListOption.Modify | FtpListOption.Size);
                    
                    List<FtpListItem> items = new List<FtpListItem>();

                    foreach (FluentFTP.FtpListItem item in arr)
                    {
                        FtpListItem i = new FtpListItem();
                        i.Created = item.Created;
                        i.FullName = item.FullName;
                        i.Modified = item.Modified;
                        i.Name = item.Name;
                        i.Size = item.Size;
                        // Maps FluentFTP's type to the local enum by name, ignoring case. A type
                        // name with no matching local member makes Enum.Parse throw, and the whole
                        // call then returns null.
                        i.Type = (FtpFileSystemObjectType)Enum.Parse(typeof(FtpFileSystemObjectType), item.Type.ToString(), true);

                        items.Add(i);
                    }

                    return items.ToArray();
                }
            }
            catch (Exception ex)
            {
                // Failures are written to debug output with a millisecond timestamp, and the
                // method returns null rather than an empty array.
                System.Diagnostics.Debug.WriteLine(DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss.fff") + ", BrideDex => FtpClient => GetDirectoryListSimple => Exception: " + ex.ToString(), "BrideDex");
            }

            return null;
        }

	}

    /// <summary>
    /// Plain copy of one listing entry, filled property by property in GetFtpListItemArr.
    /// </summary>
    public class FtpListItem
    {
        public FtpFileSystemObjectType Type { get; set; }
        public string FullName { get; set; }
        public string Name { get; set; }
        public DateTime Modified { get; set; }
        public DateTime Created { get; set; }
        public long Size { get; set; }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            // Built by reflection, so every public property becomes one "Name: value" line, for
            // example "Size: 1024", in the order GetProperties returns them.
            foreach (System.Reflection.PropertyInfo info in this.GetType().GetProperties())
            {
                sb.AppendLine(String.Format("{0}: {1}", info.Name, info.GetValue(this, null)));
            }

            return sb.ToString();
        }
    }
    /// <summary>
    /// Member names must match FluentFTP's object type names, ignoring case, because
    /// GetFtpListItemArr converts between the two by name.
    /// </summary>
    public enum FtpFileSystemObjectType { File, Directory, Link };


}
