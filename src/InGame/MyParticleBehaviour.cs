/*
 * MonoBehaviour front end for MyParticle: it forwards calls, drives the per-frame update, and can
 * destroy its own object once the effect ends.
 */
using UnityEngine;

namespace InGame {
public class MyParticleBehaviour : MonoBehaviour{
	enum eState{
		IDLE,
		ACTIVE,
	}
	eState state;
	MyParticle impl;

	//生存確認が取れた時、破棄する
	bool autoDestroy;

	void Awake(){
		state = eState.IDLE;
	}
	
	//-------------------------------
	//破棄
	//-------------------------------
	void OnDestroy(){
		Term();
	}
	
	//セットアップ
	public void Setup(ParticleSystem sys, bool autoDestroy = false){
		// Every other method, including OnDestroy, uses impl, so Setup must run first.
		impl = new MyParticle(sys);
		impl.Setup(sys);
		this.autoDestroy = autoDestroy;
	}
	
	//パーティクルの開始
	public void StartParticle(bool ignoreTimeScale = false){
		state = eState.ACTIVE;
		impl.Start(ignoreTimeScale);
	}
	
	//パーティクルの終了
	public void End(){
		impl.End();
	}
	
	//完全にパーティクルを破棄する時は必ずcallすること
	public void Term(){
		impl.Term();
	}

	public bool IsAlive(){
		return impl.IsAlive();
	}

	//アップデート
	void Update(){
		// Self-destruction happens only after StartParticle has set ACTIVE and the effect is no
		// longer alive.
		if( state == eState.ACTIVE && autoDestroy && !IsAlive() ){
			GameObject.Destroy(gameObject);
			state = eState.IDLE;
		}
		impl.Update();
	}

}

} //namespace InGame
