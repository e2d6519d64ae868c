/*
 * Share panel component that, each time it is enabled, turns a dialog button's collider back on
 * and hides several child buttons and detail objects. Button presses are then forwarded to a
 * ShareManager created in Start.
 */
using UnityEngine;
using System.Collections;

public class ShareWindow : MonoBehaviour {

    private ShareManager shareMng;

	public ShareWindow ()
	{
	}

    void OnEnable()
    {
        // These exact scene paths must exist; if an object is renamed, Find returns null and
        // OnEnable throws.
        GameObject.Find("PtSysWindow/PtDialog/btnTypeYes/BtnYes").GetComponent<BoxCollider>().enabled = true;
        transform.Find("Panel/fb/btn1").gameObject.SetActive(false);
        transform.Find("Panel/fb/btn2").gameObject.SetActive(false);
		transform.Find("Panel/fb/Detail").gameObject.SetActive(false);
		transform.Find("Panel/tw/btn1").gameObject.SetActive(false);
		transform.Find("Panel/tw/btn2").gameObject.SetActive(false);
		transform.Find("Panel/tw/Detail").gameObject.SetActive(false);
		transform.Find("Panel/tyb/btn1").gameObject.SetActive(false);
		transform.Find("Panel/tyb/btn2").gameObject.SetActive(false);
		transform.Find("Panel/tyb/Detail").gameObject.SetActive(false);
		transform.Find("Panel/vdo/btn1").gameObject.SetActive(false);
    }
	
	// Use this for initialization
	IEnumerator Start () {
        shareMng = new ShareManager();
        yield return null;
	}
	
	/// <summary>
	/// LikeFaceBook opens the link itself, and its result leads to no further action here.
	/// </summary>
	public void LikeFacebook()
    {
        if( shareMng.LikeFaceBook() ){
        }
    }

    public void ShareFaceBook()
    {
        shareMng.ShareFaceBook();
    }

    public void StartVdo()
    {
        if ( shareMng.StartVdo() ){
        }
    }

    public void FollowTwitter()
    {
        if( shareMng.FollowTwitter() ){
        }
    }

    public void ShareToTwitter()
    {
        // Unlike the score window, this posts the fixed promotional text with the store link.
        shareMng.ShareToTwitter();
    }

    public void SubScribeYouTubeChannel()
    {
        if( shareMng.SubScribeChannel() ){
        }
    }

}
