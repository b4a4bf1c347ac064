using System;
using UnityEngine;

// The first-person arms and gun view of the local player.
[Serializable]
public class FirstPersonScript : MonoBehaviour
{
	public static FirstPersonScript theInstance;
	// The weapons whose gun the arms hold; gets the throw animation's events.
	public static WeaponsController gunOwner;

	// The hand mount.
	public Transform rightGun;

	public virtual void Awake()
	{
		theInstance = this;
	}

	public virtual void setVisible(bool visible)
	{
		foreach (Renderer aRenderer in GetComponentsInChildren<Renderer>(true)) aRenderer.enabled = visible;
	}

	// A model in the hand is drawn with the first-person (view-model) shader, over the world; otherwise with the world's.
	public static void setFPSshader(Transform root, bool fps)
	{
		foreach (Renderer aRenderer in root.GetComponentsInChildren<Renderer>(true))
			foreach (Material aMaterial in aRenderer.materials) aMaterial.shader = Shader.Find(fps ? "FPS/Diffuse" : "Diffuse");
	}

	// Lowers the gun; not while the hand holds an item being deployed.
	public virtual bool changeGun()
	{
		if (rightGun.GetComponentInChildren<DeployableObject>()) return false;
		GetComponent<Animation>().CrossFade("lower");
		return true;
	}

	// The arms follow the camera.
	public virtual void updateAnimation(Transform body, Transform cameraTransform)
	{
		transform.position = cameraTransform.position;
		transform.rotation = cameraTransform.rotation;
	}

	// Animation event: the deployable in the hand is let go.
	public virtual void deployObjectEvent()
	{
		DeployableObject held = rightGun.GetComponentInChildren<DeployableObject>();
		if (held) held.deploy();
	}
}
