/*
 * Shows a notice that a reward video is unavailable, sliding it in with the paper animation; Exit
 * slides it out, and isEnd makes it ignore any later clicks.
 */
using UnityEngine;

public class VideoNotReady : MonoBehaviour {

    GameObject Button_Exit;

    Transform m_transform;

    bool isEnd;

    void Start()
    {
        m_transform = transform.FindChild("Scaler").FindChild("Scaler");

        Button_Exit = m_transform.FindChild("Background_Level").FindChild("Exit").gameObject;

        addListener(Button_Exit);

        UIMovement.GetInstance().UI_MoveIn_Paper(m_transform.gameObject);
    }

    void addListener(GameObject m_obj)
    {
        EventTriggerListener.Get(m_obj).onClick = OnButtonClick;
    }

    void OnButtonClick(GameObject go)
    {
        if (isEnd)
            return;

        if(go == Button_Exit)
        {
            isEnd = true;

            UIMovement.GetInstance().UI_MoveOut_Paper(m_transform.gameObject);
        }
    }
}
