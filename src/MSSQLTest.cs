/*
 * Checks SQL Server access: Connect opens a connection from the stored string, ExecuteQuery runs
 * one statement inside a transaction that is always rolled back, and Close releases the
 * connection. SetConnectionString must come first, and Connect must succeed before ExecuteQuery.
 */
using System;
using System.Data.SqlClient;

namespace InstallVerification
{
    public class MSSQLTest : IDatabase
    {
        SqlConnection conn;
        private string ConnectionString
        {
            set;
            get;
        }

        public void SetConnectionString(string connectionString)
        {
            this.ConnectionString = connectionString;
        }

        public bool Connect()
        {
            try
            {
                conn = new SqlConnection(this.ConnectionString);
                conn.Open();
            }
            catch (Exception ex)
            {
                // A failed open leaves conn null, so a later ExecuteQuery fails inside its try and
                // returns false.
                conn = null;
                Utils.WriteLine(ex.Message);
                return false;
            }

            return true;
        }

        public bool ExecuteQuery(string query)
        {
            SqlTransaction transaction = null;
            bool bSuccess = true;

            try
            {
                transaction = conn.BeginTransaction();

                SqlCommand command = new SqlCommand(query, conn);
                command.Transaction = transaction;
                command.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                Utils.WriteLine(ex.Message);
                bSuccess = false;
            }
            finally
            {
                // Rolling back after success too means the query only proves it can run; nothing
                // it changes stays in the database.
                if(transaction != null)
                    transaction.Rollback();
            }

            return bSuccess;
        }

        public void Close()
        {
            try
            {
                if(conn != null)
                    conn.Close();
            }
            catch
            {
            }
            // Cleared even when Close throws, so Connect can start afresh.
            conn = null;
        }

    }
}
