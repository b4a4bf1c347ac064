using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Spawns explosion effects from pools: an effect is turned off once its particles have played out, and a later
// explosion of the same prefab reuses it.
[Serializable]
public class ImpactParticlePooler : MonoBehaviour
{
	public static ImpactParticlePooler theInstance;
	private static Dictionary<GameObject, List<GameObject>> pools = new Dictionary<GameObject, List<GameObject>>();

	// By ExplosiveParticleType: the effects for high quality and the lower-cost ones.
	public GameObject[] explosionsHigh;
	public GameObject[] explosions;

	public virtual void Awake()
	{
		theInstance = this;
	}

	public static GameObject CreateExplosionParticle(ExplosiveParticleType type, bool highQuality, Vector3 pos, Quaternion rot)
	{
		return CreateCustomParticle((highQuality ? theInstance.explosionsHigh : theInstance.explosions)[(int)type], pos, rot);
	}

	public static GameObject CreateCustomParticle(GameObject prefab, Vector3 pos, Quaternion rot)
	{
		List<GameObject> pool;
		if (!pools.TryGetValue(prefab, out pool)) pools[prefab] = pool = new List<GameObject>();
		pool.RemoveAll(p => !p);
		GameObject particle = pool.Find(p => !p.activeSelf);
		if (!particle)
		{
			particle = Instantiate(prefab);
			pool.Add(particle);
		}
		particle.transform.position = pos;
		particle.transform.rotation = rot;
		particle.SetActive(true);
		float lifetime = 0f;
		foreach (ParticleSystem system in particle.GetComponentsInChildren(typeof(ParticleSystem)))
		{
			system.Play(true);
			lifetime = Mathf.Max(lifetime, system.duration + system.startLifetime);
		}
		theInstance.StartCoroutine(turnOff(particle, lifetime));
		return particle;
	}

	private static IEnumerator turnOff(GameObject particle, float lifetime)
	{
		yield return new WaitForSeconds(lifetime);
		if (particle) particle.SetActive(false);
	}
}
