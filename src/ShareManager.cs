/*
 * Builds share and follow links for Facebook, Twitter, LINE and YouTube and opens them with
 * Application.OpenURL, leaving the actual posting to whatever handles the link. Facebook shares go
 * through the feed dialog with each query value URL-escaped, and Twitter shares go through the
 * tweet intent with the text and a fixed language parameter. Each bool-returning method returns
 * false in every case.
 */
using UnityEngine;

public class ShareManager {

	public ShareManager ()
	{
	}

    public void ShareFaceBook()
    {
        string share_url = "http://www.studio.example/game/index_cat.html";
        string share_img = "http://cdn.studio.example/patch/shareIcon_nyanda/icon1.png";
        string share_title = "にゃんだーらんど　～タッチで集めて！猫集会ゲーム～";
        string share_caption = "ねこぱんちで応戦だー！";
        string share_description = "ひとときの休息。にゃんこと遊んで、にゃんこを増やす至福のじ・か・ん♪";

        // Each parameter value is escaped separately so that characters such as & in the text
        // cannot break the query string.
        string sUrl = @"https://www.facebook.com/dialog/feed?app_id=YOUR_FACEBOOK_APP_ID&link=" + WWW.EscapeURL(share_url)
                                       + "&picture=" + WWW.EscapeURL(share_img) + "&name=" + WWW.EscapeURL(share_title)
                                       + "&caption=" + WWW.EscapeURL(share_caption) + "&description=" + WWW.EscapeURL(share_description)
                                       + "&redirect_uri=" + WWW.EscapeURL("https://www.facebook.com/");
        
        Debug.Log(sUrl);

        // Any spaces left are removed from the whole URL before it is opened.
        Application.OpenURL(sUrl.Replace(" ", string.Empty));
    }

    public bool LikeFaceBook()
    {
        string url = "https://www.facebook.com/"+ WWW.EscapeURL("ExampleStudioPage-000000000000000") + "/?ref=nf";

        Application.OpenURL(url);
        return false;

    }

    public bool FollowTwitter()
    {
        string url = "https://twitter.com/ExampleStudio";
        
        Application.OpenURL(url);
        
        return false;
    }

    public void ShareToTwitter()
    {
        // The store URL from InGameUtil is added after the last CRLF line break of the tweet text.
        var sUrl = InGameUtil.GetStoreURL();
        var sTitle = "【1人50個のゴミを見つけて下さい】みんなで美しい海を取り戻しましょう。\r\n『Blue for life：僕らは結局海が好き』\r\n#間違い探し #観察力 #海 #1億個のゴミ回収\r\n"+ sUrl;
        var sUrl2 = "http://twitter.com/intent/tweet";
        var c = "jp";
		
        Application.OpenURL(sUrl2 + "?text=" + WWW.EscapeURL(sTitle) + "&lang=" + WWW.EscapeURL(c));
    }

    public bool SubScribeChannel()
    {
        string url = "https://www.youtube.com/channel/YOUR_YOUTUBE_CHANNEL_ID?sub_confirmation=1";

        Application.OpenURL(url);
        return false;
    }

    public bool StartVdo()
    {
        return false;
    }

    public void ShareToLine()
    {
        string url = "line://msg/text/" + WWW.EscapeURL("この問題が解けるかな？？？");
        Application.OpenURL(url);
    }

    public void ShareScoreFaceBook(int charId, int score)
    {
        string share_url = "http://www.studio.example/game/index_cat.html";
        // The character id is zero-padded to three digits to pick the image, so charId 7 selects
        // 007.png.
        string share_img = "http://cdn.studio.example/patch/shareIcon_nyanda/" + charId.ToString("000") + ".png";
        string share_title = "にゃんだーらんど　～タッチで集めて！猫集会ゲーム～";
        string share_caption = string.Empty;

        // The bounds are inclusive: a score of 10000 gets the first caption and 10001 the second,
        // and anything above 100000 gets the last.
        if(score <= 10000){
            share_caption = "まあまあかな！";
        }
        else if(score <= 50000){
            share_caption = "よく頑張った方！";
        }
        else if(score <= 100000){
            share_caption = "頑張り過ぎたぜ!!";
        }
        else{
            share_caption = "神降臨!!!";
        }
        string share_description = "スコア" + score + "達成したにゃん！！";

        Application.OpenURL(@"https://www.facebook.com/dialog/feed?app_id=YOUR_FACEBOOK_APP_ID&link=" + WWW.EscapeURL(share_url)
                                       + "&picture=" + WWW.EscapeURL(share_img) + "&name=" + WWW.EscapeURL(share_title)
                                       + "&caption=" + WWW.EscapeURL(share_caption) + "&description=" + WWW.EscapeURL(share_description)
                                       + "&redirect_uri=" + WWW.EscapeURL("https://www.facebook.com/"));

    }

    public void ShareScoreToTwitter(int score)
    {
        var Desc = "スコア" + score + "達成したにゃん！！";

        // The score text and the page link are joined with no separator.
        var sTitle = "#ExampleStudio にゃんだーらんど　～タッチで集めて！猫集会ゲーム～ 　ねこぱんちで応戦だー！" + Desc + "http://www.studio.example/game/index_cat.html";

        var sUrl2 = "http://twitter.com/intent/tweet";
        var c = "jp";
        
        Application.OpenURL(sUrl2 + "?text=" + WWW.EscapeURL(sTitle) + "&lang=" + WWW.EscapeURL(c));
    }
}
