/*
 * Confirms leaving a level: Start wires Close and Exit and slides the panel in. Close only slides
 * it away. Exit spawns a loading canvas that is given this instance, and LoadLevelSence loads
 * MapSence asynchronously. isEnd lets only the first click through.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ExitLevelManager : MonoBehaviour {

	GameObject Button_Close,Button_Exit;
	Transform m_transform;
	AsyncOperation async = null;

	void Start () {
		m_transform = transform.FindChild("Scaler").FindChild("Scaler");
		Button_Close = m_transform.FindChild("Button_Close").gameObject;
		Button_Exit = m_transform.FindChild("Background_Level").FindChild("Exit").gameObject;
		addListener(Button_Close);
		addListener(Button_Exit);
		UIMovement.GetInstance().UI_MoveIn_Paper(m_transform.gameObject);
	}
	private void addListener(GameObject m_obj)
	{
		EventTriggerListener.Get(m_obj).onClick = OnButtonClick;
	}
	private void OnButtonDown(GameObject go)
	{
	}
	private bool isEnd;
	private void OnButtonClick(GameObject go)
	{
		// Once either button is accepted, later clicks are ignored, so the loading canvas is
		// spawned at most once.
		if (isEnd)
			return;
		LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);
		if (go == Button_Close)
		{
			isEnd = true;
			UIMovement.GetInstance().UI_MoveOut(m_transform.gameObject);
		}
		else if (go == Button_Exit)
		{
            Glb<Aux_UnityAndroid>.Inst.showAdInter("main", null);
			isEnd = true;
			loadLevel();

		}
	}
    private void loadLevel()
    {
        GameObject newLoading = (GameObject)Instantiate(M_GamePlay.Instance.LoadingCanvas, new Vector2(0, 0), Quaternion.identity);
        newLoading.GetComponent<LoadingManager>().startLoading(M_LoadingSence.LoadingExitLevel,M_Functions.RandomLoading, false);
        newLoading.GetComponent<LoadingManager>().m_exitLevelManager = this;
    }


    public void LoadLevelSence()
    {
        StartCoroutine(loadSence());
    }
    IEnumerator loadSence()
    {
        async = Application.LoadLevelAsync("MapSence");
        yield return async;
    }
}
