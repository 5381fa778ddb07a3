/*
 * Checks a PostgreSQL server through Npgsql. SetConnectionString stores the text, Connect opens
 * the one connection kept in conn, ExecuteQuery and GetPostgresVersion run on that connection, and
 * Close releases it. Connect must succeed first, because the other calls use conn as it stands.
 * Failures inside each try are written to the Utils log and come back as false or null.
 */
using System;
using Npgsql;

namespace InstallVerification
{
    public class PostgreSQLTest : IDatabase
    {
        NpgsqlConnection conn;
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
                conn = new NpgsqlConnection(this.ConnectionString);
                conn.Open();
            }
            catch (Exception ex)
            {
                // Clearing conn after a failed Open means a later ExecuteQuery or
                // GetPostgresVersion fails inside its own try and logs the error.
                conn = null;
                Utils.WriteLine(ex.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs the query in a transaction that is always rolled back, like MSSQLTest.
        /// </summary>
        public bool ExecuteQuery(string query)
        {
            NpgsqlTransaction transaction = null;
            bool bSuccess = true;

            try
            {
                transaction = conn.BeginTransaction();

                NpgsqlCommand command = new NpgsqlCommand(query, conn);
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
                // Rolling back in every case means even a query that succeeds changes nothing; the
                // result only says whether the server accepted it.
                if (transaction != null)
                    transaction.Rollback();
            }

            return bSuccess;
        }

        /// <summary>
        /// The server's version text, such as "15.20 (Debian 15.20-0+deb12u1)", or null after the
        /// error is logged.
        /// </summary>
        public string GetPostgresVersion()
        {
            try
            {
                NpgsqlCommand command = new NpgsqlCommand("SHOW server_version", conn);
                return command.ExecuteScalar() as string;
            }
            catch (Exception ex)
            {
                Utils.WriteLine(ex.Message);
                return null;
            }
        }

        public void Close()
        {
            try
            {
                if (conn != null)
                    conn.Close();
            }
            catch
            {
            }
            conn = null;
        }
    }
}
