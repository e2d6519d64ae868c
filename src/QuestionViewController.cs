/*
 * Base for question views: default coroutine hooks that each wait one frame, plus touch, result
 * and callback members that subclasses drive.
 */
using UnityEngine;
using System;
using System.Collections;


public class QuestionViewController : MonoBehaviour {

	public bool IsEnableTouch { get; set; }
	
	public bool IsCorrect { get; protected set; }

	public bool IsCheckResult { get; protected set; }
	
	public Action CheckResultCallback{ get; set; }

	// Use this for initialization
	public virtual IEnumerator Begin () {
		yield return null;
	}

	public virtual IEnumerator Init( int packNo, int questionNo ){
		yield return null;	
	}
	
	public virtual IEnumerator End() {
		yield return null;
	}	
	
	public virtual void UpdateHitAreaVisible( bool DispHitArea ){
		
	}
}
