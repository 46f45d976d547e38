/*
 * Reads and writes the single configuration record in a MySQL database. One lazily created
 * instance holds one connection and two SQL statements, loaded by name from a resource.
 * GetConfiguration and SetConfiguration each open that shared connection, run their statement and
 * close it in finally. Calls must not overlap, because opening a connection that is already open
 * throws. MySQL errors are rethrown wrapped in a plain Exception with a message.
 */
using System;
using System.Linq;
using System.Text;
using System.Resources;
using System.Data;
using MySql.Data.MySqlClient;
using com.dalrodor.audittrail;

namespace AuditTrail
{
    class ConfigurationADO
    {
        static private ConfigurationADO ado;
        MySqlConnection sqlConnection;
        String updateConfigurationStatement;
        String loadConfigurationStatement;

        /// <summary>
        /// Creates the instance on the first call and returns that same instance afterwards.
        /// </summary>
        static public ConfigurationADO getInstance()
        {
            if (ado == null)
            {
                ado = new ConfigurationADO();
            }
            return ado;
        }

        /// <summary>
        /// Field initializers run before the constructor body, so this is already set when the
        /// constructor reads the statements.
        /// </summary>
        ResourceManager sql = db.ConfigurationSQL.ResourceManager;
        
        ConfigurationADO()
        {
            try
            {
                // Constructing the connection only parses the string; nothing connects until Open
                // is called in the methods below.
                sqlConnection = new MySqlConnection("SERVER=localhost; DATABASE=audittrail; UID=audittrail; PASSWORD=DB_PASSWORD;");
                updateConfigurationStatement = sql.GetString("updateConfiguration");
                loadConfigurationStatement = sql.GetString("loadConfiguration");
            }
            catch (Exception exp)
            {
                Console.WriteLine(exp.StackTrace);
                throw new Exception("Error connecting to db", exp);
            }
        }
        
        public Configuration GetConfiguration()
        {
            MySqlDataReader rs = null;
            Configuration objConfiguration = new Configuration();

            try
            {
                sqlConnection.Open();
                MySqlCommand cmd = new MySqlCommand(loadConfigurationStatement, sqlConnection);
                              
                rs = cmd.ExecuteReader();
                // Only the first row is read. If there is no row, the returned object keeps its
                // defaults: zeros, false, and a notification value of 0 instead of 15.
                if (rs.Read())
                {
                    // The column is read as a 32-bit int and widened into the long property.
                    objConfiguration.PasswordExpiryDays = rs.GetInt32("password_expiry_days");
                    objConfiguration.PasswordComplexityEnable = rs.GetBoolean("complex_password_enable");
                    objConfiguration.MaxPasswordFailCount = rs.GetInt32("max_pwd_fail_count");
                    objConfiguration.MaxLastRepeatPasswordCount = rs.GetInt32("max_last_repeat_pwd_count");
                    objConfiguration.AutoLogoutTimeInterval = rs.GetInt32("auto_logout_time_interval");
                    objConfiguration.PasswordExpiryDaysNotification = 15;
                }
            }
            catch (MySqlException exp)
            {
                // Only MySqlException is wrapped here. Other exceptions propagate unchanged, and
                // the finally block still closes the connection.
                throw new Exception("Error retrieving user details from db", exp);
            }
            finally
            {
                try
                {
                    if (rs != null)
                    {
                        rs.Close();
                    }
                    sqlConnection.Close();
                }
                catch (MySqlException exp)
                {
                    // An exception thrown here replaces any exception already propagating from the
                    // try block.
                    throw new Exception("ResultSet close failed", exp);
                }
            }
            return objConfiguration;
        }

        public void SetConfiguration(Configuration objConfiguration)
        {
            try
            {
                sqlConnection.Open();
                MySqlCommand cmd = new MySqlCommand(updateConfigurationStatement, sqlConnection);
                // These parameter names must match the placeholders in the updateConfiguration
                // statement. PasswordExpiryDaysNotification is not written.
                cmd.Parameters.AddWithValue("@password_expiry_days", objConfiguration.PasswordExpiryDays);
                cmd.Parameters.AddWithValue("@complex_password_enable", objConfiguration.PasswordComplexityEnable);
                cmd.Parameters.AddWithValue("@max_pwd_fail_count", objConfiguration.MaxPasswordFailCount);
                cmd.Parameters.AddWithValue("@max_last_repeat_pwd_count", objConfiguration.MaxLastRepeatPasswordCount);
                cmd.Parameters.AddWithValue("@auto_logout_time_interval", objConfiguration.AutoLogoutTimeInterval);

                cmd.ExecuteNonQuery();                
            }
            catch (MySqlException exp)
            {
                throw new Exception("Error while updating user details to db", exp);
            }
            finally
            {
                try
                {
                    sqlConnection.Close();
                }
                catch (MySqlException exp)
                {
                    throw new Exception("Database close failed", exp);
                }
            }
        }
    }
}
