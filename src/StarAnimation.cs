using UnityEngine;

// On the win screens: shows TotalGoldStars of its three stars in gold, the others grey.
public class StarAnimation : MonoBehaviour {
	public static int TotalGoldStars = 0;

	public GameObject[] stars;
	public Material mat_gold;
	public Material mat_grey;

	void OnEnable() {
		for (int i = 0; i < stars.Length; i++) {
			if (stars[i] != null && stars[i].renderer != null) {
				stars[i].renderer.material = i < TotalGoldStars ? mat_gold : mat_grey;
			}
		}
	}
}
