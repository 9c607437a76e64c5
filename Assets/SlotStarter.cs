using Assets.Scripts.Controllers;
using UnityEngine;

public class SlotStarter : MonoBehaviour
{
	/// <summary>
	/// Only the prefab's children stay in the scene, as root objects; the instantiated root is
	/// removed.
	/// </summary>
	private void Awake()
	{
		GameObject scene = Instantiate(GameController.Instance.ScenePrefab);
		scene.transform.DetachChildren(); // Detach all the game objects parented, so it can't be destroyed.
		Destroy(scene);
	}
}
