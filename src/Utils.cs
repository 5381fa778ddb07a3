/*
 * Gathers the helpers the checks share. It routes log lines to whichever ILog SetLog installed,
 * reads the current Windows identity and its admin role, parses Java properties files and reads a
 * service's status. It also turns a JDBC URL into a PostgreSQLTest or MSSQLTest with its
 * connection string set. The log is static, so SetLog must run before any WriteLine, and each
 * later SetLog call redirects every caller.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Security.Principal;
using System.ServiceProcess;
using System.Text.RegularExpressions;
using Npgsql;

namespace InstallVerification
{
    public static class Utils
    {
        /// <summary>
        /// Null until SetLog runs, so any WriteLine before that throws NullReferenceException.
        /// </summary>
        private static ILog log;

        /// <summary>
        /// Every WriteLine below is handed on to this log.
        /// </summary>
        public static void SetLog(ILog log)
        {
            Utils.log = log;
        }

        public static void WriteLine()
        {
            log.WriteLine();
        }

        public static void WriteLine(string str)
        {
            log.WriteLine(str);
        }

        public static void WriteLine(string text, params object[] args)
        {
            log.WriteLine(text, args);
        }

        public static string GetCurrentUserName()
        {
            return WindowsIdentity.GetCurrent().Name;
        }

        public static bool IsAdministrator()
        {
            WindowsPrincipal principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
            return principal.IsInRole(WindowsBuiltInRole.Administrator);
        }

        /// <summary>
        /// Reads a Java properties file: lines starting with '#' or '!' are comments, and each
        /// other line splits at its first '=' or ':'. Returns null when the file does not exist.
        /// </summary>
        public static Dictionary<string, string> GetJavaProperties(string path)
        {
            string[] lines;
            try
            {
                lines = File.ReadAllLines(path);
            }
            catch (FileNotFoundException)
            {
                return null;
            }
            catch (DirectoryNotFoundException)
            {
                return null;
            }

            Dictionary<string, string> properties = new Dictionary<string, string>();
            foreach (string rawLine in lines)
            {
                string line = rawLine.Trim();
                if (line.Length == 0 || line.StartsWith("#") || line.StartsWith("!"))
                    continue;

                int index = line.IndexOfAny(new char[] { '=', ':' });
                if (index < 0)
                    properties[line] = "";
                else
                    properties[line.Substring(0, index).Trim()] = line.Substring(index + 1).Trim();
            }
            return properties;
        }

        public static ServiceControllerStatus GetWindowsServiceStatus(string serviceName)
        {
            return new ServiceController(serviceName).Status;
        }

        /// <summary>
        /// Makes the database probe for a JDBC URL:
        /// jdbc:postgresql://host[:port]/database or jdbc:sqlserver://host[:port][;databaseName=db].
        /// </summary>
        public static IDatabase GetDatabaseTest(string url, string id, string password)
        {
            Match match = Regex.Match(url, @"^jdbc:postgresql://([^:/]+)(?::(\d+))?/([^?;]+)");
            if (match.Success)
            {
                NpgsqlConnectionStringBuilder builder = new NpgsqlConnectionStringBuilder();
                builder.Host = match.Groups[1].Value;
                if (match.Groups[2].Success)
                    builder.Port = int.Parse(match.Groups[2].Value);
                builder.Database = match.Groups[3].Value;
                builder.Username = id;
                builder.Password = password;

                IDatabase database = new PostgreSQLTest();
                database.SetConnectionString(builder.ConnectionString);
                return database;
            }

            match = Regex.Match(url, @"^jdbc:sqlserver://([^:;/]+)(?::(\d+))?(?:.*;databaseName=([^;]*))?", RegexOptions.IgnoreCase);
            if (match.Success)
            {
                SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
                builder.DataSource = match.Groups[1].Value + (match.Groups[2].Success ? "," + match.Groups[2].Value : "");
                if (match.Groups[3].Success)
                    builder.InitialCatalog = match.Groups[3].Value;
                builder.UserID = id ?? "";
                builder.Password = password ?? "";

                IDatabase database = new MSSQLTest();
                database.SetConnectionString(builder.ConnectionString);
                return database;
            }

            throw new ArgumentException("Unsupported database URL: " + url);
        }
    }
}
