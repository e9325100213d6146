/*
 * Clicking this object starts the move to an extra map. It tells MapsManager to change map,
 * shrinks itself and slides away. One second later it lowers the stored map index and spawns a
 * loading canvas set to LoadingExMap. That canvas calls LoadLevelSence back, which loads
 * "MapSence" asynchronously.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class ExButton : MonoBehaviour {

	private bool isMoving;

	private AsyncOperation async;

	private void OnMouseUp()
	{
		// isMoving is set on the first click and never cleared here, so later clicks are ignored.
		if (isMoving)
			return;

		GameObject.Find ("Maps").GetComponent<MapsManager> ().ChangeMap ();
		
		StartCoroutine (GoExMap ());

		isMoving = true;

		transform.DOScale (Vector2.zero, 1f);
		
		transform.DOMove (transform.position + Vector3.left * 2000f, 3f );
	}

	IEnumerator GoExMap()
	{
		yield return new WaitForSeconds (1f);
		
		M_GameData.setMapIndex (M_GameData.getMapIndex () - 1);
		GameObject m_loading = (GameObject)Instantiate (MapSource.Instance.m_LoadingCanvas, Vector2.zero, Quaternion.identity);
		m_loading.GetComponent<LoadingManager> ().startLoading (M_LoadingSence.LoadingExMap , M_Functions.RandomLoading , false);
		// LoadingManager needs this reference to call LoadLevelSence when its entry animation
		// ends.
		m_loading.GetComponent<LoadingManager> ().m_exButton = this;
	}

	public void LoadLevelSence()
	{
		StartCoroutine (loadSence ());
	}

	private IEnumerator loadSence()
	{
		async = Application.LoadLevelAsync ("MapSence");

		yield return async;
	}
}
