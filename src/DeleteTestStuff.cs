using UnityEngine;

public class DeleteTestStuff : MonoBehaviour {

	// Use this for initialization
	void Start () {
	  // Removes this object whenever no level has been chosen through the level select.
	  if (!Menu_LevelSelect.has_selected_one_level) {
        Destroy(gameObject);
      }
	}
}
