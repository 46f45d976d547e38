/*
 * Provides data access for the audit trail through one lazily created instance that wraps a reader
 * and a writer for the local MySQL audittrail database. getAuditTrails turns the form's filter
 * values into a criteria dictionary for the reader. The two saveAuditActivity overloads build an
 * AuditTrailEntry from a tick count and hand it to the writer. The constructor also loads SQL
 * statement strings from the AuditTrailSQL resources.
 */
using System.Collections.Generic;
using System.Data;
using com.dalrodor.audittrail;
using MySql.Data.MySqlClient;
using System;
using System.Windows.Forms;
using System.Reflection;
using com.dalrodor.util;
using com.dalrodor.databaseutil;
using System.Resources;
using AuditTrail.db;

namespace AuditTrail
{
    public class AuditTrailADO
    {
        private MySqlConnection sqlConnection = null;
        private MySqlConnection sqlConnection1;
        private IAuditTrailReader iobjAuditTrailReader = null;
        private IAuditTrailWriter iobjAuditTrailWriter = null;
        ResourceManager sql = global::AuditTrail.db.AuditTrailSQL.ResourceManager;
        String getAllBetweenTimeStatement = null;
        String getActivityTypeStatement = null;
        String getAllActivitiesStatement = null;
        String saveActivityStatement = null;
        String getAllOfTypeBetweenTimeStatement = null;
        String getAllForUserBetweenTimeStatement = null;
        String getAllOfTypeForUserBetweenTimeStatement = null;
        String getIdOfUserStatement = null;
        /// <summary>
        /// Shared instance. It is set only when the constructor finishes, so a failed construction
        /// leaves it null and the next getInstance call tries again.
        /// </summary>
        static AuditTrailADO ado;
       
        /// <summary>
        /// Loads MySql.Data.dll by path from this assembly's directory and hands its
        /// MySqlConnection type, with the connection string, to Database. A MySqlException is shown
        /// in a message box and rethrown wrapped. Other exceptions, such as a missing DLL file,
        /// pass through unwrapped.
        /// </summary>
        private AuditTrailADO()
        {
            try
            {
                // The connection object is only used to read back its ConnectionString below and
                // is not opened in this constructor.
                sqlConnection = new MySqlConnection("SERVER=localhost; DATABASE=audittrail; UID=audittrail; PASSWORD=DB_PASSWORD;");
                Uri u = new Uri(Assembly.GetExecutingAssembly().CodeBase);
           
                String dir   = System.IO.Path.GetDirectoryName(u.LocalPath);
                // CodeBase is a URI; LocalPath undoes its escapes, such as %20 for a space.

                Assembly ass = Assembly.LoadFile(System.IO.Path.Combine(dir, "MySql.Data.dll"));
                Type t = ass.GetType("MySql.Data.MySqlClient.MySqlConnection");
             
                String connStr = sqlConnection.ConnectionString;
                Database dataBase = new Database(t ,connStr);
               
                // The reader and writer both come from one audit trail object built over this
                // database with the name audit_trail.
                IAuditTrail objIAuditTrail = AuditTrails.GetDatabaseAuditTrail(dataBase, "audit_trail");
                iobjAuditTrailReader = objIAuditTrail.GetAuditTrailReader();
                iobjAuditTrailWriter = objIAuditTrail.GetAuditTrailWriter();
            }
            catch (MySqlException ex) {
                System.Console.WriteLine(ex.StackTrace);
                MessageBox.Show("Error connecting to DataBase");   
                throw new Exception("Error connecting to db", ex);
            }


            // ResourceManager.GetString returns null for a missing key rather than throwing.
            try
            {
                getActivityTypeStatement = sql.GetString("getActivityByID");
                getAllActivitiesStatement = sql.GetString("getAllActivities");
                saveActivityStatement = sql.GetString("saveActivity");

                getAllBetweenTimeStatement = sql.GetString("getAllBetween");

                getAllOfTypeBetweenTimeStatement = sql.GetString("getAllOfTypeBetween");
                getAllForUserBetweenTimeStatement = sql.GetString("getAllforUserBetween");
                getAllOfTypeForUserBetweenTimeStatement = sql.GetString("getAllofTypeforUserBetween");
                getIdOfUserStatement = sql.GetString("getIDOfUser");

            }
            catch (MySqlException ex) { throw new Exception("Error connecting to db", ex); }


        }

        /// <summary>
        /// Creates the instance on the first call and returns the same one afterwards.
        /// </summary>
        public static AuditTrailADO getInstance()
        {
            if (ado == null)
            {
                ado = new AuditTrailADO();
            }
            return ado;
        }

        /// <summary>
        /// Picks one of four criteria sets from two tests: a negative iActivity means any activity,
        /// and the exact text "All Users" means any user. For example, activity 3 with "All Users"
        /// searches by activity ID plus both dates. A login ID with -1 searches by that user's uid
        /// plus both dates. Both dates are always included, and any failure, including one from the
        /// user lookup, is rethrown wrapped.
        /// </summary>
        public List<AuditTrailEntry> getAuditTrails(DateTime startDate, DateTime endDate, int iActivity, String user)
        {
            List<AuditTrailEntry> atList = new List<AuditTrailEntry>();
            Dictionary<enumAuditTrailSearchCriteria, Object> search = new Dictionary<enumAuditTrailSearchCriteria, Object>();
            try
            {
            if (iActivity < 0 && user.Equals("All Users"))
            {
                    search.Add(enumAuditTrailSearchCriteria.Search_startDate, startDate);
                    search.Add(enumAuditTrailSearchCriteria.Search_endDate, endDate);
                    atList = iobjAuditTrailReader.GetAuditTrailForCriteria(search);

            }
            else if (iActivity < 0)
            {
                User u = UserADO.getInstance().getUser(user);
                  search.Add(enumAuditTrailSearchCriteria.Search_User, u.getUid());
                    search.Add(enumAuditTrailSearchCriteria.Search_startDate, startDate);
                    search.Add(enumAuditTrailSearchCriteria.Search_endDate, endDate);

             atList = iobjAuditTrailReader.GetAuditTrailForCriteria(search);                
            }
            else if (user.Equals("All Users") )
            {
                    search.Add(enumAuditTrailSearchCriteria.Search_activityID, iActivity);
                    search.Add(enumAuditTrailSearchCriteria.Search_startDate, startDate);
                    search.Add(enumAuditTrailSearchCriteria.Search_endDate, endDate);
             atList = iobjAuditTrailReader.GetAuditTrailForCriteria(search);                            }
            else
            {
                User u = UserADO.getInstance().getUser(user);
                    search.Add(enumAuditTrailSearchCriteria.Search_User, u.getUid());
                    search.Add(enumAuditTrailSearchCriteria.Search_activityID, iActivity);
                    search.Add(enumAuditTrailSearchCriteria.Search_startDate, startDate);
                    search.Add(enumAuditTrailSearchCriteria.Search_endDate, endDate);
             atList = iobjAuditTrailReader.GetAuditTrailForCriteria(search);
            }
            }
            catch (Exception ex) { throw new Exception("Error retrieving audit trails from db", ex); }

            return atList;
        }

        /// <summary>
        /// Builds an entry with the raw activity number and writes it. Unlike the enum overload, it
        /// applies no activity filter and lets exceptions reach the caller.
        /// </summary>
        public void saveAuditActivity(long time, int userSID, int iActivity, String newValue, String oldValue, String remark)
        {

           AuditTrailEntry objAuditTrailEntry =  new AuditTrailEntry();
           objAuditTrailEntry.activityId= iActivity;
           // time is a tick count, so new DateTime(time) restores the caller's DateTime.Now value
           // with an Unspecified kind.
           objAuditTrailEntry.activityTime = new DateTime(time);
           objAuditTrailEntry.newValue = newValue;
           objAuditTrailEntry.oldValue = oldValue;
           objAuditTrailEntry.remark = remark;
           objAuditTrailEntry.userId = userSID;
           
            iobjAuditTrailWriter.AddEntry(objAuditTrailEntry);

        }

        /// <summary>
        /// Silently skips an activity missing from Constants.ListOfApplicationEnumActivity once
        /// that list is filled, and writes every activity while the list is still null. Errors are
        /// shown in a message box and not rethrown, so callers carry on.
        /// </summary>
        public void saveAuditActivity(long time, int userSID, enumActivity objEnumActivity, String newValue, String oldValue, String remark)
        {
            try
            {
                if (Constants.ListOfApplicationEnumActivity != null && !Constants.ListOfApplicationEnumActivity.Contains(objEnumActivity))
                {
                    return;
                }

                AuditTrailEntry objAuditTrailEntry = new AuditTrailEntry();
                objAuditTrailEntry.activityId = (int)objEnumActivity;
                objAuditTrailEntry.activityTime = new DateTime(time);
                objAuditTrailEntry.newValue = newValue;
                objAuditTrailEntry.oldValue = oldValue;
                objAuditTrailEntry.remark = remark;
                objAuditTrailEntry.userId = userSID;

                iobjAuditTrailWriter.AddEntry(objAuditTrailEntry);

            }
            catch (Exception e)
            {
                MessageBox.Show("SaveAuditActivity() Error : " + e.Message);
            }
        }
    }
}
