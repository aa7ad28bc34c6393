/*
 * Keeps a static list of every fire that has started, each one registered with MeshRadar, so that
 * clearList can destroy them all at once.
 */
using UnityEngine;
using System.Collections.Generic;

public class Fire : MonoBehaviour {
    public static List<Fire> fireList = new List<Fire>();

	// Use this for initialization
	void Start () 
    {
        MeshRadar.registerTarget(gameObject,false);

        fireList.Add(this);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public static void clearList() {
        // Entries whose objects are already destroyed compare equal to null and are skipped, and
        // afterwards the list is replaced with a new one.
        for (int i = fireList.Count - 1; i >= 0; i--) {
            if (fireList[i] != null) {
                Destroy(fireList[i].gameObject);
            }
        }
        fireList = new List<Fire>();
    }
}
