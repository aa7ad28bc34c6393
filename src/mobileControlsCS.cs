using UnityEngine;

// The touch controls' holder; the level select keeps a link to it.
public class mobileControlsCS : MonoBehaviour {
}
