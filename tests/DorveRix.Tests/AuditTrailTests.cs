/*
 * Runs the audit-trail part against its live database: login and logoff through ApplicationSystem,
 * users and configuration through the ADO singletons, audit entries and their filters, CSV and PDF
 * export, backup and restore, and the WinForms dialogs. The tests share that database and the
 * process-wide logged-in user. Each test that logs in logs off again before it ends, and new data
 * gets random login IDs or days so that it does not collide with rows left by earlier runs. Code
 * that pops a message box or file dialog runs inside a DialogDriver, and the tests compare its
 * Texts and Closed lists with the messages and titles they expect.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using AuditTrail;
using com.dalrodor.audittrail;
using Xunit;

namespace DorveRix.Tests
{
    // Against the MariaDB database that AuditTrail/db/setup.sh loads (admin / Admin@123).
    public class AuditTrailTests
    {
        /// <summary>
        /// Stores a new user through UserADO with the given password and returns the same object.
        /// The login ID is "t" plus 12 hex digits of a fresh GUID, which gives 13 characters, so
        /// repeated runs never add a duplicate login.
        /// </summary>
        private static User NewUser(string password, bool active = true, string role = "Operator")
        {
            User user = new User();
            user.setLoginID("t" + Guid.NewGuid().ToString("N").Substring(0, 12));
            user.setUserName("Test User");
            user.setEmail("test@example.com");
            user.setDept("QA");
            user.setDesignation("Tester");
            user.setActive(active);
            user.addRole(role);
            UserADO.getInstance().addUser(user, password);
            return user;
        }

        [Fact]
        public void LoginAcceptsTheRightPasswordAndRefusesWrongOrInactive()
        {
            // Inactive, but with a correct password, so the only thing that can refuse the login
            // is the inactive flag.
            User inactive = NewUser("Passw0rd!", active: false);

            // A wrong password for an existing user and a login that does not exist both give
            // FAIL.
            Assert.Equal(UserADO.AuthenticationResult.FAIL, ApplicationSystem.login("admin", "wrong"));
            Assert.Equal(UserADO.AuthenticationResult.INACTIVE_USER, ApplicationSystem.login(inactive.getLoginID(), "Passw0rd!"));
            Assert.Equal(UserADO.AuthenticationResult.FAIL, ApplicationSystem.login("nobody-here", "x"));
            Assert.Equal(UserADO.AuthenticationResult.OK, ApplicationSystem.login("admin", "Admin@123"));
            // A successful login sets the logged-in user on the current status. Logoff must clear
            // it to null, because later tests log in again from a clean state.
            Assert.Equal("admin", ApplicationSystem.getCurrentStatus().getLoggedInUser().getLoginID());

            ApplicationSystem.logoff();
            Assert.Null(ApplicationSystem.getCurrentStatus().getLoggedInUser());
        }

        [Fact]
        public void EntriesAreReadBackThroughEachFilter()
        {
            User user = NewUser("Passw0rd!");
            int admin = UserADO.getInstance().getUser("admin").getUid();
            // A random day within about eight years (3000 days) keeps these entries apart from
            // entries of other runs, since nothing here deletes them.
            DateTime day = new DateTime(2001, 1, 1).AddDays(new Random().Next(3000));
            AuditTrailADO ado = AuditTrailADO.getInstance();
            // Four entries: the new user at 1 h and 2 h, admin at 3 h, and the new user again on
            // the next day, which falls outside the window that ends at 23 h.
            ado.saveAuditActivity(day.AddHours(1).Ticks, user.getUid(), (int)enumActivity.FILE_OPEN, "a.cr", "-", "");
            ado.saveAuditActivity(day.AddHours(2).Ticks, user.getUid(), (int)enumActivity.FILE_CLOSE, "a.cr", "-", "");
            ado.saveAuditActivity(day.AddHours(3).Ticks, admin, (int)enumActivity.FILE_OPEN, "b.cr", "-", "");
            ado.saveAuditActivity(day.AddDays(1).Ticks, user.getUid(), (int)enumActivity.FILE_OPEN, "c.cr", "-", "");
            DateTime end = day.AddHours(23);

            // With activity -1 and "All Users" no filter applies, so the count is the three
            // same-day entries. The next-day entry is cut off by the end time.
            Assert.Equal(3, ado.getAuditTrails(day, end, -1, "All Users").Count);
            // Filtering by the user's login ID drops admin's entry and leaves the user's two.
            Assert.Equal(2, ado.getAuditTrails(day, end, -1, user.getLoginID()).Count);
            // Filtering by FILE_OPEN across all users gives a.cr and b.cr in time order, read back
            // from each entry's newValue.
            Assert.Equal(new[] { "a.cr", "b.cr" }, ado.getAuditTrails(day, end, (int)enumActivity.FILE_OPEN, "All Users").ConvertAll(x => x.newValue));
            List<AuditTrailEntry> both = ado.getAuditTrails(day, end, (int)enumActivity.FILE_CLOSE, user.getLoginID());
            // The user's single FILE_CLOSE entry must come back with the exact time saved from its
            // ticks.
            Assert.Equal(day.AddHours(2), Assert.Single(both).activityTime);
        }

        [Fact]
        public void TheViewerTableIsExportedToCsvAndPdf()
        {
            int admin = UserADO.getInstance().getUser("admin").getUid();
            // A fixed day, so entries from earlier runs on that day also land in the model. The
            // CSV checks below therefore use Contains.
            DateTime day = new DateTime(2000, 6, 1);
            AuditTrailADO.getInstance().saveAuditActivity(day.AddHours(1).Ticks, admin, (int)enumActivity.GENERATE_REPORT, "report", "-", "x");
            // The comma and the double quotes in this value make the CSV writer quote the field.
            AuditTrailADO.getInstance().saveAuditActivity(day.AddHours(2).Ticks, admin, (int)enumActivity.GENERATE_REPORT, "for:All, \"May\"", "-", "");
            AuditTrailTableModel model = new AuditTrailTableModel();
            model.setActivities(AuditTrailADO.getInstance().getAuditTrails(day, day.AddHours(23), (int)enumActivity.GENERATE_REPORT, "All Users"));
            string csv = Path.GetTempFileName(), pdf = Path.GetTempFileName();
            // The exports run inside a DialogDriver so that any message they raise is absorbed.
            using (new DialogDriver())
            {
                TableReport.exportToCSV(model, csv, true);
                TableReport.exportToPDF(new AuditTrailDataTable(model), model, pdf);
            }

            // Admin's entry is shown under the user name "Administrator"; the values follow in
            // column order.
            Assert.Contains("Administrator,GENERATE_REPORT,report,-,x", File.ReadAllText(csv));
            // The field is wrapped in quotes and each inner quote is doubled, as the CSV
            // convention requires, so "May" becomes ""May"".
            Assert.Contains("Administrator,GENERATE_REPORT,\"for:All, \"\"May\"\"\",-,", File.ReadAllText(csv));
            // The export must produce a real PDF, which starts with the "%PDF" header.
            Assert.StartsWith("%PDF", File.ReadAllText(pdf));
        }

        [Fact]
        public void TheViewerShowsAnActivityTypedThatIsNotInItsList()
        {
            Assert.Equal(UserADO.AuthenticationResult.OK, ApplicationSystem.login("admin", "Admin@123"));
            using (AuditTrail.AuditTrail form = new AuditTrail.AuditTrail())
            using (DialogDriver driver = new DialogDriver())
            {
                form.Show();
                // Lets the form finish loading before its fields are set.
                Application.DoEvents();
                ((ComboBox)DialogDriver.Field(form, "cmbActivity")).Text = "no such activity";
                ((DateTimePicker)DialogDriver.Field(form, "startDateTimePicker")).Value = DateTime.Now.AddDays(-2);
                // Typing an activity that is not in the list and then changing the start date must
                // raise exactly one message, and that message starts with "E : ".
                Assert.StartsWith("E : ", driver.Texts.Single());
            }
            ApplicationSystem.logoff();
        }

        [Fact]
        public void UsersAreAddedAndUpdatedWithTheirRoles()
        {
            User user = NewUser("Passw0rd!", role: "Supervisor");
            User read = UserADO.getInstance().getUser(user.getLoginID());
            // The one role given when the user was added is read back alone.
            Assert.Equal(new[] { "Supervisor" }, read.getRoles());
            Assert.True(read.is_Active());

            // Clearing and refilling the list returned by getRoles changes what updateUser stores,
            // so the test relies on getRoles handing back the user's own list.
            read.getRoles().Clear();
            read.addRole("Administrator");
            read.addRole("Operator");
            read.setEmail("new@example.com");
            read.setActive(false);
            UserADO.getInstance().updateUser(read);

            // Reads the user back by uid rather than by login ID. The roles come back in the order
            // they were added.
            User updated = UserADO.getInstance().getUser(read.getUid());
            Assert.Equal(new[] { "Administrator", "Operator" }, updated.getRoles());
            Assert.Equal("new@example.com", updated.getEmail());
            Assert.False(updated.is_Active());
        }

        [Fact]
        public void ManageUserOpensWithItsGridJustFilledSelectsASortedRowAndSavesANewUser()
        {
            // A fresh login ID for the user that the form saves, built the same way as in NewUser.
            string login = "t" + Guid.NewGuid().ToString("N").Substring(0, 12), selected = null, shown = null;
            List<string> texts = null;
            Assert.Equal(UserADO.AuthenticationResult.OK, ApplicationSystem.login("admin", "Admin@123"));
            // On its own thread: a form that lays itself out for ever fails the Join below.
            Thread ui = new Thread(() =>
            {
                using (ManageUser form = new ManageUser())
                using (DialogDriver driver = new DialogDriver())
                {
                    form.Show();
                    DataGridView grid = (DataGridView)DialogDriver.Field(form, "usersDataGridView");
                    // Sizes the grid to hold its header and every row, plus 2 pixels.
                    grid.Height = grid.ColumnHeadersHeight + grid.RowCount * grid.RowTemplate.Height + 2;
                    Application.DoEvents();
                    // After the descending sort by name, row 0 is the first row in that order.
                    // Selecting it must fill txtLoginID with that row's login ID, and the two are
                    // compared once the thread has ended.
                    grid.Sort(grid.Columns[UsersTableModel.NAME], ListSortDirection.Descending);
                    grid.CurrentCell = grid.Rows[0].Cells[0];
                    selected = (string)grid.Rows[0].Cells[UsersTableModel.LOGIN_ID].Value;
                    shown = ((TextBox)DialogDriver.Field(form, "txtLoginID")).Text;

                    ((Button)DialogDriver.Field(form, "btnNew")).PerformClick();
                    ((TextBox)DialogDriver.Field(form, "txtLoginID")).Text = login;
                    ((TextBox)DialogDriver.Field(form, "txtUserName")).Text = "New User";
                    ((TextBox)DialogDriver.Field(form, "txtPassword")).Text = "Passw0rd!";
                    ((TextBox)DialogDriver.Field(form, "txtConfirmPassword")).Text = "Passw0rd!";
                    // Roles are checked by the index of their text, so the order of items in the
                    // list does not matter.
                    CheckedListBox roles = (CheckedListBox)DialogDriver.Field(form, "clbRoles");
                    roles.SetItemChecked(roles.Items.IndexOf("Supervisor"), true);
                    roles.SetItemChecked(roles.Items.IndexOf("Operator"), true);
                    ((Button)DialogDriver.Field(form, "btnSave")).PerformClick();
                    // Copied here because the driver is disposed when the using block ends.
                    texts = driver.Texts;
                }
            }) { IsBackground = true };
            // WinForms controls need a single-threaded apartment.
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            // The thread is a background thread, so a form that never finishes cannot keep the
            // test process alive after the timeout.
            Assert.True(ui.Join(TimeSpan.FromSeconds(60)), "ManageUser kept laying out its grid");
            ApplicationSystem.logoff();

            Assert.Equal(selected, shown);
            Assert.Equal(new[] { "User saved successfully." }, texts);
            User saved = UserADO.getInstance().getUser(login);
            // The roles are sorted before comparing, because the order they are stored in is not
            // part of the check.
            Assert.Equal(new[] { "Operator", "Supervisor" }, saved.getRoles().OrderBy(r => r));
            Assert.Equal("New User", saved.getUserName());
        }

        [Fact]
        public void UpdatePasswordRefusesWrongOldWeakAndRecentPasswords()
        {
            User user = NewUser("First!pass1");
            Assert.Equal(UserADO.AuthenticationResult.OK, ApplicationSystem.login(user.getLoginID(), "First!pass1"));
            // Acts on the user just logged in. changePassword returns null on success and an error
            // message otherwise.
            UpdatePassword form = new UpdatePassword();

            // The checks run in order: wrong old password, a mismatched confirmation, a weak
            // password, then a real change.
            Assert.Equal("Old password is not correct!!", form.changePassword("wrong", "Second!pass2", "Second!pass2"));
            Assert.Contains("do not match", form.changePassword("First!pass1", "Second!pass2", "Second!pass3"));
            Assert.Contains("at least 8 characters", form.changePassword("First!pass1", "weak", "weak"));
            Assert.Null(form.changePassword("First!pass1", "Second!pass2", "Second!pass2"));
            // After the change the old password is "Second!pass2", and switching back to
            // "First!pass1" is refused because that password was used recently.
            Assert.Contains("last used passwords", form.changePassword("Second!pass2", "First!pass1", "First!pass1"));
            // The refused change left "Second!pass2" in place.
            Assert.Equal(UserADO.AuthenticationResult.OK, UserADO.getInstance().authenticateUser(user.getLoginID(), "Second!pass2"));
            ApplicationSystem.logoff();
        }

        [Fact]
        public void ConfigurationIsSavedAndReadBack()
        {
            // Read twice, so that saved keeps the original values while changed is altered.
            Configuration saved = ConfigurationADO.getInstance().GetConfiguration();
            Configuration changed = ConfigurationADO.getInstance().GetConfiguration();
            changed.PasswordExpiryDays = 45;
            changed.MaxPasswordFailCount = 7;
            changed.AutoLogoutTimeInterval = 12;
            ConfigurationADO.getInstance().SetConfiguration(changed);

            Configuration read = ConfigurationADO.getInstance().GetConfiguration();
            // The original configuration is written back before the asserts run, so a failed
            // assert does not leave the changed values behind.
            ConfigurationADO.getInstance().SetConfiguration(saved);
            Assert.Equal(45, read.PasswordExpiryDays);
            Assert.Equal(7, read.MaxPasswordFailCount);
            Assert.Equal(12, read.AutoLogoutTimeInterval);

            // A decimal expiry passes the numeric check and is refused when it is saved.
            using (UpdateConfiguration form = new UpdateConfiguration())
            using (DialogDriver driver = new DialogDriver())
            {
                form.Show();
                ((TextBox)DialogDriver.Field(form, "txtboxPassExpiryDays")).Text = "12.5";
                ((Button)DialogDriver.Field(form, "btnSave")).PerformClick();
                Assert.StartsWith("Error during update configuration.", driver.Texts.Single());
            }
            // The refused save left the stored expiry as it was.
            Assert.Equal(saved.PasswordExpiryDays, ConfigurationADO.getInstance().GetConfiguration().PasswordExpiryDays);
        }

        [Fact]
        public void BackupIsWrittenAndRestored()
        {
            // A unique path that does not exist yet, so the backup creates it.
            string file = Path.Combine(Path.GetTempPath(), "audittrail-" + Guid.NewGuid().ToString("N") + ".sql");
            string notSql = Path.GetTempFileName();
            File.WriteAllText(notSql, "this is not SQL");
            Assert.Equal(UserADO.AuthenticationResult.OK, ApplicationSystem.login("admin", "Admin@123"));
            // The four paths answer the four calls below in order: back up to file, restore from
            // file, restore from notSql, then back up into a directory that does not exist.
            using (DialogDriver driver = new DialogDriver(file, file, notSql, "/no-such-dir/backup.sql"))
            {
                new DatabaseADO().DatabaseBackup();
                Assert.Contains("CREATE TABLE `users`", File.ReadAllText(file));

                User added = NewUser("Passw0rd!");
                new DatabaseADO().DatabaseRestore();
                // The restore brings back the state from before this user was added, so the lookup
                // finds no user.
                Assert.Null(UserADO.getInstance().getUser(added.getLoginID()));
                // The first backup and the first restore each closed one window with its title.
                Assert.Equal(new[] { "Database Backup", "Database Restore" }, driver.Closed);

                // A restore that the database refuses, or a backup that cannot be written, says so, and only so.
                new DatabaseADO().DatabaseRestore();
                new DatabaseADO().DatabaseBackup();
                // Skip(2) drops the messages of the first two calls, and splitting at '\r' keeps
                // only the first line of each later message.
                Assert.Equal(new[] { "Database restore not completed!!", "Database backup not completed!!" }, driver.Texts.Skip(2).Select(t => t.Split('\r')[0]));
            }
            ApplicationSystem.logoff();
        }
    }
}
