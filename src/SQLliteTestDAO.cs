/*
 * Opens a test database on Start and reads the text column of table test.
 */
using UnityEngine;

public class SQLliteTestDAO : MonoBehaviour
{
	
	private SqliteDatabase sqlDB;
	
	void Start ()
	{
		
		// DB初期化
		sqlDB = new SqliteDatabase("sqllitetest.db3", false,SqliteDatabase.eTarget.USER_STORAGE);
		
	}
	
	void Update ()
	{
		
	}
	
	public string getName(){
		
		// クエリ
		string sql = "select * from test";
		
		// DB読み込み
		DataTable result = sqlDB.ExecuteQuery(sql);
		
		// Returns the last row's text, or empty when the result is null or has no rows.
		string	str = string.Empty;
		if (result != null)
		{
			
			// レコード分繰り返し
			foreach (DataRow row in result.Rows)
			{
				
				// データ取得
				str = (string)row["text"];
				Debug.Log("string:" + str);
			}
			
		}

		return str;
	}
	
}
