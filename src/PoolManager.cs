using UnityEngine;

// Makes HUD pieces from their prefabs in Resources.
public class PoolManager {
	public static GameObject make(string name) {
		return (GameObject)Object.Instantiate(Resources.Load(name, typeof(GameObject)));
	}
}
