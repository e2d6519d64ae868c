/*
 * Base for data-access helpers: its protected properties forward to the four databases on the
 * DbInstance singleton, and its public query methods build typed lists from the master database
 * through the SqliteDatabase extensions.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// データベースのヘルパー。データベースの取得などはこっちで
/// </summary>
public class DbHelper : DbHelperBase {

	protected bool DEF_FAILURE = false;
	protected bool DEF_SUCCESS = true;

	protected SqliteDatabase MasterDB{
		get{ return DbInstance.MasterDB; }
	}

	protected SqliteDatabase PlayerDB{
		get{ return DbInstance.PlayerDB; }
	}

	protected SqliteDatabase MenuDB{
		get{ return DbInstance.MenuDB; }
	}

	protected SqliteDatabase PatchDB{
		get{ return DbInstance.PatchDB; }
	}

	/// <summary>
	/// Uses the name of T plus "s" as the table when no name is given.
	/// </summary>
	public List<T> QueryTableAll<T>( string tableName = null )
	{
		return DbInstance.MasterDB.QueryTableAll<T>(tableName);
	}

	/// <summary>
	/// The string goes straight after "where", using the plural table name.
	/// </summary>
	public List<T> QueryTable<T>( string wherePramString ){

		return DbInstance.MasterDB.QueryTableWhere<T>(wherePramString);

	}

	/// <summary>
	/// マスターデータベースからテーブルをクエリする
	/// </summary>
	/// <returns>The table.</returns>
	/// <param name="whereColumnName">Name of the column.</param>
	/// <param name="whereColumnValue">Value of the column.</param>
	public List<T> QueryTable<T>(string whereColumnName, int whereColumnValue)
	{
		return DbInstance.MasterDB.QueryTableWhere<T>(whereColumnName,whereColumnValue);
	}

}
