/*
 * Unity component that opens four SQLite databases in Awake and serves them through static
 * accessors on the single registered instance.
 */
using UnityEngine;

/// <summary>
/// データベースのインスタンス
/// </summary>
public class DbInstance : MonoBehaviour {
	private SqliteDatabase masterDb_;
	private SqliteDatabase playerDb_;
	private SqliteDatabase menuDB_;
	private SqliteDatabase patchDB_;

	private static DbInstance instance_ = null;
	public static DbInstance Instance {
		get{ return instance_; }
	}
	
	public static SqliteDatabase	MasterDB {
		get{ return Instance.masterDb_; }
	}

	public static SqliteDatabase	PlayerDB {
		get{ return Instance.playerDb_; }
	}

	public static SqliteDatabase	MenuDB {
		get{ return Instance.menuDB_; }
	}

	public static SqliteDatabase	PatchDB {
		get { return Instance.patchDB_; }
	}


	/// <summary>
	/// Only the first instance to wake opens the databases and registers itself, so the static
	/// accessors need that instance to have woken first.
	/// </summary>
	void Awake(){
		if(Instance == null){
			masterDb_ = new SqliteDatabase("Master.db3",true,SqliteDatabase.eTarget.USER_STORAGE);
			menuDB_ = new SqliteDatabase("quavarenDatabaseMenu.s3db",true,SqliteDatabase.eTarget.USER_STORAGE);
			patchDB_ = new SqliteDatabase("Patch.db3",false,SqliteDatabase.eTarget.USER_STORAGE);
			playerDb_ = new SqliteDatabase("Player.db3",false,SqliteDatabase.eTarget.USER_STORAGE);
			instance_ = this;
		}
	}

	/// <summary>
	/// Clears the registration only when this object is the registered one.
	/// </summary>
	void OnDestroy(){
		if(instance_ == this){
			instance_ = null;
		}
	}
}
