/*
 * Declares the database operations: set a connection string, connect, run a query, and close.
 */
using System;

namespace InstallVerification
{
    public interface IDatabase
    {
        void SetConnectionString(string connectionString);
        bool Connect();
        bool ExecuteQuery(String query);
        void Close();
    }
}
