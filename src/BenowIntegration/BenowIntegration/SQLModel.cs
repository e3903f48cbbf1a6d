/*
 * Runs one SQL query and returns the first column of the first row as a string. The connection
 * string is read from a BenowIntegration.config file beside the executing assembly.
 */
using System;
using System.Configuration;
using System.Data.SqlClient;
using System.IO;
using System.Reflection;

namespace BenowIntegration
{
    public class SQLModel
    {
        string productName;
        public SQLModel(string productName)
        {
            this.productName = productName;
        }

        public string fetchData(string query, string db)
        {
            Configuration configuration = ConfigurationManager.OpenMappedMachineConfiguration(new ConfigurationFileMap(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "BenowIntegration.config")));
            // The connection string is looked up by the key product name, underscore, database;
            // for example, "MEDSHOP" and "base" give "MEDSHOP_base". If that entry is missing, the
            // indexer returns null and this line throws.
            using (SqlConnection connection = new SqlConnection(configuration.ConnectionStrings.ConnectionStrings[productName + "_" + db].ConnectionString))
            {
                connection.Open();
                // For statements with no result set, such as an update, ExecuteScalar returns null
                // and the method returns an empty string.
                return Convert.ToString(new SqlCommand(query, connection).ExecuteScalar());
            }
        }
    }
}
