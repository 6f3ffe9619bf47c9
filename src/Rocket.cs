/*
 * On a touch or a left click, tweens the object named "Ball" to the tapped world point over one
 * second. While that tween runs, every live particle of this object's particle system is moved
 * onto the ball each frame. mIsMove ignores further taps until the tween's OnComplete clears it.
 */
using UnityEngine;
using DG.Tweening;

public class Rocket:MonoBehaviour
{
	private ParticleSystem particleSys;        //粒子系统
	/// <summary>
	/// Sized to the system's maximum so GetParticles can copy every live particle.
	/// </summary>
	private ParticleSystem.Particle[] particles; //粒子数组

	private GameObject mBall;
	private bool mIsMove = false;

	void Awake ()
	{
		mBall = GameObject.Find ("Ball");
		//初始化
		particleSys = GetComponent<ParticleSystem>();
		if(particleSys)
		{
			//maxParticles代表该系统最多发射的粒子数
			particles =  new ParticleSystem.Particle[particleSys.main.maxParticles];
		}
	}

	void Update ()
	{
		Touch[] touches = Input.touches;
		foreach (Touch touch in touches)
		{
			if (touch.phase == TouchPhase.Began){
				Touch (touch.position);
			}
		}

		if (Input.GetMouseButtonDown (0)) {
			Touch (Input.mousePosition);
		}
		if (mIsMove) {
			UpdateParticle (mBall.transform.position);
		}
	}

	private void Touch(Vector2 pVec){
		if (mIsMove)
			return;
		Vector3 pos = new Vector3 (pVec.x, pVec.y, 0);
		Vector3 v = Camera.main.ScreenToWorldPoint (pos);
		// Forces z to 0 so the ball stays in the 2D plane instead of taking the camera's depth.
		v = new Vector3 (v.x, v.y, 0);
		mBall.transform.DOMove (v, 1).OnComplete (BallMoveOver);
		mIsMove = true;
	}

	private void BallMoveOver(){
		mIsMove = false;
	}

	//火箭粒子重定位
	private void UpdateParticle(Vector2 pVec){
		if (particleSys){
			int count = particleSys.GetParticles(particles);
			for (int i = 0; i < count; i++){
				particles[i].position = pVec;
			}
			// Writes back only the first count entries, the particles that are alive.
			particleSys.SetParticles(particles, count);
		}
	}
}
