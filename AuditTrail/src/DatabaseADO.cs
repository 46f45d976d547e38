/*
 * Backs up and restores the audittrail MySQL database by running the mysqldump and mysql
 * command-line tools as child processes, with the file chosen through a Windows save or open
 * dialog. DatabaseBackup reads mysqldump's standard output and writes it to the chosen file, and
 * DatabaseRestore reads the chosen file and feeds it to mysql's standard input. The _Old variants
 * instead run cmd.exe with shell redirection, calling the tools from the MySQL Server 5.0 folder
 * found through getProgramFilesPath. After a run, each method records the attempt through
 * AuditTrailADO for the logged-in user and reports the outcome in a message box.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using com.dalrodor.audittrail;

namespace AuditTrail
{
    public class DatabaseADO
    {
        /// <summary>
        /// Refreshes the current status's last activity time first, then returns at once unless a
        /// user is logged in, so nothing is dumped without a user to record the audit entry
        /// against.
        /// </summary>
        public void DatabaseBackup()
        {
            ApplicationSystem.getCurrentStatus().saveLastActivityTime(DateTime.Now.Ticks);
            if (ApplicationSystem.getCurrentStatus().getLoggedInUser() == null)
                return;
            
            SaveFileDialog fileDialog = new SaveFileDialog();
            fileDialog.Filter = "All files (*.*)|*.*";
            // FilterIndex is one-based, so 1 selects the single "All files" filter.
            fileDialog.FilterIndex = 1;
            fileDialog.RestoreDirectory = true;

            // The using statement disposes the dialog once the following if statement finishes,
            // whichever branch runs.
            using (fileDialog)
            if (fileDialog.ShowDialog() == DialogResult.OK){
                
                if (fileDialog.FileName != ""){
                    
                    try{
                        // Opening the writer here creates or truncates the target file before
                        // mysqldump is started.
                        StreamWriter file = new StreamWriter(fileDialog.FileName);

                        ProcessStartInfo startInfo = new ProcessStartInfo();
                        string arguments = "";
                        // The password goes in the environment, not on the command line that others can read.
                        arguments = @"-uaudittrail audittrail";
                        startInfo.EnvironmentVariables["MYSQL_PWD"] = "DB_PASSWORD";
                        startInfo.FileName = "mysqldump";
                        startInfo.RedirectStandardInput = false;
                        // The dump arrives as text on standard output; redirecting it needs
                        // UseShellExecute false, which is set below.
                        startInfo.RedirectStandardOutput = true;
                        startInfo.Arguments = arguments;
                        startInfo.UseShellExecute = false;
                        startInfo.WindowStyle = ProcessWindowStyle.Normal;

                        using (Process process = Process.Start(startInfo)){
                            // All output is read before WaitForExit, so mysqldump never blocks on
                            // a full output pipe while this method waits for it to end.
                            string result = process.StandardOutput.ReadToEnd();
                            // WriteLine adds one line break after the captured dump text.
                            file.WriteLine(result);
                            process.WaitForExit();
                            // The file is closed before the exit code is checked, so whatever
                            // output was captured stays in the file even when the dump fails.
                            file.Close();
                            // A nonzero exit code becomes an exception, so the catch below reports
                            // failure and the audit record is not written.
                            if (process.ExitCode != 0)
                                throw new Exception("mysqldump exited with " + process.ExitCode);
                            process.Close();
                        }

                        // Reached only after mysqldump exits with code 0; the description carries
                        // the chosen file path.
                        AuditTrailADO.getInstance().saveAuditActivity(DateTime.Now.Ticks,
                                     ApplicationSystem.getCurrentStatus().getLoggedInUser().getUid(),
                                     enumActivity.DATABASE_BACKUP, "attempt to backup database to : "
                                     + fileDialog.FileName, "-", "");
                    }
                    catch (Exception ex){
                        // Any failure lands here, from opening the file through starting mysqldump
                        // to saving the audit record. The exception text is not shown, and
                        // returning skips the success message.
                        MessageBox.Show("Database backup not completed!!", "Database Backup", MessageBoxButtons.OK, 
                                        MessageBoxIcon.Error);
                        return;
                    }
                }
                
                MessageBox.Show("Database backup completed!!", "Database Backup", MessageBoxButtons.OK, 
                                 MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Runs the same backup through cmd.exe /C, which starts mysqldump as root from the Program
        /// Files MySQL folder and lets the shell redirect its output into the chosen file. The exit
        /// code is not read, so the audit record and success message follow whenever the process
        /// starts.
        /// </summary>
        public void DatabaseBackup_Old()
        {
            ApplicationSystem.getCurrentStatus().saveLastActivityTime(DateTime.Now.Ticks);
            if (ApplicationSystem.getCurrentStatus().getLoggedInUser() == null)
                return;
            
            SaveFileDialog fileDialog = new SaveFileDialog();
            fileDialog.Filter = "All files (*.*)|*.*";
            fileDialog.FilterIndex = 1;
            fileDialog.RestoreDirectory = true;

            using (fileDialog)
            if (fileDialog.ShowDialog() == DialogResult.OK){
                if (fileDialog.FileName != ""){
                    try{
                        ProcessStartInfo startInfo = new ProcessStartInfo();
                        startInfo.CreateNoWindow = false;
                        startInfo.UseShellExecute = false;
                        startInfo.FileName = "cmd.exe";
                        startInfo.WindowStyle = ProcessWindowStyle.Hidden;
                        // The extra pair of quotes wrapped around the whole /C command lets cmd
                        // keep the inner quotes around the tool path and the file name, both of
                        // which may contain spaces.
                        startInfo.Arguments = "/C \"\"" + getProgramFilesPath() + "\\MySQL\\MySQL Server 5.0\\bin\\mysqldump\" -uroot audittrail > \"" + fileDialog.FileName + "\"\"";
                        startInfo.EnvironmentVariables["MYSQL_PWD"] = "DB_PASSWORD";

                        using (Process process = Process.Start(startInfo)){
                            process.WaitForExit();
                            process.Close();
                        }
                        
                        AuditTrailADO.getInstance().saveAuditActivity(DateTime.Now.Ticks, ApplicationSystem.getCurrentStatus().getLoggedInUser().getUid(),
                                                            enumActivity.DATABASE_BACKUP, "attempt to backup database to : " + fileDialog.FileName, "-", "");
                    }
                    catch (Exception ex){
                        MessageBox.Show("Database backup not completed!!", "Database Backup", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }
                MessageBox.Show("Database backup completed!!", "Database Backup", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Restores from a file the user picks by piping its contents into mysql. A failure message
        /// here includes the full exception text.
        /// </summary>
        public void DatabaseRestore()
        {
            OpenFileDialog fileDialog = new OpenFileDialog();
            fileDialog.Filter = "All files (*.*)|*.*";
            fileDialog.FilterIndex = 1;
            fileDialog.RestoreDirectory = true;

            using (fileDialog)
            if (fileDialog.ShowDialog() == DialogResult.OK){
                if (fileDialog.FileName != ""){
                    try{
                        // The whole file is read into one string before mysql is started.
                        FileStream s = new FileStream(fileDialog.FileName, FileMode.Open);
                        StreamReader streamReader = new StreamReader(s);
                        string sql = streamReader.ReadToEnd();

                        ProcessStartInfo info = new ProcessStartInfo();

                        string args = "";
                        args = @"-uaudittrail audittrail";
                        info.EnvironmentVariables["MYSQL_PWD"] = "DB_PASSWORD";
                        
                        info.FileName = "mysql";
                        // Both standard input and standard output are redirected, which is
                        // possible only because UseShellExecute is false.
                        info.RedirectStandardInput = true;
                        info.RedirectStandardOutput = true;
                        info.Arguments = args;
                        info.UseShellExecute = false;

                        using (Process process = Process.Start(info))
                        {
                            process.StandardInput.Write(sql);
                            // Closing standard input marks the end of the SQL, which lets mysql
                            // finish. Its output is then drained before the wait for exit.
                            process.StandardInput.Close();
                            string result = process.StandardOutput.ReadToEnd();
                            process.WaitForExit();
                            if (process.ExitCode != 0)
                                throw new Exception("mysql exited with " + process.ExitCode);
                            process.Close();
                        }

                            // Reached only when mysql exits with code 0.
                            AuditTrailADO.getInstance().saveAuditActivity(DateTime.Now.Ticks, ApplicationSystem.getCurrentStatus().getLoggedInUser().getUid(),
                                                            enumActivity.DATABASE_RESTORE, "attempt to restore database from : " + fileDialog.FileName, "-", "");                      
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("Database restore not completed!!\r\n" + ex.ToString(), "Database Restore", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }
                MessageBox.Show("Database restore completed!!", "Database Restore", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Runs the restore through cmd.exe /C, which feeds the file into mysql by shell input
        /// redirection. The exit code is not read, so any process that starts counts as completed.
        /// </summary>
        public void DatabaseRestore_Old()
        {
            OpenFileDialog fileDialog = new OpenFileDialog();
            fileDialog.Filter = "All files (*.*)|*.*";
            
            fileDialog.FilterIndex = 1;
            fileDialog.RestoreDirectory = true;
            using (fileDialog)
            if (fileDialog.ShowDialog() == DialogResult.OK){
                if (fileDialog.FileName != ""){
                    try{
                        ProcessStartInfo startInfo = new ProcessStartInfo();
                        startInfo.CreateNoWindow = false;
                        startInfo.UseShellExecute = false;
                        startInfo.FileName = "cmd.exe";
                        startInfo.WindowStyle = ProcessWindowStyle.Hidden;
                        startInfo.Arguments = "/C \"\"" + getProgramFilesPath() + "\\MySQL\\MySQL Server 5.0\\bin\\mysql\" -uroot audittrail < \"" + fileDialog.FileName + "\"\"";
                        startInfo.EnvironmentVariables["MYSQL_PWD"] = "DB_PASSWORD";

                        using (Process process = Process.Start(startInfo)){
                            process.WaitForExit();
                            process.Close();
                        }

                        AuditTrailADO.getInstance().saveAuditActivity(DateTime.Now.Ticks, ApplicationSystem.getCurrentStatus().getLoggedInUser().getUid(),
                                                            enumActivity.DATABASE_RESTORE, "attempt to restore database from : " + fileDialog.FileName, "-", "");                      
                    }
                    catch (Exception ex){
                        MessageBox.Show("Database restore not completed!!\r\n" + ex.ToString(), "Database Restore", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }
                MessageBox.Show("Database restore completed!!", "Database Restore", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Picks the Program Files folder for 32-bit programs. It uses ProgramFiles(x86) when this
        /// process is 64-bit (8-byte pointers) or is a 32-bit process on 64-bit Windows, where
        /// PROCESSOR_ARCHITEW6432 is set (for example to AMD64). Otherwise it uses ProgramFiles.
        /// Both branches assign, so the initial literal is never returned, and a missing variable
        /// yields null.
        /// </summary>
        private string getProgramFilesPath()
        {
            string programFilesPath = "C:\\Program Files";

            if (8 == IntPtr.Size || (!String.IsNullOrEmpty(Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432")))){
                programFilesPath = Environment.GetEnvironmentVariable("ProgramFiles(x86)");
            }
            else{
                programFilesPath = Environment.GetEnvironmentVariable("ProgramFiles");
            }
            return programFilesPath;
        }
    }
}
