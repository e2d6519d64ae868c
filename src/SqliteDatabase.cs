using System.IO;
using Microsoft.Data.Sqlite;
using UnityEngine;

/// <summary>
/// SQLiteデータベース
/// </summary>
public class SqliteDatabase
{
	public enum eTarget
	{
		USER_STORAGE,	// Application.persistentDataPath
	}

	private string m_path;

	/// <summary>
	/// The file is copied from StreamingAssets when it is missing from the target, and every time
	/// when isOverwrite is true; with no shipped copy the file is simply opened.
	/// </summary>
	public SqliteDatabase( string dbName, bool isOverwrite, eTarget target )
	{
		string dir = Application.persistentDataPath;
		Directory.CreateDirectory( dir );
		m_path = Path.Combine( dir, dbName );
		string src = Path.Combine( Application.streamingAssetsPath, dbName );
		if ( File.Exists( src ) && ( isOverwrite || !File.Exists( m_path ) ) )
		{
			File.Copy( src, m_path, true );
		}
	}

	/// <summary>
	/// Columns come in the query's order; INTEGER gives int, REAL double, TEXT string, NULL null.
	/// </summary>
	public DataTable ExecuteQuery( string query )
	{
		DataTable table = new DataTable();
		Run( query, command => {
			using ( SqliteDataReader reader = command.ExecuteReader() )
			{
				for ( int i = 0; i < reader.FieldCount; i++ )
				{
					table.Columns.Add( reader.GetName( i ) );
				}
				while ( reader.Read() )
				{
					object[] values = new object[ reader.FieldCount ];
					for ( int i = 0; i < reader.FieldCount; i++ )
					{
						object v = reader.GetValue( i );
						values[ i ] = v is long ? (object)(int)(long)v : v is System.DBNull ? null : v;
					}
					table.AddRow( values );
				}
			}
		} );
		return table;
	}

	public void ExecuteNonQuery( string query )
	{
		Run( query, command => command.ExecuteNonQuery() );
	}

	private void Run( string query, System.Action<SqliteCommand> action )
	{
		try
		{
			using ( SqliteConnection connection = new SqliteConnection( "Data Source=" + m_path + ";Pooling=False" ) )
			{
				connection.Open();
				SqliteCommand command = connection.CreateCommand();
				command.CommandText = query;
				action( command );
			}
		}
		catch ( Microsoft.Data.Sqlite.SqliteException e )
		{
			throw new global::SqliteException( e.Message );
		}
	}
}
