using UnityEngine;

/// <summary>
/// The way into another environment: on entry that environment is switched on and every other one
/// off, so the helicopter and plane checks follow the rider.
/// </summary>
public class EnvTrigger : MonoBehaviour {

	public GameObject targetEnv;

	public void ProcessEnv()
	{
		GameObject[] allEnvs = GameController.SharedController().allEnvs;
		// The target is switched on first, so the trigger's own environment may go off after it.
		targetEnv.SetActive(true);
		for (int i = 0; i < allEnvs.Length; i++)
		{
			if (allEnvs[i] != targetEnv)
				allEnvs[i].SetActive(false);
		}
	}
}
