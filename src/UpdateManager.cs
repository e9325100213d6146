/*
 * Runs the update prompt: it moves in on start, Close moves it out, and Update opens the store
 * page and moves it out. isEnd blocks further clicks only after Close.
 */
using UnityEngine;

public class UpdateManager : MonoBehaviour {

    GameObject Button_Close;
    GameObject Button_Update;
    Transform m_transform;

    bool isEnd;

    void Start()
    {
        m_transform = transform.FindChild("Scaler").FindChild("Scaler");

        UIMovement.GetInstance().UI_MoveIn(m_transform.gameObject);

        Button_Close = m_transform.FindChild("Button_Close").gameObject;
        Button_Update = m_transform.FindChild("Background_Level").FindChild("Update").gameObject;

        addListener(Button_Close);
        addListener(Button_Update);
    }

    void addListener(GameObject m_obj)
    {
        EventTriggerListener.Get(m_obj).onClick = OnButtonClick;
    }

    void OnButtonClick(GameObject go)
    {
        if (isEnd)
            return;

        if(go == Button_Close)
        {
            isEnd = true;

            UIMovement.GetInstance().UI_MoveOut(m_transform.gameObject);
        }

        // Update does not set isEnd, so it can be pressed again while the panel moves out.
        if(go == Button_Update)
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.app");

            UIMovement.GetInstance().UI_MoveOut(m_transform.gameObject);
        }
    }
}
