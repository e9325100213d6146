/*
 * Runs a popup with a close button and a button that opens M_Functions.APPURL. On Start it finds
 * both buttons under the nested Scaler hierarchy, routes their clicks to one handler, slides the
 * popup in and counts a show event. Either button slides the popup out and tells the map manager,
 * if one was assigned, that the popup has closed. The URL button also counts a click event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopupManager_Fabulous : MonoBehaviour {
    
    private GameObject Button_Close;
    private GameObject Button_Fabulous;
    private Transform m_Background;

    private Transform m_transform;
    private bool isEnd;
    [HideInInspector]
    public MapsManager m_mapManager;
    private void Start() {
        initCanvas();

        UIMovement.GetInstance().UI_MoveIn_Popup(transform.FindChild("Scaler").gameObject);
        Glb<Aux_UnityAndroid>.Inst.umengEvent_Count(M_Functions.Event_Count_Fabulous_Show);
    }
    private void initCanvas() {

        // The content root is the Scaler child of the outer Scaler; the outer one is the object
        // that UIMovement slides in and out.
        m_transform = transform.FindChild("Scaler").FindChild("Scaler");
        Button_Close = m_transform.FindChild("Button_Close").gameObject;
        m_Background = m_transform.FindChild("Background_Level");
        Button_Fabulous = m_Background.FindChild("Fabulous").gameObject;

        addListener(Button_Close);
        addListener(Button_Fabulous);
    }
    private void addListener(GameObject m_obj) {
        EventTriggerListener.Get(m_obj).onClick = OnButtonClick;
    }

    private void OnButtonClick(GameObject go) {
        // Only the close path sets isEnd, so after a close click any further clicks are ignored.
        if (isEnd) return;
        MapSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);
        // The click sound plays before the 0.8-second lock check, so a repeat click that is
        // rejected is still heard.
        if(Common_Expand.isTimeLock("isPopupFabulousButtonClick",0.8f))return;
        if (go == Button_Close) {
            isEnd = true;
            UIMovement.GetInstance().UI_MoveOut_Popup(transform.FindChild("Scaler").gameObject);
            exitGift();
        } else if (go == Button_Fabulous) {
            Application.OpenURL(M_Functions.APPURL);
            Glb<Aux_UnityAndroid>.Inst.umengEvent_Count(M_Functions.Event_Count_Fabulous_Click);
            UIMovement.GetInstance().UI_MoveOut_Popup(transform.FindChild("Scaler").gameObject);
            exitGift();
        }
    }

    private void exitGift() {
        // m_mapManager is assigned from outside this class; when it is null the popup closes
        // without notifying anything.
        if (m_mapManager != null) {
            m_mapManager.FabulousClose();
        }
    }

    System.Collections.IEnumerator _coGiftColor = null;
    private IEnumerator coGiftColor() {

        CanvasGroup cg = transform.FindChild("Scaler").GetComponent<CanvasGroup>();
        if (cg == null) {
            yield break;
        }
        var color = Color.white;
    }
}
