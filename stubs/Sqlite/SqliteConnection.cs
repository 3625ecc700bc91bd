// Stand-in for Mono.Data.Sqlite: a SqliteConnection that takes Mono's "URI=file:<path>" string and hands on to Microsoft.Data.Sqlite (commands, parameters and readers are its own System.Data types).
using Microsoft.Data.Sqlite;

namespace Mono.Data.Sqlite
{
	public class SqliteConnection : Microsoft.Data.Sqlite.SqliteConnection
	{
		public SqliteConnection(string connectionString) : base(Convert(connectionString)) { }

		// "URI=file:<path>" -> "Data Source=<path>"; no pooling, so Close releases the file as Mono's does.
		static string Convert(string connectionString)
		{
			const string prefix = "URI=file:";
			if (!connectionString.StartsWith(prefix, System.StringComparison.OrdinalIgnoreCase))
				return connectionString;
			SqliteConnectionStringBuilder builder = new SqliteConnectionStringBuilder();
			builder.DataSource = connectionString.Substring(prefix.Length);
			builder.Pooling = false;
			return builder.ToString();
		}
	}
}
