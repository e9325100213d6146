/*
 * Drives one board piece's visuals and per-piece state, using Unity legacy Animation clips for
 * clicking, hinting and falling, and Spine skeleton tracks for bomb boxes and magic bottles. Other
 * code calls droping to start a fall; Update then moves the piece along the given path at the
 * game's drop speed, switches to tilted falling clips when horizontal movement between frames
 * passes 8 units, and plays a Drop clip sized to the fall on landing. Bomb boxes keep a counter in
 * m_Power, shown in a TextMesh. Spine event and end callbacks, hooked up in SetBombBox,
 * setSpecialAnim or SetMagicBottle, feed back into that counter, the shared ItemPool and the
 * game-over flags. Dragon pieces show nest, egg or baby children as m_Color advances through its
 * dragon values.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class ItemManager : MonoBehaviour
{
    public M_ItemType ItemType;
    public M_ItemCreateSort CreateSort;
    public M_ItemAnimState AnimState;
    public M_ItemColor m_Color;
    public GameObject m_hintEffect;
    private GameObject m_hint;
    public SpriteRenderer m_spriteRenderer;
    public Sprite[] m_sprites;
    public int m_Power = 1;
    /// <summary>
    /// x0 and x1 are the item's local x on the previous and current frame while falling; 10000 is a
    /// marker meaning no sample yet, set again by DropingOrSlip(0).
    /// </summary>
    private float x0 = 10000;
    private float x1 = 10000;
    /// <summary>
    /// Counter value last given to SetBombBox; reSetBombPower and resetPower restore m_Power from
    /// it.
    /// </summary>
    private int origPower = 5;
    /// <summary>
    /// Spine track index for the next SetAnimation call. It increases on every call, so each new
    /// animation goes on a fresh track, and state_End receives that track's index.
    /// </summary>
    private int AniIndex = 1;
    private Transform m_transform;
    private Animation animation;
    private Transform m_itemTransform;
    public Sprite m_ScorechedSprite;

    private bool isClickStart = false;
    private bool isItemClicked = false;
    /// <summary>
    /// Set by droping; on landing, an item with one of the special colors is handed to
    /// MoveEffectManager.SpecialCollect.
    /// </summary>
    private bool isCollectSpecail = false;

    /// <summary>
    /// isDrop turns on tilt tracking in Update and isDroping turns on path movement; droping sets
    /// both, and DropItem clears isDrop.
    /// </summary>
    private bool isDrop = false;
    private bool isDroping = false;
    private bool isHintStart = false;
    /// <summary>
    /// Asks Update to finish the hint loop at its next near-end point rather than cutting it off.
    /// </summary>
    private bool isHintStop = false;
    private bool isHinting = false;
    /// <summary>
    /// Fill count for a magic bottle; AddMagic raises it to at most 3, and the PCItem cases of
    /// setSpecialAnim reset it to 0.
    /// </summary>
    private int magicPower = 0;

    /// <summary>
    /// Counter text color used when the counter reaches 1; resetPower switches back to
    /// ColorBomb_Safe.
    /// </summary>
    private Color ColorBomb_Danger = new Color(0.9490196f, 0.9843137f, 0.011764706f);
    private Color ColorBomb_Safe = new Color(0.7254902f, 0.6666667f, 0.6431373f);

	/// <summary>
	/// Index of the waypoint in paths that the item is currently moving toward.
	/// </summary>
	private int index = 0;
    /// <summary>
    /// Which falling clip is active: 0 straight, 1 DropingL, 2 DropingR, 3 DropingS.
    /// </summary>
    private int DropState = 0;
    private float speed;
    /// <summary>
    /// Local y where the current fall began, used to size the landing clip.
    /// </summary>
    private float localPosY;
    private Vector3[] paths;
    private TextMesh m_BombPower;
    private SkeletonAnimation m_ItemAnimation;

    private GameObject m_DragonNest;
    private GameObject m_DragonEgg;
    private GameObject m_DragonBaby;

    private DragonManager m_DragonManager;

    private bool isFiveDance = false;
    /// <summary>
    /// When true, the next ChangeBombPower call only clears it, so a newly created box skips one
    /// countdown tick.
    /// </summary>
    private bool isNewCreate;
    /// <summary>
    /// Set by BombClearance; it stops state_Event from acting and stops xiangzi_1_TZ from chaining
    /// to another animation.
    /// </summary>
    private bool isBeenClean;

    #region Item Functions
    /// <summary>
    /// Caches the child named "Item" and its Animation, which most methods here use. For dragons it
    /// finds the three stage children, which RefreshDragon needs before it can show the one
    /// matching m_Color.
    /// </summary>
    private void Start()
    {
        m_transform = transform;
        m_itemTransform = m_transform.FindChild("Item");
        animation = m_itemTransform.GetComponent<Animation>();
        gameObject.tag = "Items";
        if (ItemType == M_ItemType.Dragon)
        {
            m_DragonBaby = m_itemTransform.FindChild("Dragon").gameObject;
            m_DragonManager = m_DragonBaby.GetComponent<DragonManager>();
            m_DragonNest = m_itemTransform.FindChild("DragonNest").gameObject;
            m_DragonEgg = m_itemTransform.FindChild("DragonEgg").gameObject;
            RefreshDragon();
        }
        m_transform.localScale = Vector3.one;
    }

    private void Update()
    {
        // This runs once ClickStart has fully played (ClickedStart has it hold its last frame, as a
        // play-once clip would rewind to 0). It switches to the looping ItemClicked clip and
        // clears the flag, so the switch happens only once per click.
        if (isClickStart && animation["ClickStart"].normalizedTime >= 1.0f)
        {
            animation.Play("ItemClicked");
            animation.wrapMode = WrapMode.Loop;
            isItemClicked = true;
            isClickStart = false;
        }

        // Tilt detection example: the item moves from x=0 to x=12 between frames, so |12-0| = 12 >
        // 8 with DropState 0, and DropingOrSlip(2) plays DropingR. Once a frame's step drops under
        // 8, the straight clip returns.
        if (isDrop)
        {
            x0 = x1;
            x1 = m_transform.localPosition.x;
            // On the first frame after a reset, x0 still holds the 10000 marker, so there is no
            // real difference to compare yet; the rest of Update still runs.
            if (x0 == 10000)
            {
            }
            else if (DropState == 0 && Mathf.Abs(x1 - x0) > 8)
            {
                if ((x1 - x0) > 0)
                {
                    DropingOrSlip(2);
                }
                else
                {
                    DropingOrSlip(1);
                }
            }
            else if (DropState != 0 && Mathf.Abs(x1 - x0) < 8)
            {
                DropingOrSlip(0);
            }
        }

        // Once HintStart is 90% through, Update cross-fades to HintLoop at 0.7 speed, varied by up
        // to 2% per item.
        if (isHintStart && animation["HintStart"].normalizedTime >= 0.9f)
        {
            animation.CrossFade("HintLoop", 0.05f);
            animation["HintLoop"].normalizedSpeed = 0.7f * UnityEngine.Random.Range(0.98f, 1.02f);
            animation["HintLoop"].wrapMode = WrapMode.Loop;
            isHintStart = false;
            isHinting = true;
        }

        // stopAnimaiton sets HintLoop to play once; when it is 90% through, this cross-fades to
        // HintEnd. If an exception is thrown it is ignored and the flag stays set, so the check
        // repeats next frame.
        if (isHintStop)
        {
            try
            {
                if (animation["HintLoop"].normalizedTime >= 0.9f)
                {
                    animation.CrossFade("HintEnd", 0.03f);
                    animation["HintEnd"].wrapMode = WrapMode.Once;
                    animation["HintEnd"].normalizedSpeed = 0.75f * UnityEngine.Random.Range(0.95f, 1.5f);
                    isHintStop = false;
                }
            }
            catch { }
        }
        
		// Each frame the item moves toward paths[index] by speed * deltaTime along the unit
		// direction; for example, speed 1600 and deltaTime 0.02 give 32 units. A waypoint counts
		// as reached within 2 units above it, and index never passes the last entry.
		if (isDroping)
        {
            speed = M_GamePlay.Instance.getDropSpeed();
            if (m_transform.localPosition.y <= paths[index].y + 2)
            {
                index++;
                if (index >= paths.Length)
                {
                    index = paths.Length - 1;
                }
            }
            m_transform.localPosition += (paths[index] - m_transform.localPosition) / (paths[index] - m_transform.localPosition).magnitude * (speed * Time.deltaTime);
            // On landing, the item snaps to the last waypoint and the fall height in cells is
            // round((start y - end y) / 160). For example, 480 down to 0 gives 3, which selects
            // the Drop3 clip.
            if (m_transform.localPosition.y <= paths[paths.Length - 1].y + 2)
            {
                m_transform.localPosition = paths[paths.Length - 1];
                isDroping = false;
                DropItem(Mathf.RoundToInt((localPosY - paths[paths.Length - 1].y) / 160f));
                if (isCollectSpecail)
                {
                    if (m_Color == M_ItemColor.Color_specail || m_Color == M_ItemColor.Color_specail_Pos1 || m_Color == M_ItemColor.Color_specail_Pos2 || m_Color == M_ItemColor.Color_specail_Pos3)
                    {
                        MoveEffectManager.Instance.SpecialCollect(gameObject, 0f);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Path must hold at least one point, since Update reads its last entry. This records the start
    /// height, starts both movement and tilt tracking, and plays the straight Droping clip, which
    /// also resets the x marker.
    /// </summary>
    public void droping(Vector3[] Path,bool isSpecail)
    {
        localPosY = transform.localPosition.y;
        this.isCollectSpecail = isSpecail;
        paths = new Vector3[Path.Length];
        paths= Path;
        index = 0;
        isDroping = true;
        isDrop = true;
        DropingOrSlip(0);
    }

    /// <summary>
    /// Only item types whose enum value is below 6, plus Dragon, respond to this; ClickedStart,
    /// ClickedEnd and stopAnimaiton use the same check.
    /// </summary>
    public void hint()
    {
        if((int)ItemType < 6 || ItemType == M_ItemType.Dragon)
        {
            isHintStart = true;
            isHintStop = false;
            animation.Play("HintStart");
            animation["HintStart"].wrapMode = WrapMode.Loop;
            animation["HintStart"].normalizedSpeed = UnityEngine.Random.Range(0.95f, 1.05f);
        }
    }

    /// <summary>
    /// After a random delay of up to 0.3 s, spawns a pooled effect that follows this item, loops
    /// the named Spine animation at a timescale within 2% of normal, and hides the item's own
    /// sprite.
    /// </summary>
    IEnumerator startAnimation(string m_animName)
    {
        yield return new WaitForSeconds(UnityEngine.Random.Range(0f, 0.3f));
        m_hint = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, Vector2.zero, Quaternion.identity).gameObject;
        PoolMaster.GetInstance().SetFollowTarget(m_hint.transform, m_transform);
        m_hint.transform.localPosition = new Vector3(0, 5f, -0.5f);
        m_hint.GetComponent<SkeletonAnimation>().state.SetAnimation(0, m_animName, true);
        m_hint.GetComponent<SkeletonAnimation>().timeScale = UnityEngine.Random.Range(0.98f, 1.02f);
        m_itemTransform.GetComponent<SpriteRenderer>().enabled = false;
    }

    public void stopAnimaiton()
    {
        if ((int)ItemType < 6 || ItemType == M_ItemType.Dragon)
        {
            // FiveMarch returns here even when it passes the type check above.
            if (ItemType == M_ItemType.FiveMarch) return;
            isHintStop = true;
            animation["HintLoop"].wrapMode = WrapMode.Once;
        }
    }

    /// <summary>
    /// Converts local position to grid indices by dividing by UnitScale, rounding and adding 4;
    /// with UnitScale 160, x = -320 gives column 2. A position outside FloorPool throws instead of
    /// returning false.
    /// </summary>
    public bool CanItemMove()
    {
        float multi = M_GamePlay.Instance.UnitScale;
        SquareManager _square = M_GamePlay.Instance.FloorPool[Mathf.RoundToInt(m_transform.localPosition.x / multi) + 4, Mathf.RoundToInt(m_transform.localPosition.y / multi) + 4];
        bool _able = _square.CanMove;
        return _able;
    }

    public void ClickedStart()
    {
        if ((int)ItemType < 6 || ItemType == M_ItemType.Dragon)
        {
            animation.Play("ClickStart");
            animation.wrapMode = WrapMode.Once;
            // This overrides the Once set on the line above for this clip only, so ClickStart
            // holds its last frame until Update swaps clips.
            animation["ClickStart"].wrapMode = WrapMode.ClampForever;
            isClickStart = true;
        }
    }

    public void ClickedEnd()
    {
        if ((int)ItemType < 6 || ItemType == M_ItemType.Dragon)
        { 
            // Stopping first also ends a looping ItemClicked before ClickEnd plays.
            animation.Stop();
            animation.Play("ClickEnd");
            animation.wrapMode = WrapMode.Once;
        }
    }

    /// <summary>
    /// Heights 1 to 9 select Drop1 to Drop9; any other height logs a message and falls back to
    /// Drop1. The clip runs at 2.5 times speed, and scale and rotation are reset before it starts.
    /// </summary>
    public void DropItem(int Height)
    {
        isDrop = false;
        resetRotation();
        resetScale();
        string animName = "Drop";
        if (Height > 0 && Height < 10)
            animName += Height;
        else
        {
            Debug.Log("drop height out of range!");
            animName += 1;
        }
        animation.Play(animName);
        animation[animName].wrapMode = WrapMode.Once;
        animation[animName].normalizedSpeed = 2.5f;
        // Sorting row is y / UnitScale + 4, the same offset used for grid indices.
        M_Functions.SetItemLayer(gameObject, Mathf.RoundToInt(m_transform.localPosition.y / M_GamePlay.Instance.UnitScale + 4), ItemType);
    }

    /// <summary>
    /// Ends tilt tracking and plays NewItemDrop at 4 times speed; unlike DropItem, it does not
    /// reset scale.
    /// </summary>
    public void NewItemDrop()
    {
        isDrop = false;
        resetRotation();
        animation.Play("NewItemDrop");
        animation["NewItemDrop"].normalizedSpeed = 4f;
        animation.wrapMode = WrapMode.Once;
        M_Functions.SetItemLayer(gameObject, Mathf.RoundToInt(m_transform.localPosition.y / M_GamePlay.Instance.UnitScale + 4), ItemType);
    }

    /// <summary>
    /// Plays Punch1 once after ending tilt tracking and straightening the item.
    /// </summary>
    public void Punch(int n)
    {
        isDrop = false;
        resetRotation();
        animation.Play("Punch1");
        animation.wrapMode = WrapMode.Once;
    }

    /// <summary>
    /// Stones ignore this. n = 0 plays ExplosionWave3, n = 1 plays ExplosionWave2, and any other
    /// value plays ExplosionWave1.
    /// </summary>
    public void explosionWave(int n)
    {
        if (ItemType == M_ItemType.Stone)
        {
            return;
        }
        string animName = "ExplosionWave1";
        switch (n)
        {
            case 0:
                animName = "ExplosionWave3";
                break;
            case 1:
                animName = "ExplosionWave2";
                break;
            default:
                break;
        }
        isDrop = false;
        resetRotation();
        if (animation != null) animation.Play(animName);
        if (animation != null) animation.wrapMode = WrapMode.Once;
    }

    /// <summary>
    /// Turns on tilt tracking only; the item follows no path unless droping has set isDroping.
    /// </summary>
    public void DropingStart()
    {
        isDrop = true;
        DropingOrSlip(0);
    }

    /// <summary>
    /// Fetches the Animation again before playing and loops FiveMarchDance at 5 times speed, varied
    /// by up to 10%. A UnityException is ignored, and isFiveDance is already set either way.
    /// </summary>
    public void StartFiveMarchDance()
    {
        isFiveDance = true;
        
        animation = transform.FindChild("Item").GetComponent<Animation>();
        try
        {
            animation.Play("FiveMarchDance");
            animation.wrapMode = WrapMode.Loop;
            animation["FiveMarchDance"].normalizedSpeed = 5f * UnityEngine.Random.Range(0.9f, 1.1f);
        }
        catch (UnityException)
        {
        }
    }

    /// <summary>
    /// Returns the item to ItemIdle and destroys the "FiveEffect" and "Lighting(Clone)" children if
    /// present. A missing child throws inside its try and is ignored.
    /// </summary>
    public void StopFiveMarchDance()
    {
		animation = transform.FindChild("Item").GetComponent<Animation>();
		animation.Play("ItemIdle");
		animation.wrapMode = WrapMode.Once;

        try
        {
            if (m_transform.FindChild("FiveEffect").gameObject != null)
            {
                GameObject.Destroy(m_transform.FindChild("FiveEffect").gameObject);
            }
        }
        catch { }

        try
        {
            GameObject.Destroy(m_transform.FindChild("Lighting(Clone)").gameObject);
        }
        catch { }
    }

    /// <summary>
    /// Like DropingStart(), but starts on the clip chosen by n.
    /// </summary>
    public void DropingStart(int n)
    {
        isDrop = true;
        DropingOrSlip(n);
    }

    /// <summary>
    /// Maps n to a clip: 1 DropingL, 2 DropingR, 3 DropingS, anything else plain Droping. Any other
    /// n also resets x1 to the marker, so the next Update takes a fresh x sample before comparing.
    /// </summary>
    void DropingOrSlip(int n)
    {
        DropState = n;
        animation = transform.FindChild("Item").GetComponent<Animation>();
        string animName = "Droping";
        switch (n)
        {
            case 1:
                animName += "L";
                break;
            case 2:
                animName += "R";
                break;
            case 3:
                animName += "S";
                break;
            default:
                x1 = 10000;
                break;
        }
        animation.CrossFade(animName, 0.1f);
        animation.wrapMode = WrapMode.Loop;

    }

    /// <summary>
    /// Ends tilt tracking and hands off to NewItemDrop.
    /// </summary>
    public void DropingEnd()
    {
        isDrop = false;
        resetRotation();
        NewItemDrop();
    }

    private void resetScale()
    {
        m_itemTransform.localScale = Vector3.one;
    }

    /// <summary>
    /// An exception here, such as a missing item transform, is ignored.
    /// </summary>
    private void resetRotation()
    {
        try
        {
            m_itemTransform.localRotation = Quaternion.identity;
        }
        catch { }
    }
    #endregion
    #region Special Item
    /// <summary>
    /// Builds the clip name from a color suffix, with Color_Bless using "Y2". Colors without a
    /// suffix leave the bare prefix, and no animation is set.
    /// </summary>
    public void setSquareMarch()
    {
        Item_SquareMarchManager _squareMarch = transform.FindChild("Item").GetComponent<Item_SquareMarchManager>();
        string _animName = "bianfu_qilai_";
        switch (m_Color)
        {
            case M_ItemColor.Color_B:
                _animName += "B";
                break;
            case M_ItemColor.Color_G:
                _animName += "G";
                break;
            case M_ItemColor.Color_O:
                _animName += "O";
                break;
            case M_ItemColor.Color_R:
                _animName += "R";
                break;
            case M_ItemColor.Color_V:
                _animName += "V";
                break;
            case M_ItemColor.Color_Y:
                _animName += "Y";
                break;
            case M_ItemColor.Color_Bless:
                _animName += "Y2";
                break;
            default:
                break;
        }
        if (_animName != "bianfu_qilai_")
            _squareMarch.setAnimation(_animName);
    }

    /// <summary>
    /// Starts flight on the first Item_SquareMarchManager among the children; if there is none, the
    /// exception is ignored.
    /// </summary>
    public void startSquareMarchFly()
    {
        try
        {
            GetComponentInChildren<Item_SquareMarchManager>().StartFly();
        }
        catch { }
    }

    /// <summary>
    /// Set Normal Magic Bottle Image.
    /// </summary>
    public void setSprite()
    {
        // Maps color to an m_sprites index from 0 to 6; Color_Bless needs seven entries. Any other
        // color uses index 0.
        int n = 0;
        switch (m_Color)
        {
            case M_ItemColor.Color_B:
                n = 0;
                break;
            case M_ItemColor.Color_G:
                n = 1;
                break;
            case M_ItemColor.Color_O:
                n = 2;
                break;
            case M_ItemColor.Color_R:
                n = 3;
                break;
            case M_ItemColor.Color_V:
                n = 4;
                break;
            case M_ItemColor.Color_Y:
                n = 5;
                break;
            case M_ItemColor.Color_Bless:
                n = 6;
                break;
            default:
                break;
        }
        m_spriteRenderer.sprite = m_sprites[n];
    }


    /// <summary>
    /// For a bomb box, the delta is applied without a lower limit, so the counter can reach 0 or go
    /// negative. At exactly 1 the text turns to the danger color at full scale. For any other type,
    /// the result is clamped to at least 1; for example, 3 with n = -5 gives 1. It is then passed
    /// to the Corner child.
    /// </summary>
    public void tryChangePower(int n)
    {
        int _power = m_Power + n;
        if (ItemType == M_ItemType.BombBox)
        {
            if (m_BombPower == null)
            {
                // The text is looked up on first use if SetBombBox has not cached it.
                m_BombPower = transform.FindChild("Power").FindChild("Text").GetComponent<TextMesh>();
            }

            m_Power = _power;
            m_BombPower.text = m_Power.ToString();
            if (m_Power == 1)
            {
                m_BombPower.color = ColorBomb_Danger;
                m_BombPower.transform.localScale = Vector2.one;
            }
            else if (m_Power == 0)
            {
            }

            return;
        }
        if (_power <= 1)
        {
            _power = 1;
        }
        m_Power = _power;
        try
        {
            m_transform.FindChild("Item").FindChild("Corner(Clone)").GetComponent<CornerManager>().changePower(_power);
        }
        catch { }
    }

    /// <summary>
    /// Only lowers the counter: 4 becomes 1, and 0 stays 0. The corner display is then updated.
    /// </summary>
    public void TryCleanPower()
    {
        if (m_Power > 1)
        {
            m_Power = 1;
        }

        try
        {
            m_transform.FindChild("Item").FindChild("Corner(Clone)").GetComponent<CornerManager>().changePower(m_Power);
        }
        catch { }
    }

    public void tryGrow()
    {
        tryChangePower(1);
    }

    /// <summary>
    /// Picks a looping Spine clip for the given kind. The PCItem variants also set m_Color to match
    /// and empty the magic count. Both Spine callbacks are subscribed after the clip is set.
    /// </summary>
    public void setSpecialAnim(M_SpecialAnim m_anim)
    {
        string animName = null;
        bool loop = true;
        switch (m_anim)
        {
            case M_SpecialAnim.Box:
                animName = "hezi_2_XH";
                loop = true;
                break;
            case M_SpecialAnim.Pumpking:
                animName = "nangua_xunhuan";
                loop = true;
                break;
            case M_SpecialAnim.PCItem_B:
                animName = "pingzi_xunhuan_lan";
                loop = true;
                m_Color = M_ItemColor.Color_B;
                magicPower = 0;
                break;
            case M_SpecialAnim.PCItem_G:
                animName = "pingzi_XH_lv";
                loop = true;
                m_Color = M_ItemColor.Color_G;
                magicPower = 0;
                break;
            case M_SpecialAnim.PCItem_O:
                animName = "pingzi_xunhuan_cheng";
                loop = true;
                m_Color = M_ItemColor.Color_O;
                magicPower = 0;
                break;
            case M_SpecialAnim.PCItem_R:
                animName = "pingzi_xunhuan_hong";
                loop = true;
                m_Color = M_ItemColor.Color_R;
                magicPower = 0;
                break;
            case M_SpecialAnim.PCItem_V:
                animName = "pingzi_xunhuan_lv2";
                loop = true;
                m_Color = M_ItemColor.Color_V;
                magicPower = 0;
                break;
            case M_SpecialAnim.PCItem_Y:
                animName = "pingzi_xunhuan_huang";
                loop = true;
                m_Color = M_ItemColor.Color_Y;
                magicPower = 0;
                break;
            default:
                break;
        }
        m_ItemAnimation = transform.FindChild("Item").GetComponent<SkeletonAnimation>();
        m_ItemAnimation.state.SetAnimation(AniIndex++, animName, loop);
        m_ItemAnimation.state.End += new Spine.AnimationState.StartEndDelegate(state_End);
        m_ItemAnimation.state.Event += state_Event;
    }

    /// <summary>
    /// 宝藏灼烧
    /// </summary>
    public void BeScoreched()
    {
        m_Color = M_ItemColor.Color_specail_Scoreched;
        if (m_ScorechedSprite != null && m_spriteRenderer != null)
        {
            m_spriteRenderer.sprite = m_ScorechedSprite;
        }
    }

    /// <summary>
    /// seting the special box's number text.
    /// </summary>
    public void SetBombBox(int n, bool isNew)
    {
        if (ItemType == M_ItemType.BombBox)
        {
            isNewCreate = isNew;
            m_BombPower = transform.FindChild("Power").FindChild("Text").GetComponent<TextMesh>();
            m_Power = n;
            if (m_Power > 1)
            {
				m_BombPower.transform.localScale = Vector2.one * 0.8f;
            }
            origPower = n;
            m_BombPower.text = m_Power.ToString();
            // Sorting order 101 puts the counter text above the base item order of 100 used by
            // ResetItemLayer.
            transform.FindChild("Power").FindChild("Text").GetComponent<MeshRenderer>().sortingOrder = 101;
            m_ItemAnimation = transform.FindChild("Item").GetComponent<SkeletonAnimation>();
			m_ItemAnimation.state.End += new Spine.AnimationState.StartEndDelegate(state_End);
            m_ItemAnimation.state.Event += state_Event;
			m_ItemAnimation.state.TimeScale = UnityEngine.Random.Range(0.95f, 1.05f);
        }
    }

    /// <summary>
    /// Handles Spine events by name. "shuzi" lowers the counter by one, "UI" ends bombing and sets
    /// game over, and "bushu" and "baozha" both clear this item's ItemPool cell and start the magic
    /// bottle clean if one isn't already running.
    /// </summary>
    void state_Event(Spine.AnimationState state, int trackIndex, Spine.Event e)
    {
        if (isBeenClean) return;

        switch (e.ToString())
        {
            case "shuzi":
                tryChangePower(-1);
                break;
            case "UI":
                M_GamePlay.Instance.isBombing = false;
                LevelManager.Instance.isGameOver = true;
                break;
            case "bushu":
                float _multi1 = M_GamePlay.Instance.UnitScale * 1f;
                // The same grid mapping as CanItemMove: local position / UnitScale, rounded, plus
                // 4.
                M_GamePlay.Instance.ItemPool[Mathf.RoundToInt(transform.localPosition.x / _multi1) + 4, Mathf.RoundToInt(transform.localPosition.y / _multi1) + 4] = null;
                if (!M_GamePlay.Instance.isDoMagicBottleChean)
                {
                    M_GamePlay.Instance.doMagicBottleClean();
                }
                break;
            case "baozha":
                float _multi2 = M_GamePlay.Instance.UnitScale * 1f;
                M_GamePlay.Instance.ItemPool[Mathf.RoundToInt(transform.localPosition.x / _multi2) + 4, Mathf.RoundToInt(transform.localPosition.y / _multi2) + 4] = null;
                if (!M_GamePlay.Instance.isDoMagicBottleChean)
                {
                    M_GamePlay.Instance.doMagicBottleClean();
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Chains animations when one ends, using the name of the animation on the track that finished.
    /// After xiangzi_1_TZ, which ChangeBombPower plays, the counter picks the next clip: 0 or below
    /// starts xiangzi_BZ_RC above other items, 1 loops xiangzi_2_XH, and higher loops xiangzi_1_XH.
    /// </summary>
    void state_End(Spine.AnimationState state, int trackIndex)
    {
        string animName = state.GetCurrent(trackIndex).ToString() ;

        switch (animName)
        {
            case "xiangzi_1_TZ":
                if (isBeenClean) break;
                if (m_Power <= 0)
                {
                    m_itemTransform.GetComponent<MeshRenderer>().sortingOrder = 300;
                    state.SetAnimation(AniIndex++, "xiangzi_BZ_RC", false);
                }
                else if (m_Power == 1)
                {
                    state.SetAnimation(AniIndex++, "xiangzi_2_XH", true);
                }
                else
                {
                    state.SetAnimation(AniIndex++, "xiangzi_1_XH", true);
                }

                break;
            // Both exit animations destroy the item when they end, and xiangzi_BZ_RC is followed
            // by the looping xiangzi_BZ_XH.
            case "xiangzi_TC":
                Destroy(gameObject);
                break;
            case "xiangzi_BZ_RC":
                state.SetAnimation(AniIndex++, "xiangzi_BZ_XH", true);
                break;
            case "xiangzi_BZ_TC":
                Destroy(gameObject);
                break;
            // A magicPower above 1 means a later AddMagic has already started the next stage, so
            // no loop is queued.
            case "pingzi_XH_lv_TZ":
                if (magicPower > 1)
                {
                    break;
                }
                state.SetAnimation(AniIndex++, "pingzi_XH_lv2", true);
                break;
            case "pingzi_XH_lv2_TZ":
                if (magicPower > 2)
                {
                    break;
                }
                state.SetAnimation(AniIndex++, "pingzi_XH_lv3", true);
                break;
            // The third bottle stage ending removes the item.
            case "pingzi_XH_lv3_TZ":
                Destroy(gameObject);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Restores origPower without checking the current value; unlike resetPower, it leaves the text
    /// color unchanged.
    /// </summary>
    public void reSetBombPower()
    {
        m_Power = origPower;
        m_BombPower.text = m_Power.ToString();
        if (m_Power > 1)
        {
            m_BombPower.transform.localScale = Vector2.one * 0.8f;
        }
    }

    /// <summary>
    /// One countdown tick. The first call after SetBombBox with isNew only clears the flag. Above
    /// 1, it plays xiangzi_1_TZ after a short delay. At 1 or below, the bomb goes off: the level's
    /// bomb count drops, isBombing is set, the item is drawn at order 300, and it is retagged
    /// "Item_Bomb".
    /// </summary>
    public void ChangeBombPower()
    {
        if (isNewCreate)
        {
            isNewCreate = false;
            return;
        }
        if (m_Power > 1)
        {
            StartCoroutine(_ChangeBombPower());
        }
        else 
        {
            LevelManager.Instance.BombsInLevel--;
            M_GamePlay.Instance.isBombing = true;
            m_itemTransform.GetComponent<MeshRenderer>().sortingOrder = 300;
            m_ItemAnimation.state.SetAnimation(AniIndex++, "xiangzi_BZ_RC", false);
            gameObject.tag = "Item_Bomb";
        }
    }

    /// <summary>
    /// The random delay of up to 0.25 s spreads the ticks of several boxes. The sound plays only
    /// when Common_Expand.isTimeLock returns false for this key.
    /// </summary>
    IEnumerator _ChangeBombPower()
    {
        yield return new WaitForSeconds(UnityEngine.Random.Range(0f, 0.25f));
        m_ItemAnimation.state.SetAnimation(AniIndex++, "xiangzi_1_TZ", false);
        if (!Common_Expand.isTimeLock("BombPowerChange", 1))
        {
            LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.BombPowerChange);
        }
        yield break;
    }

    /// <summary>
    /// Removes the box without exploding it. isBeenClean blocks later Spine events, and xiangzi_TC
    /// destroys the item when it ends via state_End.
    /// </summary>
    public void BombClearance()
    {
        LevelManager.Instance.BombsInLevel--;
        isBeenClean = true;
        m_ItemAnimation.state.SetAnimation(AniIndex++, "xiangzi_TC", false);
        m_BombPower.text = string.Empty;
    }

    /// <summary>
    /// xiangzi_BZ_TC destroys the item when it ends, via state_End.
    /// </summary>
    public void CleanBombFrog()
    {
        m_ItemAnimation.state.SetAnimation(AniIndex++, "xiangzi_BZ_TC", false);
    }

    /// <summary>
    /// Sets the safe color and only raises the counter: with origPower 5, a counter of 2 becomes 5,
    /// and 7 stays 7.
    /// </summary>
    public void resetPower()
    {
        m_BombPower.color = ColorBomb_Safe;
        if (m_Power < origPower)
        {
            m_Power = origPower;
            m_BombPower.text = m_Power.ToString();
        }
        if (m_Power > 1)
        {
            m_BombPower.transform.localScale = Vector2.one * 0.8f;
        }
    }


    /// <summary>
    /// Hooks the Spine callbacks for a bottle item, with a timescale varied by up to 5%.
    /// </summary>
    public void SetMagicBottle()
    {
        m_ItemAnimation = transform.FindChild("Item").GetComponent<SkeletonAnimation>();
        m_ItemAnimation.state.End += new Spine.AnimationState.StartEndDelegate(state_End);
        m_ItemAnimation.state.Event += state_Event;
        m_ItemAnimation.state.TimeScale = UnityEngine.Random.Range(0.95f, 1.05f);
    }

    // Add Magic Power
    public void AddMagic()
    {
        // The count stops at 3. If the item is doing the five-march dance, that stops first.
        if (magicPower > 2)
        {
            return;
        }
        if(isFiveDance)
        {
            StopFiveMarchDance();
        }
        magicPower++;
        string animName = string.Empty;
        // Only green picks an animation; other colors still count up with no visible change.
        switch (m_Color)
        {
            case M_ItemColor.Color_G:
                animName = "pingzi_XH_lv";
                break;
            default:
                break;
        }
        if (animName != string.Empty && magicPower < 4)
        {
            // A count of 1 gives pingzi_XH_lv_TZ, 2 gives pingzi_XH_lv2_TZ, and 3 gives
            // pingzi_XH_lv3_TZ, matching the cases state_End chains from.
            animName = animName + (magicPower > 1 ? magicPower.ToString() : string.Empty) + "_TZ";
            m_ItemAnimation.state.SetAnimation(AniIndex++, animName, false);
            // On the third fill it plays the explosion sound, lifts the item 500 sorting places
            // and starts the board's magic bottle clean.
            if (magicPower > 2)
            {
                LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Bottle_Explosion);
                MeshRenderer _itemRender = m_itemTransform.GetComponent<MeshRenderer>();
                _itemRender.sortingOrder = _itemRender.sortingOrder + 500;
                M_GamePlay.Instance.magicBottleClean();
            }
        }
    }

    /// <summary>
    /// Reports full at 2, one step before AddMagic triggers the explosion at 3.
    /// </summary>
    public bool isMagicFull()
    {
        if (magicPower >= 2)
        {
            return true;
        }
	    return false;
    }
    #endregion
    #region Enviorment Effect
    /// <summary>
    /// Adds the item to flyItems at most once. Types with an enum value above 6 are added only when
    /// isLastState is true.
    /// </summary>
    public void waitFlying(bool isLastState)
    {
        if (!isLastState && (int)ItemType > 6)
        {
            return;
        }
        if (!M_GamePlay.Instance.flyItems.Contains(gameObject))
        {
            M_GamePlay.Instance.flyItems.Add(gameObject);
        }
    }

    /// <summary>
    /// Removing an item from flyItems also sets gameoverWaitTime to 0.3. Spine handlers are
    /// unsubscribed; a new delegate for the same method and target removes the one added earlier.
    /// </summary>
    void OnDestroy()
    {
        if (M_GamePlay.Instance.flyItems.Contains(this.gameObject))
        {
            M_GamePlay.Instance.gameoverWaitTime = 0.3f;
            M_GamePlay.Instance.flyItems.Remove(this.gameObject);
        }

        if (m_ItemAnimation != null)
        {
            m_ItemAnimation.state.End -= new Spine.AnimationState.StartEndDelegate(state_End);
            m_ItemAnimation.state.Event -= state_Event;
        }
    }
    #endregion
    #region Layer
    /// <summary>
    /// Only Normal and Dragon items change order. A stage-three dragon uses its child MeshRenderer,
    /// and other dragons use their child SpriteRenderer.
    /// </summary>
    public void SetItemLayer(int new_sortingOrder)
    {
        switch (ItemType)
        {
            case M_ItemType.Normal:
                m_itemTransform.GetComponent<Renderer>().sortingOrder = new_sortingOrder;
                break;
            case M_ItemType.Dragon:
                if(m_Color == M_ItemColor.Color_Dragon3)
                {
                    m_itemTransform.GetComponentInChildren<MeshRenderer>().sortingOrder = new_sortingOrder;
                }
                else
                {
                    m_itemTransform.GetComponentInChildren<SpriteRenderer>().sortingOrder = new_sortingOrder;
                }
                break;
            default:
                break;
        }

    }

    /// <summary>
    /// Puts Normal and Dragon items back at sorting order 100, using the same renderer choice as
    /// SetItemLayer.
    /// </summary>
    public void ResetItemLayer()
	{
		switch (ItemType)
		{
			case M_ItemType.Normal:
                m_itemTransform.GetComponent<Renderer>().sortingOrder = 100;
				break;
			case M_ItemType.Dragon:
                if (m_Color == M_ItemColor.Color_Dragon3)
                {
                    m_itemTransform.GetComponentInChildren<MeshRenderer>().sortingOrder = 100;
                }
                else
                {
                    m_itemTransform.GetComponentInChildren<SpriteRenderer>().sortingOrder = 100;
                }
				break;
			default:
				break;
		}

	}

    #endregion
    #region Dragon
    /// <summary>
    /// Stage table: Dragon1 shows egg and nest, Dragon2 shows egg only, and Dragon3 shows the baby
    /// only. Other colors leave the children as they are.
    /// </summary>
    public void RefreshDragon()
    {
        if (ItemType == M_ItemType.Dragon)
        {
            switch (m_Color)
            {
                case M_ItemColor.Color_Dragon1:
                    m_DragonEgg.SetActive(true);
                    m_DragonBaby.SetActive(false);
                    m_DragonNest.SetActive(true);
                    break;
                case M_ItemColor.Color_Dragon2:
                    m_DragonEgg.SetActive(true);
                    m_DragonBaby.SetActive(false);
                    m_DragonNest.SetActive(false);
                    break;
                case M_ItemColor.Color_Dragon3:
                    m_DragonEgg.SetActive(false);
                    m_DragonBaby.SetActive(true);
                    m_DragonNest.SetActive(false);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Advances Dragon1 to Dragon2 to Dragon3, breaking the egg at the baby's position each time.
    /// At Dragon3 it collects the dragon without changing color.
    /// </summary>
    public void DragonLevelUp()
    {
        if (ItemType == M_ItemType.Dragon)
        {
            switch (m_Color)
            {
                case M_ItemColor.Color_Dragon1:
                    m_Color = M_ItemColor.Color_Dragon2;
                    m_DragonManager.EggBreak(m_DragonBaby.transform.position);
                    RefreshDragon();
                    break;
                case M_ItemColor.Color_Dragon2:
                    m_Color = M_ItemColor.Color_Dragon3;
                    m_DragonManager.EggBreak(m_DragonBaby.transform.position);
                    LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Voice_Egg1);
                    RefreshDragon();
                    break;
                case M_ItemColor.Color_Dragon3:
                    m_DragonManager.DragonCollect();
                    LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Voice_Egg2);
                    break;
                default:
                    break;
            }
        }
        // The row here uses a fixed 160 per cell: y = 320 gives order row 6.
        M_Functions.SetItemLayer(gameObject, Mathf.RoundToInt(m_transform.localPosition.y / 160f + 4), ItemType);
    }
    #endregion

    #region Normal Item Method
    /// <summary>
    /// Returns the item to a plain resting state for reuse. m_Color, magicPower, isFiveDance,
    /// isNewCreate, isBeenClean and any playing animation are left unchanged.
    /// </summary>
    public void ResetNormalItem()
    {
        ItemType = M_ItemType.Normal;
        AnimState = M_ItemAnimState.stay;
        m_Power = 1;
        isClickStart = false;
        isItemClicked = false;
        isCollectSpecail = false;
        isDrop = false;
        isDroping = false;
        isHintStart = false;
        isHintStop = false;
        isHinting = false;
        index = 0;
        DropState = 0;
    }
    #endregion
}
