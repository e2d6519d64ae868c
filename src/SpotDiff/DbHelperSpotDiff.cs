/*
 * SQLite-backed data access for the spot-the-difference game. The M classes map master-database
 * rows: questions, their hit areas and URL formats. TQuestion maps a user-progress row whose
 * status holds an eQuestionStatus as an int. DbHelperSpotDiff is a lazily created singleton whose
 * Init opens the master and user databases into static fields. Every query method reads through
 * those fields, so Init must run first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SpotDiff{
	public class MQuestion {
		public int id { get; set; }
		public int packNo { get; set; }
		public int questionNo { get; set;}
		public string url { get; set; }
		public string url_ans { get; set; }
		public string url_hint { get; set; }
		public string title { get; set; }
		public string hint { get; set; }
		public int hint_flg { get; set; }
		public string desc  { get; set; }
	}
	public class MQuestionHitArea {
		public int id { get; set; }
		public int packNo { get; set; }
		public int questionNo { get; set;}
		public float x { get; set; }
		public float y { get; set; }
		public float w { get; set; }
		public float h { get; set; }
		/// <summary>
		/// Built fresh from the stored x, y, w and h on each read.
		/// </summary>
		public Rect HitArea { get{ 
				Rect rect = new Rect( x, y, w, h);
				return rect;
			} }
	}
	public class MQuestionSetting {
		public int id { get; set; }
		public string url_format_q { get; set; }
		public string url_format_a { get; set; }
		public string url_format_h { get; set; }	
	}

	public class TQuestion{
		public int id { get; set; }
		public int packNo { get; set; }
		public int questionNo { get; set; }
		public int status { get; set; }
	};


	
	
	public class DbHelperSpotDiff : DbHelperBase {
		public static SqliteDatabase.eTarget TargetDB { get; private set;}
		public static SqliteDatabase MasterDB{ get { return masterDb_; } }
		public static SqliteDatabase UserDB { get { return userDb_; } }
		
		private static SqliteDatabase masterDb_;
		private static SqliteDatabase userDb_;
		/// <summary>
		/// The databases are held in static fields, so every instance shares them.
		/// </summary>
		private static DbHelperSpotDiff instance_; 
		
		// 初期化済みか.
		private static bool initialized_ = false;
		
		public DbHelperSpotDiff() {
			// GetInstance builds an instance only once, so this reset happens only on first use.
			initialized_ = false;
		}
		
		public static DbHelperSpotDiff GetInstance() {
			if ( instance_ == null ) {
				instance_ = new DbHelperSpotDiff();
			}
			
			return instance_;
		}
		
		// 初期化状態を戻して初期化し直す.
		public void ResetDB( SqliteDatabase.eTarget target ) {
			initialized_ = false;
			// Clearing the flag first forces Init to reopen both databases, e.g. for a different
			// target.
			Init( target );
		}
		
		// 初期化.
		public void Init( SqliteDatabase.eTarget target )
		{
			// Repeated calls are ignored until ResetDB clears the flag.
			if ( !initialized_ ){
				masterDb_ = new SqliteDatabase("InGameMaster.db3" , true, target);
				userDb_ = new SqliteDatabase("InGameUser.db3" , false, target);
				TargetDB = target;
				initialized_ = true;
			}
		}
		
		// 初期化済みか
		public bool IsInitialized() {
			return initialized_;
		}
		
		
		/// <summary>
		/// マスターに格納されている、設定情報をもらいます
		/// </summary>
		/// <returns>The question setting.</returns>
		public MQuestionSetting GetQuestionSetting(){
			// Null when the settings table is empty.
			return MasterDB.QueryTableALL< MQuestionSetting >().FirstOrDefault();
		}
		
		public void DeleteUserData() {
			UserDB.ExecuteNonQuery( "delete from TQuestions" );
		}
		
		// パック数参照.
		public List<int> GetPackNoList() {
			// Grouping by packNo yields one row per pack, so the result has one entry for each
			// distinct pack.
			List<MQuestion> list = MasterDB.QueryTable< MQuestion >( "group by packNo" );
			return list.Select( x => x.packNo ).ToList();
		}
		
		// クエスチョンマスターを参照する.
		public List< MQuestion > GetQuestionMasterList( int packNo ){
			return MasterDB.QueryTableWhere< MQuestion >( string.Format( "packNo = {0}", packNo ) );
		}
		
		public List< MQuestion > GetQuestionMasterList( int packNo, int questionNo ){
			return MasterDB.QueryTableWhere< MQuestion >( string.Format( "packNo = {0} and questionNo = {1}", packNo, questionNo ) );
		}
		
		/// <summary>
		/// 指定QuestionMaster情報を返します.
		/// </summary>
		/// <returns>The question master.</returns>
		/// <param name="packNo">Pack no.</param>
		/// <param name="questionNo">Question no.</param>
		public MQuestion GetQuestionMaster( int packNo, int questionNo ){
			// Null when no row matches the pack and question.
			return MasterDB.QueryTableWhere< MQuestion >( string.Format( "packNo = {0} and questionNo = {1}", packNo, questionNo ) ).FirstOrDefault();
		}
		
		
		public List< MQuestionHitArea > GetQuestionHitAreaList( int packNo, int questionNo ){
			return MasterDB.QueryTableWhere< MQuestionHitArea >( string.Format( "packNo = {0} and questionNo = {1}", packNo, questionNo ) );
		}
		
		// ステータス情報を参照する.
		public List< TQuestion > GetQuestionStatusList( int packNo ){
			return UserDB.QueryTableWhere< TQuestion >( string.Format( "packNo = {0}", packNo ) );
		}
		
		public TQuestion GetQuestionStatus( int packNo, int questionNo ){
			return UserDB.QueryTableWhere< TQuestion >( string.Format( "packNo = {0} and questionNo = {1}", packNo, questionNo ) ).FirstOrDefault();
		}
		
		// ステージの状態をセーブします.
		public void SaveStageStatus( int packNo, int questionNo, eQuestionStatus status ){
			int s = (int)status;
			TQuestion t = GetQuestionStatus( packNo, questionNo );
			// Looks up an existing row first: if there is none a new row is inserted, otherwise
			// the found row is updated by its id.
			if ( t == null ){
				UserDB.ExecuteNonQuery( string.Format( "insert into TQuestions (packNo, questionNo, status) values ({0},{1},{2})", packNo, questionNo, s ) );
			}else{
				// あったら更新する.
				t.status = s;
				UserDB.ExecuteNonQuery( string.Format( "update TQuestions set status = {0} where id = {1}", t.status, t.id ) );
			}
		}
		
		// ステージのクリア情報をセーブします.
		public void SaveStageClear( int packNo, int questionNo ){
			SaveStageStatus( packNo, questionNo, eQuestionStatus.CLEAR );
		}

		// NEXTステージを開放します.
		public void OpenNextStage( int packNo, int questionNo ){
			int nextQuestionNo = questionNo + 1;
			List< MQuestion > list = GetQuestionMasterList( packNo );
			if ( list == null || !list.Any() ){ return; }

			// The pack's question count is taken as the highest question number, e.g. in a pack of
			// 10, clearing question 10 gives 11 and nothing is opened.
			if ( nextQuestionNo <= list.Count ){
				TQuestion t = GetQuestionStatus( packNo, nextQuestionNo );
				// Only a missing or locked question is set to NEW; any other status is kept.
				if ( t == null || t.status == (int)eQuestionStatus.LOCK ){
					SaveStageStatus( packNo, nextQuestionNo, eQuestionStatus.NEW );
				}
			}
		}
		
	}
}
