using UnityEngine;

/// <summary>
/// Sits on the ragdoll's renderer object because OnBecameInvisible only reaches scripts on the
/// same object as the renderer.
/// </summary>
public class RagdollRenderer : MonoBehaviour {

	public Ragdoll parent;

	public void OnBecameInvisible()
	{
		if(parent)
			parent.RendererBecameInvisible();
	}
}
