/*
 * Bobs the object up to 0.05 units about its starting local position, with a period of about 2.1
 * seconds, while spinning it 120 degrees per second.
 */
using UnityEngine;

public class Coin : MonoBehaviour {
	
	Transform myChild;
	Vector3 startPos;
	
	float tVal = 0;
	float bVal = 0;

	void Awake()
	{
		startPos = transform.localPosition;
		myChild = transform;
	}
	
	void Update()
	{
		tVal+=Time.deltaTime;
		bVal = Mathf.Sin(tVal * 3) * 0.05f;
		
		myChild.localPosition = startPos + new Vector3(0,bVal,0);
		myChild.localEulerAngles = new Vector3(-90, tVal*120, 0);
	}
}
