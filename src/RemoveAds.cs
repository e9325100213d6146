/*
 * Shows a remove-ads purchase popup that slides in on Start and closes through either of its two
 * buttons. Buy requests the NoAds product from Aux_UnityAndroid and slides the popup out at once,
 * without waiting for the purchase result. isEnd then makes further clicks do nothing.
 */
using UnityEngine;

public class RemoveAds : MonoBehaviour
{

    private GameObject Button_Close;
    private GameObject Button_Buy;
    private Transform m_transform;

    private ShopManager m_shopManager;

    /// <summary>
    /// Set by either button. After that every click returns early, so a second Buy can't request
    /// the product again.
    /// </summary>
    private bool isEnd = false;

    void Start()
    {
        m_transform = transform.FindChild("Scaler").FindChild("Scaler");

        Button_Close = m_transform.FindChild("Button_Close").gameObject;
        Button_Buy = m_transform.FindChild("Background_Level").FindChild("Buy").gameObject;

        addListener(Button_Close);
        addListener(Button_Buy);

        UIMovement.GetInstance().UI_MoveIn(m_transform.gameObject);
    }

    public void SetShopManager(ShopManager shop)
    {
        m_shopManager = shop;
    }


    private void addListener(GameObject m_obj)
    {
        EventTriggerListener.Get(m_obj).onClick = OnButtonClick;
    }

    void OnButtonClick(GameObject go)
    {
        if (isEnd)
        {
            return;
        }
        
        if (go == Button_Close)
        {
            isEnd = true;
            UIMovement.GetInstance().UI_MoveOut(m_transform.gameObject);
        }
        else if (go == Button_Buy)
        {
            Aux_UnityAndroid.Inst.BuyProduct(M_PurchaseID.NoAds);
            isEnd = true;
            UIMovement.GetInstance().UI_MoveOut(m_transform.gameObject);
        }
    }
}
