/*
 * Wraps a ParticleSystem so it can be started, stopped by hiding its object, destroyed, and
 * advanced while the game is paused.
 */
using UnityEngine;

namespace InGame {
public class MyParticle {
	
	public bool ignoreTimeScale;
	public ParticleSystem particle;

	//コンストラクタ
	public MyParticle(){
		particle = null;
		End();
	}
	
	public MyParticle(ParticleSystem sys){
		particle = sys;
		End();	
	}
	
	//セットアップ
	public void Setup(ParticleSystem sys){
		particle = sys;
		End();
	}

	//パーティクルの開始
	public void Start(bool ignoreTimeScale = false){
		// Resets any running effect and the time-scale flag before playing again.
		End();
		this.ignoreTimeScale = ignoreTimeScale;
		particle.gameObject.SetActive(true);
		particle.Play();
	}
	
	//パーティクルの終了
	public void End(){
		if(particle != null){
			particle.Stop();
			particle.gameObject.SetActive(false);
		}
		ignoreTimeScale = false;
	}
	
	//完全にパーティクルを破棄する時は必ずcallすること
	public void Term(){
		if(particle != null){
			GameObject.Destroy(particle.gameObject);
			particle = null;
		}
	}

	public bool IsAlive(){
		return particle.IsAlive();
	}

	public void Update(){
		// Below a time scale of 0.01 the effect is stepped by unscaled time, which only happens if
		// Update is called every frame.
		if( ignoreTimeScale && Time.timeScale < 0.01f ){
			particle.Simulate(Time.unscaledDeltaTime,true,false);
		}
	}
}

}
