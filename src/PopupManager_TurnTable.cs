/*
 * Builds and runs an eight-slot prize wheel. TurnTableManager.Start reads the rare position and
 * each slot's reward from M_GameData, then spawns one TableManager per slot, swapping slot 0 with
 * the rare position so the rare reward sits there. A spin charges gold, picks a landing position
 * and rotates the table with DOTween. After the same delay, startCandleLight maps that position
 * back to a reward and opens a PopupReward. The popup calls RewardClaimed, which grants the items,
 * advances the cost and resets the table, and isRotating blocks both buttons from the spin until
 * that call.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

/// <summary>
/// Styles one wheel slot; its widget fields stay null until InitReward looks them up, so InitReward
/// must run before anything else touches them.
/// </summary>
public class TableManager : MonoBehaviour
{

    UnityEngine.UI.Image Image_Reward;
    UnityEngine.UI.Image Image_Table;
    UnityEngine.UI.Text Text_Reward;

    Transform m_transform;

    Color Color_RareText = new Color(255 / 255.0f, 196f / 255.0f, 15f / 255.0f);
    Color Color_1 = new Color(190 / 255.0f, 152 / 255.0f, 104 / 255.0f);
    Color Color_2 = new Color(193 / 255.0f, 166 / 255.0f, 111 / 255.0f);
    Color Color_3 = new Color(255 / 255.0f, 134 / 255.0f, 4 / 255.0f);

    GameObject m_RareTag;

    public void InitReward(int PosIndex, Sprite m_RewardSprite, int TypeIndex, bool isRare)
    {
        m_transform = transform;
        Image_Table = m_transform.GetComponent<UnityEngine.UI.Image>();
        Image_Reward = m_transform.FindChild("Image_Reward").GetComponent<UnityEngine.UI.Image>();
        Text_Reward = m_transform.FindChild("Text_Reward").GetComponent<UnityEngine.UI.Text>();
        m_RareTag = m_transform.FindChild("RareTag").gameObject;

        m_RareTag.SetActive(false);

        // Rare slots get the orange table colour, gold text and the RareTag; the others alternate
        // two colours by position parity, so position 2 uses Color_1 and position 3 uses Color_2.
        if (isRare)
        {
            Image_Table.color = Color_3;
            Text_Reward.color = Color_RareText;
            m_RareTag.SetActive(true);
        }
        else
        {
            if (PosIndex % 2 == 0)
                Image_Table.color = Color_1;
            else
                Image_Table.color = Color_2;
        }

        Image_Reward.sprite = m_RewardSprite;
        Image_Reward.SetNativeSize();

        // Gold shows x50 (x150 when rare); any other type shows x1 (x3 when rare).
        if (TypeIndex == (int)M_RewardType.Gold)
            Text_Reward.text = isRare ? "x150" : "x50";
        else
            Text_Reward.text = isRare ? "x3" : "x1";

        // Each position sits 45 degrees clockwise of the previous one, so eight positions fill the
        // circle; position 3 is turned to -135 degrees.
        m_transform.localRotation = Quaternion.Euler(0f, 0f, -45 * PosIndex);
    }
}

public class TurnTableManager : MonoBehaviour
{
    /// <summary>
    /// Indexed by reward ID; Start also reads index 10 for the rare variant of reward 9, so the
    /// array needs at least eleven entries whenever that case occurs.
    /// </summary>
    public Sprite[] m_RewardSprites;
    public Transform m_Shop;
    public Transform m_PopupReward;
    public Transform m_CandleLight;
    public Transform m_Table_Reward;

    GameObject m_Text_Explain;
    GameObject m_Text_Free;

    GameObject m_CloseButton;
    GameObject m_tables;

    GameObject m_SpinButton;

    int GoldNeed;

    UnityEngine.UI.Text Text_GoldNeed;

    Transform m_Candle1;
    Transform m_Candle2;
    Transform m_transform;

    int m_RollAngle;
    /// <summary>
    /// Set by a spin or by Close and cleared only in RewardClaimed; OnButtonClick ignores every
    /// click while it is set.
    /// </summary>
    bool isRotating;

    int m_RealRewardID;
    int m_RealRewardCount;

    /// <summary>
    /// Wheel position the current spin lands on, as returned by GetARandomReward; startCandleLight
    /// turns it back into a reward ID.
    /// </summary>
    int m_rewardIndex;

    void Start()
    {

        m_transform = transform.FindChild("Scaler").FindChild("Scaler");

        UIMovement.GetInstance().UI_MoveIn(m_transform.gameObject);

        m_SpinButton = m_transform.FindChild("RewardTable").FindChild("Button").gameObject;
        addListener(m_SpinButton);

        m_CloseButton = m_transform.FindChild("Button_Close").gameObject;
        addListener(m_CloseButton);

        m_tables = m_transform.FindChild("RewardTable").FindChild("Tables").gameObject;

        m_Candle1 = m_transform.FindChild("Candle1");
        m_Candle2 = m_transform.FindChild("Candle2");

        Text_GoldNeed = m_transform.FindChild("RewardTable").FindChild("Button").FindChild("Image_Gold").FindChild("Text_Gold").GetComponent<UnityEngine.UI.Text>();
        m_Text_Free = m_transform.FindChild("RewardTable").FindChild("Button").FindChild("Text_Free").gameObject;

        m_Text_Explain = m_transform.FindChild("WoodBoard").FindChild("Text_Explain").gameObject;

        if (M_GameData.getLastLevel() >= 32)
        {
            m_Text_Explain.SetActive(false);
        }

        refreshCosts();

        int RareRewardPos = M_GameData.GetRareRewardPos();

        for (int i = 0; i < 8; i++)
        {
            int PosIndex = i;
            bool isRare = false;

            // Slot 0's reward is drawn at the rare position and marked rare, and the reward stored
            // at the rare position is drawn at position 0. With RareRewardPos 3, reward 0 goes to
            // position 3 and reward 3 goes to position 0. With RareRewardPos 0, slot 0 simply
            // stays at 0 as the rare slot.
            if (PosIndex == 0)
            {
                PosIndex = RareRewardPos;
                isRare = true;
            }
            else if (PosIndex == RareRewardPos)
            {
                PosIndex = 0;
            }

            // The reward is looked up by loop index i, not by the swapped PosIndex, so the swap
            // moves rewards between positions without changing which rewards exist.
            int RewardIndex = M_GameData.GetTurnReward(i);

            Sprite sprite;
            if (RewardIndex == 9 && isRare)
                sprite = m_RewardSprites[10];
            else
                sprite = m_RewardSprites[RewardIndex];

            // Each slot is created at the table's centre under Tables; the rotation set in
            // InitReward then fans it out around that centre.
            Transform obj = (Transform)Instantiate(m_Table_Reward, Vector2.zero, Quaternion.identity);

            obj.parent = m_tables.transform;
            obj.localPosition = Vector2.zero;
            obj.localScale = Vector2.one;

            obj.GetComponent<TableManager>().InitReward(PosIndex, sprite, RewardIndex, isRare);

        }
    }

    void refreshCosts()
    {
        GoldNeed = M_GameData.GetTurnRewardCosts();

        // A cost below 1 counts as free: the gold icon and its count are hidden and the free label
        // is shown instead.
        if (GoldNeed < 1)
        {
            m_Text_Free.SetActive(true);
            Text_GoldNeed.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            Text_GoldNeed.transform.parent.gameObject.SetActive(true);
            Text_GoldNeed.text = "x" + GoldNeed;

            m_Text_Free.SetActive(false);
        }
    }

    void addListener(GameObject m_obj)
    {
        EventTriggerListener.Get(m_obj).onClick = OnButtonClick;
    }

    void OnButtonClick(GameObject go)
    {

        if (isRotating)
            return;

        if (go == m_SpinButton)
        {

            // Test mode spins regardless of gold and without charging; otherwise a player short of
            // gold is sent to the shop instead of spinning.
            if (M_GameData.GetPlayerGold() >= GoldNeed || M_Functions.IsTestMod)
            {
                if (!M_Functions.IsTestMod)
                    M_GameData.AddPlayerGold(-GoldNeed);

                MapSounds.Instance.PlayAudio(M_Functions.M_AudioName.Spin_Start);

                isRotating = true;

                m_rewardIndex = M_GameData.GetARandomReward();

                // The slot at position p is rotated by -45p, so turning the table by +45p brings
                // it back to zero. The random offset of -15 to 15 degrees (Range's int maximum is
                // exclusive) keeps the pointer inside the 45-degree slot; index 3 gives 120 to
                // 150.
                m_RollAngle = m_rewardIndex * 45 + Random.Range(-15, 16);

                float time = 4;

                // Six full backward turns are added for show. DOBlendableRotateBy is relative, so
                // the landing slot depends on the table starting at zero, which RewardClaimed
                // restores. Index 3 with no offset rotates by -2025 degrees over 4 seconds.
                m_tables.transform.DOBlendableRotateBy(new Vector3(0, 0, (-360 * 6) + m_RollAngle), time, RotateMode.FastBeyond360).OnComplete(() =>
                {
                    MapSounds.Instance.PlayAudio(M_Functions.M_AudioName.Spin_Result);
                });

                // The coroutine waits the same 4 seconds as the tween, so the reward popup opens
                // when the wheel stops.
                StartCoroutine(startCandleLight(time));
            }
            else
            {
                Instantiate(m_Shop, Vector2.zero, Quaternion.identity);
            }
        }

        if (go == m_CloseButton)
        {
            // Setting isRotating here keeps later clicks from spinning while the panel moves out.
            isRotating = true;
            UIMovement.GetInstance().UI_MoveOut(m_transform.gameObject);

            Glb<Aux_UnityAndroid>.Inst.showAdInter("main", null);
        }
    }


    IEnumerator startCandleLight(float time)
    {
        // Two candle lights are parented to the candles at a fixed local offset for the length of
        // the spin and destroyed when it ends.
        Transform m_Light1 = (Transform)Instantiate(m_CandleLight, Vector2.zero, Quaternion.identity);
        m_Light1.transform.parent = m_Candle1;
        m_Light1.transform.localPosition = new Vector2(-90, 150);
        m_Light1.transform.localRotation = Quaternion.identity;

        Transform m_Light2 = (Transform)Instantiate(m_CandleLight, Vector2.zero, Quaternion.identity);
        m_Light2.transform.parent = m_Candle2;
        m_Light2.transform.localPosition = new Vector2(-90, 150);
        m_Light2.transform.localRotation = Quaternion.identity;

        yield return new WaitForSeconds(time);

        Destroy(m_Light1.gameObject);
        Destroy(m_Light2.gameObject);

        bool isRare = false;
        int index = 0;

        // Undoes the swap made in Start. Landing on the rare position pays reward 0 as rare,
        // landing on position 0 pays the reward stored at the rare position, and any other
        // position pays its own reward. With RareRewardPos 3, landing on 0 pays GetTurnReward(3).
        if (m_rewardIndex == M_GameData.GetRareRewardPos())
        {
            index = M_GameData.GetTurnReward(0);
            isRare = true;
        }
        else if (m_rewardIndex == 0)
        {
            index = M_GameData.GetTurnReward(M_GameData.GetRareRewardPos());
        }
        else
        {
            index = M_GameData.GetTurnReward(m_rewardIndex);
        }

        m_RealRewardID = index;

        Transform m_Popup = (Transform)Instantiate(m_PopupReward, Vector2.zero, Quaternion.identity);

        // Reward ID 9 pays 50 and every other ID pays 1; rare triples it, so a rare 9 pays 150 and
        // any other rare reward pays 3.
        int count = 1;
        if (index == 9)
            count = 50;

        if (isRare)
            count *= 3;

        m_RealRewardCount = count;

        // The popup gets this manager so it can report the claim through RewardClaimed.
        m_Popup.GetComponent<PopupReward>().InitRewardPopup(this, m_RewardSprites[index], count);
    }

    /// <summary>
    /// Called by PopupReward once the player takes the prize; isDouble doubles the stored count
    /// before it is granted.
    /// </summary>
    public void RewardClaimed(bool isDouble)
    {
        isRotating = false;
        // Resetting the rotation to zero lets the next relative spin land on the right slot.
        m_tables.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);

        if (isDouble)
        {
            m_RealRewardCount *= 2;
        }

        // Reward IDs not listed here grant nothing, but the cost is still advanced below.
        switch (m_RealRewardID)
        {
            case (int)M_RewardType.Hammer:
                M_GameData.AddPreItem((int)M_PreItem_Type.Add_Hammer, m_RealRewardCount);
                break;

            case (int)M_RewardType.Brush:
                M_GameData.AddPreItem((int)M_PreItem_Type.Add_Brush, m_RealRewardCount);
                break;

            case (int)M_RewardType.Paint:
                M_GameData.AddPreItem((int)M_PreItem_Type.Add_Paint, m_RealRewardCount);
                break;

            case (int)M_RewardType.Gold25:
                M_GameData.AddPreItem((int)M_PreItem_Type.Add_Gold, m_RealRewardCount);
                break;

            case (int)M_RewardType.t_Hammer:
                M_GameData.AddTool(M_Tool_Type.Hammer, m_RealRewardCount);
                break;

            case (int)M_RewardType.t_Shuffle:
                M_GameData.AddTool(M_Tool_Type.ExchangeItems, m_RealRewardCount);
                break;

            case (int)M_RewardType.t_FlyingBroom:
                M_GameData.AddTool(M_Tool_Type.FlyBroom, m_RealRewardCount);
                break;

            case (int)M_RewardType.t_MagicWand:
                M_GameData.AddTool(M_Tool_Type.ResetAllItems, m_RealRewardCount);
                break;

            case (int)M_RewardType.t_MagicCap:
                M_GameData.AddTool(M_Tool_Type.MagicCap, m_RealRewardCount);
                break;

            case (int)M_RewardType.Gold:
                M_GameData.AddPlayerGold(m_RealRewardCount);
                break;
        }

        // Advances the stored spin cost before refreshCosts redraws the price; the map's wheel
        // button animation is refreshed to match.
        M_GameData.AddTurnRewardCosts();
        refreshCosts();
        HeadInMap.Instance.RefreshTurnRewardButtonAnimation();
    }
}
