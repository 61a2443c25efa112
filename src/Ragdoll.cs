/*
 * Switches a ragdoll between a kinematic pose and live physics. Awake makes all child rigidbodies
 * kinematic and keeps the box collider on. Activate turns physics on and disables the box
 * collider, and Deactivate reverses that. Hit stops any animation and plays one random hit clip,
 * only once. When the renderer later reports going invisible, a hit ragdoll is destroyed after
 * that clip's length, and an active unhit one is deactivated.
 */
using UnityEngine;

public class Ragdoll : MonoBehaviour {

	public Animation animation;
	public BoxCollider kinematicCollider;
	public AudioClip[] hitClips;

	bool isHit = false;
	bool isActivated = false;
	AudioSource hitSource;
	float destroyTime = 0.1f;

	void Awake () 
	{
		// One AudioSource is added here and reused for every hit clip, so hitClips needs at least
		// one entry.
		hitSource = GetAudioSource(hitClips[0], 1f);
		kinematicCollider = GetComponent<BoxCollider>();
		EnableRigidbodies (false);
	}

	public void RendererBecameInvisible()
	{
		if (isHit) {
			Destroy(gameObject, destroyTime);
		} else if (isActivated) {
			Deactivate();
		}
	}

	void EnableRigidbodies(bool enable)
	{
		foreach (var rb in transform.GetComponentsInChildren<Rigidbody>())
		{
			rb.isKinematic = !enable;
		}
	}

	AudioSource GetAudioSource(AudioClip clip, float volume = 1f) 
	{
		AudioSource source = gameObject.AddComponent<AudioSource>();
		source.clip = clip;
		source.rolloffMode = AudioRolloffMode.Linear;
		source.volume = volume;
		source.playOnAwake = false;
		source.loop = false;
		return source;
	}

	public void Activate()
	{
		if (!isActivated)
		{
			kinematicCollider.enabled = false;
			isActivated = true;
			EnableRigidbodies(true);
		}
	}

	public void Deactivate()
	{
		if (isActivated)
		{
			kinematicCollider.enabled = true;
			isActivated = false;
			EnableRigidbodies(false);
		}
	}

	public void Hit()
	{
		if (!isHit) {
			isHit = true;
			if(animation)
				animation.Stop();
			if(hitSource)
			{
				AudioClip clip = hitClips[Random.Range(0, hitClips.Length)];
				destroyTime = clip.length;
				hitSource.PlayOneShot(clip);
			}
		}
	}
}
