/*
 * Provides an audit trail kept in a database table. GetDatabaseAuditTrail returns a private object
 * that is reader and writer at once and holds only the Database and the table name. Each AddEntry
 * or query creates its own connection from Database.CreateConnection and disposes it before
 * returning, so no connection lasts between calls. Values are passed as command parameters, with
 * null written as DBNull.
 */
using System;
using System.Collections.Generic;
using System.Data;
using com.dalrodor.databaseutil;

namespace com.dalrodor.audittrail
{
    public static class AuditTrails
    {
        /// <summary>
        /// An audit trail kept in the given table (columns activity_id, activity_time, user_id,
        /// new_value, old_value, remark) of the database it is handed.
        /// </summary>
        public static IAuditTrail GetDatabaseAuditTrail(Database database, String tableName)
        {
            return new DatabaseAuditTrail(database, tableName);
        }

        /// <summary>
        /// One object serves all three interfaces; both getters return this object.
        /// </summary>
        private class DatabaseAuditTrail : IAuditTrail, IAuditTrailReader, IAuditTrailWriter
        {
            private readonly Database database;
            private readonly String tableName;

            internal DatabaseAuditTrail(Database database, String tableName)
            {
                this.database = database;
                this.tableName = tableName;
            }

            public IAuditTrailReader GetAuditTrailReader() { return this; }

            public IAuditTrailWriter GetAuditTrailWriter() { return this; }

            public void AddEntry(AuditTrailEntry entry)
            {
                // The connection is opened only after the command is built, and the using blocks
                // dispose both when the call ends.
                using (IDbConnection connection = database.CreateConnection())
                using (IDbCommand command = connection.CreateCommand())
                {
                    // Only the table name goes into the SQL text; every value is bound through a
                    // parameter.
                    command.CommandText = "INSERT INTO " + tableName + " (activity_id, activity_time, user_id, new_value, old_value, remark)"
                        + " VALUES (@activity_id, @activity_time, @user_id, @new_value, @old_value, @remark)";
                    AddParameter(command, "@activity_id", entry.activityId);
                    AddParameter(command, "@activity_time", entry.activityTime);
                    AddParameter(command, "@user_id", entry.userId);
                    AddParameter(command, "@new_value", entry.newValue);
                    AddParameter(command, "@old_value", entry.oldValue);
                    AddParameter(command, "@remark", entry.remark);
                    connection.Open();
                    command.ExecuteNonQuery();
                }
            }

            public List<AuditTrailEntry> GetAuditTrailForCriteria(Dictionary<enumAuditTrailSearchCriteria, Object> criteria)
            {
                List<AuditTrailEntry> entries = new List<AuditTrailEntry>();
                using (IDbConnection connection = database.CreateConnection())
                using (IDbCommand command = connection.CreateCommand())
                {
                    // Starting from "1 = 1" lets every condition begin with AND.
                    String where = "1 = 1";
                    foreach (KeyValuePair<enumAuditTrailSearchCriteria, Object> criterion in criteria)
                    {
                        switch (criterion.Key)
                        {
                            case enumAuditTrailSearchCriteria.Search_startDate: where += " AND activity_time >= @start_date"; AddParameter(command, "@start_date", criterion.Value); break;
                            case enumAuditTrailSearchCriteria.Search_endDate: where += " AND activity_time <= @end_date"; AddParameter(command, "@end_date", criterion.Value); break;
                            case enumAuditTrailSearchCriteria.Search_User: where += " AND user_id = @user_id"; AddParameter(command, "@user_id", criterion.Value); break;
                            case enumAuditTrailSearchCriteria.Search_activityID: where += " AND activity_id = @activity_id"; AddParameter(command, "@activity_id", criterion.Value); break;
                        }
                    }
                    // Rows come back in time order, and ties are ordered by the sid column.
                    command.CommandText = "SELECT activity_id, activity_time, user_id, new_value, old_value, remark FROM " + tableName
                        + " WHERE " + where + " ORDER BY activity_time, sid";
                    connection.Open();
                    using (IDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            AuditTrailEntry entry = new AuditTrailEntry();
                            entry.activityId = Convert.ToInt32(reader["activity_id"]);
                            entry.activityTime = Convert.ToDateTime(reader["activity_time"]);
                            entry.userId = Convert.ToInt32(reader["user_id"]);
                            // Convert.ToString turns a DBNull column into an empty string, so a
                            // null written by AddEntry reads back as "".
                            entry.newValue = Convert.ToString(reader["new_value"]);
                            entry.oldValue = Convert.ToString(reader["old_value"]);
                            entry.remark = Convert.ToString(reader["remark"]);
                            entries.Add(entry);
                        }
                    }
                }
                return entries;
            }

            /// <summary>
            /// A null value is replaced by DBNull.Value, which is how ADO.NET represents SQL NULL.
            /// </summary>
            private static void AddParameter(IDbCommand command, String name, Object value)
            {
                IDbDataParameter parameter = command.CreateParameter();
                parameter.ParameterName = name;
                parameter.Value = value ?? DBNull.Value;
                command.Parameters.Add(parameter);
            }
        }
    }
}
