/*
 * Exercises scene objects for sharing and data outside the main game: the share window's button
 * reset and link handlers, the score share window's captions by score band, the static database
 * instance with the generic row helper, and a test DAO. Links are read from the printed open
 * lines, and the database checks run on the data the start leaves in place.
 */
using System.Linq;
using SpotDiff;
using UnityEngine;
using Xunit;

/// <summary>
/// The share windows, the database instance and the test DAO that the scene holds.
/// </summary>
public class ShareDataTests
{
	[Fact]
	public void TheShareWindowResetsItsButtonsAndItsHandlersOpenTheirPages()
	{
		Game.Start();
		Game.Run("wait 0.1");
		Assert.True(GameObject.Find("PtSysWindow/PtDialog/btnTypeYes/BtnYes").GetComponent<BoxCollider>().enabled);
		Assert.Null(GameObject.Find("ShareWindow/Panel/fb/btn1"));
		Assert.NotNull(GameObject.Find("ShareWindow/Panel/fb"));
		string output = Game.Run("send ShareWindow LikeFacebook", "send ShareWindow ShareFaceBook", "send ShareWindow FollowTwitter",
			"send ShareWindow ShareToTwitter", "send ShareWindow SubScribeYouTubeChannel", "send ShareWindow StartVdo");
		// Each open line loses its six-character prefix and its query, so six messages yield the
		// five bare addresses in order.
		string[] opened = output.Split('\n').Where(x => x.StartsWith("open: ")).Select(x => x.Substring(6).Split('?')[0]).ToArray();
		Assert.Equal(new[] { "https://www.facebook.com/ExampleStudioPage-000000000000000/", "https://www.facebook.com/dialog/feed", "https://twitter.com/ExampleStudio",
			"http://twitter.com/intent/tweet", "https://www.youtube.com/channel/YOUR_YOUTUBE_CHANNEL_ID" }, opened);
	}

	[Fact]
	public void AScoreIsSharedWithTheCaptionOfItsBand()
	{
		Game.Start();
		Game.Run("wait 0.1");
		ScoreShareWindow window = GameObject.Find("ScoreShareWindow").GetComponent<ScoreShareWindow>();
		window.charId = 7;
		// The scores sit at the edges of the bands: 10000 gets the first caption, 10001 the
		// second, 50001 the third and 100001 the fourth.
		foreach ((int score, string caption) in new[] { (10000, "まあまあかな！"), (10001, "よく頑張った方！"), (50001, "頑張り過ぎたぜ!!"), (100001, "神降臨!!!") })
		{
			window.score = score;
			string output = Game.Run("send ScoreShareWindow ShareFaceBook");
			// charId 7 appears zero-padded to three digits, as 007.
			Assert.Contains("shareIcon_nyanda%2F007.png", output);
			Assert.Contains("&caption=" + WWW.EscapeURL(caption) + "&description=" + WWW.EscapeURL("スコア" + score + "達成したにゃん！！"), output);
		}
		// The window keeps the last score set, 100001, for the tweet.
		Assert.Contains(WWW.EscapeURL("スコア100001達成"), Game.Run("send ScoreShareWindow ShareToTwitter"));
		Assert.StartsWith("open: line://msg/text/", Game.Run("send ScoreShareWindow ShareToLine"));
	}

	[Fact]
	public void TheDatabaseInstanceOpensItsDatabasesAndTheHelperGivesTypedRows()
	{
		Game.Start();
		Assert.NotNull(DbInstance.MenuDB);
		Assert.NotNull(DbInstance.PatchDB);
		Assert.NotNull(DbInstance.PlayerDB);
		// The static databases outlive the destroyed component.
		Object.Destroy(new GameObject("Database", typeof(DbInstance)));
		Game.Run("wait 0.1");
		Assert.NotNull(DbInstance.MasterDB);
		DbHelper helper = new DbHelper();
		// There are five questions in all: three in pack 1 and two in pack 2.
		Assert.Equal(5, helper.QueryTableAll<MQuestion>().Count);
		Assert.Equal(new[] { "港のゴミ", "砂浜のゴミ" }, helper.QueryTable<MQuestion>("packNo = 2").Select(x => x.title));
		MQuestion q = helper.QueryTable<MQuestion>("questionNo", 3).Single();
		Assert.Equal(1, q.packNo);
		Assert.Equal(0, q.hint_flg);
		Assert.Equal("p1_q_0003.png", q.url);
	}

	[Fact]
	public void TheTestDaoGivesTheLastRowsTextOrNothing()
	{
		Game.Start();
		string output = Game.Run("send TestDAO getName");
		// getName logs every row and returns the last; once the table is emptied, it returns an
		// empty string.
		Assert.Equal("log: string:うみ\nlog: string:すなはま\nlog: string:いわば\n", output);
		SQLliteTestDAO dao = GameObject.Find("TestDAO").GetComponent<SQLliteTestDAO>();
		Assert.Equal("いわば", dao.getName());
		new SqliteDatabase("sqllitetest.db3", false, SqliteDatabase.eTarget.USER_STORAGE).ExecuteNonQuery("delete from test");
		Assert.Equal("", dao.getName());
	}
}
