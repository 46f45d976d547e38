using System;
using System.Data;

namespace com.dalrodor.databaseutil
{
    /// <summary>
    /// A database reached through an ADO.NET connection class, given by its type, and a
    /// connection string.
    /// </summary>
    public class Database
    {
        private readonly Type connectionType;
        private readonly String connectionString;

        public Database(Type connectionType, String connectionString)
        {
            this.connectionType = connectionType;
            this.connectionString = connectionString;
        }

        //A new, closed connection
        public IDbConnection CreateConnection()
        {
            IDbConnection connection = (IDbConnection)Activator.CreateInstance(connectionType);
            connection.ConnectionString = connectionString;
            return connection;
        }
    }
}
