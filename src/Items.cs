/*
 * Plays the idle clip with a drop clip prepared but disabled; every two seconds it enables the
 * drop, and it logs each new highest local y.
 */
using UnityEngine;

public class Items : MonoBehaviour
{
	Animation animation;

	float maxY;

	AnimationState Drop1;
	float time=2;

	// Use this for initialization
	void Start ()
	{
		animation = GetComponent<Animation> ();
		Drop1 = animation ["ItemDrop 1"];
		Drop1.layer = 10;
		Drop1.wrapMode = WrapMode.ClampForever;
		Drop1.enabled = false;
		Drop1.weight = 1;
		animation.Play ("ItemIdle");
		Drop1.normalizedTime = -1;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// maxY starts at 0, so only heights above 0 are ever logged.
		if(transform.localPosition.y>maxY)
		{
			maxY=transform.localPosition.y;
			Debug.Log(maxY);
		}

		time-=Time.deltaTime;

		if(time<0)
		{
			Drop1.enabled=true;
			
			time=2;

		}

	}
}
