/*
 * Window component that holds a character id and a score and passes them to ShareManager when a
 * share button calls one of its methods.
 */
using UnityEngine;
using System.Collections;

public class ScoreShareWindow : MonoBehaviour {

    private ShareManager shareMng;

    public int charId;
    public int score;

	public ScoreShareWindow ()
	{
	}

    void OnEnable()
    {
        GameObject.Find("PtSysWindow/PtDialog/btnTypeYes/BtnYes").GetComponent<BoxCollider>().enabled = true;
    }
	
	// Use this for initialization
	IEnumerator Start () {
        // shareMng is created here, so the share methods work only after Start has run.
        shareMng = new ShareManager();
        yield return null;
	}

    public void ShareFaceBook()
    {
        shareMng.ShareScoreFaceBook(charId, score);
    }

    public void ShareToTwitter()
    {
        shareMng.ShareScoreToTwitter(score);
    }

    public void ShareToLine()
    {
        shareMng.ShareToLine();
    }


}
