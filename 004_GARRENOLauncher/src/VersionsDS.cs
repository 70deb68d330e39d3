using System;
using System.Configuration;
using System.Data;
using MySqlConnector;

namespace GARRENO_Launcher
{
    /// <summary>
    /// Typed DataSet of the version server. Table Main holds one row per component: its Name and
    /// the Version published.
    /// </summary>
    public class VersionsDS : DataSet
    {
        public class MainDataTable : DataTable
        {
            public MainDataTable()
                : base("Main")
            {
                Columns.Add("Name", typeof(string));
                Columns.Add("Version", typeof(string));
            }

            protected override Type GetRowType()
            {
                return typeof(MainRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new MainRow(builder);
            }
        }

        public class MainRow : DataRow
        {
            internal MainRow(DataRowBuilder builder)
                : base(builder)
            {
            }
        }
    }
}

namespace GARRENO_Launcher.VersionsDSTableAdapters
{
    /// <summary>
    /// Reads table Main of the version server, whose address the program's App.config gives.
    /// </summary>
    public class MainTableAdapter
    {
        private MySqlConnection _connection;

        public MySqlConnection Connection
        {
            get
            {
                if (_connection == null)
                    _connection = new MySqlConnection(ConfigurationManager.ConnectionStrings["GARRENO_Launcher.Properties.Settings.VersionsConnectionString"].ConnectionString);
                return _connection;
            }
        }

        /// <summary>
        /// Fills the table with the row of the named component, if there is one.
        /// </summary>
        public int Fill(VersionsDS.MainDataTable dataTable, string name)
        {
            MySqlCommand command = new MySqlCommand("SELECT Name, Version FROM Main WHERE Name = @Name", Connection);
            command.Parameters.AddWithValue("@Name", name);
            return new MySqlDataAdapter(command).Fill(dataTable);
        }
    }
}
