/*
 * Keeps one lazily created MySQL connection and runs the current-status SQL against it: reading
 * the last activity time, marking a user logged in, logging off, and saving a new activity time.
 * Each public method fetches its statement text from the CurrentStatusSQL resources on first use
 * and caches it in a field. It then opens the shared connection, runs one command and closes the
 * connection in its finally block, so calls on the single instance must not overlap. Failures are
 * written to AuditTrail.log and rethrown wrapped in a plain Exception. login catches every
 * exception type, while the other methods catch only MySqlException.
 */
using MySql.Data.MySqlClient;
using System;
using System.Resources;
using System.Windows.Forms;
using AuditTrail.db;
using System.Diagnostics;

namespace AuditTrail
{
    public class CurrentStatusADO
    {
        /// <summary>
        /// Single shared instance handed out by getInstance; null until the first successful call.
        /// </summary>
        private static CurrentStatusADO ado;
        /// <summary>
        /// One connection reused by every method; each method opens it at the start and closes it
        /// in its finally block.
        /// </summary>
        private MySqlConnection sqlConnection;

        /// <summary>
        /// Statement texts loaded from the resources on first use and kept for later calls; null
        /// means not yet loaded.
        /// </summary>
        private string loadCurrentStatusStatement;
        private string logoffStatement;
        private string loginStatement;
        private string setLastActivityTimeStatement;
        
        /// <summary>
        /// Resource set holding the SQL text, looked up by key ("loadCurrentStatus", "login",
        /// "logoff", "setLastActivityTime").
        /// </summary>
        ResourceManager sql = CurrentStatusSQL.ResourceManager;

        /// <summary>
        /// Creates the instance on the first call and returns that same object on every later call.
        /// </summary>
        public static CurrentStatusADO getInstance()
        {
            if (ado == null)
            {
                ado = new CurrentStatusADO();
            }
            return ado;
        }

        /// <summary>
        /// Private, so instances come only from getInstance. Building a MySqlConnection parses the
        /// connection string but does not contact the server; that first happens when a method
        /// calls Open.
        /// </summary>
        private CurrentStatusADO()
        {
            try
            {
                sqlConnection = new MySqlConnection("SERVER=localhost; DATABASE=audittrail; UID=audittrail; PASSWORD=DB_PASSWORD;");
            }
            catch (Exception sqle)
            {
                Console.WriteLine(sqle.StackTrace);
                IxveLixLog.WriteMsg("AuditTrail.log", "CurrentStatusADO @ CurrentStatusADO Ex = " + sqle.ToString());
                // The wrapped exception leaves getInstance without assigning ado, so the next
                // getInstance call tries to construct again.
                throw new Exception("Error connecting to db", sqle);
            }
        }

        /// <summary>
        /// Reads only the first row the query returns and copies its last_activity_time column into
        /// a new CurrentStatus. Returns null when the query yields no rows; further rows and
        /// columns are ignored.
        /// </summary>
        public CurrentStatus loadCurrentStatus()
        {
            CurrentStatus currentStatus = null;
            MySqlDataReader resultSet = null;
            try
            {
                if (loadCurrentStatusStatement == null)
                    loadCurrentStatusStatement = sql.GetString("loadCurrentStatus");

                sqlConnection.Open();

                MySqlCommand sqlCommand = new MySqlCommand(loadCurrentStatusStatement, sqlConnection);
                resultSet = sqlCommand.ExecuteReader();
                if (resultSet.Read())
                {
                    currentStatus = new CurrentStatus();
                    currentStatus.setLastActivityTime(resultSet.GetDateTime("last_activity_time"));
                }

                // The value is fixed here, but the finally block still runs before the caller
                // receives it, so the reader and connection are closed first.
                return currentStatus;
            }
            catch (MySqlException sqle)
            {
                IxveLixLog.WriteMsg("AuditTrail.log", "CurrentStatusADO @ loadCurrentStatus Ex = " + sqle.ToString());
                // Only this method also shows the error to the user before rethrowing.
                MessageBox.Show("Error retrieving current status from DataBase : " + sqle.ToString());
                throw new System.Exception("Error retrieving current status from db", sqle);
            }
            finally
            {
                // The reader is closed before the connection. It is still null if Open or
                // ExecuteReader failed, and the check skips it then.
                try
                {
                    if (resultSet != null)
                        resultSet.Close();
                    sqlConnection.Close();
                }
                catch (MySqlException sqle)
                {
                    IxveLixLog.WriteMsg("AuditTrail.log", "CurrentStatusADO @ loadCurrentStatus Ex1 = " + sqle.ToString());
                    // An exception thrown from this finally block replaces any exception already
                    // leaving the try or catch.
                    throw new System.Exception("ResultSet close failed", sqle);
                }
            }

        }

        public void login(User user)
        {
            try
            {
                if (loginStatement == null)
                    loginStatement = sql.GetString("login");

                sqlConnection.Open();
                
                MySqlCommand sqlCommand = new MySqlCommand(loginStatement, sqlConnection);
                sqlCommand.Parameters.AddWithValue("@login_id", user.getLoginID());
                sqlCommand.ExecuteNonQuery();
            }
            catch (Exception sqle)
            {
                IxveLixLog.WriteMsg("AuditTrail.log", "CurrentStatusADO @ login Ex = " + sqle.ToString());
                throw new System.Exception("Error while setting current user as logged in on db", sqle);
            }
            finally
            {
                try
                {
                    sqlConnection.Close();
                }
                catch (MySqlException sqle)
                {
                    IxveLixLog.WriteMsg("AuditTrail.log", "CurrentStatusADO @ login Ex1 = " + sqle.ToString());
                    throw new System.Exception("ResultSet close failed", sqle);
                }
            }
        }

        /// <summary>
        /// Takes no user: the logoff statement runs with no parameters bound.
        /// </summary>
        public void logoff()
        {
            try
            {
                if (logoffStatement == null)
                    logoffStatement = sql.GetString("logoff");

                sqlConnection.Open();

                MySqlCommand sqlCommand = new MySqlCommand(logoffStatement, sqlConnection);
                sqlCommand.ExecuteNonQuery();
            }
            catch (MySqlException sqle)
            {
                IxveLixLog.WriteMsg("AuditTrail.log", "CurrentStatusADO @ logoff Ex = " + sqle.ToString());
                throw new System.Exception("Error while logging off current user from db", sqle);
            }
            finally
            {
                try
                {
                    sqlConnection.Close();
                }
                catch (MySqlException sqle)
                {
                    IxveLixLog.WriteMsg("AuditTrail.log", "CurrentStatusADO @ logoff Ex1 = " + sqle.ToString());
                    throw new System.Exception("ResultSet close failed", sqle);
                }
            }
        }

        public void saveLastActivityTime(DateTime activityTime)
        {
            try
            {
                if (setLastActivityTimeStatement == null)
                    setLastActivityTimeStatement = sql.GetString("setLastActivityTime");
                
                sqlConnection.Open();

                MySqlCommand sqlCommand = new MySqlCommand(setLastActivityTimeStatement, sqlConnection);
                sqlCommand.Parameters.AddWithValue("@last_activity_time", activityTime);
                sqlCommand.ExecuteNonQuery();
            }
            catch (MySqlException sqle)
            {
                IxveLixLog.WriteMsg("AuditTrail.log", "CurrentStatusADO @ saveLastActivityTime Ex = " + sqle.ToString());
                throw new System.Exception("Error while setting last activity time to db.", sqle);
            }
            finally
            {
                try
                {
                    sqlConnection.Close();
                }
                catch (MySqlException sqle)
                {
                    IxveLixLog.WriteMsg("AuditTrail.log", "CurrentStatusADO @ saveLastActivityTime Ex1 = " + sqle.ToString());
                    throw new System.Exception("ResultSet close failed", sqle);
                }
            }
        }
    }
}
