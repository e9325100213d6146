/*
 * Keeps a Text showing how long the special offer has left, refreshing about once a second. It
 * hides its own object once the offer time comes back null, which also stops further updates.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpecialOfferTimeLeft : MonoBehaviour
{

    private Text m_text;

    void Start()
    {
        m_text = GetComponent<Text>();
    }

    float waitTime = 1;

    void Update()
    {
       
        if (waitTime < 0)
        {
            waitTime = 1;
            string m_left_time = M_GameData.GetSpecialOfferTime();
            if (m_left_time == null)
            {
                m_text.text = "00:00";
                gameObject.SetActive(false);
            }
            else
            {
                // Cuts the three-part time down to two parts: "00:12:34" shows "12:34", and
                // "02:15:09" shows "02:15".
                string[] temp = m_left_time.Split(new string[] { ":" }, System.StringSplitOptions.RemoveEmptyEntries);
                if (temp[0] == "00")
                {
                    m_left_time = temp[1] + ":" + temp[2];
                }
                else
                {
                    m_left_time = temp[0] + ":" + temp[1];
                }
                m_text.text = m_left_time;
            }
        }
        else
        {
            waitTime -= Time.deltaTime;
        }
        
    }
}
