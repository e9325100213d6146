/*
 * Plays the animations and applies the board side effects when items on a 9 by 9 grid are cleared,
 * hit, collected, flown, converged or reshuffled. It works directly on the ItemPool and FloorPool
 * arrays fetched from M_GamePlay in Start. removeItem is the main path: it breaks floor ice
 * through checkSquare and tries to strip a lock through tryCleanLock, then either launches a
 * square-march flight or plays a delayed death or collection effect. checkCleanBlock and
 * tryCleanBlock chip stones, books, gifts and bomb boxes on a cleared cell and its four
 * neighbours. Grid indices map to local positions as (index - 4) * UnitScale, so index 4 is the
 * board centre. Several flows raise and lower m_gamePlay.explosionCount around asynchronous work
 * and, once the board settles, move m_gamePlay.m_gameState to waitToCreateNew.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Scene singleton. Awake publishes the instance and Start caches the other managers and board
/// arrays, so the methods that read ItemPool, FloorPool, m_mapManger or m_levelManager find those
/// fields null until Start has run.
/// </summary>
public class MoveEffectManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so if several of these components exist the last one to wake is the one
    /// other code reaches. Bless also calls entrance through it.
    /// </summary>
    public static MoveEffectManager Instance = null;
    /// <summary>
    /// Cached in Start; the explosion scans use it to measure grid distance from a blast centre.
    /// </summary>
    private MapManager m_mapManger;
    private M_GamePlay m_gamePlay;
    private LevelManager m_levelManager;
    /// <summary>
    /// Board of items taken from M_GamePlay, indexed [x, y] with 0 to 8 on each axis. Arrays are
    /// reference types, so every assignment made here lands in the same array M_GamePlay handed
    /// over. A null cell means empty.
    /// </summary>
    private GameObject[,] ItemPool;
    /// <summary>
    /// Floor squares for the same grid, indexed like ItemPool. Their SquareState drives ice, locks,
    /// stones, books and boss handling.
    /// </summary>
    private SquareManager[,] FloorPool;
    /// <summary>
    /// Prefabs that makeDeadEffect instantiates directly; removeItem takes its death and ice
    /// effects from PoolMaster instead.
    /// </summary>
    public GameObject m_ItemDeadEffect;
    public GameObject m_IceBreak;
    /// <summary>
    /// Highlight prefab that PunchEffect instantiates over the selected item and sets to loop.
    /// </summary>
    public GameObject ClickedSquare;
    /// <summary>
    /// Badge prefab created when an item whose power is still 1 gains power;
    /// CornerManager.setCorner attaches it to the item.
    /// </summary>
    public GameObject m_Corner;
    /// <summary>
    /// Currently selected item and its highlight object. PunchEffect replaces both and
    /// CleanPunchEffect clears them, so at most one highlight made here is alive at a time.
    /// </summary>
    private GameObject m_ClickedItem;
    private GameObject m_clickedSquare;
    [SerializeField]
    private AnimationCurve[] m_CocllectCurves;
    /// <summary>
    /// Scratch fields that Update reuses for each pending revived copy.
    /// </summary>
    private GameObject m_stone;
    private Vector3 m_pos;
    /// <summary>
    /// Pixels per grid cell. It stays 160 until Start copies M_GamePlay's value. With 160, cell (0,
    /// 8) sits at local (-640, 640) and cell (4, 4) at the origin.
    /// </summary>
    float UnitScale = 160f;
    /// <summary>
    /// Scratch lists used to build the checkCleanBlock input format: a list of pairs, each pair
    /// holding a Vector2 cell and an int item type.
    /// </summary>
    private ArrayList m_posArry = new ArrayList();
    private ArrayList m_pair = new ArrayList();
    /// <summary>
    /// Copies of stones, Santa gifts and books made in squareMarchEffect before the original is
    /// hit. Update keeps trying to put each copy back into its cell once that cell is empty.
    /// </summary>
    private ArrayList m_ReLiveStones = new ArrayList();
    [HideInInspector]
    public ArrayList m_CleanedLocks = new ArrayList();
    void Awake()
    {
        Instance = this;
    }
    /// <summary>
    /// Unity calls every Awake in the scene before any Start, so the other managers' Instance
    /// fields are set by the time they are read here.
    /// </summary>
    void Start()
    {
        UnitScale = M_GamePlay.Instance.UnitScale;
        m_mapManger = MapManager.Instance;
        m_gamePlay = M_GamePlay.Instance;
        m_levelManager = LevelManager.Instance;
        ItemPool = m_gamePlay.ItemPool;
        FloorPool = m_gamePlay.FloorPool;
    }
    /// <summary>
    /// Each frame with revived copies pending, converts every copy's local position back to a grid
    /// index. With UnitScale 160, (-320, 160) gives (-2 + 4, 1 + 4) = (2, 5). If that cell is
    /// empty, the copy is written into it, a book copy is flagged with SetBook(true), and
    /// checkCleanBlock runs on that one cell. Stone copies are destroyed afterwards, while book and
    /// gift copies stay on the board. If the cell is occupied, the copy is discarded. CheckTags
    /// runs once after the pass.
    /// </summary>
    void Update()
    {
        if (m_ReLiveStones.Count > 0)
        {
            for (int i = 0; i < m_ReLiveStones.Count; i++)
            {
                m_stone = (GameObject)m_ReLiveStones[i];
                m_pos = m_stone.transform.localPosition / UnitScale + Vector3.one * 4;
                m_pos = m_stone.transform.localPosition / UnitScale + Vector3.one * 4;
                // Rounding absorbs float error from the division, for example 1.9999 turning into
                // 2, before indexing the array.
                if (ItemPool[Mathf.RoundToInt(m_pos.x), Mathf.RoundToInt(m_pos.y)] == null)
                {
                    ItemPool[Mathf.RoundToInt(m_pos.x), Mathf.RoundToInt(m_pos.y)] = m_stone;
                    if (m_stone.GetComponent<ItemManager>().ItemType == M_ItemType.Book) m_stone.GetComponent<StoneManager>().SetBook(true);
                    m_posArry = new ArrayList();
                    m_pair = new ArrayList();
                    m_pair.Add(new Vector2(m_pos.x, m_pos.y));
                    m_pair.Add((int)m_stone.GetComponent<ItemManager>().ItemType);
                    m_posArry.Add(m_pair);
                    // The single-entry list matches the pair format checkCleanBlock reads: cell
                    // position first, item type as an int second.
                    checkCleanBlock(m_posArry);
                    m_ReLiveStones.Remove(m_stone);
                    // The copy stays in ItemPool until this point, so the checkCleanBlock call
                    // above sees an occupied cell while it runs.
                    if (m_stone.GetComponent<ItemManager>().ItemType != M_ItemType.Book && m_stone.GetComponent<ItemManager>().ItemType != M_ItemType.SantaGift) Destroy(m_stone);
                }
                else
                {
                    m_ReLiveStones.Remove(m_stone);
                    Destroy(m_stone);
                }
            }
            m_gamePlay.CheckTags();
        }
    }
    /// <summary>
    /// Public entry for a blast. The first MoveTerm in the list supplies the centre and range, and
    /// an empty list does nothing.
    /// </summary>
    public void Explosion(ArrayList m_terms)
    {
        if (m_terms.Count < 1) return;
        StartCoroutine(DoExplosion(m_terms));
    }
    /// <summary>
    /// True when a cell lies outside the 0..8 board on either axis. The test is on floats, so (-1,
    /// 3) and (9, 0) are outside, while (8, 0) and even (8.5, 0) count as inside.
    /// </summary>
    private bool checkOutEdge(Vector2 position)
    {
        if (position.x >= 9 || position.y >= 9 || position.x <= -1 || position.y <= -1)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Because nothing yields before the loops, the whole scan runs inside the StartCoroutine call
    /// and only the final frame wait is deferred. All 81 cells are checked against the first term's
    /// centre with checkLongDistanceByIndex, and cells farther than the range are skipped. Each
    /// live item still below the wave state is moved to wave so a later overlapping blast cannot
    /// hit it again. If the item does not sit on any term's centre, it gets explosionWave(range -
    /// distance), so nearer items get larger values: with range 3, an item at distance 1 gets 2.
    /// </summary>
    IEnumerator DoExplosion(ArrayList m_terms)
    {
        M_Functions.MoveTerm MainTerm = (M_Functions.MoveTerm)m_terms[0];
        Vector2 m_centerPos = MainTerm.CenterPos;
        int m_range = MainTerm.range;
        bool isScale = MainTerm.isScale;
        ItemPool = M_GamePlay.Instance.ItemPool;
        for (int i = 0; i < 9; i++)
        {
            for (int j = 0; j < 9; j++)
            {
                int temp = m_mapManger.checkLongDistanceByIndex(m_centerPos, new Vector2(i, j));
                if(temp > m_range)
                {
                    continue;
                }
                GameObject m_item = ItemPool[i, j];
                if (m_item != null && m_item.GetComponent<ItemManager>().AnimState < M_ItemAnimState.wave)
                {
                    // 改变item的状态为被爆炸状态
                    m_item.GetComponent<ItemManager>().AnimState = M_ItemAnimState.wave;
                    float unitScale = M_GamePlay.Instance.UnitScale;
                    Vector2 curPos = new Vector2(i, j);
                    // The centres of every term are gathered, not just the first one. An item on
                    // any blast centre is still marked as wave but gets no wave animation.
                    ArrayList centerPoss = new ArrayList();
                    for (int m = 0; m < m_terms.Count; m++)
                    {
                        centerPoss.Add((m_terms[m] as M_Functions.MoveTerm).CenterPos);
                    }
                    // ArrayList.Contains compares with Vector2.Equals, which matches components
                    // exactly, so a centre only excludes a cell when both hold the same
                    // whole-number coordinates.
                    if (!centerPoss.Contains(curPos))
                    {
                        int waveTime = m_range - temp;
                        m_item.GetComponent<ItemManager>().explosionWave(waveTime);
                    }
                }
            }
        }
        yield return 0;
    }
    /// <summary>
    /// Variant of DoExplosion that measures with checkDistanceByIndex and computes a physical punch
    /// instead of calling explosionWave. Each term adds PowerMargin(offset) * Power to a scalar
    /// strength and the same weight times the offset to a direction. The longest term time becomes
    /// the punch duration. For one term of power 1 and an item two cells to the right, the weight
    /// is 1/4, the direction is (0.5, 0) and the punch offset is Dir * 120 = (60, 0); with isScale
    /// set, the scale punch is 0.25.
    /// </summary>
    IEnumerator DoExplosion0(ArrayList m_terms)
    {
        M_Functions.MoveTerm MainTerm = (M_Functions.MoveTerm)m_terms[0];
        Vector2 m_centerPos = MainTerm.CenterPos;
        int m_range = MainTerm.range;
        bool isScale = MainTerm.isScale;
        ItemPool = M_GamePlay.Instance.ItemPool;
        for (int i = 0; i < 9; i++)
        {
            for (int j = 0; j < 9; j++)
            {
                int temp = m_mapManger.checkDistanceByIndex(m_centerPos, new Vector2(i, j));
                if(temp > m_range) continue;
                GameObject m_item = ItemPool[i, j];
                if (m_item != null && m_item.GetComponent<ItemManager>().AnimState < M_ItemAnimState.wave)
                {
                    // 改变item的状态为被爆炸状态
                    m_item.GetComponent<ItemManager>().AnimState = M_ItemAnimState.wave;
                    float unitScale = M_GamePlay.Instance.UnitScale;
                    Vector2 curPos = new Vector2(i, j);
                    Vector2 Dir = Vector2.zero;
                    float power = 0;
                    float punchTime = 0f;
                    ArrayList centerPoss = new ArrayList();
                    for (int m = 0; m < m_terms.Count; m++)
                    {
                        centerPoss.Add((m_terms[m] as M_Functions.MoveTerm).CenterPos);
                    }
                    foreach (M_Functions.MoveTerm m_term in m_terms)
                    {
                        if (!centerPoss.Contains(curPos))
                        {
                            // The rotation, position and scale are snapped back to the cell's rest
                            // pose before the punch is computed, so the punch starts from the grid
                            // position rather than from wherever an earlier tween left the item.
                            m_item.transform.localRotation = Quaternion.identity;
                            m_item.transform.localPosition = new Vector2(i - 4, j - 4) * unitScale;
                            m_item.transform.localScale = Vector3.one;
                            float margin = PowerMargin(curPos - m_term.CenterPos);
                            power += margin * m_term.Power;
                            Dir += (curPos - m_term.CenterPos) * margin * m_term.Power;
                            if (m_term.time > punchTime)
                            {
                                punchTime = m_term.time;
                            }
                        }
                    }
                    if (!centerPoss.Contains(curPos))
                    {
                        // 关闭动画过程中的tweening
                        m_item.transform.DOKill();
                        // DoTween过渡方式进行移动
                        m_item.transform.DOPunchPosition(Dir * 120, punchTime);
                        // The scale punch only happens when the first term asks for it, and its
                        // strength is the summed inverse-square weight.
                        if (isScale)
                        {
                            m_item.transform.DOPunchScale(Vector3.one * power * 1, punchTime);
                        }
                    }
                }
            }
        }
        yield return 0;
    }
    /// <summary>
    /// Inverse-square falloff of the offset length. For example, offset (3, 4) has length 5 and
    /// gives 1/25 = 0.04. A zero offset would give infinity, and DoExplosion0 never passes one
    /// because items on a blast centre are excluded before this is called.
    /// </summary>
    public float PowerMargin(Vector2 DirecetionPos)
    {
        float Dis = DirecetionPos.magnitude;
        return Mathf.Pow(Dis, -2.0f);
    }
    /// <summary>
    /// Raw offset from the centre to the target; it is not normalised.
    /// </summary>
    public Vector2 PowerDirection(Vector2 centerPos, Vector2 targetPos)
    {
        return targetPos - centerPos;
    }
    /// <summary>
    /// Selects an item unless it is already dead or further along. The new item gets the click
    /// state and its start animation, the previous selection is returned to stay, and the old
    /// highlight is replaced by a new looping one at the item's position. If the same item is
    /// passed again, it is also m_ClickedItem, so ClickedEnd and the stay state are applied to it
    /// right after ClickedStart.
    /// </summary>
    public void PunchEffect(GameObject m_item)
    {
        if (m_item.GetComponent<ItemManager>().AnimState < M_ItemAnimState.dead)
        {
            // 给当前Item加click状态
            m_item.GetComponent<ItemManager>().AnimState = M_ItemAnimState.click;
            m_item.GetComponent<ItemManager>().ClickedStart();
            if (m_ClickedItem != null)
            {
                // 撤消之前的Item的click状态
                m_ClickedItem.GetComponent<ItemManager>().ClickedEnd();
                m_ClickedItem.GetComponent<ItemManager>().AnimState = M_ItemAnimState.stay;
            }
            m_ClickedItem = m_item;
            if (m_clickedSquare != null)
            {
                Destroy(m_clickedSquare);
            }
            m_clickedSquare = Instantiate(ClickedSquare, m_item.transform.localPosition, Quaternion.identity) as GameObject;
            m_clickedSquare.GetComponent<Animation>().wrapMode = WrapMode.Loop;
        }
    }
    /// <summary>
    /// Clears the selection and destroys the highlight. m_clickedSquare is not nulled, but Unity's
    /// overloaded == makes a destroyed object compare equal to null, so the check in PunchEffect
    /// still treats it as gone.
    /// </summary>
    public void CleanPunchEffect()
    {
        if (m_ClickedItem != null)
        {
            // 撤消之前的Item的click状态
            m_ClickedItem.GetComponent<ItemManager>().ClickedEnd();
            m_ClickedItem.GetComponent<ItemManager>().AnimState = M_ItemAnimState.stay;
            m_ClickedItem = null;
        }
        if (m_clickedSquare != null)
        {
            Destroy(m_clickedSquare);
        }
    }
    /// <summary>
    /// Chooses the collection fly direction from the column: 1 for columns 0 to 4 and -1 for
    /// columns 5 to 8, so x = 6 gives -1. A towards value of 0, possible through the other
    /// overloads, turns off the collection flight in the full overload.
    /// </summary>
    public void removeItem(GameObject m_item, Vector2 m_pos)
    {
        int temp = 1;
        if (m_pos.x > 4) temp = -1;
        removeItem(m_item, m_pos, temp);
    }
    public void removeItem(GameObject m_item, Vector2 m_pos, int towards)
    {
        removeItem(m_item, m_pos, towards, false);
    }
    public void removeItem(GameObject m_item, Vector2 m_pos, int towards, bool isFiveMarch)
    {
        removeItem(m_item, m_pos, towards, isFiveMarch, false);
    }
    /// <summary>
    /// Full removal path. The item is marked dead, and the floor under it loses one ice layer
    /// through checkSquare, with the scorched flag passed only for blue items in scorched mode. If
    /// a lock on the cell absorbs the hit, the item survives and the method stops. A square-march
    /// item starts its flight instead. Any other item is lifted in z and, after a random delay of
    /// up to 0.15 s, either flies to a collection slot or fades and plays a colour-specific death
    /// effect before being destroyed.
    /// </summary>
    public void removeItem(GameObject m_item, Vector2 m_pos, int towards, bool isFiveMarch, bool isMultyExplosion)
    {
        if (m_item == null)
        {
            return;
        }
        m_item.GetComponent<ItemManager>().AnimState = M_ItemAnimState.dead;
        if (m_levelManager.isMod_Scorched && m_item.GetComponent<ItemManager>().m_Color == M_ItemColor.Color_B)
            checkSquare(m_pos, true);
        else
            checkSquare(m_pos);
        // The lock takes the hit instead of the item, so the item is written back into its cell,
        // returned to stay and stopped from dancing. Its "MultyItems(Clone)" child is removed when
        // present, and the empty catch covers items without that child.
        if (tryCleanLock(m_pos))
        {
            ItemPool[(int)m_pos.x, (int)m_pos.y] = m_item;
            m_item.GetComponent<ItemManager>().AnimState = M_ItemAnimState.stay;
            m_item.GetComponent<ItemManager>().StopFiveMarchDance();
            try
            {
                Destroy(m_item.transform.FindChild("MultyItems(Clone)").gameObject);
            }
            catch { }
            return;
        }
        // Square-march items are not destroyed here. StartASquareMarch sends them flying to
        // another cell and empties their origin cell.
        if (m_item.GetComponent<ItemManager>().ItemType == M_ItemType.SquareMarch)
        {
            StartASquareMarch(m_item, m_pos);
            return;
        }
        m_item.GetComponent<ItemManager>().waitFlying(true);
        Transform m_ItemTransform = m_item.transform;
        Vector3 m_Pos = m_ItemTransform.localPosition;
        // The z offset of -20 and the reset to scale 1 are applied at once, before the delay, so
        // the item's pose is fixed while it waits.
        m_Pos.z -= 20;
        m_ItemTransform.localPosition = m_Pos;
        m_ItemTransform.localScale = Vector3.one;
        // A zero-value DOTween tween is used only as a timer; OnComplete fires after the random 0
        // to 0.15 s delay, which staggers items cleared in the same pass.
        DOTween.To(() => 0.0f, x => x = 0.0f, 1f, Random.Range(0.0f, 0.15f)).OnComplete(delegate ()
        {
            // The item may have been destroyed during the delay; Unity's null check catches that.
            if (m_item == null) return;
            M_ItemColor m_color = m_item.GetComponent<ItemManager>().m_Color;
            // An item of the level's bless colour adds its power to the bless counter, unless a
            // harvest is running. It then continues through the normal paths below.
            if (m_color == m_levelManager.m_CollegeCollection && !m_gamePlay.isHarvest)
            {
                CollectBlessItem(m_item.GetComponent<ItemManager>().m_Power);
            }
            // In collection mode, with a nonzero direction, an item matching one of the three
            // collection colours whose slot is not yet full goes to its slot instead of dying.
            // checkCollectionColor supplies the 1-based slot, and a result of 0 or less destroys
            // the item without an effect. The return skips the death effect in both cases.
            if (towards != 0 && m_levelManager.isMod_Collect)
            {
                if (((Collections)m_color == m_levelManager.m_Collections[0] && !m_levelManager.isCollection1Full ||
                   (Collections)m_color == m_levelManager.m_Collections[1] && !m_levelManager.isCollection2Full ||
                   (Collections)m_color == m_levelManager.m_Collections[2] && !m_levelManager.isCollection3Full))
                {
                    int index = m_levelManager.checkCollectionColor(m_color);
                    if (index > 0)
                        StartCoroutine(CollectItem(m_item, m_pos, 0, towards, index));
                    else
                        Destroy(m_item);
                    return;
                }
            }
            // The item's visuals are faded out almost at once, so the spawned death effect below
            // is what the player sees.
            MyDotweenAdd.FadeTo(m_item, 0, 0.01f, Ease.Linear);
            Quaternion m_rotation = Quaternion.Euler(0, 180 * M_Functions.RandomInt(2), 0);
            GameObject m_DeaDEffect = null;
            M_ItemColor m_ItemColor = m_item.GetComponent<ItemManager>().m_Color;
            string m_animationName = string.Empty;
            string NameIndex = string.Empty;
            // Picks between the plain animation name and the variant with "2" appended. The bless
            // colour reuses the yellow names, the scorched colour always uses one fixed name, and
            // any other colour leaves the name empty, so no death effect spawns for it.
            if (M_Functions.RandomInt(2) == 0)
            {
                NameIndex = "2";
            }
            switch (m_ItemColor)
            {
                case M_ItemColor.Color_B:
                    m_animationName = "siwang_lan" + NameIndex;
                    break;
                case M_ItemColor.Color_G:
                    m_animationName = "siwang_lv" + NameIndex;
                    break;
                case M_ItemColor.Color_O:
                    m_animationName = "siwang_cheng" + NameIndex;
                    break;
                case M_ItemColor.Color_R:
                    m_animationName = "siwang_hong" + NameIndex;
                    break;
                case M_ItemColor.Color_V:
                    m_animationName = "siwang_zi" + NameIndex;
                    break;
                case M_ItemColor.Color_Y:
                    m_animationName = "siwang_huang" + NameIndex;
                    break;
                case M_ItemColor.Color_Bless:
                    m_animationName = "siwang_huang" + NameIndex;
                    break;
                case M_ItemColor.Color_specail_Scoreched:
                    m_animationName = "siwang_bing1";
                    break;
                default:
                    break;
            }
            // Effects are placed from the grid cell, not the item's current transform, so the z
            // lift and any running tween do not shift them. Scorched items use the ice-break pool;
            // the rest use the death-effect pool only when an animation name was chosen.
            if (m_ItemColor == M_ItemColor.Color_specail_Scoreched)
            {
                m_DeaDEffect = PoolMaster.GetInstance().SpawnItem(PoolType.IceBreak, (m_pos - Vector2.one * 4) * UnitScale, m_rotation).gameObject;
            }
            else if (m_animationName != string.Empty)
            {
                m_DeaDEffect = PoolMaster.GetInstance().SpawnItem(PoolType.ItemDeadEffect, (m_pos - Vector2.one * 4) * UnitScale, m_rotation).gameObject;
            }
            if (m_animationName != string.Empty && m_DeaDEffect != null)
            {
                m_DeaDEffect.GetComponent<SkeletonAnimation>().state.SetAnimation(1, m_animationName, false);
            }
            if (m_item != null)
            {
                // The faded item shrinks to nothing over 0.15 s and is destroyed when the shrink
                // finishes.
                m_item.transform.DOScale(0f, 0.15f).OnComplete(delegate ()
                {
                    if (m_item != null)
                    {
                        Destroy(m_item);
                    }
                });
            }
            // The pooled effect is returned after a fixed 0.67 s, whatever the length of its
            // animation.
            DOTween.To(() => 0.0f, x => x = 0.0f, 1f, 0.67f).OnComplete(delegate ()
            {
                if (m_DeaDEffect != null)
                {
                    PoolMaster.GetInstance().DespawnItem(m_DeaDEffect.transform);
                }
            });
        });
    }
    /// <summary>
    /// Sends a square-march item to the target MarchManager picks. The (10000, 10000) result is
    /// treated as no target, and the item is simply destroyed. squareMarchEffect runs synchronously
    /// up to its first wait, and its explosionCount decrement comes before that wait, so the
    /// increment here is already matched when StartCoroutine returns. The origin lock is then
    /// cleared and the origin cell emptied.
    /// </summary>
    public void StartASquareMarch(GameObject m_item, Vector2 m_pos)
    {
        Vector2 m_Target = MarchManager.Instance.FindSquareMarchTarget(0);
        if (m_Target == 10000 * Vector2.one)
        {
            Destroy(m_item);
            return;
        }
        m_gamePlay.explosionCount++;
        StartCoroutine(squareMarchEffect(m_item, m_Target, 0));
        tryCleanLock(m_pos);
        ItemPool[Mathf.RoundToInt(m_pos.x), Mathf.RoundToInt(m_pos.y)] = null;
    }
    /// <summary>
    /// Flies the item along a four-point Catmull-Rom path for 2 s, turning to face each segment in
    /// turn. n selects the decoration it carries and what it does on arrival. 0 hits whatever is in
    /// the target cell. 1 to 3 attach a MultyItems child with different animations and rotation,
    /// and on arrival set off a cross, column or row march at the target. The audio tag is built
    /// from the current time and a random number, so StopTagAudio at the end stops only this
    /// flight's sound.
    /// </summary>
    public IEnumerator squareMarchEffect(GameObject m_item, Vector2 m_targetPos, int n)
    {
        m_item.GetComponent<ItemManager>().waitFlying(true);
        string tag = System.DateTime.Now.ToString() + Random.Range(0f, 1f);
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.BatFly, tag);
        ItemManager m_itemManager = m_item.GetComponent<ItemManager>();
        m_itemManager.startSquareMarchFly();
        // Path: start, start plus a sideways kick of up to two cells aimed toward the target's
        // side, that point plus 20% of the total offset, then the target cell. With UnitScale 160,
        // a total offset of (320, -480) and both random factors at 0.5, the kick is (160, -160),
        // so point 1 is start + (160, -160) and point 2 is start + (224, -256).
        Vector3[] paths = new Vector3[4];
        paths[0] = m_item.transform.localPosition;
        paths[3] = (m_targetPos - Vector2.one * 4) * UnitScale;
        Vector3 m_posDev = paths[3] - paths[0];
        float TempX = 2 * UnitScale;
        float TempY = TempX * Random.Range(0.2f, 1f);
        TempX *= Random.Range(0.2f, 1f);
        if (m_posDev.x < 0) TempX *= -1;
        if (m_posDev.y < 0) TempY *= -1;
        paths[1] = paths[0] + new Vector3(TempX, TempY, 0);
        paths[2] = paths[1] + m_posDev * 0.2f;
        float time = 2;
        // Cases 1 and 2 differ only in the looping animation, and case 3 also rotates the
        // decoration by 90 degrees. Any other n attaches nothing.
        switch (n)
        {
            case 1://横刀立马
                GameObject m_ship1 = Instantiate(m_gamePlay.m_MultyItems[0], Vector2.zero, Quaternion.identity) as GameObject;
                m_ship1.transform.parent = m_item.transform;
                m_ship1.transform.localPosition = new Vector3(0, 0, -0.5f);
                m_ship1.transform.localScale = Vector2.one;
                m_ship1.GetComponent<SkeletonAnimation>().state.SetAnimation(1, "L_xunhuan", true);
                m_ship1.GetComponent<MeshRenderer>().sortingOrder = 101;
                break;
            case 2://横刀横卧
                GameObject m_ship2 = Instantiate(m_gamePlay.m_MultyItems[0], Vector2.zero, Quaternion.identity) as GameObject;
                m_ship2.transform.parent = m_item.transform;
                m_ship2.transform.localPosition = new Vector3(0, 0, -0.5f);
                m_ship2.transform.localScale = Vector2.one;
                m_ship2.GetComponent<SkeletonAnimation>().state.SetAnimation(1, "lie_xunhuan", true);
                m_ship2.GetComponent<MeshRenderer>().sortingOrder = 101;
                break;
            case 3://立刀立马
                GameObject m_ship3 = Instantiate(m_gamePlay.m_MultyItems[0], Vector2.zero, Quaternion.Euler(0, 0, 90)) as GameObject;
                m_ship3.transform.parent = m_item.transform;
                m_ship3.transform.localPosition = new Vector3(0, 0, -0.5f);
                m_ship3.transform.localScale = Vector2.one;
                m_ship3.GetComponent<SkeletonAnimation>().state.SetAnimation(1, "lie_xunhuan", true);
                m_ship3.GetComponent<MeshRenderer>().sortingOrder = 101;
                break;
        }
        m_item.transform.DOPath(paths, time, PathType.CatmullRom, PathMode.Full3D).SetEase(Ease.InSine);
        // This decrement runs before any wait, so explosionCount is not held for the rest of the
        // flight.
        m_gamePlay.explosionCount--;
        int rotateCount = paths.Length - 1;
        Vector3[] paths_R = new Vector3[rotateCount];
        if (m_item != null)
        {
            // For each of the three path segments, the item rotates to face the travel direction.
            // Atan2 gives the segment angle in degrees, and 90 is subtracted so the item's up axis
            // points along the path. For example, a segment going straight up, (0, 100), gives 90
            // - 90 = 0. Each step lasts 2 / 3 s, so the rotations end together with the path.
            for (int i = 0; i < rotateCount; i++)
            {
                Vector3 m_temp = paths[i + 1] - paths[i];
                paths_R[i] = new Vector3(0, 0, (Mathf.Atan2(m_temp.y, m_temp.x) / Mathf.PI) * 180 - 90);
                m_item.transform.DORotate(new Vector3(0, 0, paths_R[i].z), time / rotateCount);
                yield return new WaitForSeconds(time / rotateCount);
            }
            yield return 0;
            // At a boss's centre, flights with n 1 to 3 spawn a random item carrying the matching
            // march type, with its entrance animation, and set off a multi-explosion there. A
            // plain flight (n 0) leaves isHurt false and hurts the boss directly. In every case a
            // burst effect plays, and the flying item shrinks, fades and is converted into a
            // collection item before being destroyed.
            if (m_levelManager.isModBoss && m_targetPos == m_gamePlay.m_BossCenter)
            {
                bool isHurt = false;
                switch (n)
                {
                    case 1:
                        GameObject m_ship1 = Instantiate(m_levelManager.RandomItem(), (m_targetPos - Vector2.one * 4) * UnitScale, Quaternion.identity) as GameObject;
                        ItemPool[Mathf.RoundToInt(m_targetPos.x), Mathf.RoundToInt(m_targetPos.y)] = m_ship1;
                        GameObject m_shipM1 = Instantiate(m_gamePlay.m_MultyItems[0], Vector2.zero, Quaternion.identity) as GameObject;
                        m_shipM1.transform.parent = m_ship1.transform;
                        m_shipM1.transform.localPosition = new Vector3(0, 0, -0.5f);
                        m_shipM1.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "L_ruchang", false);
                        m_ship1.GetComponent<ItemManager>().ItemType = M_ItemType.CrossMarch;
                        ArrayList m_poses1 = MarchManager.Instance.checkMultyExplosion(m_ship1, new Vector2(Mathf.RoundToInt(m_targetPos.x), Mathf.RoundToInt(m_targetPos.y)));
                        m_gamePlay.explosionCount++;
                        m_gamePlay.doMultyExplosion(m_poses1);
                        isHurt = true;
                        break;
                    case 2:
                        GameObject m_ship2 = Instantiate(m_levelManager.RandomItem(), (m_targetPos - Vector2.one * 4) * UnitScale, Quaternion.identity) as GameObject;
                        ItemPool[Mathf.RoundToInt(m_targetPos.x), Mathf.RoundToInt(m_targetPos.y)] = m_ship2;
                        GameObject m_shipM2 = Instantiate(m_gamePlay.m_MultyItems[0], Vector2.zero, Quaternion.identity) as GameObject;
                        m_shipM2.transform.parent = m_ship2.transform;
                        m_shipM2.transform.localPosition = new Vector3(0, 0, -0.5f);
                        m_shipM2.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "lie_ruchang", false);
                        m_ship2.GetComponent<ItemManager>().ItemType = M_ItemType.FourMarch_Column;
                        ArrayList m_poses2 = MarchManager.Instance.checkMultyExplosion(m_ship2, new Vector2(Mathf.RoundToInt(m_targetPos.x), Mathf.RoundToInt(m_targetPos.y)));
                        m_gamePlay.explosionCount++;
                        m_gamePlay.doMultyExplosion(m_poses2);
                        isHurt = true;
                        break;
                    case 3:
                        GameObject m_ship3 = Instantiate(m_levelManager.RandomItem(), (m_targetPos - Vector2.one * 4) * UnitScale, Quaternion.Euler(0, 0, 90)) as GameObject;
                        ItemPool[Mathf.RoundToInt(m_targetPos.x), Mathf.RoundToInt(m_targetPos.y)] = m_ship3;
                        GameObject m_shipM3 = Instantiate(m_gamePlay.m_MultyItems[0], Vector2.zero, Quaternion.identity) as GameObject;
                        m_shipM3.transform.parent = m_ship3.transform;
                        m_shipM3.transform.localPosition = new Vector3(0, 0, -0.5f);
                        m_shipM3.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "lie_ruchang", false);
                        m_ship3.GetComponent<ItemManager>().ItemType = M_ItemType.FourMarch_Row;
                        ArrayList m_poses3 = MarchManager.Instance.checkMultyExplosion(m_ship3, new Vector2(Mathf.RoundToInt(m_targetPos.x), Mathf.RoundToInt(m_targetPos.y)));
                        m_gamePlay.explosionCount++;
                        m_gamePlay.doMultyExplosion(m_poses3);
                        isHurt = true;
                        break;
                }
                if(m_item != null)
                {
                    GameObject deadEffect = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, m_item.transform.position, Quaternion.Euler(0, 0, 90)).gameObject;
                    deadEffect.GetComponent<MeshRenderer>().sortingOrder = 200;
                    deadEffect.GetComponent<SkeletonAnimation>().state.SetAnimation(1, "BF", false);
                    if (!isHurt)
                    {
                        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Boss_Hurt);
                        m_levelManager.HurtBoss();
                    }
                    m_item.transform.DOScale(0.2f, time * 0.05f);
                    MyDotweenAdd.FadeTo(m_item, 0.2f, time * 0.05f, Ease.Linear);
                    yield return new WaitForSeconds(time * 0.05f);
                    if (m_item != null)
                    {
                        // The extra power is one less than the flying item's power and is added on
                        // top of the prefab's own power, so a power-3 item passes +2. CertainItem
                        // is indexed with the colour value minus 1.
                        int Addpower = m_item.GetComponent<ItemManager>().m_Power - 1;
                        CreateAndCollectItem(m_levelManager.CertainItem((int)m_item.GetComponent<ItemManager>().m_Color - 1), m_targetPos, 1, 0, Addpower);
                        Destroy(m_item);
                    }
                    // With time = 2, the shrink took 0.1 s, so this waits 0.66 - 0.1 - 0.05 = 0.51
                    // s. The burst effect is therefore returned about 0.61 s after it spawned.
                    yield return new WaitForSeconds(0.66f - time * 0.05f - 0.05f);
                    if (deadEffect != null)
                    {
                        PoolMaster.GetInstance().DespawnItem(deadEffect.transform);
                    }
                }
            }
            else
            {
                // The target cell is handled when it holds an item that is not a Dragon, or that
                // sits on a Lock1 or Lock2 floor, and when that item is not of the Specail type.
                // Anything else leaves isHandled false, and the flight is sent on to a new target
                // below.
                bool isHandled = false;
                if (ItemPool[Mathf.RoundToInt(m_targetPos.x), Mathf.RoundToInt(m_targetPos.y)] != null)
                {
                    if (ItemPool[Mathf.RoundToInt(m_targetPos.x), Mathf.RoundToInt(m_targetPos.y)].GetComponent<ItemManager>().ItemType != M_ItemType.Dragon ||
                        m_gamePlay.FloorPool[Mathf.RoundToInt(m_targetPos.x), Mathf.RoundToInt(m_targetPos.y)].SquareState == M_SquareState.Lock2 ||
                        m_gamePlay.FloorPool[Mathf.RoundToInt(m_targetPos.x), Mathf.RoundToInt(m_targetPos.y)].SquareState == M_SquareState.Lock1)
                    {
                        if (ItemPool[Mathf.RoundToInt(m_targetPos.x), Mathf.RoundToInt(m_targetPos.y)].GetComponent<ItemManager>().ItemType != M_ItemType.Specail)
                        {
                            GameObject targetItem = ItemPool[Mathf.RoundToInt(m_targetPos.x), Mathf.RoundToInt(m_targetPos.y)];
                            bool isstone = false;
                            GameObject m_stoneCopy = null;
                            // Stones not on a Block1 floor, Santa gifts and books are copied
                            // before being hit, and the copy joins m_ReLiveStones so Update can
                            // restore it once the cell is empty. The copy is only needed for n 1
                            // to 3; case 0 removes it again for these types.
                            if ((targetItem.GetComponent<ItemManager>().ItemType == M_ItemType.Stone && m_gamePlay.FloorPool[Mathf.RoundToInt(m_targetPos.x), Mathf.RoundToInt(m_targetPos.y)].SquareState != M_SquareState.Block1)
                                || targetItem.GetComponent<ItemManager>().ItemType == M_ItemType.SantaGift || targetItem.GetComponent<ItemManager>().ItemType == M_ItemType.Book)
                            {
                                isstone = true;
                                m_stoneCopy = Instantiate(targetItem, targetItem.transform.localPosition, targetItem.transform.localRotation) as GameObject;
                                m_ReLiveStones.Add(m_stoneCopy);
                            }
                            bool isItemLock = false;
                            // Only Lock1 counts as an item lock here. On such a cell, cases 1 to 3
                            // work on a hidden clone so the locked original stays in place.
                            if (m_gamePlay.FloorPool[Mathf.RoundToInt(m_targetPos.x), Mathf.RoundToInt(m_targetPos.y)].SquareState == M_SquareState.Lock1)
                            {
                                isItemLock = true;
                            }
                            M_ItemType origType = M_ItemType.Normal;
                            switch (n)
                            {
                                // A plain flight hits by type. A normal item is removed unless its
                                // lock absorbs the hit. Stones, books and gifts drop their revival
                                // copy and take one checkCleanBlock hit on that cell, and bomb
                                // boxes are hit the same way. Dragons, and other items on a Lock1
                                // cell, only lose the lock. Any remaining item sets off its own
                                // multi-explosion when checkMultyExplosion returns cells.
                                case 0:
                                    if (targetItem.GetComponent<ItemManager>().ItemType == M_ItemType.Normal)
                                    {
                                        if (!tryCleanLock(m_targetPos))
                                        {
                                            removeItem(targetItem, m_targetPos);
                                            ItemPool[Mathf.RoundToInt(m_targetPos.x), Mathf.RoundToInt(m_targetPos.y)] = null;
                                        }
                                    }
                                    else if (targetItem.GetComponent<ItemManager>().ItemType == M_ItemType.Stone)
                                    {
                                        if (isstone && m_stoneCopy != null && m_ReLiveStones.Contains(m_stoneCopy))
                                        {
                                            m_ReLiveStones.Remove(m_stoneCopy);
                                            Destroy(m_stoneCopy);
                                        }
                                        ArrayList m_poses5 = new ArrayList();
                                        ArrayList m_pair5 = new ArrayList();
                                        m_pair5.Add(m_targetPos);
                                        m_pair5.Add((int)M_ItemType.Stone);
                                        m_poses5.Add(m_pair5);
                                        checkCleanBlock(m_poses5);
                                    }
                                    else if (targetItem.GetComponent<ItemManager>().ItemType == M_ItemType.BombBox)
                                    {
                                        ArrayList m_poses5 = new ArrayList();
                                        ArrayList m_pair5 = new ArrayList();
                                        m_pair5.Add(m_targetPos);
                                        m_pair5.Add((int)M_ItemType.BombBox);
                                        m_poses5.Add(m_pair5);
                                        checkCleanBlock(m_poses5);
                                    }
                                    else if (targetItem.GetComponent<ItemManager>().ItemType == M_ItemType.Book)
                                    {
                                        if (isstone && m_stoneCopy != null && m_ReLiveStones.Contains(m_stoneCopy))
                                        {
                                            m_ReLiveStones.Remove(m_stoneCopy);
                                            Destroy(m_stoneCopy);
                                        }
                                        ArrayList m_poses5 = new ArrayList();
                                        ArrayList m_pair5 = new ArrayList();
                                        m_pair5.Add(m_targetPos);
                                        m_pair5.Add((int)M_ItemType.Book);
                                        m_poses5.Add(m_pair5);
                                        checkCleanBlock(m_poses5);
                                    }
                                    else if (targetItem.GetComponent<ItemManager>().ItemType == M_ItemType.SantaGift)
                                    {
                                        if (isstone && m_stoneCopy != null && m_ReLiveStones.Contains(m_stoneCopy))
                                        {
                                            m_ReLiveStones.Remove(m_stoneCopy);
                                            Destroy(m_stoneCopy);
                                        }
                                        ArrayList m_poses5 = new ArrayList();
                                        ArrayList m_pair5 = new ArrayList();
                                        m_pair5.Add(m_targetPos);
                                        m_pair5.Add((int)M_ItemType.SantaGift);
                                        m_poses5.Add(m_pair5);
                                        checkCleanBlock(m_poses5);
                                    }
                                    else if (targetItem.GetComponent<ItemManager>().ItemType == M_ItemType.Dragon)
                                    {
                                        tryCleanLock(m_targetPos);
                                    }
                                    else if (isItemLock)
                                    {
                                        tryCleanLock(m_targetPos);
                                    }
                                    else
                                    {
                                        ArrayList m_poses5 = MarchManager.Instance.checkMultyExplosion(targetItem, new Vector2(Mathf.RoundToInt(m_targetPos.x), Mathf.RoundToInt(m_targetPos.y)));
                                        if (m_poses5.Count > 0)
                                        {
                                            m_gamePlay.explosionCount++;
                                            m_gamePlay.doMultyExplosion(m_poses5);
                                        }
                                    }
                                    break;
                                // Cases 1 to 3 turn the target into a cross, column or row march
                                // just long enough for checkMultyExplosion to compute the blast,
                                // then restore the original type before doMultyExplosion runs. A
                                // Block1 floor is cleared to Normal first. On a Lock1 cell, an
                                // inactive clone carries the temporary type so the locked original
                                // is untouched.
                                case 1:
                                    GameObject m_copy1;
                                    if (isItemLock)
                                    {
                                        GameObject m_neww = Instantiate(targetItem, (m_targetPos - Vector2.one * 4) * UnitScale, Quaternion.identity) as GameObject;
                                        m_copy1 = m_neww;
                                        m_neww.SetActive(false);
                                    }
                                    else
                                    {
                                        m_copy1 = targetItem;
                                    }
                                    origType = m_copy1.GetComponent<ItemManager>().ItemType;
                                    m_copy1.GetComponent<ItemManager>().ItemType = M_ItemType.CrossMarch;
                                    if (m_gamePlay.FloorPool[Mathf.RoundToInt(m_targetPos.x), Mathf.RoundToInt(m_targetPos.y)].SquareState == M_SquareState.Block1)
                                    {
                                        m_gamePlay.FloorPool[Mathf.RoundToInt(m_targetPos.x), Mathf.RoundToInt(m_targetPos.y)].setState(M_SquareState.Normal);
                                    }
                                    ArrayList m_poses1 = MarchManager.Instance.checkMultyExplosion(m_copy1, new Vector2(Mathf.RoundToInt(m_targetPos.x), Mathf.RoundToInt(m_targetPos.y)),new ArrayList(),false, true);
                                    m_gamePlay.explosionCount++;
                                    m_copy1.GetComponent<ItemManager>().ItemType = origType;
                                    m_gamePlay.doMultyExplosion(m_poses1);
                                    break;
                                case 2:
                                    GameObject m_copy2;
                                    if (isItemLock)
                                    {
                                        GameObject m_neww = Instantiate(targetItem, (m_targetPos - Vector2.one * 4) * UnitScale, Quaternion.identity) as GameObject;
                                        m_copy2 = m_neww;
                                        m_neww.SetActive(false);
                                    }
                                    else
                                    {
                                        m_copy2 = targetItem;
                                    }
                                    origType = m_copy2.GetComponent<ItemManager>().ItemType;
                                    m_copy2.GetComponent<ItemManager>().ItemType = M_ItemType.FourMarch_Column;
                                    if (m_gamePlay.FloorPool[Mathf.RoundToInt(m_targetPos.x), Mathf.RoundToInt(m_targetPos.y)].SquareState == M_SquareState.Block1)
                                    {
                                        m_gamePlay.FloorPool[Mathf.RoundToInt(m_targetPos.x), Mathf.RoundToInt(m_targetPos.y)].setState(M_SquareState.Normal);
                                    }
                                    ArrayList m_poses2 = MarchManager.Instance.checkMultyExplosion(m_copy2, new Vector2(Mathf.RoundToInt(m_targetPos.x), Mathf.RoundToInt(m_targetPos.y)),new ArrayList(), false, true);
                                    m_gamePlay.explosionCount++;
                                    m_copy2.GetComponent<ItemManager>().ItemType = origType;
                                    m_gamePlay.doMultyExplosion(m_poses2);
                                    break;
                                case 3:
                                    GameObject m_copy3;
                                    if (isItemLock)
                                    {
                                        GameObject m_neww = Instantiate(targetItem, (m_targetPos - Vector2.one * 4) * UnitScale, Quaternion.identity) as GameObject;
                                        m_copy3 = m_neww;
                                        m_neww.SetActive(false);
                                    }
                                    else
                                    {
                                        m_copy3 = targetItem;
                                    }
                                    origType = m_copy3.GetComponent<ItemManager>().ItemType;
                                    m_copy3.GetComponent<ItemManager>().ItemType = M_ItemType.FourMarch_Row;
                                    if (m_gamePlay.FloorPool[Mathf.RoundToInt(m_targetPos.x), Mathf.RoundToInt(m_targetPos.y)].SquareState == M_SquareState.Block1)
                                    {
                                        m_gamePlay.FloorPool[Mathf.RoundToInt(m_targetPos.x), Mathf.RoundToInt(m_targetPos.y)].setState(M_SquareState.Normal);
                                    }
                                    ArrayList m_poses3 = MarchManager.Instance.checkMultyExplosion(m_copy3, new Vector2(Mathf.RoundToInt(m_targetPos.x), Mathf.RoundToInt(m_targetPos.y)),new ArrayList(), false, true);
                                    m_gamePlay.explosionCount++;
                                    m_copy3.GetComponent<ItemManager>().ItemType = origType;
                                    m_gamePlay.doMultyExplosion(m_poses3);
                                    break;
                            }
                            // The same burst-and-convert ending as the boss branch, without boss
                            // damage: the flying item shrinks, fades and becomes a collection item
                            // with power - 1 extra.
                            if (m_item != null)
                            {
                                GameObject deadEffect = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, m_item.transform.position, Quaternion.Euler(0, 0, 90)).gameObject;
                                deadEffect.GetComponent<MeshRenderer>().sortingOrder = 200;
                                deadEffect.GetComponent<SkeletonAnimation>().state.SetAnimation(1, "BF", false);
                                m_item.transform.DOScale(0.2f, time * 0.05f);
                                MyDotweenAdd.FadeTo(m_item, 0.2f, time * 0.05f, Ease.Linear);
                                yield return new WaitForSeconds(time * 0.05f);
                                if (m_item != null)
                                {
                                    int Addpower = m_item.GetComponent<ItemManager>().m_Power - 1;
                                    CreateAndCollectItem(m_levelManager.CertainItem((int)m_item.GetComponent<ItemManager>().m_Color - 1), m_targetPos, 1, 0, Addpower);
                                    Destroy(m_item);
                                }
                            }
                            isHandled = true;
                        }
                    }
                }
                // When the target could not be handled, the item flies on with the same n to a
                // fresh target, or is destroyed when MarchManager returns the (10000, 10000)
                // no-target value.
                if (!isHandled)
                {
                    Vector2 m_Target1 = MarchManager.Instance.FindSquareMarchTarget(0);
                    if (m_Target1 == 10000 * Vector2.one)
                    {
                        Destroy(m_item);
                    }
                    else
                    {
                        m_gamePlay.explosionCount++;
                        StartCoroutine(squareMarchEffect(m_item, m_Target1, n));
                    }
                }
            }
            LevelSounds.Instance.StopTagAudio(tag);
            // Once the flight is done, the board may move on to spawning new items. That happens
            // when the game is playing or waiting to play, when a pending check or change finds no
            // match, or when it is just waiting with no march queued. isSquareMarchCheck is also
            // raised here, unlike the matching check in Converge.
            M_GameState m_state = m_gamePlay.m_gameState;
            if (m_state == M_GameState.playing || m_state == M_GameState.waitToPlay || 
                (m_state == M_GameState.waitToCheck && !MarchManager.Instance.checkMatch(false)) || 
                (m_state == M_GameState.checkAndChange && !MarchManager.Instance.checkMatch(false)) ||
                m_state == M_GameState.justWait && m_gamePlay.m_wholeMarch.Count < 1)
            {
                m_gamePlay.isSquareMarchCheck = true;
                m_gamePlay.isCheckedPlaying = false;
                m_gamePlay.m_gameState = M_GameState.waitToCreateNew;
            }
        }
    }
    /// <summary>
    /// Coroutine form of removeItem's tail. It instantiates the dead-effect and ice prefabs instead
    /// of taking them from the pool, and uses a random delay of 0 to 0.1 s. The item is destroyed
    /// flyUpTime * 0.2 after the effect starts (flyUpTime = 0.3 * t * t with t in 0.9..1.1, so
    /// about 0.05 to 0.07 s), and the effect is destroyed 0.5 s later.
    /// </summary>
    private IEnumerator makeDeadEffect(GameObject m_item, Vector2 m_pos, int towards, bool isMultyExplosion)
    {
        m_item.GetComponent<ItemManager>().waitFlying(true);
        float temp = Random.Range(0.9f, 1.1f);
        float flyUpTime = 0.3f * temp * temp;
        int Unit = 1;
        if (Random.Range(0.5f, 1.5f) > 1) Unit = -1;
        Transform m_ItemTransform = m_item.transform;
        Vector3 m_Pos = m_ItemTransform.localPosition;
        m_Pos.z -= 20;
        m_ItemTransform.localPosition = m_Pos;
        Vector3 m_Scale = m_ItemTransform.localScale;
        m_Scale = Vector3.one;
        m_ItemTransform.localScale = m_Scale;
        yield return new WaitForSeconds(Random.Range(0.0f, 0.1f));
        if (m_item != null)
        {
            M_ItemColor m_color = m_item.GetComponent<ItemManager>().m_Color;
            if (m_color == m_levelManager.m_CollegeCollection && !m_gamePlay.isHarvest)
            {
                CollectBlessItem(m_item.GetComponent<ItemManager>().m_Power);
            }
            // Same collection test as in removeItem. The coroutine ends here whether or not a slot
            // index came back.
            if (towards != 0 && m_levelManager.isMod_Collect)
            {
                if (((Collections)m_color == m_levelManager.m_Collections[0] && !m_levelManager.isCollection1Full ||
                   (Collections)m_color == m_levelManager.m_Collections[1] && !m_levelManager.isCollection2Full ||
                   (Collections)m_color == m_levelManager.m_Collections[2] && !m_levelManager.isCollection3Full))
                {
                    int index = m_levelManager.checkCollectionColor(m_color);
                    if (index > 0)
                        StartCoroutine(CollectItem(m_item, m_pos, 0, towards, index));
                    yield break;
                }
            }
            MyDotweenAdd.FadeTo(m_item, 0, 0.01f, Ease.Linear);
            Quaternion m_rotation = Quaternion.Euler(0, 180 * M_Functions.RandomInt(2), 0);
            GameObject m_DeaDEffect = null;
            M_ItemColor m_ItemColor = m_item.GetComponent<ItemManager>().m_Color;
            if (m_ItemColor == M_ItemColor.Color_specail_Scoreched)
            {
                m_DeaDEffect = Instantiate(m_IceBreak, (m_pos - Vector2.one * 4) * UnitScale, m_rotation) as GameObject;
            }
            else
            {
                m_DeaDEffect = Instantiate(m_ItemDeadEffect, (m_pos - Vector2.one * 4) * UnitScale, m_rotation) as GameObject;
            }
            string m_animationName = string.Empty;
            string NameIndex = string.Empty;
            if (M_Functions.RandomInt(2) == 0)
            {
                NameIndex = "2";
            }
            // Each case sets the animation right away on the already spawned effect. An unmatched
            // colour leaves the effect spawned with no animation set.
            switch (m_ItemColor)
            {
                case M_ItemColor.Color_B:
                    m_animationName = "siwang_lan" + NameIndex;
                    m_DeaDEffect.GetComponent<SkeletonAnimation>().state.SetAnimation(1, m_animationName, false);
                    break;
                case M_ItemColor.Color_G:
                    m_animationName = "siwang_lv" + NameIndex;
                    m_DeaDEffect.GetComponent<SkeletonAnimation>().state.SetAnimation(1, m_animationName, false);
                    break;
                case M_ItemColor.Color_O:
                    m_animationName = "siwang_cheng" + NameIndex;
                    m_DeaDEffect.GetComponent<SkeletonAnimation>().state.SetAnimation(1, m_animationName, false);
                    break;
                case M_ItemColor.Color_R:
                    m_animationName = "siwang_hong" + NameIndex;
                    m_DeaDEffect.GetComponent<SkeletonAnimation>().state.SetAnimation(1, m_animationName, false);
                    break;
                case M_ItemColor.Color_V:
                    m_animationName = "siwang_zi" + NameIndex;
                    m_DeaDEffect.GetComponent<SkeletonAnimation>().state.SetAnimation(1, m_animationName, false);
                    break;
                case M_ItemColor.Color_Y:
                    m_animationName = "siwang_huang" + NameIndex;
                    m_DeaDEffect.GetComponent<SkeletonAnimation>().state.SetAnimation(1, m_animationName, false);
                    break;
                case M_ItemColor.Color_Bless:
                    m_animationName = "siwang_huang" + NameIndex;
                    m_DeaDEffect.GetComponent<SkeletonAnimation>().state.SetAnimation(1, m_animationName, false);
                    break;
                case M_ItemColor.Color_specail_Scoreched:
                    m_animationName = "siwang_bing1";
                    m_DeaDEffect.GetComponent<SkeletonAnimation>().state.SetAnimation(1, m_animationName, false);
                    break;
                default:
                    break;
            }
            yield return new WaitForSeconds(flyUpTime * 0.2f);
            if (m_item != null)
            {
                Destroy(m_item);
            }
            yield return new WaitForSeconds(0.5f);
            if (m_DeaDEffect != null)
            {
                Destroy(m_DeaDEffect);
            }
        }
    }
    /// <summary>
    /// Starts a collection flight when collection mode is on and the colour maps to a slot, and
    /// separately credits bless power for the bless colour. It does not touch ItemPool, so the
    /// caller owns clearing the cell.
    /// </summary>
    public void tryCollectItem(GameObject m_item, Vector2 m_pos, float waitTime, int towards)
    {
        float temp = Random.Range(0.9f, 1.1f);
        float time = 0.3f * temp * temp;
        M_ItemColor m_color = m_item.GetComponent<ItemManager>().m_Color;
        if (m_levelManager.isMod_Collect)
        {
            int index = m_levelManager.checkCollectionColor(m_color);
            if (index > 0)
                StartCoroutine(CollectItem(m_item, m_pos, waitTime, towards, index));
        }
        if (m_item.GetComponent<ItemManager>().m_Color == m_levelManager.m_CollegeCollection && !m_gamePlay.isHarvest)
        {
            CollectBlessItem(m_item.GetComponent<ItemManager>().m_Power);
        }
    }
    /// <summary>
    /// Spawns Count fresh copies of the prefab at a grid cell and flies each to the colour's
    /// collection slot, each with its own delay of waitTime scaled by 0.9 to 1.3. Only the first
    /// copy gets MorePower added. For the bless colour, a second set of copies is created only so
    /// their power can be read and credited, then destroyed at once. For example, Count 2,
    /// MorePower 2 and a prefab of power 1 fly copies of power 3 and 1.
    /// </summary>
    public void CreateAndCollectItem(GameObject m_itemPref, Vector2 m_pos, int Count, float waitTime, int MorePower)
    {
        M_ItemColor m_color = m_itemPref.GetComponent<ItemManager>().m_Color;
        int index = m_levelManager.checkCollectionColor(m_color);
        if (index > 0)
        {
            int towards = 1;
            if (m_pos.x > 4) towards = -1;
            for (int i = 0; i < Count; i++)
            {
                GameObject m_Item1 = Instantiate(m_itemPref, (m_pos - Vector2.one * 4) * UnitScale, Quaternion.identity) as GameObject;
                if (i == 0 && MorePower > 0)
                {
                    m_Item1.GetComponent<ItemManager>().m_Power += MorePower;
                }
                StartCoroutine(CollectItem(m_Item1, m_pos, waitTime * Random.Range(0.9f, 1.3f), towards, index));
            }
        }
        if (m_itemPref.GetComponent<ItemManager>().m_Color == m_levelManager.m_CollegeCollection)
        {
            for (int i = 0; i < Count; i++)
            {
                GameObject m_Item1 = Instantiate(m_itemPref, (m_pos - Vector2.one * 4) * UnitScale, Quaternion.identity) as GameObject;
                if (i == 0 && MorePower > 0)
                {
                    m_Item1.GetComponent<ItemManager>().m_Power += MorePower;
                }
                CollectBlessItem(m_Item1.GetComponent<ItemManager>().m_Power);
                Destroy(m_Item1);
            }
        }
    }
    /// <summary>
    /// Flies an item to collection slot index (1 to 3) and credits its power on arrival. Flight
    /// time is 0.6 + 0.4 * (1 - row / 9), then scaled by 1.2 times a random 0.8 to 1.2. Row 0 gives
    /// a base of 1.0 s (1.2 s before randomness), and row 8 gives about 0.644 s (0.773 s). Sorting
    /// order is raised by 150 to 249 so the flying item draws above the board, and books use their
    /// mesh renderer.
    /// </summary>
    private IEnumerator CollectItem(GameObject m_item, Vector2 m_pos, float waitTime, int toward, int index)
    {
        m_item.GetComponent<ItemManager>().waitFlying(true);
        if (waitTime > 0) yield return new WaitForSeconds(waitTime);
        float time = 0.6f + 0.4f * (1f - (m_pos.y / 9));
        time *= 1.2f * Random.Range(0.8f, 1.2f);
        if (m_item.GetComponent<ItemManager>().ItemType == M_ItemType.Book)
        {
            MeshRenderer renderer = m_item.transform.GetComponentInChildren<MeshRenderer>();
            renderer.sortingOrder += Random.Range(150, 250);

        }
        else if (m_item.transform.GetComponentInChildren<SpriteRenderer>() != null)
        {
            SpriteRenderer renderer = m_item.transform.GetComponentInChildren<SpriteRenderer>();
            renderer.sortingOrder += Random.Range(150, 250);
        }
        else
        {
            MeshRenderer renderer = m_item.transform.GetComponentInChildren<MeshRenderer>();
            renderer.sortingOrder += Random.Range(150, 250);
        }
        
        // Items above power 1 carry a corner badge. Its sprite and text are set to 400 and 401, so
        // they stay above the raised item renderer during the flight.
        if(m_item.GetComponent<ItemManager>().m_Power > 1)
        {
            Transform cornerTrans = m_item.transform.FindChild("Item").FindChild("Corner(Clone)");
            if(cornerTrans != null)
            {
                cornerTrans.GetComponent<SpriteRenderer>().sortingOrder = 400;
                cornerTrans.FindChild("CornerText").GetComponent<MeshRenderer>().sortingOrder = 401;
                
            }
        }
        Transform m_ItemTransform = m_item.transform;
        // After a random delay of up to 0.1 s, a three-point path is built from the item's world
        // position to the slot position. An index outside 1 to 3 leaves the end point at the zero
        // vector.
        DOTween.To(() => 0.0f, x => x = 0.0f, 1f, Random.Range(0.0f, 0.1f)).OnComplete(delegate ()
        {
            Vector3[] path = new Vector3[3];
            path[0] = m_ItemTransform.position;
            if (index == 1)
            {
                path[2] = m_levelManager.m_CollectionPos1;
            }
            else if (index == 2)
            {
                path[2] = m_levelManager.m_CollectionPos2;
            }
            else if (index == 3)
            {
                path[2] = m_levelManager.m_CollectionPos3;
            }
            int towards2 = M_Functions.RandomInt(2) * 2 - 1;
            // The middle control point sits one 160-unit cell below the start, with x weighted
            // toward the start by how far the slot rises. For a start at (0, 0) and a slot at
            // (300, 800), the weight is 800 / 160 + 1 = 6 and the middle x is (0 * 6 + 300) / 7,
            // about 42.9. So the item dips first and then climbs.
            float zhideng = (path[2].y - path[0].y) / 160f + 1;
            path[1] = new Vector2((path[0].x * zhideng + path[2].x) / (1 + zhideng), path[0].y - 160f);
            // Row 0 uses curve 8 and row 8 uses curve 0. The clamp keeps rows outside 0..8 within
            // the array.
            int temp = 8 - Mathf.RoundToInt(m_pos.y);
            temp = Mathf.Max(temp, 0);
            temp = Mathf.Min(temp, 8);
            m_ItemTransform.DOPath(path, time, PathType.CatmullRom, PathMode.Full3D).SetEase(m_CocllectCurves[temp]);
            // Rotation punch of RandomInt(56) + 10 degrees with a random sign, and a 0.3 scale
            // punch lasting 1.5 times the flight.
            m_ItemTransform.DOPunchRotation(new Vector3(0, 0, (M_Functions.RandomInt(56) + 10) * towards2), time, 1, 1);
            m_ItemTransform.DOPunchScale(Vector3.one * 0.3f, time * 1.5f, 1, 1);
            // The chained timers add up to 0.4 + 0.3 + 0.25 + 0.05 = 1.0 of the flight time, so
            // the collection is credited when the path ends. The item is also removed from
            // M_GamePlay.flyItems if listed there, then destroyed.
            DOTween.To(() => 0.0f, x => x = 0.0f, 1f, time * 0.4f).OnComplete(delegate ()
            {
                DOTween.To(() => 0.0f, x => x = 0.0f, 1f, time * 0.3f).OnComplete(delegate ()
                {
                    DOTween.To(() => 0.0f, x => x = 0.0f, 1f, time * 0.25f).OnComplete(delegate ()
                    {
                        if (m_item != null)
                        {
                            DOTween.To(() => 0.0f, x => x = 0.0f, 1f, time * 0.05f).OnComplete(delegate ()
                            {
                                if (m_item != null)
                                {
                                    m_levelManager.AddCollection(index, m_item.GetComponent<ItemManager>().m_Power);
                                    if (M_GamePlay.Instance.flyItems.Contains(m_item))
                                        M_GamePlay.Instance.flyItems.Remove(m_item);
                                    Destroy(m_item);
                                }

                            });
                        }

                    });
                });
            });

        });
    }
    private void CollectBlessItem(int Power)
    {
        m_levelManager.CollectBless(Power);
    }
    /// <summary>
    /// Picks up to n distinct cells with FindSquareMarchTarget(0, true). A repeated cell is retried
    /// by stepping i back, and the (10000, 10000) no-target value ends the search early. Each
    /// chosen cell is then blessed after its own random pause of up to 0.2 s. isChangeBless is
    /// raised at the start and not lowered here.
    /// </summary>
    public IEnumerator BlessItem(int n)
    {
        Debug.Log("祝福：" + n);
        m_gamePlay.isChangeBless = true;
        ArrayList m_BlessPoss = new ArrayList();
        for (int i = 0; i < n; i++)
        {
            Vector2 m_finalPos = MarchManager.Instance.FindSquareMarchTarget(0, true);
            if(m_finalPos == Vector2.one * 10000)
            {
                break;
            }
            if (!m_BlessPoss.Contains(m_finalPos))
            {
                m_BlessPoss.Add(m_finalPos);
            }
            else
            {
                i--;
            }
        }
        for (int i = 0; i < m_BlessPoss.Count; i++)
        {
            yield return new WaitForSeconds(Random.Range(0, 0.2f));
            Vector2 TempTarget = (Vector2)m_BlessPoss[i];
            
            StartCoroutine(Bless(TempTarget));
        }
        yield return new WaitForSeconds(0.5f);
    }
    /// <summary>
    /// Plays the bless burst on the item in the cell and adds 2 to 4 power; Unity's integer
    /// Random.Range excludes its upper bound of 5. An item still at power 1 gets a corner badge
    /// through CornerManager, and any other goes through tryChangePower. The cell is assumed to
    /// hold an item. entrance then replays the drop-in animation at that cell.
    /// </summary>
    private IEnumerator Bless(Vector2 m_pos)
    {
        GameObject m_item1 = ItemPool[Mathf.RoundToInt(m_pos.x), Mathf.RoundToInt(m_pos.y)];
        GameObject m_effect = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, m_item1.transform.position, Quaternion.identity).gameObject;
        m_effect.GetComponent<MultyExPlosionEffect>().setAnimation(new M_Functions.AniamtionAction().bless);
        int AddPower = UnityEngine.Random.Range(2, 5);
        if (m_item1.GetComponent<ItemManager>().m_Power == 1)
        {
            GameObject ic1 = Instantiate(m_Corner, Vector2.zero, Quaternion.identity) as GameObject;
            ic1.GetComponent<CornerManager>().setCorner(m_item1, AddPower);
        }
        else
        {
            m_item1.GetComponent<ItemManager>().tryChangePower(AddPower);
        }
        Instance.entrance(m_item1, m_pos, 0);
        yield return new WaitForSeconds(0.5f);
    }
    /// <summary>
    /// Same as Bless with a fixed +1 power, run immediately instead of as a coroutine.
    /// </summary>
    public void Grow(Vector2 m_pos)
    {
        GameObject m_item1 = ItemPool[Mathf.RoundToInt(m_pos.x), Mathf.RoundToInt(m_pos.y)];
        GameObject m_effect = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, m_item1.transform.position, Quaternion.identity).gameObject;
        m_effect.GetComponent<MultyExPlosionEffect>().setAnimation(new M_Functions.AniamtionAction().bless);
        int AddPower = 1;
        if (m_item1.GetComponent<ItemManager>().m_Power == 1)
        {
            GameObject ic1 = Instantiate(m_Corner, Vector2.zero, Quaternion.identity) as GameObject;
            ic1.GetComponent<CornerManager>().setCorner(m_item1, AddPower);
        }
        else
        {
            m_item1.GetComponent<ItemManager>().tryChangePower(AddPower);
        }
        Instance.entrance(m_item1, m_pos, 0);
    }
    /// <summary>
    /// Adds 1 power to the given item, through a corner badge at power 1 or tryChangePower
    /// otherwise, with no effect or entrance animation.
    /// </summary>
    public void MagicGrassAddPower(GameObject m_item)
    {
        int temp = m_item.GetComponent<ItemManager>().m_Power;
        if (temp == 1)
        {
            GameObject ic1 = Instantiate(m_Corner, Vector2.zero, Quaternion.identity) as GameObject;
            ic1.GetComponent<CornerManager>().setCorner(m_item, 1);
        }
        else
        {
            m_item.GetComponent<ItemManager>().tryChangePower(1);
        }
    }
    public void checkSquare(Vector2 m_pos)
    {
        checkSquare(m_pos, false);
    }
    /// <summary>
    /// Removes one ice layer from the cell's floor: Frozen4 to Frozen3, Frozen3 to Frozen2, Frozen2
    /// to Frozen1, and Frozen1 to Normal. Only the last step also calls tryCollectGoldKeys. Each
    /// step spawns a pooled ice-break effect at the cell, with its animation at 1.5x speed, and
    /// plays the ice sound. A floor in any other state is left as it is, and no effect spawns.
    /// </summary>
    public void checkSquare(Vector2 m_pos, bool isScorched)
    {
        isScorched = false;
        SquareManager m_sqaure = FloorPool[Mathf.RoundToInt(m_pos.x), Mathf.RoundToInt(m_pos.y)];
        Quaternion m_rotation = Quaternion.Euler(0, 180 * M_Functions.RandomInt(2), 0);
        GameObject m_DeaDEffect = null;
        if (m_sqaure.SquareState == M_SquareState.Frozen2)
        {
            
            m_DeaDEffect = PoolMaster.GetInstance().SpawnItem(PoolType.IceBreak, (m_pos - Vector2.one * 4) * UnitScale, m_rotation).gameObject;
            m_DeaDEffect.GetComponent<SkeletonAnimation>().state.SetAnimation(1, "siwang_bing2", false);
            m_DeaDEffect.GetComponent<SkeletonAnimation>().state.TimeScale = 1.5f;
            m_sqaure.setState(M_SquareState.Frozen1);
            LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.CleanIce);
        }
        else if (m_sqaure.SquareState == M_SquareState.Frozen1)
        {
            
            m_DeaDEffect = PoolMaster.GetInstance().SpawnItem(PoolType.IceBreak, (m_pos - Vector2.one * 4) * UnitScale, m_rotation).gameObject;
            m_DeaDEffect.GetComponent<SkeletonAnimation>().state.SetAnimation(1, "siwang_bing1", false);
            m_DeaDEffect.GetComponent<SkeletonAnimation>().state.TimeScale = 1.5f;
            m_sqaure.setState(M_SquareState.Normal);
            m_levelManager.tryCollectGoldKeys();
            LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.CleanIce);
        }
        else if (m_sqaure.SquareState == M_SquareState.Frozen3)
        {
            
            m_DeaDEffect = PoolMaster.GetInstance().SpawnItem(PoolType.IceBreak, (m_pos - Vector2.one * 4) * UnitScale, m_rotation).gameObject;
            m_DeaDEffect.GetComponent<SkeletonAnimation>().state.SetAnimation(1, "siwang_bing2", false);
            m_DeaDEffect.GetComponent<SkeletonAnimation>().state.TimeScale = 1.5f;
            m_sqaure.setState(M_SquareState.Frozen2);
            LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.CleanIce);
        }
        else if (m_sqaure.SquareState == M_SquareState.Frozen4)
        {
            m_DeaDEffect = PoolMaster.GetInstance().SpawnItem(PoolType.IceBreak, (m_pos - Vector2.one * 4) * UnitScale, m_rotation).gameObject;
            m_DeaDEffect.GetComponent<SkeletonAnimation>().state.SetAnimation(1, "siwang_bing2", false);
            m_DeaDEffect.GetComponent<SkeletonAnimation>().state.TimeScale = 1.5f;
            m_sqaure.setState(M_SquareState.Frozen3);
            LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.CleanIce);
        }
        else if (isScorched && m_sqaure.SquareState == M_SquareState.ScorchedPlace)
        {
            
            m_DeaDEffect = PoolMaster.GetInstance().SpawnItem(PoolType.IceBreak, (m_pos - Vector2.one * 4) * UnitScale, m_rotation).gameObject;
            m_DeaDEffect.GetComponent<SkeletonAnimation>().state.SetAnimation(1, "siwang_bing1", false);
            m_DeaDEffect.GetComponent<SkeletonAnimation>().state.TimeScale = 1.5f;
            m_sqaure.setState(M_SquareState.Normal);
            LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.CleanIce);
        }
        // The ice effect goes back to the pool after 0.6 s.
        if (m_DeaDEffect != null)
        {
            StartCoroutine(destroyIceEffect(m_DeaDEffect, 0.6f));
        }
    }
    /// <summary>
    /// Returns the effect to the pool after the delay, unless it has already been destroyed.
    /// </summary>
    IEnumerator destroyIceEffect(GameObject m_ice, float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        if (m_ice != null)
            PoolMaster.GetInstance().DespawnItem(m_ice.transform);
    }
    /// <summary>
    /// Reads the Vector2 in slot 0 of each pair. Only boss hurt positions and BossBlock floors
    /// matter. While the shield is up, each such cell outside the boss's own position damages the
    /// shield. A cell whose lock was just cleaned absorbs the hit and has its mark consumed.
    /// Otherwise the boss is hurt and the loop stops, so one call hurts the boss at most once.
    /// </summary>
    public void checkHurtBoss(ArrayList m_CheckPoses)
    {
        for (int i = 0; i < m_CheckPoses.Count; i++)//消除boss伤害
        {
            Vector2 m_pos1 = (Vector2)((ArrayList)m_CheckPoses[i])[0];
            int x = Mathf.RoundToInt(m_pos1.x);
            int y = Mathf.RoundToInt(m_pos1.y);
            SquareManager m_sqaure = FloorPool[x, y];
            if (m_sqaure.isBossHurtPosition || m_sqaure.SquareState == M_SquareState.BossBlock)
            {
                if (m_levelManager.isBossSheild && !m_sqaure.isBossPosition)
                {
                    m_levelManager.BossBlockHurt();
                }
                else if (m_CleanedLocks.Contains(m_pos1))
                {
                    m_CleanedLocks.Remove(m_pos1);
                }
                else
                {
                    LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Boss_Hurt);
                    m_levelManager.HurtBoss();
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Grants +1 power to normal items of a collectible colour on each cleared cell and its four
    /// neighbours. A shared checked list ensures each cell is granted once per call. Types above 6,
    /// and cells whose lock was just cleaned, affect only their own cell. Outside boss mode the
    /// lock mark is consumed at the same time.
    /// </summary>
    public void CheckMarchBless(ArrayList m_CheckPoses)
    {
        ArrayList m_checkedPos = new ArrayList();
        for (int i = 0; i < m_CheckPoses.Count; i++)
        {
            ArrayList temp = (ArrayList)m_CheckPoses[i];
            Vector2 m_pos = (Vector2)temp[0];
            int n = (int)(((ArrayList)m_CheckPoses[i])[1]);
            int x = Mathf.RoundToInt(m_pos.x);
            int y = Mathf.RoundToInt(m_pos.y);
            DoMarchBless(m_pos, m_checkedPos);
            if (n > 6 || m_CleanedLocks.Contains(m_pos))
            {
                if (!m_levelManager.isModBoss)
                {
                    m_CleanedLocks.Remove(m_pos);
                }
                continue;
            }
            Vector2 m_pos_l = new Vector2(x - 1, y);//左侧方块
            Vector2 m_pos_r = new Vector2(x + 1, y);//右侧方块
            Vector2 m_pos_s = new Vector2(x, y + 1);//上侧方块
            Vector2 m_pos_x = new Vector2(x, y - 1);//下侧方块
            DoMarchBless(m_pos_l, m_checkedPos);
            DoMarchBless(m_pos_r, m_checkedPos);
            DoMarchBless(m_pos_s, m_checkedPos);
            DoMarchBless(m_pos_x, m_checkedPos);
        }
    }
    /// <summary>
    /// Cells outside the board are skipped but still recorded as checked. Contains uses exact
    /// Vector2 equality, so the same cell reached from two cleared neighbours is granted only once.
    /// </summary>
    private void DoMarchBless(Vector2 m_pos, ArrayList m_checkedPos)
    {
        if (!checkOutEdge(m_pos))
        {
            if (!m_checkedPos.Contains(m_pos))
            {
                GameObject m_item = ItemPool[Mathf.RoundToInt(m_pos.x), Mathf.RoundToInt(m_pos.y)];
                if (m_item != null && m_item.GetComponent<ItemManager>().ItemType == M_ItemType.Normal
                    && m_levelManager.checkCollectionColor(m_item.GetComponent<ItemManager>().m_Color) > 0)
                {
                    int AddPower = 1;
                    if (m_item.GetComponent<ItemManager>().m_Power == 1)
                    {
                        GameObject ic1 = Instantiate(m_Corner, Vector2.zero, Quaternion.identity) as GameObject;
                        ic1.GetComponent<CornerManager>().setCorner(m_item, AddPower);
                    }
                    else
                    {
                        m_item.GetComponent<ItemManager>().tryChangePower(AddPower);
                    }
                }
            }
        }
        m_checkedPos.Add(m_pos); ;
    }
    /// <summary>
    /// Grow mode is applied first. Then each cleared cell and its four neighbours take one hit
    /// through tryCleanBlock, with a shared list so no cell is hit twice in one call. Types above
    /// 6, except 13, and cells whose lock was just cleaned hit only their own cell. For a cell at
    /// (0, 3), the left neighbour (-1, 3) is dropped by checkOutEdge inside tryCleanBlock.
    /// </summary>
    public void checkCleanBlock(ArrayList m_CheckPoses)
    {
        if (M_GameData.isModGrow)
        {
            checkGrow(m_CheckPoses);
        }
        ArrayList m_checkedPos = new ArrayList();
        for (int i = 0; i < m_CheckPoses.Count; i++)
        {
            ArrayList temp = (ArrayList)m_CheckPoses[i];
            Vector2 m_pos = (Vector2)temp[0];
            int n = (int)(((ArrayList)m_CheckPoses[i])[1]);
            int x = Mathf.RoundToInt(m_pos.x);
            int y = Mathf.RoundToInt(m_pos.y);
            tryCleanBlock(m_pos, m_checkedPos);
            if ((n > 6 && n != 13) || m_CleanedLocks.Contains(m_pos))
            {
                if (!m_levelManager.isModBoss)
                {
                    m_CleanedLocks.Remove(m_pos);
                }
                continue;
            }
            Vector2 m_pos_l = new Vector2(x - 1, y);//左侧方块
            Vector2 m_pos_r = new Vector2(x + 1, y);//右侧方块
            Vector2 m_pos_s = new Vector2(x, y + 1);//上侧方块
            Vector2 m_pos_x = new Vector2(x, y - 1);//下侧方块
            tryCleanBlock(m_pos_l, m_checkedPos);
            tryCleanBlock(m_pos_r, m_checkedPos);
            tryCleanBlock(m_pos_s, m_checkedPos);
            tryCleanBlock(m_pos_x, m_checkedPos);
        }
    }
    /// <summary>
    /// All or nothing: if any listed cell's floor has grow enabled, setModGrow is applied to every
    /// listed cell; otherwise none changes.
    /// </summary>
    private void checkGrow(ArrayList m_CheckPoses)
    {
        bool m_isGrow = false;
        for (int i = 0; i < m_CheckPoses.Count; i++)
        {
            ArrayList temp = (ArrayList)m_CheckPoses[i];
            Vector2 m_pos = (Vector2)temp[0];
            int x = Mathf.RoundToInt(m_pos.x);
            int y = Mathf.RoundToInt(m_pos.y);
            if (FloorPool[x, y].isModGrow)
            {
                m_isGrow = true;
                break;
            }
        }
        if (m_isGrow)
        {
            for (int i = 0; i < m_CheckPoses.Count; i++)
            {
                ArrayList temp = (ArrayList)m_CheckPoses[i];
                Vector2 m_pos = (Vector2)temp[0];
                int x = Mathf.RoundToInt(m_pos.x);
                int y = Mathf.RoundToInt(m_pos.y);
                FloorPool[x, y].setModGrow();
            }
        }
    }
    /// <summary>
    /// Strips one lock level from the cell. Lock1, Lock2 and Lock3 call CleanLock with 0, 1 and 2
    /// on the cell's "Lock(Clone)" child, play the rope sound and record the cell in
    /// m_CleanedLocks. The call returns true only in those cases. Indices are truncated with an int
    /// cast, so positions must already be whole numbers. The empty catch covers an empty cell when
    /// stopping the five-march dance.
    /// </summary>
    public bool tryCleanLock(Vector2 m_pos)
    {
        bool isCleaned = false;
        if (!checkOutEdge(m_pos))
        {
            int x = (int)m_pos.x;
            int y = (int)m_pos.y;
            SquareManager m_sqaure = FloorPool[x, y];
            switch (m_sqaure.SquareState)
            {
                case M_SquareState.Lock1:
                    LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.CleanRope);
                    isCleaned = true;
                    m_sqaure.cleanLock();
                    FloorPool[x, y].transform.FindChild("Lock(Clone)").GetComponent<LockManager>().CleanLock(0);
                    m_CleanedLocks.Add(m_pos);
                    break;
                case M_SquareState.Lock2:
                    LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.CleanRope);
                    isCleaned = true;
                    m_sqaure.cleanLock();
                    FloorPool[x, y].transform.FindChild("Lock(Clone)").GetComponent<LockManager>().CleanLock(1);
                    m_CleanedLocks.Add(m_pos);
                    break;
                case M_SquareState.Lock3:
                    LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.CleanRope);
                    isCleaned = true;
                    m_sqaure.cleanLock();
                    FloorPool[x, y].transform.FindChild("Lock(Clone)").GetComponent<LockManager>().CleanLock(2);
                    m_CleanedLocks.Add(m_pos);
                    break;
                default:
                    break;
            }
            if (isCleaned)
            {
                try
                {
                    ItemPool[x, y].GetComponent<ItemManager>().StopFiveMarchDance();
                }
                catch { }
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Deals one hit to whatever blocks the cell. Block1 is cleared and the cell emptied. Block2
    /// and Block3 keep the cell occupied by a new stone one level lower. Book3 and Book2 only chip
    /// when an item is present. Book1 removes the book from the board and flies it to its
    /// collection slot when its colour has one. SantaGift calls ClearBlock(0) without changing the
    /// floor. Afterwards a bomb box in the cell is cleared, and the cell is recorded as checked
    /// even when it lies off the board or was already handled.
    /// </summary>
    private void tryCleanBlock(Vector2 m_pos, ArrayList m_checkedPos)
    {
        if (!checkOutEdge(m_pos))
        {
            if (!m_checkedPos.Contains(m_pos))
            {
                int x = (int)m_pos.x;
                int y = (int)m_pos.y;
                SquareManager m_sqaure = FloorPool[x, y];
                switch (m_sqaure.SquareState)
                {
                    case M_SquareState.Block1:
                        m_sqaure.cleanBlock();
                        try
                        {
                            ItemPool[x, y].GetComponent<StoneManager>().ClearBlock(0);
                            ItemPool[x, y] = null;
                        }
                        catch { }
                        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.CleanStone);
                        break;
                    case M_SquareState.Block2:
                        m_sqaure.cleanBlock();
                        try
                        {
                            ItemPool[x, y].GetComponent<StoneManager>().ClearBlock(1);
                        }
                        catch { }
                        // The previous object's ClearBlock call handles its own removal. The new
                        // Block1 stone replaces it in the cell, and Block3 works the same way with
                        // a new Block2 stone.
                        GameObject m_Stone = Instantiate(m_gamePlay.m_Blocks[0], (new Vector2(x - 4, y - 4)) * UnitScale, Quaternion.identity) as GameObject;
                        m_Stone.GetComponent<StoneManager>().SetStone(M_SquareState.Block1);
                        ItemPool[x, y] = m_Stone;
                        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.CleanStone);
                        break;
                    case M_SquareState.Block3:
                        m_sqaure.cleanBlock();
                        try
                        {
                            ItemPool[x, y].GetComponent<StoneManager>().ClearBlock(2);
                        }
                        catch { }
                        GameObject m_Stone1 = Instantiate(m_gamePlay.m_Blocks[0], (new Vector2(x - 4, y - 4)) * UnitScale, Quaternion.identity) as GameObject;
                        m_Stone1.GetComponent<StoneManager>().SetStone(M_SquareState.Block2);
                        ItemPool[x, y] = m_Stone1;
                        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.CleanStone);
                        break;
                    case M_SquareState.Book3:
                        if (ItemPool[x, y] == null) break;
                        m_sqaure.cleanBlock();
                        try
                        {
                            ItemPool[x, y].GetComponent<StoneManager>().ClearBlock(2);
                        }
                        catch { }
                        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.CleanStone);
                        break;
                    case M_SquareState.Book2:
                        if (ItemPool[x, y] == null) break;
                        m_sqaure.cleanBlock();
                        try
                        {
                            ItemPool[x, y].GetComponent<StoneManager>().ClearBlock(1);
                        }
                        catch { }
                        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.CleanStone);
                        break;
                    case M_SquareState.Book1:
                        if (ItemPool[x, y] == null) break;
                        m_sqaure.cleanBlock();
                        // The book object is kept in a local because the cell is nulled inside the
                        // try, and the collection flight below still needs it.
                        GameObject m_item = ItemPool[x, y].gameObject;
                        try
                        {
                            m_item.GetComponent<StoneManager>().ClearBlock(0);
                            ItemPool[x, y] = null;
                        }
                        catch { }
                        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.CleanStone);
                        M_ItemColor m_color = m_item.GetComponent<ItemManager>().m_Color;

                        int index = m_levelManager.checkCollectionColor(m_color);
                        if (index > 0)
                            StartCoroutine(CollectItem(m_item, m_pos, 0, 1, index));
                        break;
                    case M_SquareState.SantaGift:
                        try
                        {
                            ItemPool[x, y].GetComponent<StoneManager>().ClearBlock(0);
                        }
                        catch { }
                        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.CleanStone);
                        break;
                    default:
                        break;
                }
                if (ItemPool[x, y] != null)
                {
                    if (ItemPool[x, y].GetComponent<ItemManager>().ItemType == M_ItemType.BombBox)
                    {
                        try
                        {
                            ItemPool[x, y].GetComponent<ItemManager>().BombClearance();
                            ItemPool[x, y] = null;
                        }
                        catch { }
                        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.CleanStone);
                    }
                }
                //只能在消除之后将冰砖消除
                if (ItemPool[x, y] != null && ItemPool[x, y].GetComponent<ItemManager>().m_Color == M_ItemColor.Color_specail_Scoreched)
                {
                    removeItem(ItemPool[x, y], new Vector2(x, y));
                    ItemPool[x, y] = null;
                }
            }
        }
        m_checkedPos.Add(m_pos);
    }
    /// <summary>
    /// Keeps the item fully visible for visableRatio of destroyTime, then fades its "Item" child
    /// over 90% of the rest and destroys it at the end. Converge passes 0.12 s and 0.3: visible for
    /// 0.036 s, fading for about 0.076 s, destroyed at 0.12 s.
    /// </summary>
    private IEnumerator destroyItem(GameObject m_item, float destroyTime, float visableRatio)
    {
        yield return new WaitForSeconds(destroyTime * visableRatio);
        try
        {
            MyDotweenAdd.FadeTo(m_item.transform.FindChild("Item").gameObject, 0.0f, destroyTime * (1 - visableRatio) * 0.9f, Ease.InQuart);
        }
        catch { }
        yield return new WaitForSeconds(destroyTime * (1 - visableRatio));
        if (m_item != null) Destroy(m_item);
        
    }
    /// <summary>
    /// Breaks ice at m_checkPos before anything else, even when the item is null. A null item
    /// releases one explosionCount right away. Otherwise Converge animates it and, for new items,
    /// releases the count after landing.
    /// </summary>
    public void convergeTo(GameObject m_item, Vector2 m_pos, Vector2 m_checkPos, bool IsNewItem, bool isFiveItem)//物体汇聚
    {
        if (m_levelManager.isMod_Scorched && m_item != null && m_item.GetComponent<ItemManager>().m_Color == M_ItemColor.Color_B)
            checkSquare(m_checkPos, true);
        else
            checkSquare(m_checkPos);
        if (m_item == null)
        {
            m_gamePlay.explosionCount--;
            return;
        }
        StartCoroutine(Converge(m_item, m_pos, IsNewItem, isFiveItem));
    }
    /// <summary>
    /// Hop toward the target cell. The first 0.15 s moves away from the target by 20% of the
    /// horizontal gap and up by 70 minus 10% of the vertical gap. Next the item moves to 70 above
    /// the cell in 0.099 s and drops onto it in 0.12 s. For an item one cell right of its target
    /// with UnitScale 160 and random factor 1, x0 = 32 and y0 = 70. A merged item that is not new
    /// fades away; a new one is rebuilt if needed and then drops or bounces.
    /// </summary>
    private IEnumerator Converge(GameObject m_item, Vector2 m_pos, bool IsNewItem, bool isFiveItem)
    {
        Transform m_ItemTransform = m_item.transform;
        Vector2 m_position = new Vector2(Mathf.RoundToInt(m_pos.x) - 4, Mathf.RoundToInt(m_pos.y) - 4) * UnitScale;
        float temp = Random.Range(0.9f, 1.1f);
        float time = 0.3f;
        int Y0 = 70;
        float y0 = Y0 - (m_position.y - m_ItemTransform.localPosition.y) * 0.1f * temp, x0 = -(m_position.x - m_ItemTransform.localPosition.x) * 0.2f * temp;
        m_ItemTransform.DOLocalMove(new Vector3(m_ItemTransform.localPosition.x + x0, m_ItemTransform.localPosition.y + y0, m_ItemTransform.position.z), time * 0.5f).SetEase(Ease.OutSine);
        m_ItemTransform.DOScale(1.3f, time * 0.3f).SetEase(Ease.InOutExpo);
        yield return new WaitForSeconds(time * 0.5f);
        if (m_item != null)
        {
            m_ItemTransform.DOLocalMove(new Vector3(m_position.x, (m_position.y + Y0), m_ItemTransform.position.z), time * 0.33f).SetEase(Ease.InSine);
            yield return new WaitForSeconds(time * 0.33f);
            if (m_item != null)
            {
                m_ItemTransform.DOLocalMove(new Vector3(m_position.x, m_position.y, m_ItemTransform.position.z), time * 0.4f).SetEase(Ease.InSine);
                m_ItemTransform.DOScale(1, time*0.4f).SetEase(Ease.InSine);
                if (IsNewItem)
                {
                    yield return new WaitForSeconds(time * 0.4f);
                    if (m_item != null)
                    {
                        // Five-item results, except the three dragon colours, are replaced by
                        // CreateFiveItem. Square and cross marches are replaced by fresh objects
                        // of their type in the same colour. The local transform is refreshed
                        // because the old object was destroyed.
                        if (isFiveItem)
                        {
                            if (m_item.GetComponent<ItemManager>().m_Color != M_ItemColor.Color_Dragon1
                                && m_item.GetComponent<ItemManager>().m_Color != M_ItemColor.Color_Dragon2
                                && m_item.GetComponent<ItemManager>().m_Color != M_ItemColor.Color_Dragon3)
                            {
                                Destroy(m_item);
                                m_item = m_gamePlay.CreateFiveItem(m_pos);
                                m_ItemTransform = m_item.transform;
                                m_ItemTransform.localScale = Vector2.one * 1f;
                            }
                        }
                        else if (m_item.GetComponent<ItemManager>().ItemType == M_ItemType.SquareMarch)
                        {
                            M_ItemColor TempColor = m_item.GetComponent<ItemManager>().m_Color;
                            Destroy(m_item);
                            m_item = m_gamePlay.CreateSquareItem(m_pos, TempColor);
                            m_ItemTransform = m_item.transform;
                            m_ItemTransform.localScale = Vector2.one * 1f;
                        }
                        else if (m_item.GetComponent<ItemManager>().ItemType == M_ItemType.CrossMarch)
                        {
                            M_ItemColor TempColor = m_item.GetComponent<ItemManager>().m_Color;
                            Destroy(m_item);
                            m_item = m_gamePlay.CreateCrossItem(m_pos, TempColor);
                            m_ItemTransform = m_item.transform;
                            m_ItemTransform.localScale = Vector2.one * 1f;
                        }
                        m_gamePlay.explosionCount--;
                        // If the cell below is empty and its floor allows movement, the new item
                        // takes an explosionCount again and drops through MultyItemDrop2 along
                        // GetMovePath2's path, and its own cell is emptied. Otherwise it bounces
                        // 80 above the cell, scales to 1.5 and back, and punches.
                        if (m_pos.y - 1 >= 0 && ItemPool[Mathf.RoundToInt(m_pos.x), Mathf.RoundToInt(m_pos.y - 1)] == null
                            && FloorPool[Mathf.RoundToInt(m_pos.x), Mathf.RoundToInt(m_pos.y - 1)].CanMove)
                        {
                            int posX = Mathf.RoundToInt(m_pos.x);
                            int posY = Mathf.RoundToInt(m_pos.y);
                            Vector3[] m_temp = m_gamePlay.GetMovePath2(posX, posY, false);
                            m_gamePlay.explosionCount++;
                            StartCoroutine(m_gamePlay.MultyItemDrop2(ItemPool[posX, posY], new Vector2(posX, posY), m_temp, 0.2f));
                            ItemPool[posX, posY] = null;
                        }
                        else
                        {
                            m_ItemTransform.DOMove(new Vector3(m_position.x, (m_position.y + Y0 + 10), m_ItemTransform.position.z), time * 0.5f).SetEase(Ease.OutSine);
                            m_ItemTransform.DOScale(1.5f, time * 0.5f).SetEase(Ease.OutSine);
                            yield return new WaitForSeconds(time * 0.5f);
                            if (m_ItemTransform != null)
                            {
                                m_ItemTransform.DOMove(new Vector3(m_position.x, m_position.y, m_ItemTransform.position.z), time * 0.6f).SetEase(Ease.InSine);
                                m_ItemTransform.DOScale(1, time * 0.6f).SetEase(Ease.InSine);
                                yield return new WaitForSeconds(time * 0.6f);
                                if (m_item != null)
                                {
                                    m_item.GetComponent<ItemManager>().Punch(0);
                                    yield return new WaitForSeconds(time * 0.6f);
                                }
                            }
                        }
                    }
                }
                else
                {
                    StartCoroutine(destroyItem(m_item, time * 0.4f, 0.3f));
                }
                // Same settle condition as at the end of squareMarchEffect, without raising
                // isSquareMarchCheck.
                M_GameState m_state = m_gamePlay.m_gameState;
                if (m_state == M_GameState.playing || m_state == M_GameState.waitToPlay ||
                    (m_state == M_GameState.waitToCheck && !MarchManager.Instance.checkMatch(false)) ||
                    (m_state == M_GameState.checkAndChange && !MarchManager.Instance.checkMatch(false)) ||
                m_state == M_GameState.justWait && m_gamePlay.m_wholeMarch.Count < 1)

                {
                    m_gamePlay.isCheckedPlaying = false;
                    m_gamePlay.m_gameState = M_GameState.waitToCreateNew;
                }
            }
        }
        // Half a second later, the sorting layer is set from the row, computed as y / 160 + 4;
        // localPosition.y = 320 gives row 6.
        yield return new WaitForSeconds(0.5f);
        if (m_item != null)
            M_Functions.SetItemLayer(m_item, Mathf.RoundToInt(m_item.transform.localPosition.y / 160f + 4), m_item.GetComponent<ItemManager>().ItemType);
    }
    private void initDeadEffect()
    {
        StartCoroutine(_initDeadEffect());
    }

    /// <summary>
    /// Spawns one pooled death effect at (0, 2000) and sets each death animation name on its own
    /// track, 1 through 14, one frame apart, first the plain names and then the "2" variants,
    /// before destroying the object.
    /// </summary>
    private IEnumerator _initDeadEffect()
    {
        GameObject m_DeaDEffect = PoolMaster.GetInstance().SpawnItem(PoolType.ItemDeadEffect, Vector2.up * 2000, Quaternion.identity).gameObject;
        string NameIndex = string.Empty;
        int index = 1;
        string m_animationName = "siwang_lan" + NameIndex;
        m_DeaDEffect.GetComponent<SkeletonAnimation>().state.SetAnimation(index++, m_animationName, false);
        yield return 0;
        m_animationName = "siwang_lv" + NameIndex;
        m_DeaDEffect.GetComponent<SkeletonAnimation>().state.SetAnimation(index++, m_animationName, false);
        yield return 0;
        m_animationName = "siwang_cheng" + NameIndex;
        m_DeaDEffect.GetComponent<SkeletonAnimation>().state.SetAnimation(index++, m_animationName, false);
        yield return 0;
        m_animationName = "siwang_hong" + NameIndex;
        m_DeaDEffect.GetComponent<SkeletonAnimation>().state.SetAnimation(index++, m_animationName, false);
        yield return 0;
        m_animationName = "siwang_zi" + NameIndex;
        m_DeaDEffect.GetComponent<SkeletonAnimation>().state.SetAnimation(index++, m_animationName, false);
        yield return 0;
        m_animationName = "siwang_huang" + NameIndex;
        m_DeaDEffect.GetComponent<SkeletonAnimation>().state.SetAnimation(index++, m_animationName, false);
        yield return 0;
        m_animationName = "siwang_huang" + NameIndex;
        m_DeaDEffect.GetComponent<SkeletonAnimation>().state.SetAnimation(index++, m_animationName, false);
        yield return 0;
        NameIndex = "2";
        m_animationName = "siwang_lan" + NameIndex;
        m_DeaDEffect.GetComponent<SkeletonAnimation>().state.SetAnimation(index++, m_animationName, false);
        yield return 0;
        m_animationName = "siwang_lv" + NameIndex;
        m_DeaDEffect.GetComponent<SkeletonAnimation>().state.SetAnimation(index++, m_animationName, false);
        yield return 0;
        m_animationName = "siwang_cheng" + NameIndex;
        m_DeaDEffect.GetComponent<SkeletonAnimation>().state.SetAnimation(index++, m_animationName, false);
        yield return 0;
        m_animationName = "siwang_hong" + NameIndex;
        m_DeaDEffect.GetComponent<SkeletonAnimation>().state.SetAnimation(index++, m_animationName, false);
        yield return 0;
        m_animationName = "siwang_zi" + NameIndex;
        m_DeaDEffect.GetComponent<SkeletonAnimation>().state.SetAnimation(index++, m_animationName, false);
        yield return 0;
        m_animationName = "siwang_huang" + NameIndex;
        m_DeaDEffect.GetComponent<SkeletonAnimation>().state.SetAnimation(index++, m_animationName, false);
        yield return 0;
        m_animationName = "siwang_huang" + NameIndex;
        m_DeaDEffect.GetComponent<SkeletonAnimation>().state.SetAnimation(index++, m_animationName, false);
        yield return 0;
        Destroy(m_DeaDEffect);
    }
    /// <summary>
    /// Shuffles every normal item on a movable floor among the same set of cells. After 0.05 s the
    /// items are lifted out of ItemPool, with their original cells remembered, and the method waits
    /// 0.4 s. A random remaining cell is then paired with an independently chosen random remaining
    /// item until none are left, so an item can land back on its own cell. After (0.5 + 0.6 + 0.8)
    /// * 1.1 = 2.09 s the game moves to waitToCreateNew with waitTime reset.
    /// </summary>
    public IEnumerator ResetAllItemsPosition()
    {
        yield return new WaitForSeconds(0.05f);
        ArrayList m_unUsedPos = new ArrayList();
        ArrayList m_unResetItemPairs = new ArrayList();
        int unRestItems = 0;
        for (int i = 0; i < 9; i++)
        {
            for (int j = 0; j < 9; j++)
            {
                if (ItemPool[i, j] != null && ItemPool[i, j].GetComponent<ItemManager>().ItemType == M_ItemType.Normal)
                {
                    if (FloorPool[i, j].CanMove)
                    {
                        m_unUsedPos.Add(new Vector2(i, j));
                        unRestItems++;
                        ArrayList tempPair = new ArrayList();
                        tempPair.Add(ItemPool[i, j]);
                        ItemPool[i, j] = null;
                        tempPair.Add(i);
                        tempPair.Add(j);
                        m_unResetItemPairs.Add(tempPair);
                    }
                }
            }
        }
        float moveUpTime = 0.5f, holdTime = 0.4f, moveDownTime = 0.8f;
        yield return new WaitForSeconds(holdTime);
        // The lists shrink together and unRestItems tracks their shared length, so both random
        // indices always stay in range.
        while (unRestItems > 0)
        {
            float temp = UnityEngine.Random.Range(0.9f, 1.1f);
            int eq1 = M_Functions.RandomInt(unRestItems);
            int eq2 = M_Functions.RandomInt(unRestItems);
            Vector2 finalPosition = (Vector2)m_unUsedPos[eq1];
            m_unUsedPos.RemoveAt(eq1);
            ArrayList tempPair = (ArrayList)m_unResetItemPairs[eq2];
            m_unResetItemPairs.RemoveAt(eq2);
            StartCoroutine(moveForResetItem((GameObject)tempPair[0],
                (int)tempPair[1], (int)tempPair[2], temp, moveUpTime, holdTime, moveDownTime, finalPosition));
            unRestItems--;
        }
        float wholeTime = (moveUpTime + holdTime * 1.5f + moveDownTime) * 1.1f;
        yield return new WaitForSeconds(wholeTime);
        m_gamePlay.m_gameState = M_GameState.waitToCreateNew;
        m_gamePlay.waitTime = 0f;
    }
    /// <summary>
    /// Per-item reshuffle after a random delay of up to 0.3 s. The item rises toward the board
    /// centre to half its grid offset times a random 0.6 to 1.4, with z = -50 and scale 1.5, then
    /// spins. Halfway through the hold it is written into its new cell and moves there with z = row
    /// - 9, then wobbles. For an item at (0, 8) with UnitScale 160 and factor 1, the lift point is
    /// (-320, 320); a final cell (3, 2) lands at (-160, -320, -7).
    /// </summary>
    private IEnumerator moveForResetItem(GameObject m_item, int x, int y, float temp, float moveUpTime, float holdTime, float moveDownTime, Vector2 finalPosition)
    {
        Transform m_ItemTransform = m_item.transform;
        float temp2 = UnityEngine.Random.Range(0.6f, 1.4f);
        yield return new WaitForSeconds(UnityEngine.Random.Range(0.0f, 0.3f));
        m_ItemTransform.DOLocalMove(new Vector3((x - 4) * UnitScale / 2 * temp2, (y - 4) * UnitScale / 2 * temp2, -50), moveUpTime * temp).SetEase(Ease.InQuad);
        m_ItemTransform.DOScale(1.5f, moveUpTime * temp).SetEase(Ease.InOutBack);
        yield return new WaitForSeconds(moveUpTime * 0.8f * temp);
        m_ItemTransform.DOPunchRotation(new Vector3(0, 0, 180 * UnityEngine.Random.Range(-1f, 1f)), holdTime * 1.5f * temp, vibrato: 10, elasticity: 1f);
        yield return new WaitForSeconds(holdTime * 0.5f * temp);
        // The cell is claimed before the move tween starts, so from this point the board sees the
        // item at its new cell while it is still flying.
        ItemPool[Mathf.RoundToInt(finalPosition.x), Mathf.RoundToInt(finalPosition.y)] = m_item;
        m_ItemTransform.DOLocalMove(new Vector3((finalPosition.x - 4) * UnitScale, (finalPosition.y - 4) * UnitScale, finalPosition.y - 9), moveUpTime * temp).SetEase(Ease.InOutQuint);
        m_ItemTransform.DOScale(1.0f, moveUpTime * temp).SetEase(Ease.InOutQuint);
        yield return new WaitForSeconds(moveDownTime * temp);
        m_ItemTransform.DOPunchRotation(new Vector3(
            10 * (M_Functions.RandomInt(2) - 1) * UnityEngine.Random.Range(1.6f, 2.4f), 
            10 * (M_Functions.RandomInt(2) - 1) * UnityEngine.Random.Range(1.6f, 2.4f),  
            m_ItemTransform.eulerAngles.z), 
            holdTime * temp / 2, 
            vibrato: 10, 
            elasticity: 1f);
    }
    /// <summary>
    /// Bounce for a rejected swap: each item moves partway toward the other in 0.1 s and returns in
    /// 0.1 s. Input is blocked with justWait and the pending exchange list is cleared. item1
    /// normally rises 40 and scales to 1.25. When item1 is more than 50 above item2 it rises 30,
    /// and when it is more than 50 below it rises 0, both with scale 1.3. For item1 at (0, 0) and
    /// item2 at (160, 0), item1 goes to (96, 40) and item2 to (40, 0).
    /// </summary>
    public IEnumerator swapFailed(GameObject item1, GameObject item2)
    {
        m_gamePlay.m_gameState = M_GameState.justWait;
        m_gamePlay.m_SortExchange.Clear();
        Vector3 Pos1 = item1.transform.localPosition;
        Vector3 Pos2 = item2.transform.localPosition;
        int temp = 40;
        float m_scale = 1.25f;
        if (Pos1.y - Pos2.y > 50)
        {
            temp = 30;
            m_scale = 1.3f;
        }
        else if (Pos2.y - Pos1.y > 50)
        {
            temp = 0;
            m_scale = 1.3f;
        }
        float time = 0.1f;
        item1.transform.DOLocalMove(new Vector3((Pos1.x * 2 + Pos2.x * 3) / 5, (Pos1.y + Pos2.y * 3) / 4 + temp, Pos1.z - 10), time).SetEase(Ease.OutSine);
        item1.transform.DOScale(m_scale, time).SetEase(Ease.OutSine);
        item2.transform.DOLocalMove(new Vector3((Pos1.x * 3 + Pos2.x) / 4, (Pos1.y * 3 + Pos2.y) / 4, item2.transform.localPosition.z), time).SetEase(Ease.OutSine);
        yield return new WaitForSeconds(time);
        item1.transform.DOLocalMove(new Vector3(Pos1.x, Pos1.y, Pos1.z), time).SetEase(Ease.InSine);
        item1.transform.DOScale(1f, time).SetEase(Ease.InSine);
        item2.transform.DOLocalMove(new Vector3(Pos2.x, Pos2.y, item2.transform.localPosition.z), time).SetEase(Ease.InSine);
        yield return new WaitForSeconds(time);
        // Only after both return moves have finished are swapping and play allowed again.
        m_gamePlay.isSwapItem = false;
        m_gamePlay.m_gameState = M_GameState.waitToPlay;
    }
    public void DragonCollect(GameObject m_item, float time)
    {
        StartCoroutine(m_DragonCollect(m_item, time));
    }
    /// <summary>
    /// After the given delay, flies a dragon to collection slot 1 over 1 s and credits 1 to that
    /// slot. At 0.25 s it starts growing to 1.2, at 0.4 s its "Item/Dragon" mesh moves to sorting
    /// order 300, at 0.7 s it shrinks back, and at 1.0 s the collection is credited, the end sound
    /// plays and the item is destroyed.
    /// </summary>
    private IEnumerator m_DragonCollect(GameObject m_item, float time)
    {
        m_item.GetComponent<ItemManager>().waitFlying(true);
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.SpecialItemDrop_Start);
        int index = 1;
        yield return new WaitForSeconds(time);
        Vector3[] m_coclectPaths = new Vector3[4];
        m_coclectPaths[0] = m_item.transform.localPosition;
        Vector2 m_finalPos = m_levelManager.m_CollectionPos1;
        m_coclectPaths[3] = m_finalPos;

        int towards = 1;
        if (m_item.transform.position.x > 0) towards = -1;
        // An item right of the world origin swings left: point 1 is 200 to the left plus a random
        // shift, at one seventh of the rise toward the slot, and point 2 is another 160 left, at
        // half the rise.
        if (towards == -1)
        {
            float temp1 = UnityEngine.Random.Range(-100, 100) * 0.6f;
            float temp2 = UnityEngine.Random.Range(-100, 100) * 0.4f;
            m_coclectPaths[1] = new Vector2(m_coclectPaths[0].x + 200 * towards + temp1, (m_coclectPaths[0].y * 6 + m_levelManager.m_CollectionPos1.y) / 7);
            m_coclectPaths[2] = new Vector2(m_coclectPaths[1].x + 160 * towards + temp1, (m_coclectPaths[0].y + m_levelManager.m_CollectionPos1.y) / 2);
        }
        else
        {
            // Otherwise vec is the slot offset divided by 2 + √3, and its angle is compared with
            // 55 degrees. The bend uses sin and cos of (angle - 55), times |vec| √2, with 50 added
            // to the height. For vec = (100, 100): angle 45, turnAngle -10, height about -34.7 +
            // 50 = 15.3, length about 197. Point 1 is then the start plus 0.4 to 0.5 of (197,
            // 15.3), and point 2 adds vec times 0.9 to 1.1.
            Vector2 vec = new Vector2((m_coclectPaths[3].x - m_coclectPaths[0].x) / (2 + Mathf.Sqrt(3)), (m_coclectPaths[3].y - m_coclectPaths[0].y) / (2 + Mathf.Sqrt(3)));
            float angle = Mathf.Atan(vec.y / vec.x) * 180 / Mathf.PI;
            float distance = vec.magnitude;
            bool minus = false;
            if (angle < 55)
            {
                minus = true;
            }
            float turnAngle = angle - 55;
            float turnHeight = Mathf.Abs(Mathf.Sin(turnAngle / 180 * Mathf.PI)) * distance * Mathf.Sqrt(2);
            turnHeight = minus ? -turnHeight : turnHeight;
            turnHeight = turnHeight + 50;
            float turnLength = Mathf.Abs(Mathf.Cos(turnAngle / 180 * Mathf.PI)) * distance * Mathf.Sqrt(2);
            m_coclectPaths[1] = m_coclectPaths[0] + new Vector3(turnLength, turnHeight) * Random.Range(0.4f, 0.5f);
            m_coclectPaths[2] = m_coclectPaths[1] + (Vector3)vec * Random.Range(0.9f, 1.1f);
        }


        float flyTime = 1.0f;
        m_item.transform.DOPath(m_coclectPaths, flyTime, PathType.CatmullRom, PathMode.Full3D).SetEase(Ease.InQuad);
        yield return new WaitForSeconds(flyTime * 0.25f);
        m_item.transform.DOScale(1.2f, flyTime * 0.35f).SetEase(Ease.InCirc);
        yield return new WaitForSeconds(flyTime * 0.15f);
        m_item.transform.FindChild("Item").FindChild("Dragon").GetComponent<MeshRenderer>().sortingOrder = 300;
        yield return new WaitForSeconds(flyTime * 0.30f);
        m_item.transform.DOScale(1f, flyTime * 0.30f);
        yield return new WaitForSeconds(flyTime * 0.30f);
        m_levelManager.AddCollection(index, 1);
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.SpecialItemDrop_End);
        Destroy(m_item);
    }
    public void SpecialCollect(GameObject m_item, float time)
    {
        StartCoroutine(m_SpecialCollect(m_item, time));
    }
    /// <summary>
    /// Flies a special item or magic bottle to its target. Colours up to 100 are special items and
    /// lower m_specailItemInGame. Colours above 100 are bottles: they lower m_MagicBottleInGame and
    /// map back to a normal colour by subtracting 100. Special items credit their power to slot 1,
    /// 2 or 3 by colour, or fly to the hero position. Bottles instead queue five cells of their
    /// colour for tryPC.
    /// </summary>
    private IEnumerator m_SpecialCollect(GameObject m_item, float time)
    {
        Transform m_ItemTransform = m_item.transform;
        m_item.GetComponent<ItemManager>().waitFlying(true);
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.SpecialItemDrop_Start);
        bool isPC = false;
        if (m_item.GetComponent<ItemManager>().m_Color <= (M_ItemColor)100)
        {
            m_levelManager.m_specailItemInGame--;
        }
        else
        {
            m_levelManager.m_MagicBottleInGame--;
            isPC = true;
        }
        int index = 1;
        yield return new WaitForSeconds(time);
        Vector3[] m_coclectPaths = new Vector3[4];
        m_coclectPaths[0] = m_ItemTransform.localPosition;
        // Point 1 drops 200 below the start, moves a tenth of the way toward x = 640 and shifts z
        // by -25. Point 2 sits 700 above point 1, halfway across to the target.
        m_coclectPaths[1] = m_coclectPaths[0] + new Vector3((640f - m_coclectPaths[0].x) / 10, -200, -25);
        Vector2 m_finalPos = m_levelManager.m_CollectionPos1;
        if (m_item.GetComponent<ItemManager>().m_Color == M_ItemColor.Color_specail_Pos2)
        {
            m_finalPos = m_levelManager.m_CollectionPos2;
            index = 2;
        }
        else if (m_item.GetComponent<ItemManager>().m_Color == M_ItemColor.Color_specail_Pos1)
        {
            m_finalPos = m_levelManager.m_CollectionPos1;
        }
        else if (m_item.GetComponent<ItemManager>().m_Color == M_ItemColor.Color_specail_Pos3)
        {
            m_finalPos = m_levelManager.m_CollectionPos3;
            index = 3;
        }
        else
        {
            m_levelManager.UpdateCollectPos();
            m_finalPos = m_levelManager.m_HeroCollectPos;
        }
        m_coclectPaths[3] = m_finalPos;
        m_coclectPaths[2] = new Vector2(m_coclectPaths[1].x * 0.5f + m_coclectPaths[3].x * 0.5f, m_coclectPaths[1].y + 700);

        // Flight time is 0.6 + 0.4 * (1 - row / 9), with the row computed as y / 160 + 4: y = -640
        // (row 0) gives 1.0 s and y = 640 (row 8) about 0.644 s. The same row selects the easing
        // curve, clamped to 0..8.
        float flyTime = 0.6f + 0.4f * (1f - (m_coclectPaths[0].y / 160f + 4f) / 9f);
        m_item.transform.FindChild("Item").GetComponent<MeshRenderer>().sortingOrder = 250 + M_Functions.RandomInt(20);
        int towards = M_Functions.RandomInt(2) * 2 - 1;
        m_ItemTransform.DOPunchRotation(new Vector3(0, 0, -(M_Functions.RandomInt(56) + 10) * towards), flyTime * 0.5f, 1, 1).OnComplete(delegate ()
        {
            m_ItemTransform.DORotate(new Vector3(0, 0, 40), flyTime * 0.5f).SetEase(Ease.OutSine);
        });
        int height = 8 - Mathf.RoundToInt(m_coclectPaths[0].y / 160f + 4);
        height = Mathf.Max(height, 0);
        height = Mathf.Min(height, 8);
        m_ItemTransform.DOPath(m_coclectPaths, flyTime, PathType.CatmullRom, PathMode.Full3D).SetEase(m_CocllectCurves[height]);
        yield return new WaitForSeconds(flyTime * 0.5f);
        m_item.transform.FindChild("Item").GetComponent<MeshRenderer>().sortingOrder = 250 + M_Functions.RandomInt(20);

        yield return new WaitForSeconds(flyTime * 0.5f);
        if (!isPC)
        {
            m_levelManager.AddCollection(index, m_item.GetComponent<ItemManager>().m_Power);
            LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.SpecialItemDrop_End);
        }
        else
        {
            LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.CollectPCItem);
            M_ItemColor m_color = (M_ItemColor)((int)m_item.GetComponent<ItemManager>().m_Color - 100);
            ArrayList m_Poses = new ArrayList();
            // Five cells of the bottle's colour are chosen, and each choice is passed the cells
            // picked so far. The cells and the colour are queued as one entry in m_PCLists, and
            // TryDoPC runs at once only while the game is in the playing state.
            int n = 5;
            for (int i = 0; i < n; i++)
            {
                Vector2 m_pos = MarchManager.Instance.FindColorTarget(m_color, m_Poses, true);
                m_Poses.Add(m_pos);
            }
            ArrayList m_PCElement = new ArrayList();
            m_PCElement.Add(m_Poses);
            m_PCElement.Add((int)m_color);
            m_levelManager.m_PCLists.Add(m_PCElement);
            if (m_gamePlay.m_gameState == M_GameState.playing)
            {
                m_levelManager.TryDoPC();
            }
        }
        Destroy(m_item);
    }
    public void tryPC(ArrayList m_Poses, int color)
    {
        tryPC(m_Poses, color, Vector2.zero);
    }
    /// <summary>
    /// For each target cell, spawns an item of the given colour (1-based into m_Items) at
    /// PCPositon, enlarged 1.5x and parented to the gameplay object. It flies along an arc whose
    /// middle sits 70% of the way to the cell and 400 higher. Flight time is 0.2 * distance / 500 +
    /// 0.1, so 1000 units take 0.5 s. On landing, the old item in the cell goes through removeItem,
    /// the new one takes the cell at z = row - 9 and plays its entrance.
    /// </summary>
    public void tryPC(ArrayList m_Poses, int color, Vector2 PCPositon)
    {
        ArrayList m_items = new ArrayList();
        float time = 0.5f;
        for (int i = 0; i < m_Poses.Count; i++)
        {
            Vector2 m_pos = (Vector2)m_Poses[i];
            m_levelManager.UpdateCollectPos();
            GameObject m_item = Instantiate(m_levelManager.m_Items[color - 1], PCPositon, Quaternion.identity) as GameObject;
            m_item.transform.localScale *= 1.5f;
            m_item.transform.parent = m_gamePlay.transform;
            m_item.transform.FindChild("Item").GetComponent<SpriteRenderer>().sortingOrder = 200;
            m_items.Add(m_item);
            Vector3[] path = new Vector3[3];
            path[0] = m_item.transform.localPosition;
            path[2] = (m_pos - Vector2.one * 4) * UnitScale;
            path[1] = path[0] * 0.3f + path[2] * 0.7f + new Vector3(0, 400, 0);
            time = 0.2f * ((path[2] - path[0]).magnitude / 500) + 0.1f;
            m_item.transform.DOPath(path, time, PathType.CatmullRom, PathMode.Full3D).SetEase(Ease.InSine).OnComplete(delegate ()
            {
                removeItem(ItemPool[(int)m_pos.x, (int)m_pos.y], m_pos);
                Vector3 m_transfPos = m_item.transform.localPosition;
                m_item.transform.FindChild("Item").GetComponent<SpriteRenderer>().sortingOrder = 100;
                m_transfPos.z = -9 + m_pos.y;
                m_item.transform.localPosition = m_transfPos;
                ItemPool[(int)m_pos.x, (int)m_pos.y] = m_item;
                StartCoroutine(ItemEntrance(m_item, m_pos, 0f, false));
            });
            StartCoroutine(ScalePCItem(m_item, time));
        }
    }
    /// <summary>
    /// Plays the drop-in animation for an item already assigned to a cell, after an optional delay.
    /// </summary>
    public void entrance(GameObject m_item, Vector2 m_pos, float time)
    {
        StartCoroutine(ItemEntrance(m_item, m_pos, time, false));
    }
    public void entrance(GameObject m_item, Vector2 m_pos, float time, bool isPreItem)
    {
        StartCoroutine(ItemEntrance(m_item, m_pos, time, isPreItem));
    }
    /// <summary>
    /// Activates the item first, which matters for clones created inactive. It then rises to 80
    /// above the cell (96 for a pre-item) at z = -50 and scale 1.5 in 0.15 s, and drops to the cell
    /// at z = row - 9 in 0.18 s. If the floor is locked, a new lock object with the floor's lock
    /// state is created and parented to the floor square. The item then punches.
    /// </summary>
    private IEnumerator ItemEntrance(GameObject m_item, Vector2 m_pos, float time0, bool isPreItem)
    {
        if (time0 > 0) yield return new WaitForSeconds(time0);
        m_item.SetActive(true);
        float time = 0.3f;
        float m_Scale = 1f;
        if (isPreItem)
        {
            m_Scale = 1.2f;
        }
        Vector2 m_position = new Vector2(Mathf.RoundToInt(m_pos.x) - 4, Mathf.RoundToInt(m_pos.y) - 4) * UnitScale;
        MyDotweenAdd.FadeTo(m_item, 0f, time * 0.5f, Ease.OutSine);
        m_item.transform.DOLocalMove(new Vector3(m_position.x, (m_position.y + 80f * m_Scale), -50), time * 0.5f).SetEase(Ease.OutSine);
        m_item.transform.DOScale(1.5f, time * 0.5f).SetEase(Ease.OutSine);
        yield return new WaitForSeconds(time * 0.5f);
        if (m_item != null)
        {
            m_item.transform.DOLocalMove(new Vector3(m_position.x, m_position.y, -9 + m_pos.y), time * 0.6f).SetEase(Ease.InSine);
            m_item.transform.DOScale(1.0f, time * 0.6f).SetEase(Ease.InSine);
            yield return new WaitForSeconds(time * 0.6f);
            bool IsLock = false;
            switch (FloorPool[(int)m_pos.x, (int)m_pos.y].SquareState)
            {
                case M_SquareState.Lock1:
                    IsLock = true;
                    break;
                case M_SquareState.Lock2:
                    IsLock = true;
                    break;
                case M_SquareState.Lock3:
                    IsLock = true;
                    break;
                default:
                    break;
            }
            if (IsLock)
            {
                GameObject m_Lock = Instantiate(m_gamePlay.m_Blocks[1], new Vector2((int)m_pos.x - 4, (int)m_pos.y - 4) * UnitScale, Quaternion.identity) as GameObject;
                m_Lock.GetComponent<LockManager>().SetLock(FloorPool[(int)m_pos.x, (int)m_pos.y].SquareState, true);
                m_Lock.transform.parent = FloorPool[(int)m_pos.x, (int)m_pos.y].transform;
            }
            if (m_item != null)
            {
                m_item.GetComponent<ItemManager>().Punch(0);
            }
            yield return new WaitForSeconds(time * 0.6f);
        }
    }
    /// <summary>
    /// From() makes the rotation start at a random 90 to 179 degrees, either sign, and tween back
    /// to the current angle. The item scales to 2 over the first 40% of the flight and back to 1
    /// from 60%, so both finish with the flight.
    /// </summary>
    private IEnumerator ScalePCItem(GameObject m_item, float time)
    {
        Transform m_ItemTransform = m_item.transform;
        m_ItemTransform.DORotate(new Vector3(0, 0, Random.Range(90, 180) * (Random.Range(0, 2) * 2 - 1)), time).From();
        m_ItemTransform.DOScale(2f, time * 0.4f);
        yield return new WaitForSeconds(time * 0.6f);
        m_ItemTransform.DOScale(1f, time * 0.4f);
    }
}
