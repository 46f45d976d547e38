/*
 * Reads and writes user accounts, roles, password history and role-to-activity permissions in a
 * MySQL database, and checks logins against stored password hashes. One lazily created instance
 * holds a single MySqlConnection and the SQL texts loaded from the db.UserSQL resources. Every
 * method that runs SQL itself opens that connection if it is closed and closes it again in its
 * finally block. Because of that close, methods that call other methods of this class first finish
 * and close their own reader: getUser reads the user rows, then asks getRoleIDFromName and
 * userActivity about each role, and getAllUsers reads the login list before calling getUser per
 * login. Passwords go through getEncryptedPassword before being stored or compared, and the expiry
 * checks use the password row's modified_date with limits from the Configuration object.
 */
using System;
using System.Collections.Generic;
using System.Text;
using AuditTrail;
using System.Security.Cryptography;
using System.Windows.Forms;
using MySql.Data.MySqlClient;
using System.Resources;
using com.dalrodor.audittrail;

namespace AuditTrail
{
    /// <summary>
    /// Callers reach it only through getInstance, since the constructor is private.
    /// </summary>
    public class UserADO
    {
        /// <summary>
        /// Sole instance, created on the first getInstance call and reused afterwards.
        /// </summary>
        private static UserADO ado = null;
        /// <summary>
        /// Shared by every method; it is opened on demand and closed at the end of each call, so no
        /// method can expect it to stay open between calls.
        /// </summary>
        private MySqlConnection sqlConnection = null;
        /// <summary>
        /// Read once in the constructor; supplies PasswordExpiryDays,
        /// PasswordExpiryDaysNotification and MaxLastRepeatPasswordCount to the checks below.
        /// </summary>
        private Configuration objConfiguration = null;

        /// <summary>
        /// The first call builds the instance, which also loads the configuration, creates the
        /// connection object and reads all SQL texts; later calls return that same object.
        /// </summary>
        public static UserADO getInstance()
        {
            if (ado == null) {
                ado = new UserADO();
            }
            return ado;
        }

        /// <summary>
        /// Source of the SQL text for every statement field below, looked up by key name.
        /// </summary>
        private System.Resources.ResourceManager sql = db.UserSQL.ResourceManager;


        //queries

        private String addUserStatement = null;
        /// <summary>
        /// Filled in by the constructor, except removeRolesStatement, which is fetched from the
        /// resources on the first updateUser call and kept.
        /// </summary>
        private String getAllUsersStatement = null;
        private String getPasswordStatement = null;
        private String getRolesStatement = null;
        private String getUidStatement = null;
        private String getUserByLoginStatement = null;
        private String removeRolesStatement = null;
        private String setActiveStatement = null;
        private String setPasswordStatement = null;
        private String setRoleStatement = null;
        private String updateUserStatement = null;
        private String getUserByUIDStatement = null;
        private String addUserPasswordStatement = null;
        private String getUserHistoryPasswordsStatement = null;
        private String updateUsersActivityStatement = null;
        private String getAllUsersActivityStatemenet = null;
        private String getUsersActivityStatement = null;
        private String getUserActivityStatement = null;
        private String getRoleIDFromNameStatement = null;

        /// <summary>
        /// Loads the configuration before anything else; constructing the MySqlConnection does not
        /// open it, so the database is first contacted by whichever query method runs first.
        /// </summary>
        private UserADO()
        {
            objConfiguration = ConfigurationADO.getInstance().GetConfiguration();
            try
            {
                sqlConnection = new MySqlConnection("SERVER=localhost; DATABASE=audittrail; UID=audittrail; PASSWORD=DB_PASSWORD;");
            }
            catch (MySqlException error)
            {
                Console.WriteLine(error.StackTrace);
                System.Windows.Forms.MessageBox.Show("Error connecting to DataBase");
                throw new Exception("Error connecting to db", error);
            }

            try {
                // Each text is fetched by its resource key; the parameter names used later, such
                // as @login_id or @sid, must match the placeholders in these texts.
                addUserStatement = sql.GetString("addUser");
                    getUidStatement = sql.GetString("getUidByName");
                    setRoleStatement = sql.GetString("setRole");
                    getPasswordStatement = sql.GetString("getPasswordByLogin");
                    getAllUsersStatement = sql.GetString("getAllUsers");
                    getRolesStatement = sql.GetString("getRoleList");
                    getUserByLoginStatement = sql.GetString("getUserByLogin");
                    getUserByUIDStatement = sql.GetString("getUserByUID");
                    setActiveStatement = sql.GetString("setActive");
                    setPasswordStatement = sql.GetString("setPassword");
                    updateUserStatement = sql.GetString("updateUser");
                    addUserPasswordStatement = sql.GetString("addUserPassword");
                    getUserHistoryPasswordsStatement = sql.GetString("getHistoryPasswordOfUser");
                    getUsersActivityStatement = sql.GetString("getUsersActivity");
                    getAllUsersActivityStatemenet = sql.GetString("getAllUsersActivity");
                    updateUsersActivityStatement = sql.GetString("updateUsersActivity");
                    getUserActivityStatement = sql.GetString("getUserActivity");
                    getRoleIDFromNameStatement = sql.GetString("getRoleIDFromName");
                } catch (MySqlException e) {
                    throw new Exception("Error connecting to db", e);
                }
        }

        #region/* QUERIES TO THE DATABASE */

        /// <summary>
        /// Creates a user in four steps on the shared connection: inserts the user row with the
        /// hashed password, reads back the generated uid by login id, inserts one role row per role
        /// name, and records the same hash as the first password-history entry. No transaction
        /// spans the steps, so on a failure the rows written before it stay in place.
        /// </summary>
        public void addUser(User user, String password)
        {
            MySqlDataReader resultSet = null;
            String enc_pass = "";
            try {
                enc_pass = getEncryptedPassword(password);
            } catch (Exception ex) {
            }
            
            try {
                if (sqlConnection.State == System.Data.ConnectionState.Closed)
                {
                    sqlConnection.Open();
                }

                MySqlCommand ps = new MySqlCommand(addUserStatement, sqlConnection);

                ps.Parameters.AddWithValue("@login_id", user.getLoginID());
                ps.Parameters.AddWithValue("@password", enc_pass);
                ps.Parameters.AddWithValue("@is_active", user.is_Active());
                ps.Parameters.AddWithValue("@user_name", user.getUserName());
                ps.Parameters.AddWithValue("@email", user.getEmail());
                ps.Parameters.AddWithValue("@department", user.getDept());
                ps.Parameters.AddWithValue("@designation", user.getDesignation());
                // This timestamp is the starting point for the expiry checks in authenticateUser
                // and notifyPasswordExpirey.
                ps.Parameters.AddWithValue("@modified_date", DateTime.Now);
                
                ps.ExecuteNonQuery();
                ps = null;

                // The uid only exists after the insert, and both the role rows and the history row
                // are keyed on it, so this lookup has to come before them.
                ps = new MySqlCommand(getUidStatement, sqlConnection);
                ps.Parameters.AddWithValue("@login_id", user.getLoginID());
                resultSet = ps.ExecuteReader();
                // This is a plain Exception, not a MySqlException, so it passes the catch below
                // unwrapped while the finally still closes the connection.
                if (!resultSet.Read()) {
                    throw new Exception("Unable to retrive user sid");
                }
                user.setUid(resultSet.GetInt32(0));
                // Closed before the next command because a MySQL connection serves one open reader
                // at a time.
                resultSet.Close();
                ps = null;

                // One command is reused for all roles; clearing its parameters on each pass keeps
                // @user_sid and @role_name from being added twice. An empty role list inserts no
                // role rows.
                ps = new MySqlCommand(setRoleStatement, sqlConnection);
                foreach (String role in user.getRoles()) {
                    ps.Parameters.Clear();
                    ps.Parameters.AddWithValue("@user_sid", user.getUid());
                    ps.Parameters.AddWithValue("@role_name", role);
                    ps.ExecuteNonQuery();
                }

                // Putting the initial hash into the history table means later
                // IsPasswordAvailableInHistory checks cover the first password too.
                ps = new MySqlCommand(addUserPasswordStatement, sqlConnection);
                ps.Parameters.AddWithValue("@user_id", user.getUid());
                ps.Parameters.AddWithValue("@old_password", enc_pass);
                ps.Parameters.AddWithValue("@modified_date", DateTime.Now);
                
                ps.ExecuteNonQuery();
                ps = null;
                
            } catch (MySqlException e) {
                throw new Exception("Error saving user details to db", e);
            }
            finally {
                try {
                    sqlConnection.Close();
                } catch (MySqlException exep){
                    throw new Exception("ResultSet close failed", exep);
                }
            }
        }

        /// <summary>
        /// Decides the outcome in a fixed order: an unknown login gives FAIL, an inactive account
        /// gives INACTIVE_USER, a matching hash gives OK or PASSWORD_EXPIRE, and anything else,
        /// including a missing password row, gives FAIL.
        /// </summary>
        public UserADO.AuthenticationResult authenticateUser(String loginID, String password)
        {
            // getUser opens and closes the shared connection itself, so it has to finish before
            // the password query opens it again.
            User user = this.getUser(loginID);
            if (user == null) {
                return UserADO.AuthenticationResult.FAIL;
            }
            if (!user.is_Active()) {
                return UserADO.AuthenticationResult.INACTIVE_USER;
            }

            MySqlDataReader resultSet = null;
            String enc_pass = "";
            try {
                enc_pass = getEncryptedPassword(password);
            } catch (Exception ex) {
                ex.StackTrace.ToString();
            }
            
            try {
                if (sqlConnection.State == System.Data.ConnectionState.Closed)
                {
                    sqlConnection.Open();
                }

                // One row gives both the stored hash for the match and modified_date for the
                // expiry check.
                MySqlCommand ps = new MySqlCommand(getPasswordStatement, sqlConnection);
                ps.Parameters.AddWithValue("@login_id", loginID);

                resultSet = ps.ExecuteReader();
                // The stored text is compared with the encoded hash of the supplied password by an
                // exact, case-sensitive string comparison.
                if (resultSet.Read() && resultSet["password"].ToString().Equals(enc_pass)) {
                    
                    // The login id admin skips the expiry check and gets OK as soon as its
                    // password matches.
                    if (!loginID.Equals("admin"))
                    {
                        DateTime modified_dt = resultSet.GetDateTime("modified_date");
                        DateTime date1 = new DateTime(modified_dt.Ticks);
                        // Example: with PasswordExpiryDays 90, a password changed 90.5 days ago
                        // gives TotalDays 90.5, which is greater than 90 and returns
                        // PASSWORD_EXPIRE; at 89.9 days the result is OK.
                        TimeSpan ts = DateTime.Now - date1;
                        if (ts.TotalDays > objConfiguration.PasswordExpiryDays)
                        {
                            return UserADO.AuthenticationResult.PASSWORD_EXPIRE;
                        }
                    }
                    return UserADO.AuthenticationResult.OK;
                }
            } catch (Exception e) {
                // Any failure is wrapped here, not only database errors; the returns inside the
                // try still pass through the finally, which closes the reader and the connection.
                throw new Exception("Error retrieving password from db", e);
            }
            finally {
                try {
                    if (resultSet != null) {
                        resultSet.Close();
                    }
                    if (sqlConnection.State == System.Data.ConnectionState.Open) {
                        sqlConnection.Close();
                    }
                } catch (MySqlException _ex) {
                    throw new Exception("SqlDataReader close failed", _ex);
                }
            }

            // Reached when no password row exists or the hashes differ.
            return UserADO.AuthenticationResult.FAIL;
        }

        /// <summary>
        /// Hashes the ASCII bytes of the password with MD5 and returns the hash as encoded by
        /// Base64Encoder; Encoding.ASCII turns characters outside ASCII into '?' before hashing.
        /// addUser, setPassword, authenticateUser and IsPasswordAvailableInHistory all use it, so
        /// stored and compared values come from the same function.
        /// </summary>
        private String getEncryptedPassword(String password) {
            Byte[] hash  = null;
            MD5 md = null;

            try {
                md = new MD5CryptoServiceProvider();
            } catch (Exception e) {
            }
            
            hash = md.ComputeHash(Encoding.ASCII.GetBytes(password));

            return new Base64Encoder(hash).GetEncoded();
        }

        /// <summary>
        /// Collects all login ids first and closes the reader and the connection, then loads each
        /// user through getUser; that order matters because getUser opens and closes the shared
        /// connection and runs further queries per role. An empty user table gives an empty list.
        /// </summary>
        public List<User> getAllUsers()
        {
            List<string> logins = new List<string>();
            List<User> users = null;
            User user = null;

            MySqlDataReader resultSet=null;
            
            try {
                if (sqlConnection.State == System.Data.ConnectionState.Closed)
                {
                    sqlConnection.Open();
                }
                MySqlCommand ps = new MySqlCommand(getAllUsersStatement, sqlConnection);
                resultSet = ps.ExecuteReader();
                while (resultSet.Read())
                {
                    logins.Add(resultSet["login_id"].ToString());
                }
                resultSet.Close();
                sqlConnection.Close();

                users = new List<User>();
                for (int i = 0; i < logins.Count; i++)
                {
                    // Each getUser call runs one user query plus two per role; for example, 10
                    // users with 2 roles each cost 1 + 10 + 40 = 51 queries in total.
                    user = getUser(logins[i].ToString());
                    users.Add(user);
                }
            }
            catch (MySqlException e) {
                throw new Exception("Error retrieving user details from db", e);
            }
            finally {
                try {
                    resultSet.Close();
                    sqlConnection.Close();
                } catch (MySqlException exep) {
                    throw new Exception("ResultSet close failed", exep);
                }
            }

            return users;
        }

        /// <summary>
        /// Returns the first column of each row of the role query, in the order the query gives; an
        /// empty table yields an empty list rather than null.
        /// </summary>
        public List<String> getRoleNames()
        {
            List<String> roles = null;

            MySqlDataReader resultSet = null;

            try {
                if (sqlConnection.State == System.Data.ConnectionState.Closed)
                {
                    sqlConnection.Open();
                }

                MySqlCommand ps = new MySqlCommand(getRolesStatement, sqlConnection);
                resultSet = ps.ExecuteReader();
                roles = new List<string>();
                while (resultSet.Read()) {
                    roles.Add(resultSet.GetString(0));
                }
            }
            catch (MySqlException e)
            {
                throw new Exception("Error retrieving role list from db", e);
            }
            finally {
                try {
                    resultSet.Close();
                    sqlConnection.Close();
                } catch (MySqlException exep)
                {
                    throw new Exception("ResultSet close failed", exep);
                }
            }

            return roles;
        }

        /// <summary>
        /// Looks a user up by login id and returns null when no row matches. The query yields one
        /// row per role, so the first row fills every field and each further row only adds its role
        /// name.
        /// </summary>
        public User getUser(String loginID)
        {
            MySqlDataReader resultSet = null;
            User user = null;

            try
            {
                if (sqlConnection.State == System.Data.ConnectionState.Closed)
                {
                    sqlConnection.Open();
                }

                MySqlCommand ps = new MySqlCommand(getUserByLoginStatement, sqlConnection);
                ps.Parameters.AddWithValue("@login_id", loginID);
                resultSet = ps.ExecuteReader();

                if (resultSet.Read())
                {
                    user = new User();
                    user.setLoginID(loginID);
                    // Column positions are fixed: 0 uid, 3 role name, 4 active flag, 5 to 8 name,
                    // email, department and designation; changing the column order in the SQL
                    // breaks these reads.
                    user.setUid(resultSet.GetInt32(0));
                    user.addRole(resultSet.GetString(3));
                    user.setActive(resultSet.GetBoolean(4));
                    user.setUserName(resultSet.GetString(5));
                    user.setEmail(resultSet.GetString(6));
                    user.setDept(resultSet.GetString(7));
                    user.setDesignation(resultSet.GetString(8));

                    while (resultSet.Read())
                        user.addRole(resultSet.GetString(3));
                }
            }
            catch (Exception e)
            {
                throw new Exception("Error retrieving user details from db", e);
            }
            finally {
                try {
                    resultSet.Close();
                    sqlConnection.Close();
                } catch (MySqlException exep){
                    throw new Exception("SqlDataReader close failed", exep);
                }
            }
            // Activities are loaded only after the finally has closed the reader, because
            // getRoleIDFromName and userActivity each open and close the connection themselves.
            // setActivitys is called once per role with that role's active activities; how several
            // calls combine is up to User.
            if (user != null)
            {
                foreach (String role in user.getRoles())
                {
                    int roleID = getRoleIDFromName(role);
                    user.setActivitys(userActivity(roleID));
                }
            }
            return user;
        }

        public User getUser(int uid)
        {
            MySqlDataReader resultSet = null;
            User user = null;

            try {
                if (sqlConnection.State == System.Data.ConnectionState.Closed)
                {
                    sqlConnection.Open();
                }

                MySqlCommand ps = new MySqlCommand(getUserByUIDStatement, sqlConnection);
                ps.Parameters.AddWithValue("@sid", uid);
                resultSet = ps.ExecuteReader();

                if (resultSet.Read())
                {
                    user = new User();
                    user.setUid(uid);
                    user.setLoginID(resultSet.GetString(1));
                    user.addRole(resultSet.GetString(3));
                    user.setActive(resultSet.GetBoolean(4));
                    user.setUserName(resultSet.GetString(5));
                    user.setEmail(resultSet.GetString(6));
                    user.setDept(resultSet.GetString(7));
                    user.setDesignation(resultSet.GetString(8));
                    while (resultSet.Read()) {
                        user.addRole(resultSet.GetString(3));
                    }
                }
            }
            catch (MySqlException e) {
                throw new Exception("Error retrieving user details from db", e);
            }
            finally {
                try {
                    resultSet.Close();
                    sqlConnection.Close();
                } catch (MySqlException exep){
                    throw new Exception("ResultSet close failed", exep);
                }
            }

            //load user acitvity
            if (user != null)
            {
                foreach (String role in user.getRoles())
                {
                    int roleID = getRoleIDFromName(role);
                    user.setActivitys(userActivity(roleID));
                }
            }

            return user;
        }

        /// <summary>
        /// Sets the active flag of the account with this login id inside a transaction; on a
        /// database error it rolls back and throws, and if the rollback fails it throws a rollback
        /// error instead. An account set inactive is then refused by authenticateUser with
        /// INACTIVE_USER.
        /// </summary>
        public void setActive(String loginID, bool isActive) {
            MySqlTransaction transaction = null;
            try {
                if (sqlConnection.State == System.Data.ConnectionState.Closed)
                {
                    sqlConnection.Open();
                }

                transaction = sqlConnection.BeginTransaction();
                MySqlCommand statement = new MySqlCommand(setActiveStatement, sqlConnection);
                statement.Transaction = transaction;
                statement.Parameters.AddWithValue("@is_active", isActive);
                statement.Parameters.AddWithValue("@login_id", loginID);

                statement.ExecuteNonQuery();
                transaction.Commit();
            } catch (MySqlException e) {
                try {
                    transaction.Rollback();
                } catch (MySqlException){
                    throw new Exception("Error while attempting to rollback last update to db", e);
                }
                throw new Exception("Error while updating user authorisation status to db", e);
            }
            finally {
                try {
                    sqlConnection.Close();
                } catch (MySqlException exep){
                    throw new Exception("Database close failed", exep);
                }
            }
        }

        /// <summary>
        /// Replaces the stored hash for the user with this uid and stamps modified_date with the
        /// current time, which restarts the expiry period read by authenticateUser and
        /// notifyPasswordExpirey. The user must carry its uid, as set by getUser or addUser; the
        /// update is rolled back on a database error.
        /// </summary>
        public void setPassword(User user, String password) {

            String enc_pass = "";
            try {
                enc_pass = getEncryptedPassword(password);
            } catch (Exception ex) {
            }
             
            MySqlTransaction transaction = null;

            try {
                DateTime CurrentDateTime= DateTime.Now;

                if (sqlConnection.State == System.Data.ConnectionState.Closed)
                {
                    sqlConnection.Open();
                }

                transaction = sqlConnection.BeginTransaction();
                MySqlCommand statement = new MySqlCommand(setPasswordStatement, sqlConnection);
                statement.Transaction = transaction;
                statement.Parameters.AddWithValue("@password",enc_pass);
                statement.Parameters.AddWithValue("@modified_date",CurrentDateTime);  
                statement.Parameters.AddWithValue("@sid",user.getUid());
                
                statement.ExecuteNonQuery();
                transaction.Commit();
            } catch (MySqlException e) {
                try {
                    transaction.Rollback();
                } catch (MySqlException){
                    throw new Exception("Error while attempting to rollback last insert to db", e);
                }
                throw new Exception("Error while updating user passwords to db", e);
            }
            finally {
                try {
                    sqlConnection.Close();
                } catch (MySqlException exep){
                    throw new Exception("Database close failed", exep);
                }
            }
        }

        /// <summary>
        /// Updates the profile fields of the row matched by login id, then replaces the user's
        /// roles: it deletes every role row for the uid and inserts one per current role. The user
        /// must carry both its login id and its uid. No transaction spans the steps, so a failure
        /// after the delete leaves only the roles inserted so far.
        /// </summary>
        public void updateUser(User user) { 

            try {

                if (sqlConnection.State == System.Data.ConnectionState.Closed)
                {
                    sqlConnection.Open();
                }

                MySqlCommand ps = new MySqlCommand(updateUserStatement, sqlConnection);

                ps.Parameters.AddWithValue("@is_active", user.is_Active());
                ps.Parameters.AddWithValue("@user_name", user.getUserName());
                ps.Parameters.AddWithValue("@email", user.getEmail());
                ps.Parameters.AddWithValue("@department", user.getDept());
                ps.Parameters.AddWithValue("@designation", user.getDesignation());
                ps.Parameters.AddWithValue("@login_id", user.getLoginID());
                ps.ExecuteNonQuery();
                ps = null;

                // The constructor does not load this text, so the first call fetches it and keeps
                // it for later calls.
                if (removeRolesStatement == null) {
                    removeRolesStatement = sql.GetString("removeUserRoles");
                }

                ps = new MySqlCommand(removeRolesStatement, sqlConnection);
                ps.Parameters.AddWithValue("@user_sid", user.getUid());
                ps.ExecuteNonQuery();
                ps = null;

                if (setRoleStatement == null) {
                    setRoleStatement = sql.GetString("setRole");
                }


                ps = new MySqlCommand(setRoleStatement, sqlConnection);
                ps.Parameters.AddWithValue("@user_sid", user.getUid());

                foreach (String role in user.getRoles()) {
                    // The command is reused across roles with @user_sid fixed; only @role_name is
                    // swapped on each pass.
                    if (ps.Parameters.Contains("@role_name")) {
                        ps.Parameters.RemoveAt("@role_name");
                    }
                    ps.Parameters.AddWithValue("@role_name", role);
                    ps.ExecuteNonQuery();
                }
            }

            catch (MySqlException e) {
                throw new Exception("Error while updating user details to db", e);
            }
            finally {
                try {
                    sqlConnection.Close();
                } catch (MySqlException exep){
                    throw new Exception("Database close failed", exep);
                }
            }
        }

        public List<String> getUserOldPasswords(int uid)
        {
            MySqlDataReader resultSet = null;
            List<String> oldPasswordList = new List<string>();
            try
            {
                if (sqlConnection.State == System.Data.ConnectionState.Closed)
                {
                    sqlConnection.Open();
                }

                MySqlCommand sqlStatement = new MySqlCommand(getUserHistoryPasswordsStatement, sqlConnection);
                sqlStatement.Parameters.AddWithValue("@user_id", uid);
                sqlStatement.Parameters.AddWithValue("@limit", objConfiguration.MaxLastRepeatPasswordCount);
                resultSet = sqlStatement.ExecuteReader();

                while(resultSet.Read())
                    oldPasswordList.Add(resultSet.GetString(0));
            }

            catch (MySqlException e)
            {
                throw new Exception("Error retrieving user details from db", e);
            }
            finally
            {
                try
                {
                    resultSet.Close();
                    sqlConnection.Close();
                }
                catch (MySqlException exep)
                {
                    throw new Exception("ResultSet close failed", exep);
                }
            }
            return oldPasswordList;
        }

        /// <summary>
        /// True when the hash of sPassword equals any hash returned by getUserOldPasswords, so only
        /// as many past passwords as MaxLastRepeatPasswordCount are checked.
        /// </summary>
        public bool IsPasswordAvailableInHistory(User user,String sPassword)
        {
            List<String> PasswordHistroryList = this.getUserOldPasswords(user.getUid());
            String sEncPassword = this.getEncryptedPassword(sPassword);
            if (PasswordHistroryList.Contains(sEncPassword))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// For each activity id, runs one query and builds a UserActivity holding a role id and
        /// active flag per returned row. The result has one entry per input id, in input order, and
        /// an id with no rows gets an empty list.
        /// </summary>
        private List<UserActivity> getUsersAcitvity(List<int> lstActivityIDs)
        {
            MySqlDataReader resultSet = null;            
            List<UserActivity> lstUserActivity = new List<UserActivity>();       
            try
            {
                if (sqlConnection.State == System.Data.ConnectionState.Closed)
                {
                    sqlConnection.Open();
                }

                foreach (int activityid in lstActivityIDs)
                {
                    MySqlCommand ps = new MySqlCommand(getUsersActivityStatement, sqlConnection);
                    ps.Parameters.AddWithValue("@activity_id", activityid);
                    resultSet = ps.ExecuteReader();


                    UserActivity ua = new UserActivity(activityid);
                    List<UserActivityActive> actives = new List<UserActivityActive>();
                    while (resultSet.Read())
                    {          
                        UserActivityActive active = new UserActivityActive();
                        active.Role_ID = resultSet.GetInt32("role_sid");
                        active.Is_Active = resultSet.GetBoolean("is_active");                     
                        actives.Add(active);
                    }
                    ua.setListUserActivityActive(actives);
                    lstUserActivity.Add(ua);
                    // Closed inside the loop because the next ExecuteReader on the same connection
                    // needs the previous reader closed.
                    resultSet.Close();
                }
            }
            catch (Exception e)
            {
                throw new Exception("Error retrieving user details from db", e);
            }
            finally
            {                
                try
                {
                    resultSet.Close();
                    sqlConnection.Close();
                }
                catch (MySqlException exep)
                {
                    throw new Exception("ResultSet close failed", exep);
                }
            }
            return lstUserActivity;
            
        }

        /// <summary>
        /// Reads every activity id, closes the reader and the connection, then hands the ids to the
        /// private overload, which reopens the connection.
        /// </summary>
        public List<UserActivity> getAllUsersAcitvity()
        {
            MySqlDataReader resultSet = null;
            List<int> lstActivityIDs =new List<int>();
            try
            {
                if (sqlConnection.State == System.Data.ConnectionState.Closed)
                {
                    sqlConnection.Open();
                }

                MySqlCommand ps = new MySqlCommand(getAllUsersActivityStatemenet, sqlConnection);
                resultSet = ps.ExecuteReader();
                while (resultSet.Read())
                {
                    lstActivityIDs.Add(resultSet.GetInt32("activity_id"));
                }
                resultSet.Close();
            }
            catch (Exception e)
            {
                throw new Exception("Error retrieving user details from db", e);
            }
            finally
            {
                try
                {
                    resultSet.Close();
                    sqlConnection.Close();
                }
                catch (MySqlException exep)
                {
                    throw new Exception("ResultSet close failed", exep);
                }
            }

            List<UserActivity> lstUserActivity = getUsersAcitvity(lstActivityIDs);
            return lstUserActivity;
        }

        /// <summary>
        /// Uses each enumActivity value's GetHashCode as its activity id and delegates to the
        /// id-based overload; that overload already wraps failures, so a database error arrives
        /// here two Exception layers deep.
        /// </summary>
        public List<UserActivity> getUsersAcitvity(List<enumActivity> lstEnumActivity)
        {
            List<int> lstActivityIDs = new List<int>();
            List<UserActivity> lstUserActivity;
            try
            {
                foreach(enumActivity activity in lstEnumActivity)
                {
                    lstActivityIDs.Add(activity.GetHashCode());
                }
                lstUserActivity = getUsersAcitvity(lstActivityIDs);
            }
            catch (Exception e)
            {
                throw new Exception("Error retrieving user details from db", e);
            }  
            return lstUserActivity;
        }

        /// <summary>
        /// Writes one update per role entry of each activity; for example, two activities with
        /// three role entries each issue six statements. They run one by one without a transaction,
        /// so the updates made before a failure stay applied.
        /// </summary>
        public void updateUserActivity(List<UserActivity> lstUserActivity)
        { 
            try
            {
                if (sqlConnection.State == System.Data.ConnectionState.Closed)
                {
                    sqlConnection.Open();
                }

                foreach (UserActivity useractivity in lstUserActivity)
                {
                    List<UserActivityActive> useractiveliststatus = useractivity.getListUserActivityActive();
                    foreach (UserActivityActive useractiveStatus in useractiveliststatus)
                    {
                        // A fresh command per row keeps each set of three parameters separate.
                        MySqlCommand ps = new MySqlCommand(updateUsersActivityStatement, sqlConnection);
                        ps.Parameters.AddWithValue("@activity_id", useractivity.getActivityID());
                        ps.Parameters.AddWithValue("@role_sid", useractiveStatus.Role_ID);
                        ps.Parameters.AddWithValue("@is_active", useractiveStatus.Is_Active);
                        ps.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception("Error while updating user activity details to db", e);
            }
            finally
            {
                try
                {
                    sqlConnection.Close();
                }
                catch (MySqlException exep)
                {
                    throw new Exception("Database close failed", exep);
                }
            }
        }

        /// <summary>
        /// Returns the activities whose row for this role has is_active true, turning each
        /// activity_id into enumActivity by a cast; getUser calls it once per role of the user.
        /// </summary>
        public List<enumActivity> userActivity(int roleID)
        {
            MySqlDataReader resultSet = null;
            List<enumActivity> lstPermittedActivity = new List<enumActivity>();       
            try
            {
                if (sqlConnection.State == System.Data.ConnectionState.Closed)
                {
                    sqlConnection.Open();
                }

                MySqlCommand ps = new MySqlCommand(getUserActivityStatement, sqlConnection);
                ps.Parameters.AddWithValue("@role_sid", roleID);
                ps.Parameters.AddWithValue("@is_active", true);
                resultSet = ps.ExecuteReader();
                while (resultSet.Read())
                {
                    int activityid = resultSet.GetInt32("activity_id");
                    // A cast accepts any integer, so an id with no named enumActivity member still
                    // appears in the list as that number.
                    lstPermittedActivity.Add((enumActivity)activityid);
                }
            }
            catch (Exception e)
            {
                throw new Exception("Error retrieving user details from db", e);
            }
            finally
            {
                try
                {
                    resultSet.Close();
                    sqlConnection.Close();
                }
                catch (MySqlException exep)
                {
                    throw new Exception("ResultSet close failed", exep);
                }
            }
            return lstPermittedActivity;
        }

        /// <summary>
        /// Returns the sid of the role with this name; when several rows match, the last one read
        /// wins, and when none match the result is 0, which callers then pass on to userActivity as
        /// the role id.
        /// </summary>
        internal int getRoleIDFromName(String roleName) 
        {
            MySqlDataReader resultSet = null;
            int sid = 0;
            try
            {
                if (sqlConnection.State == System.Data.ConnectionState.Closed)
                {
                    sqlConnection.Open();
                }

                MySqlCommand ps = new MySqlCommand(getRoleIDFromNameStatement, sqlConnection);
                ps.Parameters.AddWithValue("@role_name", roleName);
                resultSet = ps.ExecuteReader();

                while (resultSet.Read())
                {
                    sid = resultSet.GetInt32("sid");
                }
            }
            catch (Exception e)
            {
                throw new Exception("Error retrieving user details from db", e);
            }
            finally
            {
                try
                {
                    resultSet.Close();
                    sqlConnection.Close();
                }
                catch (MySqlException exep)
                {
                    throw new Exception("ResultSet close failed", exep);
                }
            }
            return sid;

        }

        /// <summary>
        /// Shows a message box when this login's password expires in fewer whole days than
        /// PasswordExpiryDaysNotification; the login admin is skipped. Any error is swallowed, so
        /// the caller is never interrupted.
        /// </summary>
        public void notifyPasswordExpirey(String loginID)
        {

            MySqlDataReader resultSet = null;

            try
            {
                if (sqlConnection.State == System.Data.ConnectionState.Closed)
                {
                    sqlConnection.Open();
                }

                MySqlCommand ps = new MySqlCommand(getPasswordStatement, sqlConnection);
                ps.Parameters.AddWithValue("@login_id", loginID);
                resultSet = ps.ExecuteReader();

                if (resultSet.Read() && !loginID.Equals("admin"))
                {

                    DateTime modified_dt = resultSet.GetDateTime("modified_date");
                    DateTime date1 = new DateTime(modified_dt.Ticks);
                    DateTime date2 = date1.AddDays(objConfiguration.PasswordExpiryDays);
                    // Example: PasswordExpiryDays 90 and a change made 85 days 6 hours ago leave a
                    // span of 4 days 18 hours; ts.Days is 4, so with a notification value of 7 the
                    // message shows 4 days 18 hours and the minutes.
                    TimeSpan ts = date2 - DateTime.Now;
                    if (ts.Days < objConfiguration.PasswordExpiryDaysNotification)
                    {
                        System.Windows.Forms.MessageBox.Show("Your password will expire in " + ts.Days + " days " + ts.Hours + " hours " + ts.Minutes + " minutes.", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }

            }
            catch (Exception e)
            {
            }
            finally
            {
                try
                {
                    if (resultSet != null)
                    {
                        resultSet.Close();
                    }
                    if (sqlConnection.State == System.Data.ConnectionState.Open)
                    {
                        sqlConnection.Close();
                    }
                }
                catch (MySqlException exep)
                {

                }
            }
        }

        #endregion /*END OF QUERIES TO DATABASE*/
        #region//---------------------------------------------

        /// <summary>
        /// Outcome of authenticateUser; FAIL covers both an unknown login and a wrong password.
        /// </summary>
        public enum AuthenticationResult
        {
            OK, INACTIVE_USER, FAIL, PASSWORD_EXPIRE
        };

    }
}
#endregion //---------------------------------------------
