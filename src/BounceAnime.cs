/*
 * Plays a one-shot scale bounce on a UI element. Anim restarts the coroutine, which disables any
 * Animator and tweens the scale from start to max to min to default over the three animTime
 * entries. It then re-enables the Animator.
 */
using UnityEngine;
using System.Collections;

public class BounceAnime : MonoBehaviour {

	enum eState {
		IDLE,
		UP,
		DN,
	};

	[SerializeField] private float startScale = 1.0f;
	[SerializeField] private float maxScale = 1.4f;
	[SerializeField] private float minScale = 0.9f;
	[SerializeField] private float defScale = 1.0f;
	/// <summary>
	/// Durations in seconds for the three tween legs. The array needs at least three entries.
	/// </summary>
	[SerializeField] private float[] animTime = new float[]{0.1f , 0.1f , 0.1f };

	private eState state = eState.IDLE;

	private RectTransform rect;
	private Animator anim;

	
	// Use this for initialization
	void Start ()
	{
		// ここでアニメーションを止めておく
		anim = this.gameObject.GetComponent<Animator> ();

		if ( anim != null )
		{
			anim.enabled = false;
		}

		// params
		rect = this.gameObject.GetComponent<RectTransform> ();
		
		if ( rect != null )
		{
			rect.transform.localScale = new Vector3(startScale, startScale, 1.0f);
		}
	}

	public void Anim()
	{
		// Stopping first means a repeated call restarts the bounce instead of running two bounces
		// that fight over the scale.
		StopAllCoroutines ();
		StartCoroutine ( DoAnim () );
	}

	IEnumerator DoAnim()
	{
		// まずは止める
		if ( anim != null )
		{
			anim.enabled = false;
		}

		// anim.enabled = falseが反映されるまでは遅延だとかあるかもしれないので1フレーム待つ
		yield return null;
		
		// Tween用クラスを生成
		Tween t = new Tween ();
		
		// The loop body ends in break, so the sequence runs exactly once per Anim call. Each yield
		// waits for a nested tween to finish.
		while ( true )
		{
			yield return t.TweenVector(
				new Vector3(startScale,startScale,1.0f), 
				new Vector3(maxScale,maxScale,1.0f), 
				animTime[0], 
				v => { rect.transform.localScale = v; }
			);
			
			yield return t.TweenVector(
				new Vector3(maxScale,maxScale,1.0f), 
				new Vector3(minScale,minScale,1.0f), 
				animTime[1], 
				v => { rect.transform.localScale = v; }
			);
			
			yield return t.TweenVector(
				new Vector3(minScale,minScale,1.0f), 
				new Vector3(defScale,defScale,1.0f), 
				animTime[2], 
				v => { rect.transform.localScale = v; }
			);

			if ( anim != null )
			{
				anim.enabled = true;
			}

			break;
		}
	}
}
