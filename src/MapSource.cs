/*
 * Holds shared map sprites and the loading canvas behind a static Instance set in Awake.
 */
using UnityEngine;

/// <summary>
/// GameManager中所使用到的共用資源
/// </summary>
public class MapSource : MonoBehaviour {
	public static MapSource Instance = null;
	
	//角色Img集
	public Sprite[] m_collections;
	
	//Img集
	[HideInInspector]public Sprite[]HeadImgs = new Sprite[1000];

	public GameObject m_LoadingCanvas;

	void Awake () {
		Instance = this;
	}



}
