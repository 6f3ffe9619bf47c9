using UnityEngine;

/// <summary>
/// Plays a particle prefab once at a point and removes it when it has played.
/// </summary>
public class TCParticle
{
    public static void CreateParticle(ParticleType pType, Vector3 pVec)
    {
        string pPath = "Prefabs/Particle/Fireworks";
        if (pType == ParticleType.kSprayParticle)
        {
            pPath = "Prefabs/Particle/SprayParticle";
        }

        GameObject pObject = Object.Instantiate(Resources.Load(pPath), pVec, Quaternion.identity) as GameObject;
        Object.Destroy(pObject, pObject.GetComponent<ParticleSystem>().main.duration);
    }
}
