/*
 * Spawns a ball particle prefab chosen by number, shrinks it, and moves every live particle of its
 * system onto one point, which callers can move again through UpdateParticle.
 */
using UnityEngine;

public class FollowParticle : MonoBehaviour {
	
	ParticleSystem particleSys;
	ParticleSystem.Particle[] particles;
	
	public static GameObject CreateBallParticle(Vector3 pVec,int pNum)
	{
		string tStr="Prefabs/Particle/BallParticle0"+pNum.ToString();
		GameObject tObj=Instantiate(Resources.Load(tStr),pVec,Quaternion.identity) as GameObject;
		Vector3 tArg=new Vector3(0.15f,0.15f,0.3f);
		tArg*=0.35f;
		tObj.transform.localScale=tArg;
		tObj.AddComponent<FollowParticle>();
		// AddComponent runs Awake at once, so particleSys and the buffer are ready before this
		// first UpdateParticle call.
		tObj.GetComponent<FollowParticle>().UpdateParticle(pVec);
		return tObj;
	}
	
	private void Awake()
	{
		particleSys = GetComponent<ParticleSystem>();
		if (particleSys){
			// The buffer is sized to the system's particle limit so that GetParticles can copy all
			// live particles in one call.
			particles = new ParticleSystem.Particle[particleSys.main.maxParticles];
		}
	}
	
	public void UpdateParticle(Vector3 pVec)
	{
		if (particleSys){
			int length = particleSys.GetParticles(particles);
			for (int i=0; i < length; i++) {
				particles[i].position = pVec;
			}
			particleSys.SetParticles(particles, length);
		}
	}
}
