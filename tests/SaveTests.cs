/*
 * Checks progress kept by InGameSave in the user database against the shipped master data:
 * question status per pack, clearing and unlocking, bulk clear and reset, pack numbers, restart
 * behaviour and the typed results of the SQLite wrapper. xUnit makes a fresh instance for each
 * test, so the constructor gives each test its own empty data folder.
 */
using System.IO;
using System.Linq;
using SpotDiff;
using UnityEngine;
using Xunit;

/// <summary>
/// Progress saved through InGameSave on the shipped databases.
/// </summary>
public class SaveTests
{
	public SaveTests()
	{
		// Each test starts on new save data, so no status carries over between tests.
		Game.NewData();
	}

	static eQuestionStatus[] Statuses(int packNo)
	{
		return InGameSave.GetQuestionPackInfo(packNo).m_questionList.Select(x => x.status).ToArray();
	}

	[Fact]
	public void TheFirstQuestionOfAPackIsNewAndTheRestLocked()
	{
		QuestionPackInfo pack = InGameSave.GetQuestionPackInfo(1);
		Assert.Equal(new[] { 1, 2, 3 }, pack.m_questionList.Select(x => x.no));
		Assert.Equal("浜辺のゴミ", pack.m_questionList[0].title);
		Assert.Equal(new[] { eQuestionStatus.NEW, eQuestionStatus.LOCK, eQuestionStatus.LOCK }, Statuses(1));
		Assert.Equal(new[] { eQuestionStatus.NEW, eQuestionStatus.LOCK }, Statuses(2));
	}

	[Fact]
	public void StageClearSavesClearAndOpensTheNextQuestion()
	{
		InGameSave.StageClear(1, 1);
		Assert.Equal(new[] { eQuestionStatus.CLEAR, eQuestionStatus.NEW, eQuestionStatus.LOCK }, Statuses(1));
		Assert.Equal(new[] { eQuestionStatus.NEW, eQuestionStatus.LOCK }, Statuses(2));
	}

	[Fact]
	public void StageClearNeverLowersAClearedNextQuestionAndOpensNothingAfterTheLast()
	{
		InGameSave.ClearAll(1);
		// Clearing question 1 would open question 2, but question 2 is already cleared and stays
		// so; clearing question 3, the last, opens no question 4.
		InGameSave.StageClear(1, 1);
		InGameSave.StageClear(1, 3);
		Assert.Equal(new[] { eQuestionStatus.CLEAR, eQuestionStatus.CLEAR, eQuestionStatus.CLEAR }, Statuses(1));
		Assert.Null(DbHelperSpotDiff.GetInstance().GetQuestionStatus(1, 4));
	}

	[Fact]
	public void ClearAllClear49AndSaveReset()
	{
		// In pack 1, Clear49 leaves two of three cleared and the last NEW; ClearAll clears every
		// question of pack 2.
		InGameSave.Clear49(1);
		Assert.Equal(new[] { eQuestionStatus.CLEAR, eQuestionStatus.CLEAR, eQuestionStatus.NEW }, Statuses(1));
		InGameSave.ClearAll(2);
		Assert.Equal(new[] { eQuestionStatus.CLEAR, eQuestionStatus.CLEAR }, Statuses(2));
		InGameSave.SaveReset();
		Assert.Equal(new[] { eQuestionStatus.NEW, eQuestionStatus.LOCK, eQuestionStatus.LOCK }, Statuses(1));
		Assert.Equal(new[] { eQuestionStatus.NEW, eQuestionStatus.LOCK }, Statuses(2));
	}

	[Fact]
	public void ThePackNumbersComeFromTheMaster()
	{
		Assert.Equal(new[] { 1, 2 }, InGameSave.GetPackListNumbers());
	}

	[Fact]
	public void ARestartKeepsTheSavesAndTakesTheShippedMasterAgain()
	{
		InGameSave.StageClear(1, 1);
		// Rows deleted from the master are back after ResetDB, while the user's clear survives, so
		// the shipped master is taken again and the saves are kept.
		DbHelperSpotDiff.MasterDB.ExecuteNonQuery("delete from MQuestions where packNo = 2");
		DbHelperSpotDiff.GetInstance().ResetDB(SqliteDatabase.eTarget.USER_STORAGE);
		Assert.Equal(new[] { eQuestionStatus.CLEAR, eQuestionStatus.NEW, eQuestionStatus.LOCK }, Statuses(1));
		Assert.Equal(new[] { 1, 2 }, InGameSave.GetPackListNumbers());
	}

	[Fact]
	public void QueriesGiveTypedValuesAndAFailingStatementThrows()
	{
		DataTable table = DbHelperSpotDiff.MasterDB.ExecuteQuery("select packNo, x, url, null as empty from MQuestionHitAreas join MQuestions using (packNo, questionNo) where MQuestionHitAreas.id = 1");
		Assert.Equal(new[] { "packNo", "x", "url", "empty" }, table.Columns);
		// SQLite integers come back as int, reals as double, text as string and NULL as null; the
		// helper turns x into a float.
		Assert.Equal(new object[] { 1, 120.0, "p1_q_0001.png", null }, table[0].Values);
		Assert.Equal(120f, DbHelperSpotDiff.GetInstance().GetQuestionHitAreaList(1, 1)[0].x);
		Assert.Throws<SqliteException>(() => DbHelperSpotDiff.UserDB.ExecuteNonQuery("insert into Nowhere values (1)"));
	}

	[Fact]
	public void WithNoShippedCopyTheDatabaseIsSimplyOpened()
	{
		// No shipped copy exists for this name, so the database is opened as a new file in the
		// data folder.
		SqliteDatabase db = new SqliteDatabase("Fresh.db3", true, SqliteDatabase.eTarget.USER_STORAGE);
		db.ExecuteNonQuery("create table T (v integer)");
		Assert.Empty(db.ExecuteQuery("select * from T").Rows);
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "Fresh.db3")));
	}
}
