/*
 * Command-line harness for the AuditTrail library. It requires exactly three arguments and logs
 * in. If the login succeeds, it opens the chosen dialog modally or runs a database backup or
 * restore, then logs off. The exit code is 2 for bad usage or an unknown action, 1 for a failed
 * login, and 0 otherwise.
 */
using System;
using System.Windows.Forms;
using AuditTrail;

namespace AuditTrailExample
{
    /// <summary>
    /// Logs in through ApplicationSystem.login, then opens one of the AuditTrail dialogs or runs a
    /// database backup or restore:
    /// mono AuditTrailExample.exe LOGIN PASSWORD AuditTrail|ManageUser|UpdatePassword|UpdateConfiguration|backup|restore
    /// </summary>
    static class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            if (args.Length != 3)
            {
                Console.WriteLine("usage: AuditTrailExample LOGIN PASSWORD AuditTrail|ManageUser|UpdatePassword|UpdateConfiguration|backup|restore");
                return 2;
            }
            Application.EnableVisualStyles();
            UserADO.AuthenticationResult result = ApplicationSystem.login(args[0], args[1]);
            Console.WriteLine("login: " + result);
            // An expired password still counts as logged in, so the chosen action runs.
            if (result != UserADO.AuthenticationResult.OK && result != UserADO.AuthenticationResult.PASSWORD_EXPIRE)
                return 1;

            switch (args[2])
            {
                // AuditTrail.AuditTrail is written in full because the class has the same name as
                // its namespace.
                case "AuditTrail": using (Form form = new AuditTrail.AuditTrail()) form.ShowDialog(); break;
                case "ManageUser": using (Form form = new ManageUser()) form.ShowDialog(); break;
                case "UpdatePassword": using (Form form = new UpdatePassword()) form.ShowDialog(); break;
                case "UpdateConfiguration": using (Form form = new UpdateConfiguration()) form.ShowDialog(); break;
                case "backup": new DatabaseADO().DatabaseBackup(); break;
                case "restore": new DatabaseADO().DatabaseRestore(); break;
                // This return skips ApplicationSystem.logoff, so an unknown action after a good
                // login ends the process while still logged in.
                default: Console.WriteLine("unknown dialog: " + args[2]); return 2;
            }
            ApplicationSystem.logoff();
            return 0;
        }
    }
}
