/*
 * Extension methods that run select queries on a SqliteDatabase and turn each result row into a T
 * through DbHelperBase.CastType, naming the table after T. Most use the type name plus "s"; the
 * column query can also use the bare type name.
 */
using System.Collections.Generic;
using UnityEngine;

public static class SqliteDatabaseExtensions
{

	//基本的にマスターテーブル、playerテーブルから呼ぶメソッドとする

	//指定した形の自動生成されたテーブルをリストで丸ごと取ってくる
	
	public static List<T> QueryTableAll<T>( this SqliteDatabase database, string tableName = null )
	{
		// For a type named Item the default table is Items, and a caller can pass any other name.
		if(tableName == null)tableName = (typeof(T)).Name + "s";

		List<T> list = new List<T>();
		string sql = "select * from " + tableName;
		DataTable result = database.ExecuteQuery(sql);
		foreach(DataRow row in result.Rows){
		//ここで渡す物lは関数に渡すのではなくTのクラスのプロパティーに代入をする
			T item = DbHelperBase.CastType<T>( row );
			list.Add( item );
		}
		
		return list;
	}

		public static List<T> QueryTable<T>( this SqliteDatabase database, string queryExpression )
	{
		List<T> list = new List<T>();
		// The expression comes after the table name and a space, so it can hold a where, order by
		// or limit clause.
		string sql = "select * from " + (typeof(T)).Name + "s " + queryExpression;
		DataTable result = database.ExecuteQuery(sql);
		foreach(DataRow row in result.Rows){
			//ここで渡す物lは関数に渡すのではなくTのクラスのプロパティーに代入をする
			T item = DbHelperBase.CastType<T>( row );
			list.Add( item );
		}
		
		return list;
	}

		public static List<T> QueryTableWhere<T>( this SqliteDatabase database, string wherePramString )
	{
		List<T> list = new List<T>();
		// The caller's text comes after "where" word for word.
		string sql = "select * from " + (typeof(T)).Name + "s where " + wherePramString;
		DataTable result = database.ExecuteQuery(sql);
		foreach(DataRow row in result.Rows){
			//ここで渡す物lは関数に渡すのではなくTのクラスのプロパティーに代入をする
			T item = DbHelperBase.CastType<T>( row );
			list.Add( item );
		}
		
		return list;
	}

		public static List<T> QueryTableALL<T>( this SqliteDatabase database )
	{
		List<T> list = new List<T>();
		string sql = "select * from " + (typeof(T)).Name + "s";
		DataTable result = database.ExecuteQuery(sql);
		foreach(DataRow row in result.Rows){
			//ここで渡す物lは関数に渡すのではなくTのクラスのプロパティーに代入をする
			T item = DbHelperBase.CastType<T>( row );
			list.Add( item );
		}
		
		return list;
	}

	/// <summary>
	/// カラムを指定して取得
	/// </summary>
	public static List<T> QueryTableWhere<T>( this SqliteDatabase database, string whereColumnName, int whereColumnValue , bool withMultipleChar = true)
	{
		List<T> list = new List<T>();
		
		DataTable result = null;
		// withMultipleChar picks the plural table name; false uses the bare type name, for example
		// Item instead of Items.
		if ( withMultipleChar ) {
			// The int is written into the SQL as a number, for example "id = 5".
			result = database.ExecuteQuery("select * from " + (typeof(T)).Name + "s where " + whereColumnName + " = " + whereColumnValue);
		}else{
			result = database.ExecuteQuery("select * from " + (typeof(T)).Name + " where " + whereColumnName + " = " + whereColumnValue);
		}
		
		foreach(DataRow row in result.Rows){
			
			T t = DbHelperBase.CastType<T>( row );
			list.Add( t );			
		}
		return list;
	}
}
