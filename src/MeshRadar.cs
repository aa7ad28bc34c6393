/*
 * Draws a small radar on the HUD: each registered world object gets a pooled sphere under the
 * radar quad, kept in texes at the same index as the object in targetList. On each frame of active
 * flight the quad turns with the plane's heading and every dot is placed from the object's
 * ground-plane offset to the plane.
 */
using UnityEngine;
using System.Collections.Generic;

public class MeshRadar : MonoBehaviour {

	// quad gets translated to the location of some object.
	// it's their responsibility to remove themselves when they're out there or inactive
	
	public Material mat_yellow;
	public Material mat_green;
	public Material mat_white;
	public Material mat_red;
	public Material mat_grey;
	
	public static float boundaryScalar = 0.48f;
	public static float dotScale = 0.05f;
	
	public static Vector2 staticPosition;
	
	private Rect defaultRect;
	
	public static List<GameObject> texes = new List<GameObject>();
	
	public static List<GameObject> targetList = new List<GameObject>();
	
	public static MeshRadar self;
	
	public static int frameCount = 0;

	public Camera MainCamera;

	/// <summary>
	/// Finds the radar through Persistent's quad if no instance is set yet; objects without a
	/// LoopScript keep the pooled sphere's own material.
	/// </summary>
	public static void registerTarget(GameObject inObj, bool forceGreen = false)
	{
		if(self == null)
		{
			self = Persistent.self.radar_quad.GetComponent<MeshRadar>();
		}
		
		if(self != null)
		{
			GameObject s = PoolManager.make("radarsphere");
			s.transform.parent = self.transform;
			targetList.Add(inObj);
			
			texes.Add(s);
			s.transform.localPosition = new Vector3 (0, 0, -0.04f);
			s.transform.localScale = new Vector3 (1, 1, 1) * dotScale;
			s.transform.localEulerAngles = new Vector3(0, 0, 0);
			
			LoopScript ls = inObj.GetComponent<LoopScript>();
			if(ls != null)
			{
				if(ls.isBeacon)
				{
					s.renderer.material = self.mat_white;
				}
				else if (forceGreen)
				{
					s.renderer.material = self.mat_green;
				}
				else
				{
					s.renderer.material = self.mat_grey;
				}
			}
		}
	}
	
	/// <summary>
	/// Removes the same index from both lists so they stay aligned; objects not in the list are
	/// ignored.
	/// </summary>
	public static void removeTarget(GameObject inObj)
	{
		// linear!
		int which = targetList.IndexOf(inObj);
		
		if(which > -1)
		{
			GameObject inTex = texes[which];
			if(inTex != null)
				Destroy(inTex);
			
			targetList.RemoveAt(which);
			texes.RemoveAt(which);
		}
	}

	public static void clearTargets()
	{
		MeshRadar.frameCount = 0;
		if(targetList != null)
		{
			// Walks backward because each removal shortens the lists.
			for(int i = targetList.Count - 1; i >= 0; i--)
			{
				removeTarget(targetList[i]);
			}
		}

		targetList = new List<GameObject>();
		texes = new List<GameObject>();
	}
	
	private void Start()
	{
		self = this;
	}

	private void Awake()
	{
		self = this;
	}

	public static void setPos()
	{
		if (self != null)
		{
			// Places the radar at 26.2% or 73.8% of screen width depending on handedness, 14.3% up
			// the screen and 0.666 units in front of the camera.
			self.transform.position = self.MainCamera.ScreenToWorldPoint(new Vector3 (Screen.width * (Persistent.handed == 1 ? 0.26222f : 0.73778f), Screen.height * 0.1432f, 0.666f));
		}
	}
	
	private void Update()
	{
		if(Motorcycle_Controller.Instance != null && Motorcycle_Controller.Instance.isControllable && !BodyTrigger.finish && !Motorcycle_Controller.Instance.crashed)
		{
			setPos();
			transform.localEulerAngles = new Vector3(0, 0, Motorcycle_Controller.Instance.body.transform.eulerAngles.y);
			
			for(int i = 0; i < targetList.Count; i++)
			{
				if(targetList[i] != null)
				{
					Vector2 childVec = new Vector2(Motorcycle_Controller.Instance.body.position.x, Motorcycle_Controller.Instance.body.position.z);
					
					Vector2 distVec = new Vector2(targetList[i].transform.position.x, targetList[i].transform.position.z) - childVec;
					
					// The offset is divided by 100, so a target 50 units away gives a magnitude of
					// 0.5; beyond 100 units it is clamped to 1 and the dot shrinks to 80%.
					distVec /= 100;
					if(distVec.magnitude > 1)
					{
						distVec = distVec.normalized;

						texes[i].transform.localScale = new Vector3(1, 1, 2) * dotScale * 0.8f;
					}
					else
					{
						texes[i].transform.localScale = new Vector3(1, 1, 2) * dotScale;
					}
					
					// Length m becomes m times sin(m·π/2): 0.5 becomes about 0.354, then 0.17
					// after the 0.48 boundary scale, while a clamped 1 lands at 0.48.
					distVec *= Mathf.Sin(distVec.magnitude*Mathf.PI/2);
					
					distVec *= boundaryScalar;
					
					texes[i].transform.localPosition = new Vector3(distVec.x, distVec.y, -0.06f);
				}
			}
		}
		
		frameCount++;
	}
}
