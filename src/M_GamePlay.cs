/*
 * Runs one level of a 9×9 match board in Unity: it builds floors and items, turns clicks and drags
 * into swaps, fires the resulting explosions and special items, and refills the board by dropping
 * items. Update drives a state machine on m_gameState: a kept swap moves to waitToCheck,
 * checkMatch hands a match to destroyAndCreatNewItems, explosion coroutines raise and lower
 * explosionCount, and waitToCreateNew starts CreateNewItems only once that count is back to zero.
 * CreateNewItems then returns to waitToCheck, and the cycle repeats until nothing matches.
 * ItemPool, FloorPool and ItemIndex are indexed [column,row] with row 0 at the bottom, and cell i
 * sits at local (i − 4) × UnitScale.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using Spine.Unity;


/// <summary>
/// Board controller for one level. Awake stores the last awakened instance in the static Instance.
/// The pools, lists and flags below are public so code outside this class can read and change them
/// while a turn runs; MarchManager's results arrive in the shared match lists declared here.
/// </summary>
public class M_GamePlay : MonoBehaviour
{
	//游戏场景初始化
    public static M_GamePlay Instance = null;
    
    //预制件列表
    public GameObject[] m_Floors; //地板
    /// <summary>
    /// Roles as used in this class: [0] is the looping effect parented under four-march and cross
    /// items; [1] is spawned for preload kind 1, pre-item 3 and CreateFiveItem; [2] for preload
    /// kind 5, pre-item 0, CreateSquareItem and magic-bottle bats; [3] for preload kind 2 and
    /// CreateCrossItem. Reordering the array changes all of these at once.
    /// </summary>
    public GameObject[] m_MultyItems;//元件各种法阵生成
    /// <summary>
    /// [0] is the collectible built by initFloor, preload kind 6 and random spawns in
    /// CreateNewItems; [1] is created by preload kind 13, which also turns on the level's dragon
    /// mode.
    /// </summary>
    public GameObject[] m_SpecialItems;//元件
    /// <summary>
    /// [0] is the stone for map codes 2–4 and preload kind 7, [2] the stone for codes 22–24, [3]
    /// the SantaGift, [4] the bomb box and [5] the magic bottle.
    /// </summary>
    public GameObject[] m_Blocks;//木桩
    /// <summary>
    /// Spine lightning prefab: its looping animation is hung on items hit by five-march bolts or
    /// marked by a magic bottle, and it is spawned as the burst for explosion types 0 and 1050.
    /// </summary>
    public GameObject m_lightning;
    /// <summary>
    /// Every bolt from createHarvestLightning uses this prefab, so normal five-march bolts and
    /// leftover-step bolts look the same.
    /// </summary>
    public GameObject m_LightningHarvest;
    /// <summary>
    /// Looping effect parented under four-march items built from preload data and from pre-item 1.
    /// </summary>
    public GameObject m_MultyEffect;//四消特效集合
    public GameObject m_Boss;
    public GameObject m_Tool;
    public GameObject m_PopupCanvas_Victory; //胜利
    public GameObject m_PopupCanvas_Victory_Challenge; //胜利 - Challenge
    public GameObject m_PopupCanvas_Fail; //失败
    /// <summary>
    /// Instantiated once in Start, which calls StartLoadedSence on its LoadingManager.
    /// </summary>
    public GameObject LoadingCanvas;
    /// <summary>
    /// Shown when the game is over while the level's ReviveTime is still below
    /// M_Functions.MaxReviveTime.
    /// </summary>
    public GameObject BuyMoves;
    /// <summary>
    /// Marker that InitFlag places under the lowest map cell of each column in magic-bottle and
    /// special-collect levels.
    /// </summary>
    public GameObject m_Flag; //地区箭头
    //游戏状态
    [HideInInspector]
    public M_Tool_Type m_tool_Type; //使用道具
    /// <summary>
    /// Animation of the tool about to launch; for the exchange tool it is the second hand. When a
    /// tool five-march ends, Update calls StopMagicCap on it.
    /// </summary>
    private ToolAnimation m_Tool_Anim;
    /// <summary>
    /// isCheckTags is set by ResetGameState after each kept swap; the playing state clears it and
    /// runs CheckTags once before reading input again.
    /// </summary>
    [HideInInspector]
    public bool isCheckTags; //是否检查游戏物体
    /// <summary>
    /// isExchangeMarch is checked and cleared by destroyAndCreatNewItems; while true, the swapped
    /// items go through checkExchangeExplosion instead of the normal order explosions.
    /// </summary>
    [HideInInspector]
    public bool isExchangeMarch; //正在检查玩家发起的交换而触发的五消两消
    /// <summary>
    /// isSwapItem turns true at the start of a swap attempt and false when MoveToExchange2 finishes
    /// moving the second item.
    /// </summary>
    [HideInInspector]
    public bool isSwapItem; //正在检查玩家发起的交换
    /// <summary>
    /// While isHarvest is true, the playing state switches to harvest, checkMatch turns leftover
    /// steps into bolts instead of returning to play, and explosions get random extra delays.
    /// </summary>
    [HideInInspector]
    public bool isHarvest; //是否在处于被动游戏模式
    /// <summary>
    /// Checked first in the playing state: switches music to Bonus, hands control to
    /// StartPrepareHarvest in justWait and clears itself, all in one frame.
    /// </summary>
    [HideInInspector]
    public bool isPrepareHarvest; //是否在处于被动游戏模式
    /// <summary>
    /// The harvest state waits on isReadyToHarvest before moving to waitToCheck with no delay.
    /// </summary>
    [HideInInspector]
    public bool isReadyToHarvest;
    /// <summary>
    /// isSquareMarchCheck is only cleared in this class, on the no-match branch of checkMatch.
    /// </summary>
    [HideInInspector]
    public bool isSquareMarchCheck;
    /// <summary>
    /// isChangeBless guards the TryCleanPower pass at the start of CreateNewItems so it runs once
    /// per turn; a kept swap and entry into harvest clear it to arm the next pass.
    /// </summary>
    [HideInInspector]
    public bool isChangeBless;
    /// <summary>
    /// isScoreched allows one scorch pass in waitToPlay; Start and every kept swap set it, and the
    /// pass clears it.
    /// </summary>
    [HideInInspector]
    public bool isScoreched;
    /// <summary>
    /// isGrassGrow allows one magic-grass pass in waitToPlay per turn; ResetGameState re-arms it.
    /// </summary>
    [HideInInspector]
    public bool isGrassGrow;
    /// <summary>
    /// While isBombing is true the playing state returns at once, so no input, hint, game-over or
    /// empty-cell check runs.
    /// </summary>
    [HideInInspector]
    public bool isBombing;
    /// <summary>
    /// Set on every swap attempt; the playing state calls ScoreManager.evaluateCombos once and
    /// clears it.
    /// </summary>
    [HideInInspector]
    public bool isReadyToEvaluateCombos;
    
    //掉落参数
	int DropSpeedIndex=0;//当前掉落速度值
	/// <summary>
	/// Time.time of the last kept swap. CreateNewItems measures elapsed time from here: the longer
	/// since the swap, the more of the last drop speed is dropped before the next refill.
	/// </summary>
	float LastSpeedChangeTime = 0;//上次速度值变化时间
    /// <summary>
    /// Effect on the FiveMarch item that started the current five-march;
    /// doFiveMarchMultyExplosionList plays its final animation on its first run and then nulls it,
    /// so that plays once.
    /// </summary>
    [HideInInspector]
    public MultyExPlosionEffect_5 m_multyExplosionEffect_5;
    //游戏参数
    [HideInInspector]
    public float gameoverWaitTime = 0.5f; //游戏结束停留时间
    /// <summary>
    /// UnitScale is the pixel size of one cell. Cell index i maps to local (i − 4) × UnitScale, so
    /// column 0 sits at −640 and column 8 at 640; converting back divides by UnitScale, rounds and
    /// adds 4.
    /// </summary>
    [HideInInspector]
    public float UnitScale = 160f;//单位长度,放大系数
    /// <summary>
    /// SlideUnit is how far a press must move before GetInput treats it as a swipe; Start scales it
    /// down on short screens with a floor of 50.
    /// </summary>
    [HideInInspector]
    public float SlideUnit = 80f;//点击识别长度
    //人为数据------
    //总游戏数据------
    [HideInInspector]
    public SquareManager[,] FloorPool = new SquareManager[9,9]; //地板管理
    /// <summary>
    /// ItemPool holds the item in each cell, indexed [column,row] like FloorPool; null means the
    /// cell can be refilled. Removal paths free a cell as soon as its item is taken, before any
    /// animation ends, and drop paths claim the destination before the item arrives.
    /// </summary>
    [HideInInspector]
    public GameObject[,] ItemPool = new GameObject[9,9];//物体管理
    /// <summary>
    /// ItemIndex is the planned colour of each starting cell stored as colour index plus one, so 0
    /// means nothing planned; initItems creates CertainItem(value − 1) for each non-zero entry not
    /// covered by preload data.
    /// </summary>
    [HideInInspector]
    public int[,] ItemIndex = new int[9,9];//颜色类型的索引---注:设置时要加1
    //最大掉落速度
    private float[] DropSpeeds = new float[10];//最大速度队列&
    /// <summary>
    /// DropSpeeds, declared above, is a ring of ten speeds; only the slot at DropSpeedIndex grows
    /// each frame, from minDropSpeed toward maxDropSpeed. At 40 × 60 = 2400 per second, the climb
    /// from 300 to 2400 takes about 0.875 s.
    /// </summary>
    private float minDropSpeed = 300;
    private float maxDropSpeed = 2400;

    //游戏控制---临时数据
    [HideInInspector]
    public bool isFirstCheck = true;
    [HideInInspector]
    public bool isFirstSwap = true;
    [HideInInspector]
    public bool isGrow = true;
    [HideInInspector]
    public bool isChangeBombPower = true;
    /// <summary>
    /// Used both for the per-frame speed growth in Update and for the spawn spacing formula in
    /// CreateNewItems.
    /// </summary>
    private float acceleration = 40f; //掉落加速度
    private float dropTimeStandard = 0.12f; //加速度掉落参数
    /// <summary>
    /// Delay CreateNewItems waits between spawn rounds; it is recomputed from the current drop
    /// speed each round.
    /// </summary>
    private float dropTimeUnit = 0.12f; //加速度掉落参数
    /// <summary>
    /// Items currently flying across the screen. With no steps left, waitToPlay and the game-over
    /// check wait until this is empty, the bomb countdown waits on it when the lowest count is 1,
    /// and CheckTags leaves its members alive.
    /// </summary>
    [HideInInspector]
    public ArrayList flyItems = new ArrayList(); // 飞行物列表
    /// <summary>
    /// Filled by InitFlag with the lowest map cell of each column; checkSpecailDrop tests against
    /// it, and a special-coloured special that ends on one of these cells is collected instead of
    /// staying on the board.
    /// </summary>
    [HideInInspector]
    public ArrayList m_DropPoses = new ArrayList();
    /// <summary>
    /// Bolts still to land in the current five-march. doFiveMarchExpolosin sets it to the target
    /// count and each resetFiveMarchExplosionItems call takes one off; waitToFiveMarchExplosion
    /// moves on at zero. Starting at 100 keeps that state from firing before a real count is set.
    /// </summary>
    private int fiveMarchCount = 100;
    /// <summary>
    /// Counts exploded pairs in a turn up to 3 and picks the Combo sound from Combo+1 to Combo+3;
    /// every swap attempt resets it.
    /// </summary>
    [HideInInspector]
    public int soundCombo = 0;
    /// <summary>
    /// Explosion steps still running. Each step adds one when it starts and removes one when done;
    /// waitToCreateNew refills only at zero or below. destroyAndCreatNewItems resets it to 0 before
    /// adding its first step, so every new increment needs a matching decrement or the board never
    /// refills.
    /// </summary>
    [HideInInspector]
    public int explosionCount = 0;
    
    /// <summary>
    /// Current phase of the Update state machine; coroutines in this class also set it directly
    /// when they finish.
    /// </summary>
    [HideInInspector]
    public  M_GameState m_gameState;
    /// <summary>
    /// Only read in this class: while true, checkAndChange does not call checkMatch.
    /// </summary>
    bool isDoExplosion=false;
    //重用算法
    private ArrayList m_moveTerms= new ArrayList();
    /// <summary>
    /// Lowest remaining count among bomb boxes after the last countdown, starting at 5; at 1, the
    /// next countdown waits until nothing is flying.
    /// </summary>
    private int MinBombStep = 5;
    //判断点击和滑动--*游戏核心
    private Vector2 currentPositionByPexil = Vector2.zero;// 点击物体的屏幕坐标
    /// <summary>
    /// currentPositionByIndex is the selected cell in centred indices, −4 to 4 on each axis; add 4
    /// to index the pools. ChooseItem sets it from the clicked pixel position.
    /// </summary>
    [HideInInspector]
    public Vector2 currentPositionByIndex = Vector2.zero;// 点击物体的坐标
    /// <summary>
    /// Pixel position of the neighbour the selection is swapped with.
    /// </summary>
    private Vector2 targetPositionByPexil = Vector2.zero;// 滑动目标物体的屏幕坐标
    /// <summary>
    /// Centred index of that neighbour: the selection plus a unit step from a drag, or the cell of
    /// a second click.
    /// </summary>
    [HideInInspector]
    public Vector2 targetPositionByIndex = Vector2.zero;// 滑动目标物体坐标
    /// <summary>
    /// Cell picked for a tool, already shifted to 0..8 pool indices: local (−320, 160) gives (−2,
    /// 1) + 4 = (2, 5).
    /// </summary>
    private Vector2 m_toolTargetPos = new Vector2();
    /// <summary>
    /// m_toolDestryItem holds the cells a tool clears and is rebuilt by every LaunchTool;
    /// destroyAndCreatNewItems hands this same list object to the five-march bolt loop when
    /// isToolMarch is set.
    /// </summary>
    [HideInInspector]
    public ArrayList m_toolDestryItem = new ArrayList();
    /// <summary>
    /// Items picked with the exchange tool, in pick order; cleared when a new first pick starts or
    /// the hands stop.
    /// </summary>
    private ArrayList m_ExchangeItems = new ArrayList();
    /// <summary>
    /// World positions of those picks; LaunchTool sends each hand to the other pick's position.
    /// </summary>
    private ArrayList m_ExchangePoses = new ArrayList();
    /// <summary>
    /// m_SortExchange holds the two cells of the last swap in 0..8 indices; it is emptied again
    /// when the swap is rejected.
    /// </summary>
    [HideInInspector]
    public ArrayList m_SortExchange = new ArrayList();
    /// <summary>
    /// Cells given by the level's preload list; initItems skips them when filling from ItemIndex
    /// because they were already created from that list.
    /// </summary>
    private ArrayList m_preLoadPoses = new ArrayList();
    //游戏内部数据
    private MarchManager m_marchManager;
    private MoveEffectManager m_moveEffectManager;
    private LevelManager m_leveManager;    
    /// <summary>
    /// True while doFiveMarchMultyExplosionList works through bolt targets one run at a time;
    /// waitToCreateNew then starts the next run instead of refilling.
    /// </summary>
    private bool isInFiveMarchExplosion = false;
    /// <summary>
    /// m_FiveMarchColor is the colour given to cross items that bolts of code 1001 or 1010 create
    /// outside harvest; it comes from the matched items or the tool target.
    /// </summary>
    [HideInInspector]
    public M_ItemColor m_FiveMarchColor = M_ItemColor.Color_Null;
	
    /// <summary>
    /// Mouse axis movement read each input frame; any non-zero movement marks the press as a slide.
    /// </summary>
    private Vector3 touchSpeed = Vector3.zero;
    /// <summary>
    /// m_wholeMarch holds the cells of the current match: doMultyExplosionInList merges explosion
    /// cells in through tryGatherMarch, magicBottleClean adds every cell it marks, and
    /// CreateNewItems passes it to tryRemoveCreatePoint before the refill.
    /// </summary>
    [HideInInspector]
    public ArrayList m_wholeMarch = new ArrayList();
    //判断点击和滑动--*游戏核心
    private Vector2 moveDirection = Vector2.zero;
    /// <summary>
    /// Last pointer position, set by ClickItem and while dragging; ClickUp compares its cell with
    /// the selection to decide whether a release without a swap was on the same item.
    /// </summary>
    private Vector2 lastPosition = Vector2.zero;
    
    /// <summary>
    /// Check pairs [cell, type] gathered by normal order explosions this turn; CreateNewItems
    /// passes them to CheckMarchBless and empties the list before each refill.
    /// </summary>
    public ArrayList m_normalMarchPosInTurn = new ArrayList();

    //法阵生成移动参数
    [HideInInspector]
    public ArrayList m_ItemPoint_FiveMarch = new ArrayList();
    /// <summary>
    /// The m_ItemPoint lists hold cells where a special item is to appear this turn, one list per
    /// kind, and m_ItemPoint_All holds every such cell. doPairExplosionInOrderGroup looks for them
    /// inside each exploding pair, CreateMultyItems reads the kind lists, and cells leave
    /// m_ItemPoint_All as each special is made.
    /// </summary>
    [HideInInspector]
    public ArrayList m_ItemPoint_CrossMarch = new ArrayList();
    [HideInInspector]
    public ArrayList m_ItemPoint_FourMarchRow = new ArrayList();
    [HideInInspector]
    public ArrayList m_ItemPoint_FourMarchColumn = new ArrayList();
    [HideInInspector]
    public ArrayList m_ItemPoint_SquareMarch = new ArrayList(); 
    [HideInInspector]
    public ArrayList m_ItemPoint_All = new ArrayList();
    /// <summary>
    /// m_AllOrderExplosionPairs is walked by doOrderExplosions: each entry is a group of lists of
    /// pairs, each pair a list of cells; a group scores as a whole and each pair explodes together.
    /// </summary>
    [HideInInspector]
    public ArrayList m_AllOrderExplosionPairs = new ArrayList();
    /// <summary>
    /// m_MultyExplosionList entries are shaped [cell, explosion type, then the cells it clears];
    /// doMultyExplosion turns each into an effect and a doMultyExplosionInList run.
    /// </summary>
    [HideInInspector]
    public ArrayList m_MultyExplosionList = new ArrayList();
    /// <summary>
    /// Cells of the current special explosion; doMultyExplosionInList empties this and
    /// m_MultyExplosionList after copying what it was handed.
    /// </summary>
    [HideInInspector]
    public ArrayList m_MultyExplosionMarch = new ArrayList();
    private ArrayList m_AllExplosionPairList = new ArrayList();//总爆炸对
    private ArrayList m_AllExplosionPointInPairs = new ArrayList();//总爆炸点
    //其他参数
    private bool isClick = false;
    /// <summary>
    /// Set once a press has moved; cleared on every swap attempt.
    /// </summary>
    private bool isSlide = false;
    /// <summary>
    /// True once findNextMove has found a move in the playing state, and until then checkNextMove
    /// runs every frame. waitToCreateNew clears it before each refill.
    /// </summary>
    bool isReadyToHint = false;
    /// <summary>
    /// Set by initFloor once the floor is built; Update then runs initItems a single time.
    /// </summary>
    private bool isReadyToStart = false;
    /// <summary>
    /// Set when a match charges a step; the no-match branch of checkMatch only forces waitTime to
    /// −1 while this is false.
    /// </summary>
    private bool isNewMoveCheck = false;
    /// <summary>
    /// Lets the first harvest match, while fewer than 8 bolts have fired, start HarvestStepChange
    /// before any explosion.
    /// </summary>
    private bool isFirstHarvest = true;
    int i;
    int j;
    
    /// <summary>
    /// Item at the swap's second cell, passed with currentItem to checkExchangeExplosion.
    /// </summary>
    GameObject targetItem;
    /// <summary>
    /// currentItem is the item at the selected cell, set by ChooseItem.
    /// </summary>
    [HideInInspector]
    public GameObject currentItem;
    /// <summary>
    /// Item the current tool was aimed at; its colour and type choose the five-march colour and
    /// code.
    /// </summary>
    GameObject m_toolTarget;
    /// <summary>
    /// When isToolMarch is true, destroyAndCreatNewItems uses the tool's cell list as five-march
    /// targets, bolts start one row above the tool cell, and the end of the five-march stops the
    /// tool animation. waitToCreateNew clears it before refilling.
    /// </summary>
    [HideInInspector]
    public bool isToolMarch = false;
    
    /// <summary>
    /// Hand animation of the first exchange-tool pick; null means the next pick starts a new pair.
    /// </summary>
    [HideInInspector]
    public ToolAnimation m_FirtFingerAnim;
    /// <summary>
    /// m_typeCur and m_typeTar are the types at the first and second swap cells, read before the
    /// tentative swap.
    /// </summary>
    [HideInInspector]
    public M_ItemType m_typeCur;
    [HideInInspector]
    public M_ItemType m_typeTar;
    bool IsBossBeenHurt = false;
    /// <summary>
    /// m_BossCenter is the boss cell plus one on each axis, set from map code 11 in initFloor and
    /// by CreateBoss; with the boss covering 3×3 cells from BossPos this is the middle cell.
    /// </summary>
    [HideInInspector]
    public Vector2 m_BossCenter;
    /// <summary>
    /// Cells hit by bolts of code 1050, stored as [cell, Normal] pairs for checkFiveMarchHurtBoss.
    /// </summary>
    private ArrayList m_CheckPoses1050 = new ArrayList();
    /// <summary>
    /// Lower-left cell of the 3×3 boss area.
    /// </summary>
    private Vector2 BossPos;
    /// <summary>
    /// Items already fired by doMultyExplosion; entries found here are skipped so a special does
    /// not fire twice. Items standing on Lock1 are not recorded, so they can fire again.
    /// </summary>
    ArrayList m_ExploedItems = new ArrayList();
    //判断游戏动画是否全部结束
    private bool isExhangeSuccess;
    /// <summary>
    /// Set by checkMatch when a match goes to destroyAndCreatNewItems; the next no-match check
    /// returns to waitToPlay with waitTime −1 and clears it.
    /// </summary>
    private bool isMarchSucces;
    /// <summary>
    /// True while the pending swap should cost a move; checkMatch charges it on the first match and
    /// clears it, and a cancelled or rejected swap clears it too.
    /// </summary>
    private bool isUseStep;
    /// <summary>
    /// isCheckedPlaying is true while CheckeEmpty is scheduled or has run during play;
    /// ResetGameState clears it so the check runs again next turn.
    /// </summary>
    [HideInInspector]
    public bool isCheckedPlaying = false;
    
    /// <summary>
    /// HarvestOrigCount is the number of bolts already spent when HarvestStepChange starts; it
    /// continues from there up to 8 and then resets this to 0.
    /// </summary>
    [HideInInspector]
    public int HarvestOrigCount=0;
    private bool isResetAllItems;
    /// <summary>
    /// m_FiveMarchMultyExploList holds the cells five-march bolts target, in firing order;
    /// doFiveMarchMultyExplosionList takes one from the front per run until it is empty.
    /// </summary>
    [HideInInspector]
    public ArrayList m_FiveMarchMultyExploList = new ArrayList();
    bool isFiveMarchMultyExplosion=false;
    
    /// <summary>
    /// Rest time after a hint; hintNextMove sets it to 3 and the next hint comes when it runs out.
    /// </summary>
    float HintIntervalTime;
    /// <summary>
    /// Seconds without a move before the first hint.
    /// </summary>
    float HintTime = 3f;
    /// <summary>
    /// Countdown before the hint logic acts; reset to HintTime whenever checkMatch ends on no match
    /// or a move is found, and to 15 s after each hint.
    /// </summary>
    float waitHintTime = 3f;
    //道具使用
    [HideInInspector]
    public bool isDoMagicBottleChean = false;
    /// <summary>
    /// The first doMagicBottleClean of a turn skips CheckTags and later ones run it first;
    /// ResetGameState re-arms this.
    /// </summary>
    bool isNewTurnMagic = true;
    /// <summary>
    /// Pairs [cell, item] marked by magicBottleClean and used by doMagicBottleClean; WaitClean
    /// empties it.
    /// </summary>
    private ArrayList m_CleanItems = new ArrayList();
	/// <summary>
	/// Runs before any Start in the scene, so other components can use Instance from their own
	/// Start.
	/// </summary>
	void Awake()
	{
		Instance = this;        
    }

    /// <summary>
    /// Shows the loading canvas, caches the manager singletons, fits the background and swipe
    /// threshold to the screen, and starts initFloor. m_transform must be set before initFloor
    /// runs, since every floor and item is parented to it.
    /// </summary>
    void Start()
    {
        isScoreched = true;
        GameObject canvas = (GameObject)Instantiate(LoadingCanvas, Vector2.zero, Quaternion.identity);
        LoadingManager loadingCS = canvas.GetComponent<LoadingManager>();
        loadingCS.StartLoadedSence();

        m_marchManager = MarchManager.Instance;
        m_moveEffectManager = MoveEffectManager.Instance;
        m_leveManager = LevelManager.Instance;
        m_gameState = M_GameState.start;
        m_transform = transform;
        // The background scale is multiplied by (16/9) × width / height: a 1080×1920 screen keeps
        // 1.0, a 1080×2340 screen gets about 0.82.
        GameObject.Find("GamePlayCanvas").transform.FindChild("BackGround").localScale *= 1.7777778f / Screen.height * Screen.width;
        // Screens shorter than 1920 px scale the threshold by height / 1920 with a floor of 50: at
        // 1280 px it becomes 80 × 0.667 ≈ 53.3; at 960 px it would be 40, so 50 is used. Taller
        // screens keep 80.
        SlideUnit = Screen.height / 1920f < 1f ? (SlideUnit * Screen.height / 1920f > 50f ? SlideUnit * Screen.height / 1920f : 50f) : SlideUnit;
        StartCoroutine(initFloor());
    }

	/// <summary>
	/// Each frame grows the current drop speed, then advances the state machine. Most states only
	/// count down waitTime or wait on explosionCount; the long waitToPlay branch runs the
	/// between-turn level rules once before play resumes, and playing handles input, hints and the
	/// end of the game.
	/// </summary>
	void Update()
	{        
        // Only the current DropSpeeds slot accelerates, by 40 × 60 × deltaTime per frame (about 40
        // per frame at 60 fps), capped at maxDropSpeed.
        if (DropSpeedIndex < DropSpeeds.Length)
        {
            DropSpeeds[DropSpeedIndex] += acceleration * Time.deltaTime * 60f;
            if (DropSpeeds[DropSpeedIndex] > maxDropSpeed)
            {
                DropSpeeds[DropSpeedIndex] = maxDropSpeed;
            }
        }
        if (m_gameState == M_GameState.start)
        {
            // Clearing the flag right after keeps initItems to a single run.
            if(isReadyToStart==true)
            {
                //创建物体
                initItems();
                isReadyToStart = false;
            }
        }
        else if (m_gameState == M_GameState.waitToCheck)
        {
            // waitToCheck counts waitTime down and starts match checking at zero; a kept swap sets
            // 0.25 s here so both swap animations have ended first.
            if (waitTime <= 0)
            {
                waitTime = 0;
                m_gameState = M_GameState.checkAndChange;
            }
            else
            {
                waitTime -= Time.deltaTime;
            }
        }
        else if (m_gameState == M_GameState.checkAndChange)
        {
            // checkMatch moves the state on by itself, so this branch only gates it.
            if (!isDoExplosion)
            {
                checkMatch();
            }
        }
        else if (m_gameState == M_GameState.waitToCreateNew)
        {
            // The refill waits until every explosion step has finished and then 0.02 s more: while
            // steps are still running waitTime is held at 0.02, and it only starts falling once
            // explosionCount reaches zero.
            if (explosionCount <= 0)
            {
                waitTime -= Time.deltaTime;
                if (waitTime < 0)
                {
                    // During a five-march the next target is handled instead of refilling;
                    // explosionCount is set to 1 for that run, which doFiveMarchMultyExplosionList
                    // removes when it ends.
                    if (isInFiveMarchExplosion)
                    {
                        explosionCount = 1;
                        StartCoroutine(doFiveMarchMultyExplosionList());
                    }
                    else
                    {
                        // The state goes to justWait before CreateNewItems starts so this branch
                        // cannot start a second refill; the coroutine moves to waitToCheck when it
                        // is done.
                        isToolMarch = false;
                        isReadyToHint = false;
                        m_gameState = M_GameState.justWait;
                        StartCoroutine(CreateNewItems());
                    }
                }
            }
            else
            {
                waitTime = 0.02f;
            }
        }
        else if (m_gameState == M_GameState.waitToPlay)
        {
            // waitToPlay applies what happens between turns. On the first pass, isFirstCheck lets
            // it only create the boss and start the guide, adding 2 s or 0.1 s of delay; later
            // passes run the per-turn rules in order, and several return early so their effects
            // can finish.
            if (waitTime < 0)
            {
                if (isFirstCheck)
                {
                    isFirstCheck = false;
                    if (m_leveManager.isModBoss)
                    {
                        CreateBoss();
                        waitTime = 2;
                    }
                    if(m_leveManager.isMod_Guide)
                    {
                        m_leveManager.StartGuide();
                        waitTime = 0.1f;
                    }
                }
                else
                {
                    // With no steps left, the turn waits here until every flying item has landed.
                    if(m_leveManager.getSteps()==0 && flyItems.Count>0)
                    {
                        return;
                    }
                    // If the level manager starts a PC action, the board idles in justWait until
                    // something else changes the state.
                    if (m_leveManager.TryDoPC())
                    {
                        m_gameState = M_GameState.justWait;
                        return;
                    }
                    // Bomb boxes count down once after each kept swap: the swap clears
                    // isChangeBombPower and this block sets it again.
                    if (m_leveManager.isMod_BombBox && !isChangeBombPower)
                    {
                        if (MinBombStep == 1)
                        {
                            if(flyItems.Count>0)
                            {
                                return;
                            }
                        }
                        isChangeBombPower = true;
                        // Each bomb box counts down once per turn. A bomb at power 1 or less is
                        // removed from the pool. MinBombStep is worked out afresh each turn as the
                        // lowest count among them.
                        MinBombStep = int.MaxValue;
                        for (int i = 0; i < 9; i++)
                        {
                            for (int j = 0; j < 9; j++)
                            {
                                if (ItemPool[i, j] != null)
                                {
                                    if (ItemPool[i, j].GetComponent<ItemManager>().ItemType == M_ItemType.BombBox)
                                    {
                                        int power = ItemPool[i, j].GetComponent<ItemManager>().m_Power;
                                        ItemPool[i, j].GetComponent<ItemManager>().ChangeBombPower();
                                        // power was read before ChangeBombPower, so these tests
                                        // use the count from before this turn: a bomb at 3 gives 2
                                        // as a MinBombStep candidate, and one at 1 or less leaves
                                        // ItemPool and gives 0.
                                        if (power <= 1)
                                        {
                                            ItemPool[i, j] = null;
                                        }
                                        if (power - 1 < MinBombStep)
                                        {
                                            MinBombStep = power - 1;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Either mode may launch a level skill first; if one starts, the remaining
                    // rules wait for a later pass.
                    if(m_leveManager.isModBless || m_leveManager.isMod_MagicGrass)
                    {
                        
                        if(m_leveManager.TryLaunchCollegeSkill())
                        {
                            m_gameState = M_GameState.justWait;
                            return;
                        }
                        // Once per turn, every normal item on a magic-grass square whose colour is
                        // one of the level's collection targets gets MagicGrassAddPower.
                        if (m_leveManager.isMod_MagicGrass && isGrassGrow)
                        {
                            isGrassGrow = false;
                            for (int i = 0; i < 9; i++)
                            {
                                for (int j = 0; j < 9; j++)
                                {
                                    if ((FloorPool[i, j].SquareState == M_SquareState.MagicGrass) && ItemPool[i, j] != null && ItemPool[i, j].GetComponent<ItemManager>().ItemType == M_ItemType.Normal && m_leveManager.m_Collections.contains((Collections)ItemPool[i, j].GetComponent<ItemManager>().m_Color))
                                    {
                                        m_moveEffectManager.MagicGrassAddPower(ItemPool[i, j]);
                                    }
                                }
                            }
                        }

                    }
                    
                    // Once per turn, each normal item on a scorched square is burned when
                    // RandomInt(100) returns below 30.
                    if (m_leveManager.isMod_Scorched &&isScoreched)
                    {
                        isScoreched = false;
                        for (int i = 0; i < 9; i++)
                        {
                            for (int j = 0; j < 9; j++)
                            {
                                if ((FloorPool[i, j].SquareState == M_SquareState.ScorchedPlace) && ItemPool[i, j] != null && ItemPool[i, j].GetComponent<ItemManager>().ItemType == M_ItemType.Normal)
                                {
                                    if (M_Functions.RandomInt(100) < 30)
                                    {
                                        ItemPool[i, j].GetComponent<ItemManager>().BeScoreched();
                                    }
                                }
                            }
                        }
                    }
                    // Once per kept swap, each normal item on a grow square whose colour is not a
                    // collection target is replaced by CertainItem(2) when RandomInt(100) is below
                    // 25. The state then goes straight to checkAndChange so the new items can
                    // match, and the boss check waits for a later pass.
                    if (M_GameData.isModGrow && !isGrow)
                    {
                        
                        isGrow = true;
                        for (int i = 0; i < 9; i++)
                        {
                            for (int j = 0; j < 9; j++)
                            {
                                if ((FloorPool[i, j].isModGrow) && ItemPool[i, j] != null && ItemPool[i, j].GetComponent<ItemManager>().ItemType == M_ItemType.Normal&& !m_leveManager.m_Collections.contains((Collections)ItemPool[i, j].GetComponent<ItemManager>().m_Color))
                                {
                                    if (M_Functions.RandomInt(100) < 25)
                                    {
                                        
                                        GameObject newItem = (GameObject)Instantiate(m_leveManager.CertainItem(2), ItemPool[i, j].transform.localPosition, Quaternion.identity);
                                        newItem.transform.parent = m_transform;
                                        Destroy(ItemPool[i, j]);
                                        ItemPool[i, j] = newItem;
                                    }
                                }
                            }
                        }
                        m_gameState = M_GameState.checkAndChange;
                        return;
                    }
                    //Boss技能和其他技能
                    if (m_leveManager.isModBoss&&isExhangeSuccess && m_leveManager.IsStartBossSkill())
                    {
                        // A boss skill only starts after a kept swap; a boss skill or a running
                        // level skill both leave the board in justWait.
                        m_gameState = M_GameState.justWait;
                    }
                    else if (m_leveManager.isCollegeSkillLaunching)
                    {
                        
                        m_gameState = M_GameState.justWait;
                    }
                    else
                    {
                            // All rules are done: input, hints and end-of-game checks run from the
                            // next frame.
                            m_gameState = M_GameState.playing;
                    }
                }
            }
            else
            {
                waitTime -= Time.deltaTime;
            }
        }
        else if (M_GameState.waitToFiveMarchExplosion == m_gameState)
        {
            // Waits until every bolt has landed and been taken off fiveMarchCount, then starts the
            // first five-march run and hands over to waitToCreateNew, which starts the remaining
            // runs.
            if (fiveMarchCount <= 0)
            {
                if (isToolMarch)
                {
                    if (m_Tool_Anim != null)
                    {
                        m_Tool_Anim.StopMagicCap();
                    }
                }
                StartCoroutine(doFiveMarchMultyExplosionList());
                m_gameState = M_GameState.waitToCreateNew;
                waitTime = 0;
            }
        }
        else if (m_gameState == M_GameState.playing)
        {            
            //正常游戏
            if (isBombing)
            {
                return;
            }
            else
            {
                // Harvest setup is checked before anything else and takes the whole frame.
                if (isPrepareHarvest)
                {
                    //先进行所有动画，再进行下面
                    LevelSounds.Instance.StopMusic(M_MusicIndex_Level.BackGround);
                    LevelSounds.Instance.PlayMusic(M_MusicIndex_Level.Bonus);
                    m_gameState = M_GameState.justWait;
                    m_leveManager.StartPrepareHarvest();
                    isPrepareHarvest = false;
                    return;
                }
                // Harvest mode leaves normal play; the harvest state restarts match checking on
                // the same board.
                if (isHarvest)
                {
                    m_gameState = M_GameState.harvest;
                    isReadyToHarvest = true;
                }
                else
                {
                    // Out of moves with nothing flying: gameoverWaitTime counts down and EndLevel
                    // runs once it is below zero. On the frame it crosses 0.1 the state is sent
                    // once through waitToCreateNew before the end.
                    if (m_leveManager.getSteps() < 1 && flyItems.Count<1)
                    {
                        if (gameoverWaitTime < 0)
                        {
                            m_leveManager.EndLevel("Game Over!",false);
                        }
                        else
                        {
                            gameoverWaitTime -= Time.deltaTime;
                            if (gameoverWaitTime < 0.1f&& gameoverWaitTime+Time.deltaTime>=0.1f)
                            {
                                m_gameState = M_GameState.waitToCreateNew;
                            }
                        }
                    }
                    // A level skill can interrupt play between moves; if one launches, the board
                    // waits in justWait.
                    if (m_leveManager.TryLaunchCollegeSkill())
                    {
                        m_gameState = M_GameState.justWait;
                    }
                    else
                    {
                        if (m_leveManager.isGameOver)
                        {
                            // Game over: the buy-moves popup is offered while revives remain,
                            // otherwise the fail popup shows and the board stops in gameOver.
                            if (m_leveManager.ReviveTime < M_Functions.MaxReviveTime)
                            {
                                //弹出购买步骤弹窗
                                m_gameState = M_GameState.justWait;
                                Instantiate(BuyMoves, Vector2.zero, Quaternion.identity);
                            }
                            else
                            {
                                m_gameState = M_GameState.gameOver;
                                LevelSounds.Instance.StopMusic(M_MusicIndex_Level.BackGround);
                                Instantiate(m_PopupCanvas_Fail, Vector2.zero, Quaternion.identity);
                            }
                        }
                        else
                        {
                            if (isReadyToEvaluateCombos)
                            {
                                ScoreManager.Instance.evaluateCombos();
                                isReadyToEvaluateCombos = false;
                            }
                            // Input is read only after a first click has selected an item, and
                            // drags from that selection become swaps.
                            if (isClick)
                            {
                                if (isCheckTags)
                                {
                                    isCheckTags = false;
                                    CheckTags();
                                }
                                GetInput();
                            }
                            // Hint cycle: when waitHintTime runs out a hint shows and the wait
                            // becomes 15 s; after that, the first frame stops the hint animations
                            // (HintIntervalTime is still exactly 3), then 3 s pass before the next
                            // hint. So a hint shows for 15 s, rests 3 s, and repeats.
                            if (isReadyToHint)
                            {
                                waitHintTime -= Time.deltaTime;
                                if (waitHintTime < 0)
                                {
                                    if (HintIntervalTime <= 0)
                                    {
                                        hintNextMove();
                                        waitHintTime = HintTime * 5f;
                                    }
                                    else
                                    {
                                        if (HintIntervalTime == 3f)
                                        {
                                            stopHintAnimation();
                                        }
                                        HintIntervalTime -= Time.deltaTime;
                                    }
                                }
                            }
                            else
                            {
                                // Until a move is known the board is checked every frame; with no
                                // move left it is reshuffled.
                                checkNextMove();
                            }
                            // CheckeEmpty runs once per turn, 0.4 s into play, and sends the board
                            // to refill if a movable cell is empty.
                            if (!isCheckedPlaying)
                            {
                                StartCoroutine(CheckeEmpty());
                            }
                        }
                    }
                }
            }
        }
        else if (m_gameState == M_GameState.harvest)
        {
            // Entering the harvest: match checking starts at once and the once-per-turn
            // TryCleanPower pass is re-armed.
            if (isReadyToHarvest)
            {
                m_gameState = M_GameState.waitToCheck;
                waitTime = 0;
                isChangeBless = false;
            }
        }
        
	}
    /// <summary>
    /// Delayed setter for isReadyToHarvest.
    /// </summary>
    IEnumerator waitToHarvest(float time)
    {
        yield return new WaitForSeconds(time);
        isReadyToHarvest = true;
    }

	/// <summary>
	/// Creates the starting items: first the level's preload entries, then every planned ItemIndex
	/// cell they do not cover, each entering after a random 0–0.5 s delay. ExTime keeps the longest
	/// delay so waitToPlay begins 0.5 s after the last entrance; with pre-items chosen, _PreItemsIn
	/// sets that state instead.
	/// </summary>
	void initItems()
	{
        float ExTime = 0f;
        ArrayList tempItems = m_leveManager.m_PreLoadItems;
		for (int a = 0; a < tempItems.Count;a++ )
		{ 
			// Preload entry layout: [0] kind, [1] colour or variant, [2] column, [3] row.
			int[] temp = (int[])tempItems[a];
            float time = UnityEngine.Random.Range(0f, 0.5f);
            if (ExTime < time)
            {
                ExTime = time;
            }
			switch(temp[0])
			{
                // Kind 0 is a plain item of colour temp[1] − 1. A colour below 1 creates nothing,
                // and since the cell is in m_preLoadPoses the later fill skips it too.
                case 0:
                     //普通物体
                    if(temp[1]<1)
                    {
                        break;
                    }
                    CreateANewItemInStart(m_leveManager.CertainItem(temp[1]-1),temp[2],temp[3],time);
                break;
                case 1://CrossMarch
                    CreateANewItemInStart(m_MultyItems[1],temp[2],temp[3],time);
                break;
                // Kind 2 uses m_MultyItems[3], the prefab CreateCrossItem also uses, coloured with
                // temp[1] directly rather than temp[1] − 1.
                case 2://SquareMarch
                    GameObject Square = CreateANewItemInStart(m_MultyItems[3],temp[2],temp[3],time);
                    Square.GetComponent<ItemManager>().m_Color = (M_ItemColor)temp[1];
                    Square.GetComponent<ItemManager>().setSprite();
                break;
                // Kinds 4 and 3 are plain items marked as four-march; the column kind gets the
                // looping effect upright and the row kind gets it turned 90°.
                case 4://FourMarch_Column 纵裂  lie
                    GameObject FourColumn = CreateANewItemInStart(m_leveManager.CertainItem(temp[1]-1),temp[2],temp[3],time);
                    FourColumn.GetComponent<ItemManager>().ItemType = M_ItemType.FourMarch_Column;
                    GameObject gemFourRow = (GameObject)Instantiate(m_MultyEffect, Vector2.zero, Quaternion.identity);
                    gemFourRow.GetComponent<MultyExPlosionEffect>().GetComponent<SkeletonAnimation>().state.SetAnimation(1, new M_Functions.AniamtionAction().xunhuan_lie, true);
                    gemFourRow.transform.parent = FourColumn.transform;
                    gemFourRow.transform.localPosition = Vector2.zero;
                break;
                case 3://FourMarch_Row 横裂
                    GameObject FourRow = CreateANewItemInStart(m_leveManager.CertainItem(temp[1]-1),temp[2],temp[3],time);
                    FourRow.GetComponent<ItemManager>().ItemType = M_ItemType.FourMarch_Row;
                    GameObject gemFourColumn = (GameObject)Instantiate(m_MultyEffect, Vector2.zero, Quaternion.Euler(0,0,90));                    
                    gemFourColumn.GetComponent<MultyExPlosionEffect>().GetComponent<SkeletonAnimation>().state.SetAnimation(1, new M_Functions.AniamtionAction().xunhuan_lie, true);
                    gemFourColumn.transform.parent = FourRow.transform;
                    gemFourColumn.transform.localPosition = Vector2.zero;
                break;
                // Kind 5 uses m_MultyItems[2], the prefab CreateSquareItem uses, coloured with
                // temp[1] and set up by setSquareMarch.
                case 5://FiveMarch
                    GameObject gemFive = CreateANewItemInStart(m_MultyItems[2],temp[2],temp[3],time);
                    gemFive.GetComponent<ItemManager>().m_Color = (M_ItemColor)temp[1];
                    gemFive.GetComponent<ItemManager>().setSquareMarch();
                break;
                // Kind 6 is a collectible with animation temp[1]; its colour slot is Pos1 when
                // temp[1] equals collection 0, Pos3 when it equals collection 2, and Pos2
                // otherwise.
                case 6://AnimCollect
                    GameObject gemC = CreateANewItemInStart(m_SpecialItems[0],temp[2],temp[3],time);
                    gemC.GetComponent<ItemManager>().setSpecialAnim((M_SpecialAnim)(temp[1]));
                    if(temp[1] == (int)m_leveManager.m_Collections[0])
                    {
                        gemC.GetComponent<ItemManager>().m_Color = M_ItemColor.Color_specail_Pos1;
                    }else if(temp[1]==(int)m_leveManager.m_Collections[2])
                    {
                        gemC.GetComponent<ItemManager>().m_Color = M_ItemColor.Color_specail_Pos3;
                    }else
                    {
                        gemC.GetComponent<ItemManager>().m_Color = M_ItemColor.Color_specail_Pos2;
                    }
                break;
                // Kind 7 is a stone; temp[1] − 1000 gives the square state, so an entry of 1002
                // sets state 2 on both the floor square and the stone.
                case 7://Block Stone
                    GameObject s = (GameObject)Instantiate(m_Blocks[0], Vector3.zero, Quaternion.identity);
                    s.transform.parent = m_transform;
                    s.transform.localPosition = new Vector2((temp[2] - 4) * UnitScale, (temp[3] - 4) * UnitScale);
                    ItemPool[temp[2], temp[3]] = s;
                    s.GetComponent<ItemManager>().ItemType = M_ItemType.Stone;
                    FloorPool[temp[2], temp[3]].setState((M_SquareState)(temp[1]-1000));
                    s.GetComponent<StoneManager>().SetStone((M_SquareState)(temp[1]-1000),false);
                break;
                // Kind 13 uses m_SpecialItems[1] coloured with temp[1] and switches the level into
                // dragon mode.
                case 13:
                    GameObject gemD = CreateANewItemInStart(m_SpecialItems[1],temp[2],temp[3],time);
                    gemD.GetComponent<ItemManager>().m_Color = (M_ItemColor)temp[1];
                    if (!m_leveManager.isMod_Dragon)
                    {
                        m_leveManager.isMod_Dragon = true;
                    }
                    break;
                 default:
				break;
			}
		}        
		// Remaining cells: every planned ItemIndex value not covered by preload data becomes a
		// plain item of colour value − 1.
		for(int i=0;i<9;i++)
		{
			for(int j=0;j<9;j++)
			{
				if(ItemIndex[i,j]!=0&&!m_preLoadPoses.Contains(new Vector2(i,j)))
				{
                    float time = UnityEngine.Random.Range(0f, 0.5f);
                    if (ExTime < time)
                    {
                        ExTime = time;
                    }
					CreateANewItemInStart(m_leveManager.CertainItem(ItemIndex[i,j]-1),i,j,time);
				}
			}
		}
        //兼容旧版本的预加载元件
        bool isUsePreItem = false;
        // Any of the four pre-item flags hands the rest of the start to _PreItemsIn.
        for(int i=0;i<4;i++)
        {
            if(M_GameData.m_PreItemUse[i])
            {
                isUsePreItem = true;
                break;
            }
        }
        if (isUsePreItem)
        {
            Debug.Log("预置元件入场");
            PreItemsIn();
        }
        else
        {
            m_gameState = M_GameState.waitToPlay;
            waitTime = 0.5f + ExTime;
        }
        // Flags are placed a frame later by InitFlag; the grow square is chosen at end of frame,
        // after the items just created are in ItemPool.
        if (m_leveManager.isMod_MagicBottle|| m_leveManager.isMod_SpecailCollect)
        {
            StartCoroutine(InitFlag());
        }
        if(M_GameData.isModGrow)
        {
            StartCoroutine(InitGrowPos());
        }
	}
    void PreItemsIn()
    {
        StartCoroutine(_PreItemsIn());
    }

    /// <summary>
    /// After 1.7 s, turns random normal items into the chosen pre-items one at a time, then marks
    /// each pre-item used. The loop exits when i &gt; 0 and i + a ≥ 3, so pre-item 0 converts 3
    /// items, pre-item 1 converts 2 and pre-item 3 converts 1; pre-item 2 fills the college
    /// collection instead. Ends by sending the board to waitToPlay.
    /// </summary>
    IEnumerator _PreItemsIn()
    {
        yield return new WaitForSeconds(1.7f);
        for (int a = 0; a < 4; a++)
        {
            if (a != 2&&M_GameData.m_PreItemUse[a])
            {
                for (int i = 0; ; i++)
                {
                    if (i > 0 && i + a >= 3)
                    {
                        Debug.Log("j=" + i + "   i=" + a);
                        break;
                    }
                    // FindANormalItem picks the cell, and the new item keeps that item's colour.
                    Vector2 m_pos = m_marchManager.FindANormalItem(true);
                    GameObject m_OrigItem = ItemPool[(int)m_pos.x, (int)m_pos.y];
                    M_ItemColor m_color = m_OrigItem.GetComponent<ItemManager>().m_Color;

                    GameObject m_PreItemEffect = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, m_OrigItem.transform.position, Quaternion.identity).gameObject;
                    m_PreItemEffect.GetComponent<MultyExPlosionEffect>().setAnimation("YZ_RC");
                    // Pre-item 0 becomes a square item (m_MultyItems[2]), 1 a column four-march, 3
                    // an item from m_MultyItems[1]; 2 creates nothing here.
                    switch (a)
                    {
                        case 0:
                            GameObject newItem1 = CreateANewItemInStart(m_MultyItems[2], (int)m_pos.x, (int)m_pos.y, 0, true);                            
                            newItem1.GetComponent<ItemManager>().m_Color = m_color;
                            newItem1.GetComponent<ItemManager>().setSquareMarch();
                            break;
                        case 1:
                            GameObject newItem2 = CreateANewItemInStart(m_leveManager.CertainItem((int)m_color-1), (int)m_pos.x, (int)m_pos.y, 0, true);
                            newItem2.GetComponent<ItemManager>().ItemType = M_ItemType.FourMarch_Column;
                            GameObject newGem2 = (GameObject)Instantiate(m_MultyEffect, Vector2.zero, Quaternion.identity);
                            newGem2.GetComponent<MultyExPlosionEffect>().GetComponent<SkeletonAnimation>().state.SetAnimation(1, new M_Functions.AniamtionAction().xunhuan_lie, true);
                            newGem2.transform.parent = newItem2.transform;
                            newGem2.transform.localPosition = Vector2.zero;
                            
                            break;
                        case 2://预置元件暂时不能召唤出C
                            break;
                        case 3:
                            CreateANewItemInStart(m_MultyItems[1], (int)m_pos.x, (int)m_pos.y, 0, true);
                            break;
                    }
                    // Random pause of 0.055–0.145 s. CreateANewItemInStart has already put the new
                    // item in this cell, so the replaced item is only removed afterwards.
                    yield return new WaitForSeconds(0.1f * UnityEngine.Random.Range(0.55f, 1.45f));
                     m_moveEffectManager.removeItem(m_OrigItem, m_pos);
                }
                // UsePreItem takes the pre-item number 1–4, not the loop index.
                M_GameData.UsePreItem(a + 1);
            }
        }
        // Pre-item 2 plays its effect at the college collection position with sortingOrder 250 so
        // it draws above the board, then fills that collection 0.4 s later.
        if (M_GameData.m_PreItemUse[2])
        {
            yield return new WaitForSeconds(0.2f);
            GameObject m_PreItemEffect = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, m_leveManager.m_CollegeCollectionPos, Quaternion.identity).gameObject;
            m_PreItemEffect.GetComponent<MultyExPlosionEffect>().setAnimation("YZ_RC");
            m_PreItemEffect.GetComponent<MeshRenderer>().sortingOrder = 250;
            m_PreItemEffect.transform.localScale = Vector2.one * 1.2f;
            M_GameData.UsePreItem(3);
            yield return new WaitForSeconds(0.4f);
            m_leveManager.m_UIHeadManager.SetCollegeCollectionFull();
        }
        yield return new WaitForSeconds(0.2f);
        m_gameState = M_GameState.waitToPlay;
        waitTime = 0;
    }

    GameObject CreateANewItemInStart(GameObject m_item,int i,int j,float time)
    {
        return CreateANewItemInStart(m_item, i, j, time, false);
    }
    /// <summary>
    /// Places a new item at its cell but inactive, and gives MoveEffectManager.entrance the delay
    /// for its entrance. ItemPool is updated at once, so the cell counts as filled before the item
    /// shows.
    /// </summary>
    GameObject CreateANewItemInStart(GameObject m_item, int i, int j, float time,bool isPreItem)
    {
        GameObject im = (GameObject)Instantiate(m_item, Vector3.zero, Quaternion.identity);
        im.transform.parent = m_transform;
        im.transform.localPosition = new Vector2((i - 4) * UnitScale, (j - 4) * UnitScale);
        im.SetActive(false);
        m_moveEffectManager.entrance(im, new Vector2(i, j), time, isPreItem);
        ItemPool[i, j] = im;
        return im;
    }
    /// <summary>
    /// Walks each column from row 0 upward and stops at the first map cell that is not 0, placing a
    /// flag 0.65 cell below it and recording that cell in m_DropPoses. Columns with no map cell get
    /// no flag.
    /// </summary>
    IEnumerator InitFlag()
    {
        m_DropPoses.Clear();
        yield return 0;
        for (int col = 0; col < 9; col++)
        {
            for (int row = 0; row < 9; row++)
            {
                if (m_leveManager.map[row * 9 + col] != 0)
                {
                    GameObject flag = (GameObject)Instantiate(m_Flag, new Vector2(col - 4, row - 4.65f) * UnitScale, Quaternion.identity);
                    m_DropPoses.Add(new Vector2(col, row));
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Spawns a boss for each square marked Boss at (a − 3, b − 4.25) × UnitScale, sets its blood,
    /// and records BossPos, the level's boss position (+1 on each axis) and m_BossCenter. If
    /// several squares are marked, the last one sets the positions.
    /// </summary>
    void CreateBoss()
    {
        for (int a = 0; a < 9; a++)
        {
            for (int b = 0; b < 9; b++)
            {
                if (FloorPool[a,b].SquareState==M_SquareState.Boss)
                {       
                    LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Boss_In);
                    GameObject boss = (GameObject)Instantiate(m_Boss, new Vector2((a - 3) * UnitScale, (b - 3 - 1.25f) * UnitScale), Quaternion.identity);
                    m_leveManager.SetBossBloods();
                    BossPos = new Vector2(a,b);
                    m_leveManager.m_bossPos = BossPos + Vector2.one;
                    m_BossCenter = new Vector2(a + 1, b + 1);
                }
            }
        }
    }
    public void setBossPos()
    {
        setBossPos(BossPos);
    }
    /// <summary>
    /// Marks the 3×3 block from BossPos as boss cells, removing their items at once, and the cells
    /// touching its sides as hurt positions. resultA counts how many of a and b are on the outer
    /// ring (−1 or 3): 0 is inside, 1 a side cell, 2 a corner and skipped; (−1, 1) is a side, (−1,
    /// −1) a corner. Side cells are bounds-checked, inner cells are not, so BossPos must stay
    /// within 0..6 on both axes.
    /// </summary>
    public void setBossPos(Vector2 m_bossPos)
    {
        BossPos = m_bossPos;
        int i = (int)BossPos.x;
        int j = (int)BossPos.y;
        for (int a = -1; a < 4; a++)
        {
            for (int b = -1; b < 4; b++)
            {
                int resultA = 0;
                if (a == -1 || a == 3)
                {
                    resultA++;
                }
                if (b == -1 || b == 3)
                {
                    resultA++;
                }
                if (resultA == 1)
                {
                    if (i + a >= 0 && i + a < 9 && j + b >= 0 && j + b < 9)
                    {
                        FloorPool[i + a, j + b].setBossHurtPosition();
                    }
                }else if (resultA == 0)
                {
                    FloorPool[i + a, j + b].setBossPosition();
                    if (ItemPool[i + a, j + b] != null)
                    {
                        m_moveEffectManager.removeItem(ItemPool[i + a, j + b], new Vector2(i + a, j + b), 0);
                    }
                }
            }
        }
    }
	
    /// <summary>
    /// Handles the first pick and a second click; ignored while a tool is being aimed.
    /// MapManager.checkDistanceByPixel measures the two picks: above 1 moves the selection to the
    /// new item, exactly 1 tries a swap that costs a step if it matches, and any other value clears
    /// the selection.
    /// </summary>
    public void ClickItem(GameObject itemClicked,Vector2 itemPosition)
	{
        if (m_gameState == M_GameState.useTools)
        {
            return;
        }
        lastPosition = itemPosition;
		int resultDistanceD = MapManager.Instance.checkDistanceByPixel(currentPositionByPexil,itemPosition);
		if(isClick)
		{
			if(resultDistanceD>1)
			{
				ChooseItem(itemClicked,itemPosition);
			}
			else{
                isClick = false;
				if(resultDistanceD==1){
					targetPositionByPexil = itemPosition;
					// Pixel to centred index: x = 330 gives 2.06, rounded to 2; the pool index
					// adds 4.
					targetPositionByIndex = new Vector2(Mathf.RoundToInt(targetPositionByPexil.x/UnitScale),Mathf.RoundToInt(targetPositionByPexil.y/UnitScale));
					targetItem = ItemPool[Mathf.RoundToInt(targetPositionByIndex.x)+4,Mathf.RoundToInt(targetPositionByIndex.y)+4];
                    isUseStep = true;
					SwapItemByPixel(currentPositionByPexil,targetPositionByPexil);
				}
			}
		}
		else
		{
			isClick = true;
			ChooseItem(itemClicked,itemPosition);
		}
	}

	/// <summary>
	/// On release in tool mode, filters the target by item type, records it and prepares the tool
	/// animation; the mirror launches at once and the exchange tool after its second pick. Outside
	/// tool mode, a release on the selected cell plays a punch effect.
	/// </summary>
	public void ClickUp(GameObject m_item)
	{
        if (m_gameState == M_GameState.useTools)
        {
            // Filters use the enum's integer values: specials only take the broom, the exchange
            // tool rejects every value above 0 except 13, and the magic cap rejects values above
            // 5.
            int itemType = (int)m_item.GetComponent<ItemManager>().ItemType;
            if (itemType == (int)M_ItemType.Specail && m_tool_Type != M_Tool_Type.FlyBroom)
            {
                return;
            }
            if (itemType > 0&&itemType!=13)
            {
                if (m_tool_Type == M_Tool_Type.ExchangeItems)
                {
                    return;
                }
            }
            if (m_tool_Type == M_Tool_Type.MagicCap)
            {
                if (itemType > 5)
                {
                    return;
                }
            }
            m_toolTarget = m_item;
            Vector2 posPixel = m_toolTarget.transform.localPosition;
            // Rounded back from the item's local position to 0..8 pool indices.
            m_toolTargetPos = new Vector2(Mathf.RoundToInt(posPixel.x / UnitScale), Mathf.RoundToInt(posPixel.y / UnitScale))+Vector2.one*4;
            Vector2 posInitPixel = m_item.transform.localPosition;
            switch (m_tool_Type)
            {
                // The broom animation starts at the lowest occupied cell of the column, moved down
                // by (target row − that row + 1) cells: target row 5 with the lowest item at row 0
                // moves it 6 cells.
                case M_Tool_Type.FlyBroom:
                    for (int index = 0; index <= m_leveManager.ColumnTopLine[(int)m_toolTargetPos.x]; index++)
                    {
                        if (ItemPool[(int)m_toolTargetPos.x, index] != null)
                        {
                            posInitPixel = posInitPixel + Vector2.down * (m_toolTargetPos.y - index + 1) * UnitScale;
                            break;
                        }
                    }
                    break;
                case M_Tool_Type.MagicCap:
                    // The magic cap animation starts 60 px below the target.
                    posInitPixel = posInitPixel + Vector2.down * 60;
                    break;
                // The mirror has no target: two layered animations play at board centre, the
                // middle one at z −15, and LaunchTool runs immediately.
                case M_Tool_Type.ResetAllItems:
                    posInitPixel = Vector2.zero;
                    GameObject ETool2_1 = (GameObject)Instantiate(m_Tool, posInitPixel, Quaternion.identity);
                    ETool2_1.GetComponent<ToolAnimation>().InitToolAnimation(M_Functions.Tool_Mirror_Launch_Bottom);
                    ETool2_1.GetComponent<MeshRenderer>().sortingOrder = 99;
                    GameObject ETool2_2 = (GameObject)Instantiate(m_Tool, posInitPixel, Quaternion.identity);
                    ETool2_2.GetComponent<ToolAnimation>().InitToolAnimation(M_Functions.Tool_Mirror_Launch_Middle);
                    ETool2_2.GetComponent<MeshRenderer>().sortingOrder = 100;
                    Vector3 ResetPos = ETool2_2.transform.localPosition; ;
                    ResetPos.z = -15;
                    ETool2_2.transform.localPosition = ResetPos;
                    LaunchTool();
                    break;
                // The exchange tool needs two picks. With no first hand the pick lists are
                // emptied; each pick gets its own hand, and the second pick launches the swap from
                // waitToolLaunch.
                case M_Tool_Type.ExchangeItems:
                    if(m_FirtFingerAnim==null)
                    {                        
                        m_ExchangePoses.Clear();
                        m_ExchangeItems.Clear();
                    }
                    GameObject ETool4 = (GameObject)Instantiate(m_Tool, posInitPixel, Quaternion.identity);
                        m_ExchangeItems.Add(m_item);                    
                        m_ExchangePoses.Add(m_item.transform.position);
                        ToolAnimation m_IToolAnimation = ETool4.GetComponent<ToolAnimation>();
                        m_IToolAnimation.InitExhangeHand(m_item);
                        if (m_ExchangeItems.Count==1)
                        {
                            m_FirtFingerAnim = m_IToolAnimation;
                        }
                        else
                        {
                            m_Tool_Anim = m_IToolAnimation;
                            m_gameState = M_GameState.waitToolLaunch;                            
                            LaunchTool();
                        }
                    break;
            }
            // Every other tool spawns one animation at the computed start and waits in
            // waitToolLaunch; LaunchTool is not called from here for them.
            if (m_tool_Type!= M_Tool_Type.ExchangeItems)
            {
                GameObject toolItem = (GameObject)Instantiate(m_Tool, posInitPixel, Quaternion.identity);
                    m_Tool_Anim = toolItem.GetComponent<ToolAnimation>();
                    m_gameState = M_GameState.waitToolLaunch;
            }
        }
        else
        {
			// A release counts as on the selected cell when the cell under lastPosition equals the
			// selection.
			if(currentPositionByIndex==new Vector2(Mathf.RoundToInt(lastPosition.x*1f / UnitScale), Mathf.RoundToInt(lastPosition.y*1f/UnitScale)))
			{
				StartCoroutine(PunchItem(m_item,m_moveTerms,0.02f));
			}
        }
    }
    /// <summary>
    /// Applies the chosen tool. Hammer, broom and magic cap fill m_toolDestryItem, and a non-empty
    /// list runs the match check and destroyAndCreatNewItems; the mirror reshuffles the board and
    /// the exchange tool swaps the two hands' targets. Every call then spends the tool and resets
    /// all buttons tagged ToolButton.
    /// </summary>
    public void LaunchTool()
    {
        m_toolDestryItem.Clear();
        switch(m_tool_Type)
        {
            case M_Tool_Type.Hammer:
                 m_toolDestryItem.Add(m_toolTargetPos);
                break;
            // The broom takes every non-special item in the target column from row 0 up to the
            // column's top line.
            case M_Tool_Type.FlyBroom:
                for (int index = 0; index <= m_leveManager.ColumnTopLine[(int)m_toolTargetPos.x]; index++)
                {
                    if (ItemPool[(int)m_toolTargetPos.x, index] != null)
                    {
                        if (ItemPool[(int)m_toolTargetPos.x, index].GetComponent<ItemManager>().ItemType != M_ItemType.Specail)
                        {
                            m_toolDestryItem.Add(new Vector2(m_toolTargetPos.x, index));
                        }
                    }
                }
                break;
            // The magic cap takes every item on the board with the target's colour, whatever its
            // type.
            case M_Tool_Type.MagicCap:
                M_ItemColor tagColor = m_toolTarget.GetComponent<ItemManager>().m_Color;
                for (int i = 0; i < 9; i++)
                {
                    for (int j = 0; j < 9; j++)
                    {
                        if (ItemPool[i, j] != null)
                        {
                            if (ItemPool[i, j].GetComponent<ItemManager>().m_Color == tagColor)
                            {
                                m_toolDestryItem.Add(new Vector2(i, j));
                            }
                        }
                    }
                }
                break;
            case M_Tool_Type.ResetAllItems:
                StartCoroutine(m_moveEffectManager.ResetAllItemsPosition());
                break;
            case M_Tool_Type.ExchangeItems:
                // Each hand heads for the other pick's world position, so both picks must be in
                // m_ExchangePoses.
                m_FirtFingerAnim.StartExchange((Vector3)m_ExchangePoses[1], true);
                m_Tool_Anim.StartExchange((Vector3)m_ExchangePoses[0], false);
                break;
        }

        
        // Only a tool that collected cells goes through the match check and destruction path.
        if(m_toolDestryItem.Count>0)
        {
            m_marchManager.checkMatch();            
            destroyAndCreatNewItems();
        }
        M_GameData.UseTool(m_tool_Type);
        GameObject[] m_tools = GameObject.FindGameObjectsWithTag("ToolButton");
        for(int index = 0;index<m_tools.Length;index++)
        {
            m_tools[index].GetComponent<ToolManager>().ReBackTool();
        }
    }
    /// <summary>
    /// Stops the exchange hands, forgets the picks and, a frame later, checks matches and destroys
    /// through _CheckAndCreate.
    /// </summary>
    public void stopEchangeHand()
    {
        if(m_FirtFingerAnim!=null)
        {            
            m_FirtFingerAnim.StopExchangeHand();
        }
        m_ExchangePoses.Clear();
        m_ExchangeItems.Clear();
        StartCoroutine(_CheckAndCreate());
    }
    IEnumerator _CheckAndCreate()
    {
        yield return 0;
        m_marchManager.checkMatch();
        destroyAndCreatNewItems();
    }


    /// <summary>
    /// Records the selection in pixels and as a centred index.
    /// </summary>
    void ChooseItem(GameObject itemClicked,Vector2 itemPosition)
	{
		currentItem = itemClicked;
		currentPositionByPexil = itemPosition;
		int x = Mathf.RoundToInt(currentPositionByPexil.x/UnitScale);
		int y = Mathf.RoundToInt(currentPositionByPexil.y/UnitScale);
		currentPositionByIndex = new Vector2(x,y);
	}
    /// <summary>
    /// Plays the punch effect on the item after an optional delay.
    /// </summary>
    IEnumerator PunchItem(GameObject m_item, ArrayList m_terms,float waitTime)
    {
        if (waitTime > 0)
        {
            yield return new WaitForSeconds(waitTime);
        }
        m_moveEffectManager.PunchEffect(m_item);
    }
    IEnumerator ExplosionEffect(ArrayList m_terms,  float waitTime)
    {
        if (waitTime > 0)
        {
            yield return new WaitForSeconds(waitTime);
        }
        m_moveEffectManager.Explosion(m_terms);
    }
    void AddMoveTerms(Vector2 m_pos,float m_power,float m_time){
        AddMoveTerms(m_pos, m_power, m_time, 3);
    }
    void AddMoveTerms(Vector2 m_pos, float m_power, float m_time,int range)
    {
        AddMoveTerms(m_pos, m_power, m_time, range, false);
    }
    /// <summary>
    /// Adds one shake term for MoveEffectManager.Explosion. Centres outside 0..8 are dropped, so
    /// callers can pass neighbour cells past the border without checking; the shorter overloads use
    /// range 3 and no scaling.
    /// </summary>
    void AddMoveTerms(Vector2 m_pos, float m_power, float m_time, int range,bool isScale)
    {
        if (Mathf.RoundToInt(m_pos.x) < 0 || Mathf.RoundToInt(m_pos.y) < 0 || Mathf.RoundToInt(m_pos.y)>8||Mathf.RoundToInt(m_pos.x)>8)
        {
            return;
        }
        M_Functions.MoveTerm m_term = new M_Functions.MoveTerm();
        m_term.CenterPos = m_pos;
        m_term.Power = m_power;
        m_term.time = m_time;
        m_term.range = range;
        m_term.isScale = isScale;
        m_moveTerms.Add(m_term);
    }
	
	
	/***
	 * 交换相关
	 * */
	void SwapItemByPixel(Vector2 pos1,Vector2 pos2)
	{
        // Pixels divided by UnitScale give centred indices; SwapItemByIndex adds 4 itself.
        SwapItemByIndex(pos1 / UnitScale, pos2 / UnitScale, false);
	}
    /// <summary>
    /// Tries a swap between two centred cells. With no steps left it does nothing; an empty cell or
    /// a floor that cannot move cancels without a step. Otherwise the items are exchanged in
    /// ItemPool and MarchManager.checkMatch(false) judges the result: a match keeps the swap,
    /// starts both move animations and waits 0.25 s in waitToCheck; no match restores the pool and
    /// plays the failed-swap effect.
    /// </summary>
    void SwapItemByIndex(Vector2 pos01, Vector2 pos02, bool isRestore)
    {
        if(m_leveManager.getSteps()<1)
        {
            return;
        }
        // Only the first swap of the level reports heart use.
        if (isFirstSwap)
        {
            isFirstSwap = false;
            M_GameData.setHeartUse(true);
        }
        // Per-attempt resets: punch and hint animations stop, combos and combo sound restart, and
        // combo scoring is queued for the next playing frame.
        isSwapItem = true;
        m_moveEffectManager.CleanPunchEffect();
        stopHintAnimation();
        ScoreManager.Instance.resetCombos();
        soundCombo = 0;
        isReadyToEvaluateCombos = true;
        m_SortExchange.Clear();
        Vector2 pos1 = pos01 + Vector2.one * 4;
        Vector2 pos2 = pos02 + Vector2.one * 4;
        m_SortExchange.Add(pos1);
        m_SortExchange.Add(pos2);
        isClick = false;
        isSlide = false;
        // targetItemN is the item at the first cell and currentItemN the one at the second.
        GameObject targetItemN = ItemPool[Mathf.RoundToInt(pos1.x), Mathf.RoundToInt(pos1.y)];
        GameObject currentItemN = ItemPool[Mathf.RoundToInt(pos2.x), Mathf.RoundToInt(pos2.y)];
        
        if (targetItemN == null || currentItemN == null||!FloorPool[Mathf.RoundToInt(pos1.x), Mathf.RoundToInt(pos1.y)].CanMove || !FloorPool[Mathf.RoundToInt(pos2.x), Mathf.RoundToInt(pos2.y)].CanMove)
        {
            isUseStep = false;
            return;
        }

        Vector2 targetPositionN = (pos1 - Vector2.one * 4) * UnitScale;
        Vector2 currentPositionN = (pos2 - Vector2.one * 4) * UnitScale;
        m_typeCur = targetItemN.GetComponent<ItemManager>().ItemType;
        m_typeTar = currentItemN.GetComponent<ItemManager>().ItemType;
        // Tentative swap: the second cell's item goes into the first cell and the first item into
        // the second; the index → pixel → index round trip lands on the same cells.
        ItemPool[Mathf.RoundToInt(targetPositionN.x/UnitScale)+4,Mathf.RoundToInt(targetPositionN.y/UnitScale)+4] = currentItemN;
        ItemPool[Mathf.RoundToInt(currentPositionN.x/UnitScale)+4,Mathf.RoundToInt(currentPositionN.y/UnitScale)+4] = targetItemN;
        if (m_marchManager.checkMatch(false))
        {
            // ResetGameState runs before the animations so the per-turn flags and drop speed start
            // fresh for this turn.
            ResetGameState();
            // The item moving into the first cell slides in 0.2 s; the other moves in 0.25 s
            // lifted and scaled, which waitTime 0.25 below waits for.
            StartCoroutine(MoveToExchange(currentItemN, targetPositionN, 0.2f));
            StartCoroutine(MoveToExchange2(targetItemN, currentPositionN, 0.25f));
            // A special pushed onto a flag cell by the swap is collected at once.
            if (m_leveManager.isMod_MagicBottle || m_leveManager.isMod_SpecailCollect)
            {
                CheckSpecial(targetItemN, pos2);
                CheckSpecial(currentItemN, pos1);
            }
            // Clearing these arms the once-per-turn power pass in CreateNewItems and the bomb
            // countdown and growth in waitToPlay.
            m_gameState = M_GameState.waitToCheck;
            isChangeBless = false;
            isChangeBombPower = false;
            isGrow = false;
            waitTime = 0.25f;
        }
		else{//检查当前位置可交换元素
            // Rejected swap: the pool is restored, no step is charged, and the effect is drawn 60%
            // of the way toward the first cell.
            isExhangeSuccess = false;
            isUseStep = false;
            LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.ExchangeFail);
            ItemPool[Mathf.RoundToInt(targetPositionN.x / UnitScale) + 4, Mathf.RoundToInt(targetPositionN.y / UnitScale) + 4] = targetItemN;
            ItemPool[Mathf.RoundToInt(currentPositionN.x / UnitScale) + 4, Mathf.RoundToInt(currentPositionN.y / UnitScale) + 4] = currentItemN;
            Vector2 m_posNow = targetPositionN * 0.6f + currentPositionN * 0.4f;
            GameObject tempEffect = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, m_posNow, Quaternion.identity).gameObject;
            tempEffect.GetComponent<MeshRenderer>().sortingOrder = 50;
            tempEffect.GetComponent<MultyExPlosionEffect>().setAnimation("huadong_huabudong");
            m_SortExchange.Clear();
            StartCoroutine(m_moveEffectManager.swapFailed(targetItemN,currentItemN));
		}
    }

    /// <summary>
    /// Per-turn reset after a kept swap: tag check, scorch and grass are re-armed, lock and
    /// boss-hit flags cleared, a guide stopped when the level asks for it, and the next DropSpeeds
    /// slot seeded at minDropSpeed with its start time noted.
    /// </summary>
    void ResetGameState()
    {
        isExhangeSuccess = true;
        isCheckedPlaying = false;
        isCheckTags = true;
        m_marchManager.UseredTarget.Clear();
        isScoreched = true;
        isGrassGrow = true;
        m_moveEffectManager.m_CleanedLocks.Clear();
        // A fresh slot starts the new turn's drops slow; the index wraps after 10.
        DropSpeedIndex++;
        if(DropSpeedIndex>=DropSpeeds.Length)
        {
            DropSpeedIndex = 0;
        }
        DropSpeeds[DropSpeedIndex] = minDropSpeed;
        LastSpeedChangeTime = Time.time;
        m_leveManager.NoMoreTarget = false;
        m_leveManager.isBossSkillLaunch = false;
        m_leveManager.isNewTurn = true;
        m_leveManager.isBatTryHurtBoss = false;
        m_leveManager.isHurtBoss = false;
        if ((m_leveManager.isGuiding) && m_leveManager.isSwapToStopGuide)
        {
            m_leveManager.GuideOver();
        }
        isNewTurnMagic = true;

    }
    /// <summary>
    /// Collects a special-coloured special that now stands on a flag cell and empties that cell.
    /// </summary>
    void CheckSpecial(GameObject m_item, Vector2 m_pos)
    {
        if (checkSpecailDrop(m_pos))
        {
            if (m_item.GetComponent<ItemManager>().m_Color == M_ItemColor.Color_specail || m_item.GetComponent<ItemManager>().m_Color == M_ItemColor.Color_specail_Pos1 || m_item.GetComponent<ItemManager>().m_Color == M_ItemColor.Color_specail_Pos2 || m_item.GetComponent<ItemManager>().m_Color == M_ItemColor.Color_specail_Pos3)
            {
                if (m_item.GetComponent<ItemManager>().ItemType == M_ItemType.Specail)
                {
                    m_moveEffectManager.SpecialCollect(m_item, 0.1f);
                    ItemPool[(int)m_pos.x, (int)m_pos.y] = null;
                }
            }
        }
    }

	/// <summary>
	/// Tweens an item to a pixel position; ItemPool at the destination is claimed before the move
	/// finishes.
	/// </summary>
	IEnumerator MoveTo(GameObject m_item,Vector2 m_movePosition,float time){
		m_item.transform.DOLocalMove((Vector3)m_movePosition,time).SetEase(Ease.InSine);
		ItemPool[Mathf.RoundToInt(m_movePosition.x/UnitScale)+4,Mathf.RoundToInt(m_movePosition.y/UnitScale)+4] = m_item;
		yield return new WaitForSeconds(time);
	}
	/// <summary>
	/// Slides a swapped item into place keeping its z, then a frame after arriving sets its layer
	/// for the new row. The null check covers an item destroyed during the move.
	/// </summary>
	IEnumerator MoveToExchange(GameObject m_item,Vector2 m_movePosition,float time){
        m_item.GetComponent<ItemManager>().AnimState = M_ItemAnimState.exchange;        
        Vector3 movePos=(Vector3)m_movePosition;
        movePos.z = m_item.transform.position.z;
        m_item.transform.DOLocalMove(movePos, time).SetEase(Ease.OutSine);
        yield return new WaitForSeconds(time);
        if(m_item!=null)
        {
            m_item.GetComponent<ItemManager>().AnimState = M_ItemAnimState.stay;
            yield return 0;            
            M_Functions.SetItemLayer(m_item, Mathf.RoundToInt(m_movePosition.y/UnitScale+4), M_ItemType.Normal);
        }
	}
    /// <summary>
    /// Moves the other swapped item with a pop: z −100 puts it in front, its scale grows to 1.5
    /// over the first 30% of the time and returns over the rest, and the final z is −9 + row (row 3
    /// gives −6). isSwapItem clears when the move ends.
    /// </summary>
    IEnumerator MoveToExchange2(GameObject m_item, Vector2 m_movePosition, float time)
    {
        Transform m_ItemTransform = m_item.transform;
        m_item.GetComponent<ItemManager>().AnimState = M_ItemAnimState.exchange;
        Vector3 m_pos = m_ItemTransform.localPosition;
        m_pos.z = -100;
        m_ItemTransform.localPosition = m_pos;
        float posY = m_movePosition.y + 100;
        if (m_pos.y - m_movePosition.y > 20)
        {
            posY -= 120f;
        }else if(m_movePosition.y-m_pos.y>20)
        {
            posY -= 120f;
        }
        int deep = Mathf.RoundToInt(m_movePosition.y / UnitScale + 4);
        m_ItemTransform.DOLocalMove(new Vector3(m_movePosition.x, m_movePosition.y, -9 + deep), time).SetEase(Ease.OutQuint);
        
        m_ItemTransform.DOScale(1.5f, 0.3f * time).SetEase(Ease.OutSine);
        yield return new WaitForSeconds(time * 0.3f);
        m_ItemTransform.DOScale(1f, 0.7f * time).SetEase(Ease.InSine);
        yield return new WaitForSeconds(time * 0.7f);
        isSwapItem = false;
        if (m_item != null)
        {
            m_item.GetComponent<ItemManager>().AnimState = M_ItemAnimState.stay;
            yield return null;
            M_Functions.SetItemLayer(m_item, deep, M_ItemType.Normal);
        }
    }

    /***
     * 游戏前初始化
     * */

    private Transform m_transform;
    /// <summary>
    /// Shared countdown read by waitToCheck, waitToCreateNew and waitToPlay, each setting it for
    /// its own wait; −1 makes waitToPlay act on its next frame.
    /// </summary>
    [HideInInspector]
    public float waitTime = 0.05f;
    //地板相关
    IEnumerator initFloor()
    {        
        // After one frame, builds all 81 floor squares from the level map and adds the blockers
        // the map asks for, then records preload cells and picks colours for every other open cell
        // in ItemIndex so that no line of three or 2×2 square is planned. After 0.4 s it sets
        // isReadyToStart for Update.
        yield return new WaitForEndOfFrame();
        
        // The map is row-major, map[row × 9 + column], while FloorPool is [column,row]; here i is
        // the row and j the column. Floor prefabs alternate in a checkerboard: odd i + j uses
        // m_Floors[0].
        for(int i=0;i<9;i++)
        {           
            for(int j=0;j<9;j++)
            {
                GameObject floor;
                if((i+j)%2==1)
                {
                    floor = m_Floors[0];
                }
                else
                {
                    floor = m_Floors[1];
                }
                GameObject newFloor = (GameObject)Instantiate(floor,Vector3.zero,Quaternion.identity);
                newFloor.transform.localScale = newFloor.transform.localScale;
                newFloor.transform.SetParent(m_transform);
                newFloor.GetComponent<RectTransform>().localPosition = new Vector2((j-4)*UnitScale,(i-4)*UnitScale);

                FloorPool[j,i] = newFloor.GetComponent<SquareManager>();
                FloorPool[j,i].setPositionZ(i);
                int Index = m_leveManager.map[i*9+j];
                //setFloor State
                FloorPool[j,i].setState((M_SquareState)Index);
                //新增物件动态添加
                if(Index>1&&Index<5||(Index>21&&Index<25))
                {
                    //Stone
                    Vector3 pos = new Vector3((j-4)*UnitScale,(i-4)*UnitScale);
                    // Map codes 2–4 and 22–24 put a stone on the cell; codes under 20 use
                    // m_Blocks[0], the others m_Blocks[2].
                    GameObject stone = (GameObject)Instantiate(m_Blocks[Index < 20 ? 0 : 2], Vector3.zero, Quaternion.identity);
                    stone.transform.parent = m_transform;
                    stone.transform.localPosition = pos;
                    stone.GetComponent<StoneManager>().SetStone((M_SquareState)Index, true);
                    M_Functions.SetItemLayer(stone, i, M_ItemType.Normal);
                    ItemPool[j, i] = stone;
                }
                else if (Index == 11)
                {
                    //Boss
                    m_BossCenter = new Vector2(j + 1, i + 1);
                }
                else if (Index == 26)
                {
                    //SantaGift
                    if (!m_leveManager.isMod_SantaGift)
                    {
                        m_leveManager.isMod_SantaGift = true;
                    }
                    // Code 26 adds a SantaGift blocker and turns on that level mode.
                    Vector3 pos = new Vector3((j - 4) * UnitScale, (i - 4) * UnitScale);
                    GameObject gift = (GameObject)Instantiate(m_Blocks[3], Vector3.zero, Quaternion.identity);
                    gift.transform.parent = m_transform;
                    gift.transform.localPosition = pos;
                    gift.GetComponent<StoneManager>().SetStone(M_SquareState.SantaGift, false);
                    M_Functions.SetItemLayer(gift, i, M_ItemType.SantaGift);
                    ItemPool[j, i] = gift;
                }
                else if (Index == 27)
                {
                    //BombBox
                    FloorPool[j, i].setState(M_SquareState.Normal);
                    // Code 27 puts a bomb box on a normal floor, starting at BombStepInLevel, and
                    // counts it in BombsInLevel, which random spawns compare with MaxBombs.
                    if (!m_leveManager.isMod_BombBox)
                    {
                        m_leveManager.isMod_BombBox = true;
                    }
                    Vector3 pos = new Vector3((j - 4) * UnitScale, (i - 4) * UnitScale);
                    GameObject bomb = (GameObject)Instantiate(m_Blocks[4], Vector3.zero, Quaternion.identity);
                    bomb.transform.parent = m_transform;
                    bomb.transform.localPosition = pos;
                    bomb.GetComponent<ItemManager>().SetBombBox(m_leveManager.BombStepInLevel, false);
                    bomb.GetComponent<StoneManager>().SetStone(M_SquareState.BombBox, false);
                    M_Functions.SetItemLayer(bomb, i, M_ItemType.BombBox);
                    ItemPool[j, i] = bomb;
                    m_leveManager.BombsInLevel++;
                }
                else if (Index == 28)
                {
                    //MagicBottle
                    FloorPool[j, i].setState(M_SquareState.Normal);
                    // Code 28 places a magic bottle on a normal floor; it is counted as in play
                    // and taken from the level's remaining total.
                    GameObject bottle = (GameObject)Instantiate(m_Blocks[5], new Vector2((j - 4) * UnitScale, (i - 4) * UnitScale), Quaternion.identity);
                    bottle.GetComponent<ItemManager>().SetMagicBottle();
                    M_Functions.SetItemLayer(bottle, i, M_ItemType.Normal);
                    ItemPool[j, i] = bottle;
                    m_leveManager.m_MagicBottleInGame++;
                    m_leveManager.m_TotleMagicBottle--;
                }
                else if (Index == 29)
                {
                    //MagicGrass
                    if (!m_leveManager.isMod_MagicGrass)
                    {
                        m_leveManager.isMod_MagicGrass = true;
                    }
                }
                else if (Index == 15)
                {
                    //Special
                    FloorPool[j, i].setState(M_SquareState.Normal);
                    // Code 15 places a collectible in slot 1, unless RandomInt(2) is above 0 or
                    // slot 1 needs no more while collection 1 exists and still needs some, in
                    // which case it goes to slot 2. The chosen slot's need drops by one.
                    bool isFirstPos = true;
                    if (M_Functions.RandomInt(2) > 0 || m_leveManager.SpecialNeeds[0] <= 0)
                    {
                        if ((int)m_leveManager.m_Collections[1] != 0 && m_leveManager.SpecialNeeds[1] > 0)
                        {
                            isFirstPos = false;
                        }
                    }
                    Vector3 pos = new Vector3((j - 4) * UnitScale, (i - 4) * UnitScale);
                    GameObject special = (GameObject)Instantiate(m_SpecialItems[0], Vector3.zero, Quaternion.identity);
                    special.transform.parent = m_transform;
                    special.transform.localPosition = pos;
                    special.GetComponent<ItemManager>().setSpecialAnim(M_SpecialAnim.Pumpking);
                    if (isFirstPos)
                    {
                        m_leveManager.SpecialNeeds[0]--;
                        special.GetComponent<ItemManager>().m_Color = M_ItemColor.Color_specail_Pos1;
                    }
                    else
                    {
                        m_leveManager.SpecialNeeds[1]--;
                        special.GetComponent<ItemManager>().m_Color = M_ItemColor.Color_specail_Pos2;
                    }
                    m_leveManager.m_specailItemInGame++;
                    M_Functions.SetItemLayer(special, i, M_ItemType.Specail);
                    ItemPool[j, i] = special;
                }
                // Code 51 turns on scorched mode.
                if (!m_leveManager.isMod_Scorched && Index == 51)
                {
                    m_leveManager.isMod_Scorched = true;
                }
            }
        }
        if (m_leveManager.isMod_SpecailCollect)
        {
            m_leveManager.PreLoadSpecialItem();
        }
        //预加载物体
        m_preLoadPoses.Clear();
        // Preload entries reserve their cell and write their colour value into ItemIndex.
        ArrayList m_preLoadItems = m_leveManager.m_PreLoadItems;
        for (int a = 0; a < m_preLoadItems.Count; a++)
        {
            int[] temp = (int[])m_preLoadItems[a];
            m_preLoadPoses.Add(new Vector2(temp[2], temp[3]));
            ItemIndex[temp[2], temp[3]] = temp[1];
        }
        // Colours are planned row by row from the bottom left, so checkItemIndex only looks left
        // and down, where cells are already decided. Map codes 0 and 14, codes of 100 or more, and
        // cells already holding a blocker get no item.
        for (int row = 0; row < 9; row++)
        {
            for (int col = 0; col < 9; col++)
            {
                int mapIndex = m_leveManager.map[row * 9 + col];
                if (mapIndex == 0 || mapIndex == 14)
                {
                    continue;
                }
                if (mapIndex < 100 && ItemPool[col, row] == null)
                {
                    if (m_preLoadPoses.Contains(new Vector2(col, row)))
                    {
                        if (ItemIndex[col, row] != 0)
                        {
                            // A preloaded colour is fixed, so its neighbours are changed instead
                            // when it completes a line or square.
                            checkExItemIndex(col, row);
                        }
                    }
                    else
                    {
                        // RandomItemIndex is zero-based; +1 keeps 0 for 'nothing planned'.
                        ItemIndex[col, row] = m_leveManager.RandomItemIndex() + 1;
                        ItemIndex[col, row] = checkItemIndex(col, row);
                    }
                }
            }
        }
        // The level manager gets the finished floor before drawing edges and shadows.
        m_leveManager.floorPool = FloorPool;
        m_leveManager.createEdgeAndShadow();
        yield return new WaitForSeconds(0.4f);
        isReadyToStart = true;
    }

    /// <summary>
    /// Rerolls the planned colour at (i, j) until it finishes neither three in a row to the left,
    /// three downward, nor a 2×2 square with the cells left, below and lower-left, and returns it.
    /// With (0, j) and (1, j) both 3, a 3 at (2, j) is replaced by ChangeItemIndex(3) + 1 and
    /// checked again.
    /// </summary>
    int checkItemIndex(int i, int j)
    {
        bool isMatched = false;
        if (i > 1 && ItemIndex[i, j] == ItemIndex[i - 1, j] && ItemIndex[i, j] == ItemIndex[i - 2, j])
        {
            isMatched = true;
        }
        else if (j > 1 && ItemIndex[i, j] == ItemIndex[i, j - 1] && ItemIndex[i, j] == ItemIndex[i, j - 2])
        {
            isMatched = true;
        }
        else if (i > 0 && j > 0 && ItemIndex[i, j] == ItemIndex[i, j - 1] && ItemIndex[i, j] == ItemIndex[i - 1, j - 1] && ItemIndex[i, j] == ItemIndex[i - 1, j])
        {
            isMatched = true;
        }
        if (isMatched)
        {
            ItemIndex[i, j] = m_leveManager.ChangeItemIndex(ItemIndex[i, j]) + 1;
            return checkItemIndex(i, j);
        }
        return ItemIndex[i, j];
    }

    /// <summary>
    /// Same three tests for a preloaded cell whose colour must stay: the left neighbour (line to
    /// the left or square) or the cell below (line downward) gets a new colour from
    /// ChangeItemIndex, excluding the repeated colour and the nearby colours listed.
    /// </summary>
    void checkExItemIndex(int i, int j)
    {
        if (i > 1 && ItemIndex[i, j] == ItemIndex[i - 1, j] && ItemIndex[i, j] == ItemIndex[i - 2, j])
        {
            ArrayList excepts = new ArrayList();
            excepts.Add(ItemIndex[i, j]);
            if (j > 0)
            {
                excepts.Add(ItemIndex[i - 1, j - 1]);
            }
            ItemIndex[i - 1, j] = m_leveManager.ChangeItemIndex(excepts);
        }
        else if (j > 1 && ItemIndex[i, j] == ItemIndex[i, j - 1] && ItemIndex[i, j] == ItemIndex[i, j - 2])
        {
            ArrayList excepts = new ArrayList();
            excepts.Add(ItemIndex[i, j]);
            if (i > 0)
            {
                excepts.Add(ItemIndex[i - 1, j - 1]);
            }
            if (i < 8)
            {
                excepts.Add(ItemIndex[i + 1, j - 1]);
            }
            ItemIndex[i, j - 1] = m_leveManager.ChangeItemIndex(excepts);
        }
        else if (i > 0 && j > 0 && ItemIndex[i, j] == ItemIndex[i, j - 1] && ItemIndex[i, j] == ItemIndex[i - 1, j - 1] && ItemIndex[i, j] == ItemIndex[i - 1, j])
        {
            ArrayList excepts = new ArrayList();
            excepts.Add(ItemIndex[i, j]);
            if (i > 1)
            {
                excepts.Add(ItemIndex[i - 2, j]);
            }
            ItemIndex[i - 1, j] = m_leveManager.ChangeItemIndex(excepts);
        }
    }

    //滑动输入
    void GetInput()
    {
        // While the button is held after a selection, a drag longer than SlideUnit swaps the
        // selection with its neighbour in that direction. Horizontal wins only when the x distance
        // also beats the y distance: dx = 90, dy = 40 with SlideUnit 80 swaps right; a vertical
        // drag only has to exceed SlideUnit.
        touchSpeed = new Vector3(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y"));
        if (touchSpeed.magnitude > 0)
        {
            isSlide = true;
        }
        if (Input.GetMouseButton(0))
        {
            Vector2 touchPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            lastPosition = touchPos;
            if (isClick)
            {
                // Drags beyond the board area do nothing.
                if (checkEdgeByPixel(touchPos))
                {
                    return;
                }
                if (Mathf.Abs(touchPos.x - currentPositionByPexil.x) > SlideUnit && Mathf.Abs(touchPos.x - currentPositionByPexil.x) > Mathf.Abs(touchPos.y - currentPositionByPexil.y))
                {
                    int distanceX = (int)(touchPos.x - currentPositionByPexil.x);
                    // distanceX / |distanceX| keeps only the sign, so the step is exactly one
                    // cell: −85 gives −1.
                    Vector2 direction = new Vector2(distanceX / Mathf.Abs(distanceX), 0);
                    targetPositionByIndex = currentPositionByIndex + direction;
                    targetPositionByPexil = targetPositionByIndex * UnitScale;
                    targetItem = ItemPool[Mathf.RoundToInt(targetPositionByIndex.x + 4), Mathf.RoundToInt(targetPositionByIndex.y + 4)];
                    isUseStep = true;
                    SwapItemByIndex(currentPositionByIndex, targetPositionByIndex, false);
                }
                else if (Mathf.Abs(touchPos.y - currentPositionByPexil.y) > SlideUnit)
                {
                    int distanceY = (int)(touchPos.y - currentPositionByPexil.y);
                    Vector2 direction = new Vector2(0, distanceY / Mathf.Abs(distanceY));
                    targetPositionByIndex = currentPositionByIndex + direction;
                    targetPositionByPexil = targetPositionByIndex * UnitScale;
                    targetItem = ItemPool[Mathf.RoundToInt(targetPositionByIndex.x + 4), Mathf.RoundToInt(targetPositionByIndex.y + 4)];
                    isUseStep = true;
                    SwapItemByIndex(currentPositionByIndex, targetPositionByIndex, false);
                }
            }
        }
    }
    /// <summary>
    /// True when a pixel position lies more than 4.6 cells from the board centre on either axis;
    /// cells span −4.5 to 4.5, so the limit is 736 px at UnitScale 160.
    /// </summary>
    bool checkEdgeByPixel(Vector2 position)
    {
        return checkEdgeByIndex(position / UnitScale);
    }
    bool checkEdgeByIndex(Vector2 position)
    {
        if (Mathf.Abs(position.x) > 4.6f || Mathf.Abs(position.y) > 4.6f)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Decides what follows a settled board: a match is destroyed and charges the pending step; in
    /// harvest with no match, remaining steps become bolts or the level completes; otherwise the
    /// board returns to waitToPlay and the hint timer restarts.
    /// </summary>
    void checkMatch()
    {
        if (m_marchManager.checkMatch())
        {
            // In harvest, the first match found is held back while fewer than 8 bolts have fired,
            // and HarvestStepChange spends more steps first.
            if (isHarvest && isFirstHarvest && HarvestOrigCount < 8 && m_leveManager.getSteps() > 0)
            {
                m_gameState = M_GameState.justWait;
                StartCoroutine(HarvestStepChange(HarvestOrigCount));
                isFirstHarvest = false;
                return;
            }
            isMarchSucces = true;
            m_gameState = M_GameState.justWait;
            destroyAndCreatNewItems();
            // The step is charged here, after the match, so a cancelled or rejected swap costs
            // nothing.
            if (isUseStep)
            {
                m_leveManager.moveOnce();
                isNewMoveCheck = true;
                isUseStep = false;
            }
        }
        else if (isHarvest)
        {
            if (m_leveManager.getSteps() > 0)
            {
                m_gameState = M_GameState.justWait;
                StartCoroutine(HarvestStepChange(HarvestOrigCount));
            }
            else
            {
                m_gameState = M_GameState.levelComplete;
                m_leveManager.HarvestEnd();
            }
        }
        else
        {
            // After a cascade, or while isNewMoveCheck is false, waitTime −1 makes waitToPlay act
            // next frame; otherwise waitTime keeps its value.
            if (isMarchSucces)
            {
                m_gameState = M_GameState.waitToPlay;
                waitTime = -1;
                isMarchSucces = false;
            }
            else
            {
                if (!isNewMoveCheck)
                {
                    m_gameState = M_GameState.waitToPlay;
                    waitTime = -1;
                }
                isResetAllItems = false;
                m_gameState = M_GameState.waitToPlay;
                isSquareMarchCheck = false;
            }
            waitHintTime = HintTime;
        }
    }

    void destroyAndCreatNewItems()
    {
        destroyAndCreatNewItems(false);
    }
    /// <summary>
    /// Starts destroying the current match by one of three routes, resetting explosionCount to that
    /// route's first step. With isExchangeMarch, checkExchangeExplosion runs on the swapped items,
    /// and the resulting bolt targets fire or the shared special explosion runs; tool matches
    /// become bolts to the tool's cells; everything else runs doOrderExplosions. Bolt routes leave
    /// the state to doFiveMarchExpolosin, the others go to waitToCreateNew.
    /// </summary>
    void destroyAndCreatNewItems(bool isHarvest)
    {
        bool isFiveMarchExplosion = false;
        explosionCount = 0;
        if (isExchangeMarch)
        {
            isExchangeMarch = false;
            m_marchManager.checkExchangeExplosion(targetItem, currentItem);
            if (m_FiveMarchMultyExploList.Count > 0)
            {
                explosionCount++;
                StartCoroutine(doFiveMarchExpolosin());
                isFiveMarchExplosion = true;
            }
            else
            {
                explosionCount++;
                doMultyExplosion();
            }
        }
        else if (isToolMarch)
        {
            // The bolt list becomes the same list object as the tool's cell list.
            m_FiveMarchMultyExploList = m_toolDestryItem;
            explosionCount++;
            StartCoroutine(doFiveMarchExpolosin());
            isFiveMarchExplosion = true;
        }
        else
        {
            explosionCount++;
            StartCoroutine(doOrderExplosions());
        }
        if (!isFiveMarchExplosion)
        {
            m_gameState = M_GameState.waitToCreateNew;
        }
    }

    //五消闪电
    IEnumerator doFiveMarchExpolosin()
    {
        // Chooses where bolts start and which conversion code they carry, then fires one bolt per
        // target, pausing 0.16–0.24 s whenever the target row changes. fiveMarchCount is set to
        // the target count and the board waits in waitToFiveMarchExplosion until all have landed.
        Vector2 LocalPos;
        int index;
        // Tool bolts start one row above the tool cell and carry 1001 for a cross, 1002 for either
        // four-march, 1003 for a square and 1000 otherwise.
        if (isToolMarch)
        {
            LocalPos = m_toolTargetPos + Vector2.up;
            index = 1000;
            m_FiveMarchColor = m_toolTarget.GetComponent<ItemManager>().m_Color;
            switch (m_toolTarget.GetComponent<ItemManager>().ItemType)
            {
                case M_ItemType.CrossMarch:
                    index = 1001;
                    break;
                case M_ItemType.FourMarch_Column:
                    index = 1002;
                    break;
                case M_ItemType.FourMarch_Row:
                    index = 1002;
                    break;
                case M_ItemType.SquareMarch:
                    index = 1003;
                    break;
            }
        }
        else
        {
            // Match bolts start at the first special explosion entry, with its type as the code.
            // The first FiveMarch item in the match replaces that start, keeps looping its effect
            // and leaves the pool; every other matched item is removed, and the last one's colour
            // becomes m_FiveMarchColor.
            ArrayList wholeMarch = (ArrayList)m_wholeMarch.Clone();
            bool hasFiveItem = false;
            LocalPos = (Vector2)((ArrayList)m_MultyExplosionList[0])[0];
            m_FiveMarchColor = M_ItemColor.Color_Null;
            index = (int)((ArrayList)m_MultyExplosionList[0])[1];
            for (int a = 0; a < wholeMarch.Count; a++)
            {
                Vector2 pos = (Vector2)wholeMarch[a];
                GameObject item = ItemPool[Mathf.RoundToInt(pos.x), Mathf.RoundToInt(pos.y)];
                if (item != null)
                {
                    if (!hasFiveItem && item.GetComponent<ItemManager>().ItemType == M_ItemType.FiveMarch)
                    {
                        hasFiveItem = true;
                        LocalPos = pos;
                        m_multyExplosionEffect_5 = item.transform.FindChild("Item").GetComponent<MultyExPlosionEffect_5>();
                        m_multyExplosionEffect_5.setAnimation(new M_Functions.AniamtionAction().baozha_xunhuan_5, true);
                        ItemPool[Mathf.RoundToInt(pos.x), Mathf.RoundToInt(pos.y)] = null;
                        // A FiveMarch start scores 600 for code 1050 and 1500 otherwise.
                        if (index == 1050)
                        {
                            StartCoroutine(m_leveManager.addScore(600, pos * UnitScale - Vector2.one * 4 * UnitScale, 0.2f));
                        }
                        else
                        {
                            StartCoroutine(m_leveManager.addScore(1500, pos * UnitScale - Vector2.one * 4 * UnitScale, 0.2f));
                        }
                    }
                    else
                    {
                        m_FiveMarchColor = item.GetComponent<ItemManager>().m_Color;
                        m_moveEffectManager.removeItem(item, pos);
                    }
                }
            }
        }
        // 100 means no row seen yet; the pause comes on each row change, so targets fire in row
        // batches in list order.
        int lastY = 100;
        fiveMarchCount = m_FiveMarchMultyExploList.Count;
        m_gameState = M_GameState.waitToFiveMarchExplosion;
        m_CheckPoses1050.Clear();
        for (int i = 0; i < m_FiveMarchMultyExploList.Count; i++)
        {
            Vector2 m_posIndex = (Vector2)m_FiveMarchMultyExploList[i];
            int thisY = Mathf.RoundToInt(m_posIndex.y);
            if (lastY == 100)
            {
                lastY = thisY;
            }
            if (thisY != lastY)
            {
                yield return new WaitForSeconds(0.2f * UnityEngine.Random.Range(0.8f, 1.2f));
                lastY = thisY;
            }
            // The bolt vector runs from the start cell to the target's floor square.
            Vector2 targetPos = FloorPool[Mathf.RoundToInt(m_posIndex.x), thisY].transform.localPosition;
            Vector2 localPosition = (LocalPos - Vector2.one * 4) * UnitScale;
            Vector2 temp = targetPos - localPosition;
            StartCoroutine(createLighting(localPosition, temp, m_posIndex, index));
            // Code 1050 targets are kept to hurt the boss when the five-march finishes.
            if (index == 1050)
            {
                ArrayList checkPair = new ArrayList();
                checkPair.Add(m_posIndex);
                checkPair.Add(M_ItemType.Normal);
                m_CheckPoses1050.Add(checkPair);
            }
        }
    }
    IEnumerator createLighting(Vector2 localPosition, Vector2 temp, Vector2 m_posIndex, int index)
    {
        StartCoroutine(createHarvestLightning(localPosition, temp, m_posIndex, index, false));
        yield return 0;
    }
    /// <summary>
    /// Fires one bolt from localPosition along temp. The first bolt of the level goes at once,
    /// later ones after 0–0.6 s. The prefab is stretched on y by distance / 450, so a 900 px bolt
    /// gets scale 2, and turned to face temp: a bolt straight down, (0, −1), gives atan2 −90° and z
    /// rotation 0.
    /// </summary>
    IEnumerator createHarvestLightning(Vector2 localPosition, Vector2 temp, Vector2 m_posIndex, int index, bool isHarvest)
    {
        float lengthY = temp.magnitude / 450f;
        if (m_leveManager.isFirstLightning)
        {
            m_leveManager.isFirstLightning = false;
        }
        else
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(0f, 0.6f));
        }
        GameObject m_Light = m_LightningHarvest;
        GameObject lighting = (GameObject)Instantiate(m_Light, localPosition, Quaternion.Euler(0, 180, -Mathf.Atan2(temp.y, temp.x) / Mathf.PI * 180f - 90f));
        lighting.transform.localScale = new Vector2(1, lengthY);
        lighting.GetComponent<MultyExPlosionEffect>().setAnimation(index, m_posIndex, true);
    }
    /// <summary>
    /// Called per landed bolt. The count is lowered first; if the cell still holds an item it is
    /// raised back and the coroutine lowers it, so each call takes exactly one off.
    /// </summary>
    public void resetFiveMarchExplosionItems(int index, Vector2 m_pos)
    {
        fiveMarchCount--;
        int x = Mathf.RoundToInt(m_pos.x);
        int y = Mathf.RoundToInt(m_pos.y);
        GameObject m_item = ItemPool[x, y];
        if (m_item == null)
        {
            return;
        }
        fiveMarchCount++;
        StartCoroutine(resetFiveMarchExplosionItems(index, m_pos, false));
    }
    /// <summary>
    /// Marks the hit item with a lightning overlay and a dance, and turns normal items into
    /// specials by code: 1001 or 1010 into a cross of m_FiveMarchColor (the item's own colour in
    /// harvest), 1002 or 1020 into a four-march of random direction, 1003 or 1030 into a square
    /// item. Other codes only mark the item.
    /// </summary>
    public IEnumerator resetFiveMarchExplosionItems(int index, Vector2 m_pos, bool isHarvest)
    {
        fiveMarchCount--;
        int x = Mathf.RoundToInt(m_pos.x);
        int y = Mathf.RoundToInt(m_pos.y);
        GameObject m_item = ItemPool[x, y];
        if (m_item != null)
        {
            GameObject m_lightEffect = (GameObject)Instantiate(m_lightning, (m_pos - Vector2.one * 4) * UnitScale, Quaternion.identity);
            m_lightEffect.name = "FiveEffect";
            m_lightEffect.transform.parent = m_item.transform;
            m_lightEffect.GetComponent<SkeletonAnimation>().state.SetAnimation(1, new M_Functions.AniamtionAction().putong_xunhuan_5, true);
            m_item.GetComponent<ItemManager>().StartFiveMarchDance();
            if (m_item.GetComponent<ItemManager>().ItemType == M_ItemType.Normal)
            {
                if (index == 1001 || index == 1010)
                {
                    M_ItemColor m_color = m_FiveMarchColor;
                    if (isHarvest)
                    {
                        m_color = m_item.GetComponent<ItemManager>().m_Color;
                    }
                    Destroy(ItemPool[x, y]);
                    ItemPool[x, y] = CreateCrossItem(new Vector2(x, y), m_color);
                    ItemPool[x, y].transform.localScale = Vector2.one * 1f;
                    // Harvest crosses get their own overlay and entrance, and start dancing 0.35 s
                    // later if still on the board.
                    if (isHarvest)
                    {
                        GameObject m_lightEffect0 = (GameObject)Instantiate(m_lightning, ItemPool[x, y].transform.localPosition, Quaternion.identity);
                        m_lightEffect0.transform.parent = ItemPool[x, y].transform;
                        m_lightEffect0.GetComponent<SkeletonAnimation>().state.SetAnimation(1, new M_Functions.AniamtionAction().putong_xunhuan_5, true);
                        m_moveEffectManager.entrance(ItemPool[x, y], m_pos, 0);
                        yield return new WaitForSeconds(0.35f);
                        if (ItemPool[x, y] != null)
                        {
                            ItemPool[x, y].GetComponent<ItemManager>().StartFiveMarchDance();
                        }
                    }
                }
                else if (index == 1002 || index == 1020)
                {
                    LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.MultyItemCreate_Four);
                    GameObject fourEffect;
                    M_ItemType fourType = M_ItemType.FourMarch_Column;
                    // Half the time the item becomes a row four-march with its effect turned 90°,
                    // otherwise a column one.
                    if (M_Functions.RandomInt(2) < 1)
                    {
                        fourType = M_ItemType.FourMarch_Row;
                        fourEffect = (GameObject)Instantiate(m_MultyItems[0], Vector2.zero, Quaternion.Euler(0, 0, 90));
                    }
                    else
                    {
                        fourEffect = (GameObject)Instantiate(m_MultyItems[0], Vector2.zero, Quaternion.identity);
                    }
                    fourEffect.transform.parent = ItemPool[x, y].transform;
                    fourEffect.transform.localPosition = new Vector3(0, 0, -0.5f);
                    ItemPool[x, y].GetComponent<ItemManager>().ItemType = fourType;
                    fourEffect.GetComponent<SkeletonAnimation>().state.SetAnimation(1, "lie_xunhuan", true);
                }
                else if (index == 1003 || index == 1030)
                {
                    M_ItemColor m_color = m_item.GetComponent<ItemManager>().m_Color;
                    Destroy(m_item);
                    ItemPool[x, y] = CreateSquareItem(new Vector2(x, y), m_color);
                    ItemPool[x, y].transform.localScale = Vector2.one * 1f;
                }
            }
        }
        yield return 0;
    }

    //普通消除
    IEnumerator doOrderExplosions()
    {
        // Walks the order groups. Each group adds one step, each pair adds one that
        // doPairExplosionInOrderGroup removes, and the group removes its own when done; the final
        // decrement closes the step destroyAndCreatNewItems opened. Cells and types are gathered
        // per subgroup to clear blockers and hurt the boss, and each group scores once.
        for (int n = 0; n < m_AllOrderExplosionPairs.Count; n++)
        {
            int ItemCount = 0;
            Vector2 m_ScorePos = Vector2.zero;
            explosionCount++;
            ArrayList m_group = (ArrayList)m_AllOrderExplosionPairs[n];
            for (int i = 0; i < m_group.Count; i++)
            {
                ArrayList m_pairs = (ArrayList)m_group[i];
                ArrayList m_CheckPairs = new ArrayList();
                for (int j = 0; j < m_pairs.Count; j++)
                {
                    ArrayList m_pair = (ArrayList)m_pairs[j];
                    ItemCount += m_pair.Count;
                    for (int a = 0; a < m_pair.Count; a++)
                    {
                        Vector2 pos = (Vector2)m_pair[a];
                        m_ScorePos += pos;
                        ArrayList checkPair = new ArrayList();
                        if (ItemPool[Mathf.RoundToInt(pos.x), Mathf.RoundToInt(pos.y)] != null)
                        {
                            checkPair.Add(pos);
                            checkPair.Add(ItemPool[Mathf.RoundToInt(pos.x), Mathf.RoundToInt(pos.y)].GetComponent<ItemManager>().ItemType);
                            if (!m_CheckPairs.Contains(checkPair))
                            {
                                m_CheckPairs.Add(checkPair);
                                m_normalMarchPosInTurn.Add(checkPair);
                            }
                        }
                        else if (FloorPool[Mathf.RoundToInt(pos.x), Mathf.RoundToInt(pos.y)].SquareState == M_SquareState.BossBlock)
                        {
                            checkPair.Add(pos);
                            checkPair.Add(M_ItemType.Boss);
                            if (!m_CheckPairs.Contains(checkPair))
                            {
                                m_CheckPairs.Add(checkPair);
                                m_normalMarchPosInTurn.Add(checkPair);
                            }
                        }
                    }
                    explosionCount++;
                    doPairExplosionInOrderGroup(m_pair);
                    // In harvest, pairs are spaced 0.05–0.3 s apart.
                    if (isHarvest)
                    {
                        yield return new WaitForSeconds(UnityEngine.Random.Range(0.05f, 0.3f));
                    }
                }
                m_moveEffectManager.checkCleanBlock(m_CheckPairs);
                if (m_leveManager.isModBoss)
                {
                    m_moveEffectManager.checkHurtBoss(m_CheckPairs);
                }
            }
            // A group of n cells scores n × (n − 1) × 10 at the average cell: 3 cells give 60, 4
            // give 120, 5 give 200. Cells in more than one pair are counted each time.
            if (ItemCount > 2)
            {
                int score = ItemCount * (ItemCount - 1) * 10;
                m_ScorePos = (m_ScorePos / ItemCount - Vector2.one * 4) * UnitScale;
                StartCoroutine(m_leveManager.addScore(score, m_ScorePos, 0.2f));
            }
            // Each group waits a frame before releasing its step.
            yield return 0;
            explosionCount--;
        }
        explosionCount--;
        yield return 0;
    }
    /// <summary>
    /// Explodes one matched pair. If a creation point lies in it, the other items converge there
    /// and a special of the point's colour is made; otherwise the items are removed and fly off
    /// sideways. Items that are specials fire their own explosion instead. Ends by releasing the
    /// step its caller added.
    /// </summary>
    void doPairExplosionInOrderGroup(ArrayList m_pair)
    {
        // soundCombo climbs to 3 and stays there, so the pairs of a turn play Combo+1, +2, then +3
        // onward.
        if (soundCombo < 3)
        {
            soundCombo++;
        }
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Combo + (soundCombo > 0 ? soundCombo : 1));
        bool hasCreatePoint = false;
        Vector2 centerPos = Vector2.zero;
        // Creation points are walked from the end, as CreateMultyItems and the Create*Item helpers
        // take entries out of m_ItemPoint_All during the loop.
        for (int c = m_ItemPoint_All.Count - 1; c >= 0; c--)
        {
            Vector2 createPos = (Vector2)m_ItemPoint_All[c];
            if (m_pair.Contains(createPos))
            {
                GameObject createItem = ItemPool[Mathf.RoundToInt(createPos.x), Mathf.RoundToInt(createPos.y)];
                hasCreatePoint = true;
                int power = 0;
                bool hasDragon = false;
                for (int o = 0; o < m_pair.Count; o++)
                {
                    Vector2 pos = (Vector2)m_pair[o];
                    GameObject item = ItemPool[Mathf.RoundToInt(pos.x), Mathf.RoundToInt(pos.y)];
                    if (item == null)
                    {
                        continue;
                    }
                    if (m_leveManager.isMod_Dragon && item.GetComponent<ItemManager>().ItemType == M_ItemType.Dragon)
                    {
                        hasDragon = true;
                    }
                    // power sums m_Power − 1 over the pair: items at power 1, 2 and 1 give 1.
                    power += item.GetComponent<ItemManager>().m_Power - 1;
                    ArrayList multyExplosion = m_marchManager.checkMultyExplosion(item, pos);
                    if (multyExplosion.Count > 0)
                    {
                        explosionCount++;
                        doMultyExplosion(multyExplosion);
                        // When the creation point itself held a special that fired, one more step
                        // is added.
                        if (pos == createPos)
                        {
                            explosionCount++;
                        }
                    }
                    else if (pos != createPos)
                    {
                        // A lock on the cell takes the hit and the item stays; otherwise the item
                        // converges onto the point and its cell is freed.
                        if (!m_moveEffectManager.tryCleanLock(pos))
                        {
                            m_moveEffectManager.convergeTo(item, createPos, pos, false, false);
                            ItemPool[Mathf.RoundToInt(pos.x), Mathf.RoundToInt(pos.y)] = null;
                        }
                        else
                        {
                            item.GetComponent<ItemManager>().StopFiveMarchDance();
                        }
                    }
                    else
                    {
                        // The point's own item converges in place; a dragon pair whose point is
                        // Color_Dragon3 skips this and gives the step back.
                        explosionCount++;
                        bool isFiveMarch = false;
                        if (m_ItemPoint_FiveMarch.Contains(pos))
                        {
                            isFiveMarch = true;
                        }
                        m_moveEffectManager.tryCleanLock(pos);
                        if (!hasDragon || createItem.GetComponent<ItemManager>().m_Color != M_ItemColor.Color_Dragon3)
                        {
                            m_moveEffectManager.convergeTo(item, createPos, pos, true, isFiveMarch);
                        }
                        else
                        {
                            explosionCount--;
                        }
                    }
                }
                // On scorched levels, a Color_B creation point passes true to checkSquare.
                if (m_leveManager.isMod_Scorched && createItem != null && createItem.GetComponent<ItemManager>().m_Color == M_ItemColor.Color_B)
                {
                    m_moveEffectManager.checkSquare(createPos, true);
                }
                else
                {
                    m_moveEffectManager.checkSquare(createPos, false);
                }
                // Step for making the special, released after 0.5 s by waitDragonLevelUp or 0.05 s
                // into CreateMultyItems.
                explosionCount++;
                if (hasDragon)
                {
                    // A pair with a dragon levels it up; a Color_Dragon3 dragon is collected and
                    // leaves the pool.
                    if (createItem.GetComponent<ItemManager>().m_Color == M_ItemColor.Color_Dragon3)
                    {
                        m_moveEffectManager.DragonCollect(createItem, 0.5f);
                        ItemPool[Mathf.RoundToInt(createPos.x), Mathf.RoundToInt(createPos.y)] = null;
                    }
                    createItem.GetComponent<ItemManager>().DragonLevelUp();
                    StartCoroutine(waitDragonLevelUp(createPos));
                }
                else
                {
                    // Spawns the collection effect for the point's colour with the pair size and
                    // power, then makes the special itself.
                    m_moveEffectManager.CreateAndCollectItem(m_leveManager.CertainItem((int)createItem.GetComponent<ItemManager>().m_Color - 1), createPos, m_pair.Count, 0.4f, power);
                    StartCoroutine(CreateMultyItems(createPos, createItem));
                }
            }
        }
        // No creation point: each item either fires its special or is queued, freed and counted as
        // a combo. Items fly right unless the pair's centre is past column 4.5; a pair in columns
        // 5–7 has centre 6 and flies left.
        if (!hasCreatePoint)
        {
            ArrayList m_removeItems = new ArrayList();
            for (int a = 0; a < m_pair.Count; a++)
            {
                Vector2 pos = (Vector2)m_pair[a];
                GameObject item = ItemPool[Mathf.RoundToInt(pos.x), Mathf.RoundToInt(pos.y)];
                centerPos += pos;
                if (m_marchManager.checkMultyExplosion(item, pos).Count > 0)
                {
                    explosionCount++;
                    doMultyExplosion();
                }
                else if (!m_ItemPoint_All.Contains(pos) && item != null)
                {
                    ArrayList removePair = new ArrayList();
                    removePair.Add(item);
                    removePair.Add(pos);
                    m_removeItems.Add(removePair);
                    ItemPool[Mathf.RoundToInt(pos.x), Mathf.RoundToInt(pos.y)] = null;
                    ScoreManager.Instance.addCombos();
                }
            }
            int towards = 1;
            centerPos /= m_pair.Count;
            if (centerPos.x > 4.5f)
            {
                towards = -1;
            }
            for (int a = 0; a < m_removeItems.Count; a++)
            {
                ArrayList removePair = (ArrayList)m_removeItems[a];
                m_moveEffectManager.removeItem((GameObject)removePair[0], (Vector2)removePair[1], towards);
            }
        }
        explosionCount--;
    }
    /// <summary>
    /// Releases the creation step once the dragon level-up has had 0.5 s.
    /// </summary>
    IEnumerator waitDragonLevelUp(Vector2 m_pos)
    {
        yield return new WaitForSeconds(0.5f);
        explosionCount--;
    }

    //法阵生成
    public GameObject CreateFiveItem(Vector2 m_pos)
    {
        // Puts m_MultyItems[1] on the cell under the board, registers it in ItemPool and takes the
        // cell off the creation points.
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.MultyItemCreate_Five);
        GameObject newItem = (GameObject)Instantiate(m_MultyItems[1], Vector2.zero, Quaternion.identity);
        newItem.transform.parent = m_transform;
        newItem.transform.localPosition = (m_pos - Vector2.one * 4) * UnitScale;
        ItemPool[Mathf.RoundToInt(m_pos.x), Mathf.RoundToInt(m_pos.y)] = newItem;
        m_ItemPoint_All.Remove(m_pos);
        return newItem;
    }
    /// <summary>
    /// Puts m_MultyItems[2] at the floor square's position, coloured and set up as a square march;
    /// the object is not parented to the board.
    /// </summary>
    public GameObject CreateSquareItem(Vector2 m_pos, M_ItemColor m_color)
    {
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.MultyItemCreate_Square);
        GameObject newItem = (GameObject)Instantiate(m_MultyItems[2], FloorPool[Mathf.RoundToInt(m_pos.x), Mathf.RoundToInt(m_pos.y)].transform.localPosition, Quaternion.identity);
        ItemPool[Mathf.RoundToInt(m_pos.x), Mathf.RoundToInt(m_pos.y)] = newItem;
        m_ItemPoint_All.Remove(m_pos);
        ItemManager itemManager = newItem.GetComponent<ItemManager>();
        itemManager.m_Color = m_color;
        itemManager.setSquareMarch();
        return newItem;
    }
    /// <summary>
    /// Puts m_MultyItems[3] on the cell with the given colour and adds the looping effect 10 px up
    /// at sortingOrder 99, which draws it over the items. Unlike CreateSquareItem it leaves
    /// m_ItemPoint_All as it is.
    /// </summary>
    public GameObject CreateCrossItem(Vector2 m_pos, M_ItemColor m_color)
    {
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.MultyItemCreate_Cross);
        GameObject newItem = (GameObject)Instantiate(m_MultyItems[3], FloorPool[Mathf.RoundToInt(m_pos.x), Mathf.RoundToInt(m_pos.y)].transform.localPosition, Quaternion.identity);
        ItemPool[Mathf.RoundToInt(m_pos.x), Mathf.RoundToInt(m_pos.y)] = newItem;
        ItemManager itemManager = newItem.GetComponent<ItemManager>();
        itemManager.m_Color = m_color;
        itemManager.setSprite();
        GameObject crossEffect = (GameObject)Instantiate(m_MultyItems[0], Vector2.zero, Quaternion.identity);
        crossEffect.transform.parent = newItem.transform;
        crossEffect.transform.localPosition = new Vector3(0, 10, 0);
        crossEffect.transform.localRotation = crossEffect.transform.parent.localRotation;
        crossEffect.GetComponent<SkeletonAnimation>().state.SetAnimation(1, "L_xunhuan", true);
        crossEffect.GetComponent<MeshRenderer>().sortingOrder = 99;
        return newItem;
    }
    /// <summary>
    /// Turns the item at a creation point into the special its list asks for. A point already
    /// holding a special is first replaced by a plain item of the same colour, and a square march
    /// there starts its own effect instead of being destroyed. Row-list points become
    /// FourMarch_Column with an upright effect, column-list points FourMarch_Row with a turned one.
    /// Releases one step after 0.05 s.
    /// </summary>
    public IEnumerator CreateMultyItems(Vector2 m_pos, GameObject m_item)
    {
        if (m_item.GetComponent<ItemManager>().ItemType != M_ItemType.Normal)
        {
            int color = (int)m_item.GetComponent<ItemManager>().m_Color;
            Vector2 localPos = m_item.transform.localPosition;
            GameObject newItem = (GameObject)Instantiate(m_leveManager.CertainItem(color - 1), localPos, Quaternion.identity);
            newItem.transform.parent = m_transform;
            if (m_item.GetComponent<ItemManager>().ItemType == M_ItemType.SquareMarch)
            {
                m_moveEffectManager.StartASquareMarch(m_item, m_pos);
            }
            else
            {
                Destroy(m_item);
            }
            m_item = newItem;
            ItemPool[(int)m_pos.x, (int)m_pos.y] = m_item;
            bool isFiveMarch = false;
            if (m_ItemPoint_FiveMarch.Contains(m_pos))
            {
                isFiveMarch = true;
            }
            m_moveEffectManager.convergeTo(m_item, m_pos, m_pos, true, isFiveMarch);
        }
        if (m_ItemPoint_CrossMarch.Contains(m_pos))
        {
            m_item.GetComponent<ItemManager>().ItemType = M_ItemType.CrossMarch;
            m_ItemPoint_All.Remove(m_pos);
        }
        else if (m_ItemPoint_FourMarchRow.Contains(m_pos))
        {
            LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.MultyItemCreate_Four);
            GameObject fourEffect = (GameObject)Instantiate(m_MultyItems[0], Vector2.zero, Quaternion.identity);
            fourEffect.transform.parent = m_item.transform;
            fourEffect.transform.localPosition = new Vector3(0, 0, -20);
            fourEffect.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "lie_ruchang", false);
            m_item.GetComponent<ItemManager>().ItemType = M_ItemType.FourMarch_Column;
            m_ItemPoint_All.Remove(m_pos);
        }
        else if (m_ItemPoint_FourMarchColumn.Contains(m_pos))
        {
            LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.MultyItemCreate_Four);
            GameObject fourEffect = (GameObject)Instantiate(m_MultyItems[0], Vector2.zero, Quaternion.Euler(0, 0, 90));
            fourEffect.transform.parent = m_item.transform;
            fourEffect.transform.localPosition = new Vector3(0, 0, -20);
            fourEffect.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "lie_ruchang", false);
            m_item.GetComponent<ItemManager>().ItemType = M_ItemType.FourMarch_Row;
            m_ItemPoint_All.Remove(m_pos);
        }
        else if (m_ItemPoint_SquareMarch.Contains(m_pos))
        {
            m_item.GetComponent<ItemManager>().ItemType = M_ItemType.SquareMarch;
            m_ItemPoint_All.Remove(m_pos);
        }
        yield return new WaitForSeconds(0.05f);
        explosionCount--;
    }

    //法阵爆炸
    void doMultyExplosion()
    {
        // Runs the special explosions waiting in the shared m_MultyExplosionList and
        // m_MultyExplosionMarch.
        StartCoroutine(doMultyExplosion(m_MultyExplosionList, m_MultyExplosionMarch));
    }
    /// <summary>
    /// Takes a [list, march] pair, the shape checkMultyExplosion returns.
    /// </summary>
    public void doMultyExplosion(ArrayList MultyExplosionPair)
    {
        StartCoroutine(doMultyExplosion(MultyExplosionPair[0] as ArrayList, MultyExplosionPair[1] as ArrayList));
    }
    /// <summary>
    /// For each entry, skips items that are absent or already fired, plays the effect, shake, score
    /// and sound for its type, and starts doMultyExplosionInList with a step of its own. Ends by
    /// releasing the step the caller added.
    /// </summary>
    IEnumerator doMultyExplosion(ArrayList MultyExplosionList, ArrayList MultyExplosionMarch)
    {
        bool isFiveMarch = false;
        ArrayList m_ExplosionItems = new ArrayList();
        for (int a = 0; a < MultyExplosionList.Count; a++)
        {
            ArrayList explosionPair = (ArrayList)MultyExplosionList[a];
            Vector2 pos = (Vector2)explosionPair[0];
            GameObject item = ItemPool[Mathf.RoundToInt(pos.x), Mathf.RoundToInt(pos.y)];
            if (m_ExploedItems.Contains(item) || item == null)
            {
                continue;
            }
            if (FloorPool[Mathf.RoundToInt(pos.x), Mathf.RoundToInt(pos.y)].SquareState != M_SquareState.Lock1)
            {
                m_ExploedItems.Add(item);
            }
            m_ExplosionItems.Add(item);
            int explosionType = (int)explosionPair[1];
            int posX = Mathf.RoundToInt(pos.x) - 4;
            int posY = Mathf.RoundToInt(pos.y) - 4;
            Vector2 scorePos = new Vector2(posX, posY) * UnitScale;
            Vector3 effectPos = new Vector3(posX, posY, -0.01f) * UnitScale;
            float METime = 0.2f;
            // Types 0–4 and 1050 score 600; types 1000–1033 score 1500. Stronger types shake
            // harder and wider: a cross uses 1.2 over range 3, while 1011, 1013 and 1033 use 2
            // over range 5 with scaling.
            switch (explosionType)
            {
                case 0:
                    isFiveMarch = true;
                    GameObject effectFive = (GameObject)Instantiate(m_lightning, effectPos, Quaternion.identity);
                    effectFive.GetComponent<MultyExPlosionEffect>().setAnimation(new M_Functions.AniamtionAction().baozha_5);
                    METime = 0.2f;
                    StartCoroutine(m_leveManager.addScore(600, scorePos, 0.2f));
                    LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Explosion_Five);
                    break;
                case 1:
                    GameObject effectCross = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, effectPos, Quaternion.identity).gameObject;
                    effectCross.GetComponent<MultyExPlosionEffect>().setAnimation(new M_Functions.AniamtionAction().baozha_L);
                    METime = 0.2f;
                    m_moveTerms.Clear();
                    AddMoveTerms(new Vector2(posX + 4, posY + 4), 1.2f, 1.5f, 3);
                    m_moveEffectManager.Explosion(m_moveTerms);
                    StartCoroutine(m_leveManager.addScore(600, scorePos, 0.2f));
                    LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Explosion_Cross);
                    break;
                case 2:
                    GameObject effectColumn = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, effectPos, Quaternion.identity).gameObject;
                    effectColumn.GetComponent<MultyExPlosionEffect>().setAnimation(new M_Functions.AniamtionAction().baozha_lie);
                    METime = 0.2f;
                    m_moveTerms.Clear();
                    AddMoveTerms(new Vector2(posX + 4, posY + 4), 1f, 1.5f, 2);
                    AddMoveTerms(new Vector2(posX + 4, posY + 3), 0.5f, 1.5f);
                    AddMoveTerms(new Vector2(posX + 4, posY + 5), 0.5f, 1.5f);
                    m_moveEffectManager.Explosion(m_moveTerms);
                    StartCoroutine(m_leveManager.addScore(600, scorePos, 0.2f));
                    LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Explosion_Four);
                    break;
                case 3:
                    GameObject effectRow = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, effectPos, Quaternion.Euler(0, 0, 90)).gameObject;
                    effectRow.GetComponent<MultyExPlosionEffect>().setAnimation(new M_Functions.AniamtionAction().baozha_lie);
                    METime = 0.2f;
                    m_moveTerms.Clear();
                    AddMoveTerms(new Vector2(posX + 4, posY + 4), 1f, 1.5f, 2);
                    AddMoveTerms(new Vector2(posX + 3, posY + 4), 0.5f, 1.5f);
                    AddMoveTerms(new Vector2(posX + 5, posY + 4), 0.5f, 1.5f);
                    m_moveEffectManager.Explosion(m_moveTerms);
                    StartCoroutine(m_leveManager.addScore(600, scorePos, 0.2f));
                    LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Explosion_Four);
                    break;
                case 4:
                    METime = 0.2f;
                    m_moveTerms.Clear();
                    AddMoveTerms(new Vector2(posX + 4, posY + 4), 1.2f, 1.5f, 3);
                    m_moveEffectManager.Explosion(m_moveTerms);
                    StartCoroutine(m_leveManager.addScore(600, scorePos, 0.2f));
                    break;
                case 1000:
                    GameObject effect1000 = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, effectPos, Quaternion.identity).gameObject;
                    effect1000.GetComponent<MultyExPlosionEffect>().setAnimation(new M_Functions.AniamtionAction().baozha_5);
                    METime = 0.2f;
                    StartCoroutine(m_leveManager.addScore(1500, scorePos, 0.2f));
                    LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Explosion_Five);
                    break;
                case 1011:
                    GameObject effect1011 = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, effectPos, Quaternion.identity).gameObject;
                    effect1011.transform.localScale *= 2f;
                    effect1011.GetComponent<MultyExPlosionEffect>().setAnimation(new M_Functions.AniamtionAction().baozha_L);
                    METime = 0.2f;
                    m_moveTerms.Clear();
                    AddMoveTerms(new Vector2(posX + 4, posY + 4), 2f, 1.5f, 5, true);
                    m_moveEffectManager.Explosion(m_moveTerms);
                    StartCoroutine(m_leveManager.addScore(1500, scorePos, 0.2f));
                    LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Explosion_Cross);
                    break;
                case 1012:
                    // Type 1012 lays column effects across x − 1..x + 1 and row effects across y −
                    // 1..y + 1, skipping any off the board.
                    for (int offset = -1; offset < 2; offset++)
                    {
                        if (offset + posX >= -4 && offset + posX <= 4)
                        {
                            GameObject effect1012Column = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, new Vector3(offset + posX, posY, -0.01f) * UnitScale, Quaternion.identity).gameObject;
                            effect1012Column.GetComponent<MultyExPlosionEffect>().setAnimation(new M_Functions.AniamtionAction().baozha_lie);
                        }
                    }
                    for (int offset = -1; offset < 2; offset++)
                    {
                        if (offset + posY >= -4 && offset + posY <= 4)
                        {
                            GameObject effect1012Row = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, new Vector3(posX, posY + offset, -0.01f) * UnitScale, Quaternion.Euler(0, 0, 90)).gameObject;
                            effect1012Row.GetComponent<MultyExPlosionEffect>().setAnimation(new M_Functions.AniamtionAction().baozha_lie);
                        }
                    }
                    METime = 0.2f;
                    m_moveTerms.Clear();
                    AddMoveTerms(new Vector2(posX + 4, posY + 4), 1.5f, 1.5f, 4, true);
                    m_moveEffectManager.Explosion(m_moveTerms);
                    StartCoroutine(m_leveManager.addScore(1500, scorePos, 0.2f));
                    LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Explosion_Cross);
                    break;
                case 1013:
                    GameObject effect1013 = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, effectPos, Quaternion.identity).gameObject;
                    effect1013.transform.localScale *= 2f;
                    effect1013.GetComponent<MultyExPlosionEffect>().setAnimation(new M_Functions.AniamtionAction().baozha_L);
                    METime = 0.2f;
                    m_moveTerms.Clear();
                    AddMoveTerms(new Vector2(posX + 4, posY + 4), 2f, 1.5f, 5, true);
                    m_moveEffectManager.Explosion(m_moveTerms);
                    StartCoroutine(m_leveManager.addScore(1500, scorePos, 0.2f));
                    LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Explosion_Cross);
                    break;
                case 1022:
                    GameObject effect1022Column = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, effectPos, Quaternion.identity).gameObject;
                    effect1022Column.GetComponent<MultyExPlosionEffect>().setAnimation(new M_Functions.AniamtionAction().baozha_lie);
                    GameObject effect1022Row = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, effectPos, Quaternion.Euler(0, 0, 90)).gameObject;
                    effect1022Row.GetComponent<MultyExPlosionEffect>().setAnimation(new M_Functions.AniamtionAction().baozha_lie);
                    METime = 0.2f;
                    m_moveTerms.Clear();
                    AddMoveTerms(new Vector2(posX + 4, posY + 4), 1.2f, 1.5f, 3, true);
                    AddMoveTerms(new Vector2(posX + 3, posY + 4), 0.6f, 1.5f, 4);
                    AddMoveTerms(new Vector2(posX + 5, posY + 4), 0.6f, 1.5f, 4);
                    AddMoveTerms(new Vector2(posX + 4, posY + 3), 0.6f, 1.5f, 4);
                    AddMoveTerms(new Vector2(posX + 4, posY + 5), 0.6f, 1.5f, 4);
                    m_moveEffectManager.Explosion(m_moveTerms);
                    StartCoroutine(m_leveManager.addScore(1500, scorePos, 0.2f));
                    LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Explosion_Four);
                    break;
                case 1023:
                    for (int offset = -1; offset < 2; offset++)
                    {
                        if (offset + posX >= -4 && offset + posX <= 4)
                        {
                            GameObject effect1023Column = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, new Vector3(offset + posX, posY, -0.01f) * UnitScale, Quaternion.identity).gameObject;
                            effect1023Column.GetComponent<MultyExPlosionEffect>().setAnimation(new M_Functions.AniamtionAction().baozha_lie);
                        }
                    }
                    for (int offset = -1; offset < 2; offset++)
                    {
                        if (offset + posY >= -4 && offset + posY <= 4)
                        {
                            GameObject effect1023Row = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, new Vector3(posX, posY + offset, -0.01f) * UnitScale, Quaternion.Euler(0, 0, 90)).gameObject;
                            effect1023Row.GetComponent<MultyExPlosionEffect>().setAnimation(new M_Functions.AniamtionAction().baozha_lie);
                        }
                    }
                    METime = 0.2f;
                    m_moveTerms.Clear();
                    AddMoveTerms(new Vector2(posX + 4, posY + 4), 1.2f, 1.5f, 5, true);
                    m_moveEffectManager.Explosion(m_moveTerms);
                    StartCoroutine(m_leveManager.addScore(1500, scorePos, 0.2f));
                    LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Explosion_Four);
                    break;
                case 1033:
                    GameObject effect1033 = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, effectPos, Quaternion.identity).gameObject;
                    effect1033.transform.localScale *= 2f;
                    effect1033.GetComponent<MultyExPlosionEffect>().setAnimation(new M_Functions.AniamtionAction().baozha_L);
                    METime = 0.2f;
                    m_moveTerms.Clear();
                    AddMoveTerms(new Vector2(posX + 4, posY + 4), 2f, 1.5f, 5, true);
                    m_moveEffectManager.Explosion(m_moveTerms);
                    StartCoroutine(m_leveManager.addScore(1500, scorePos, 0.2f));
                    break;
                case 1050:
                    GameObject effect1050 = (GameObject)Instantiate(m_lightning, effectPos, Quaternion.identity);
                    effect1050.GetComponent<MultyExPlosionEffect>().setAnimation(new M_Functions.AniamtionAction().baozha_5);
                    METime = 0.2f;
                    StartCoroutine(m_leveManager.addScore(600, scorePos, 0.2f));
                    LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Explosion_Five);
                    break;
            }
            // In harvest the delay before clearing stretches to 0.2–0.8 s.
            if (isHarvest)
            {
                METime *= UnityEngine.Random.Range(1f, 4f);
            }
            // Dropping the first two elements, cell and type, leaves the cells this explosion
            // clears.
            ArrayList explosionMarch = explosionPair.Clone() as ArrayList;
            explosionMarch.RemoveAt(0);
            explosionMarch.RemoveAt(0);
            ArrayList explosionList = new ArrayList();
            explosionList.Add(explosionPair);
            explosionCount++;
            StartCoroutine(doMultyExplosionInList(METime, item, pos, explosionMarch, explosionList, isFiveMarch));
        }
        explosionCount--;
        yield return 0;
    }
    /// <summary>
    /// Clears the cells of one special explosion. The source item is freed unless its cell is a
    /// creation point, the cells are merged into m_wholeMarch, and the shared lists are emptied.
    /// Each other cell then chains its own special or is queued for removal; with a five-march the
    /// items glow for 0.9 s first. Items fly right unless the centre is past column 4.5, then
    /// blockers and the boss are checked and the step is released.
    /// </summary>
    IEnumerator doMultyExplosionInList(float METime, GameObject m_item0, Vector2 m_pos0, ArrayList MultyExplosionMarch, ArrayList MultyExplosionList, bool isFiveMarchMultyExplosion)
    {
        Vector2 m_pos1 = m_pos0;
        Vector2 m_pos = new Vector2(Mathf.RoundToInt(m_pos1.x), Mathf.RoundToInt(m_pos1.y));
        ArrayList m_removePairs = new ArrayList();
        Vector2 centerPos = Vector2.zero;
        int posCount = 0;
        if (!m_ItemPoint_All.Contains(m_pos) && m_item0 != null)
        {
            if (m_item0.GetComponent<ItemManager>().ItemType == M_ItemType.FiveMarch)
            {
                m_item0.transform.FindChild("Item").GetComponent<MultyExPlosionEffect_5>().setAnimation(new M_Functions.AniamtionAction().baozha_xunhuan_5, true);
            }
            ArrayList removePair = new ArrayList();
            removePair.Add(m_item0);
            removePair.Add(m_pos);
            m_removePairs.Add(removePair);
            centerPos += m_pos;
            posCount++;
            ItemPool[Mathf.RoundToInt(m_pos.x), Mathf.RoundToInt(m_pos.y)] = null;
            ScoreManager.Instance.addCombos();
        }
        ArrayList m_ExplosionMarch = MultyExplosionMarch.Clone() as ArrayList;
        m_marchManager.tryGatherMarch(m_wholeMarch, MultyExplosionMarch, null);
        m_MultyExplosionMarch.Clear();
        m_MultyExplosionList.Clear();
        ArrayList m_checkPairs = new ArrayList();
        for (int b = 0; b < m_ExplosionMarch.Count; b++)
        {
            Vector2 pos = (Vector2)m_ExplosionMarch[b];
            GameObject item = ItemPool[Mathf.RoundToInt(pos.x), Mathf.RoundToInt(pos.y)];
            if (item != null)
            {
                ArrayList checkPair = new ArrayList();
                checkPair.Add(pos);
                checkPair.Add(item.GetComponent<ItemManager>().ItemType);
                if (!m_checkPairs.Contains(checkPair))
                {
                    m_checkPairs.Add(checkPair);
                }
                if (isFiveMarchMultyExplosion)
                {
                    GameObject lightEffect = (GameObject)Instantiate(m_lightning, Vector2.zero, Quaternion.identity);
                    lightEffect.transform.parent = item.transform;
                    lightEffect.transform.localPosition = Vector2.zero;
                    lightEffect.GetComponent<SkeletonAnimation>().state.SetAnimation(1, new M_Functions.AniamtionAction().putong_xunhuan_5, true);
                    item.GetComponent<ItemManager>().StartFiveMarchDance();
                }
            }
            else if (FloorPool[Mathf.RoundToInt(pos.x), Mathf.RoundToInt(pos.y)].SquareState == M_SquareState.BossBlock)
            {
                ArrayList checkPair = new ArrayList();
                checkPair.Add(pos);
                checkPair.Add(M_ItemType.Boss);
                if (!m_checkPairs.Contains(checkPair))
                {
                    m_checkPairs.Add(checkPair);
                }
            }
            if (item != m_item0)
            {
                if (item != null)
                {
                    ArrayList multyExplosion = m_marchManager.checkMultyExplosion(item, new Vector2(Mathf.RoundToInt(pos.x), Mathf.RoundToInt(pos.y)));
                    if (multyExplosion.Count > 0)
                    {
                        explosionCount++;
                        doMultyExplosion(multyExplosion);
                    }
                    else if (!m_ItemPoint_All.Contains(pos))
                    {
                        ArrayList removePair = new ArrayList();
                        removePair.Add(item);
                        removePair.Add(pos);
                        m_removePairs.Add(removePair);
                        centerPos += pos;
                        posCount++;
                        ItemPool[Mathf.RoundToInt(pos.x), Mathf.RoundToInt(pos.y)] = null;
                        ScoreManager.Instance.addCombos();
                    }
                }
            }
            else if (!m_ItemPoint_All.Contains(pos) && item != null)
            {
                ArrayList removePair = new ArrayList();
                removePair.Add(item);
                removePair.Add(pos);
                m_removePairs.Add(removePair);
                centerPos += pos;
                posCount++;
                ItemPool[Mathf.RoundToInt(pos.x), Mathf.RoundToInt(pos.y)] = null;
                ScoreManager.Instance.addCombos();
            }
            else if (m_ItemPoint_All.Contains(pos) && item != null)
            {
                // An item on a creation point is passed to removeItem, but its cell is kept and it
                // does not count toward the centre.
                ArrayList removePair = new ArrayList();
                removePair.Add(item);
                removePair.Add(pos);
                m_removePairs.Add(removePair);
            }
        }
        if (isFiveMarchMultyExplosion)
        {
            yield return new WaitForSeconds(0.9f);
        }
        if (posCount > 1)
        {
            centerPos /= posCount;
        }
        int towards = 1;
        if (centerPos.x > 4.5f)
        {
            towards = -1;
        }
        for (int u = 0; u < m_removePairs.Count; u++)
        {
            ArrayList removePair = (ArrayList)m_removePairs[u];
            GameObject removeItem = (GameObject)removePair[0];
            if (isFiveMarchMultyExplosion && removeItem.GetComponent<ItemManager>().ItemType == M_ItemType.FiveMarch)
            {
                removeItem.transform.FindChild("Item").GetComponent<MultyExPlosionEffect_5>().setAnimation(new M_Functions.AniamtionAction().baozha_5, false);
            }
            else
            {
                // Book items are passed over here.
                if (removeItem != null && removeItem.GetComponent<ItemManager>().ItemType == M_ItemType.Book)
                {
                    continue;
                }
                Vector2 removePos = (Vector2)removePair[1];
                m_moveEffectManager.removeItem((GameObject)removePair[0], removePos, towards, false, true);
            }
        }
        m_moveEffectManager.checkCleanBlock(m_checkPairs);
        if (m_leveManager.isModBoss)
        {
            m_moveEffectManager.checkHurtBoss(m_checkPairs);
        }
        explosionCount--;
        yield return 0;
    }
    /// <summary>
    /// 0.2 s after the five-march ends, the code 1050 cells are checked for boss damage.
    /// </summary>
    IEnumerator checkFiveMarchHurtBoss()
    {
        yield return new WaitForSeconds(0.2f);
        m_moveEffectManager.checkHurtBoss(m_CheckPoses1050);
        m_CheckPoses1050.Clear();
    }
    IEnumerator doFiveMarchMultyExplosionList()
    {
        if (m_multyExplosionEffect_5 != null)
        {
            m_multyExplosionEffect_5.setAnimation(new M_Functions.AniamtionAction().baozha_5, false);
            m_multyExplosionEffect_5 = null;
            if (m_leveManager.isModBoss && !m_leveManager.isBossSheild && m_CheckPoses1050.Count > 0)
            {
                StartCoroutine(checkFiveMarchHurtBoss());
            }
        }
        isInFiveMarchExplosion = true;
        if (m_FiveMarchMultyExploList.Count > 0)
        {
            bool isEmptyPos = false;
            Vector2 pos = (Vector2)m_FiveMarchMultyExploList[0];
            GameObject item = ItemPool[Mathf.RoundToInt(pos.x), Mathf.RoundToInt(pos.y)];
            if (item != null)
            {
                ArrayList multyExplosion = m_marchManager.checkMultyExplosion(item, new Vector2(Mathf.RoundToInt(pos.x), Mathf.RoundToInt(pos.y)));
                if (multyExplosion.Count == 0)
                {
                    if (!m_moveEffectManager.tryCleanLock(pos))
                    {
                        ArrayList checkPairs = new ArrayList();
                        ArrayList checkPair = new ArrayList();
                        checkPair.Add(pos);
                        checkPair.Add(item.GetComponent<ItemManager>().ItemType);
                        checkPairs.Add(checkPair);
                        m_moveEffectManager.checkCleanBlock(checkPairs);
                        m_moveEffectManager.removeItem(item, pos);
                        ItemPool[Mathf.RoundToInt(pos.x), Mathf.RoundToInt(pos.y)] = null;
                    }
                    ScoreManager.Instance.addCombos();
                }
                else
                {
                    explosionCount++;
                    doMultyExplosion(multyExplosion);
                }
            }
            else
            {
                isEmptyPos = true;
            }
            m_FiveMarchMultyExploList.RemoveAt(0);
            if (isEmptyPos)
            {
                explosionCount++;
                StartCoroutine(doFiveMarchMultyExplosionList());
            }
        }
        else
        {
            isInFiveMarchExplosion = false;
        }
        explosionCount--;
        yield return 0;
    }

    //掉落相关
    public float getDropSpeed()
    {
        return DropSpeeds[DropSpeedIndex];
    }
    IEnumerator CreateNewItems()
    {
        if (!isChangeBless)
        {
            isChangeBless = true;
            for (int a = 0; a < 9; a++)
            {
                for (int b = 0; b < 9; b++)
                {
                    if (ItemPool[a, b] != null && ItemPool[a, b].GetComponent<ItemManager>().m_Power > 1 && ItemPool[a, b].GetComponent<ItemManager>().ItemType != M_ItemType.BombBox)
                    {
                        ItemPool[a, b].GetComponent<ItemManager>().TryCleanPower();
                    }
                }
            }
        }
        m_moveEffectManager.CheckMarchBless(m_normalMarchPosInTurn);
        m_normalMarchPosInTurn.Clear();
        float lastSpeed = DropSpeeds[DropSpeedIndex];
        DropSpeedIndex++;
        if (DropSpeedIndex >= DropSpeeds.Length)
        {
            DropSpeedIndex = 0;
        }
        float PassTime = Time.time - LastSpeedChangeTime;
        PassTime /= 0.75f;
        PassTime = PassTime > 1 ? 1 : PassTime;
        PassTime = PassTime < 0 ? 0 : PassTime;
        float ChangeRate = 1 - 0.75f * PassTime;
        DropSpeeds[DropSpeedIndex] = lastSpeed * ChangeRate > minDropSpeed ? lastSpeed * ChangeRate : minDropSpeed;
        m_marchManager.tryRemoveCreatePoint(m_wholeMarch, m_ItemPoint_All);
        m_ItemPoint_All.Clear();
        int maxDeep = 0;
        for (int col = 0; col < 9; col++)
        {
            int emptyCount = 0;
            for (int row = 0; row < 9; row++)
            {
                if (ItemPool[col, row] == null && FloorPool[col, row].CanMove)
                {
                    emptyCount++;
                }
            }
            if (emptyCount > maxDeep)
            {
                maxDeep = emptyCount;
            }
        }
        dropTimeUnit = dropTimeStandard * (1 + 1f * (4 - maxDeep) / 9f);
        bool HasMoreDrop;
        do
        {
            HasMoreDrop = false;
            for (int row = 1; row < 9; row++)
            {
                for (int col = 0; col < 9; col++)
                {
                    if (ItemPool[col, row] != null && FloorPool[col, row].CanMove)
                    {
                        Vector3[] movePath = GetMovePath2(col, row, false);
                        if (movePath.Length > 0)
                        {
                            HasMoreDrop = true;
                            StartCoroutine(DropItemDown2(ItemPool[col, row], movePath, 0));
                            ItemPool[col, row] = null;
                        }
                    }
                }
            }
        } while (HasMoreDrop);
        bool hasNullPos;
        do
        {
            dropTimeUnit = Mathf.Sqrt(0.25f * Mathf.Pow(0.05f / acceleration * getDropSpeed(), 2) + 8f / acceleration) - 0.025f / acceleration * getDropSpeed();
            hasNullPos = false;
            for (int col = 0; col < 9; col++)
            {
                int topLine = m_leveManager.ColumnTopLine[col];
                if (ItemPool[col, topLine] == null && FloorPool[col, topLine].CanMove)
                {
                    hasNullPos = true;
                    bool isSpecial = false;
                    bool isMagicBottle = false;
                    bool isBombBox = false;
                    if (m_leveManager.isMod_SpecailCollect && !isFirstCheck)
                    {
                        if (m_leveManager.m_specailItemInGame < 1 && M_Functions.RandomInt(100) < 30 && (m_leveManager.SpecialNeeds[0] > 0 || m_leveManager.SpecialNeeds[1] > 0 || m_leveManager.SpecialNeeds[2] > 0))
                        {
                            isSpecial = true;
                        }
                        else if (m_leveManager.m_specailItemInGame < 2 && M_Functions.RandomInt(100) < 10 && (m_leveManager.SpecialNeeds[0] > 0 || m_leveManager.SpecialNeeds[1] > 0 || m_leveManager.SpecialNeeds[2] > 0))
                        {
                            isSpecial = true;
                        }
                    }
                    else if (m_leveManager.isMod_MagicBottle && !isFirstCheck && m_leveManager.m_MagicBottleInGame < m_leveManager.maxMagicBottles && m_leveManager.m_TotleMagicBottle > 0 && M_Functions.RandomInt(100) < (m_leveManager.maxMagicBottles - m_leveManager.m_MagicBottleInGame) * 5)
                    {
                        isMagicBottle = true;
                    }
                    else if (m_leveManager.isMod_BombBox && !isFirstCheck && m_leveManager.BombsInLevel < m_leveManager.MaxBombs && M_Functions.RandomInt(100) < (m_leveManager.MaxBombs - m_leveManager.BombsInLevel) * 3 + 5)
                    {
                        isBombBox = true;
                    }
                    GameObject newItem;
                    if (isSpecial)
                    {
                        bool isFirstPos = true;
                        bool isThirdPos = false;
                        int random = M_Functions.RandomInt(3);
                        int specialAnim = (int)m_leveManager.m_Collections[0];
                        if ((random > 1 || (m_leveManager.SpecialNeeds[0] <= 0 && m_leveManager.SpecialNeeds[1] <= 0)) && (int)m_leveManager.m_Collections[2] != 0 && m_leveManager.SpecialNeeds[2] > 0)
                        {
                            specialAnim = (int)m_leveManager.m_Collections[2];
                            isFirstPos = false;
                            isThirdPos = true;
                        }
                        else if ((random > 0 || (m_leveManager.SpecialNeeds[0] <= 0 && m_leveManager.SpecialNeeds[2] <= 0)) && (int)m_leveManager.m_Collections[1] != 0 && m_leveManager.SpecialNeeds[1] > 0)
                        {
                            specialAnim = (int)m_leveManager.m_Collections[1];
                            isFirstPos = false;
                        }
                        newItem = (GameObject)Instantiate(m_SpecialItems[0], Vector3.zero, Quaternion.identity);
                        newItem.GetComponent<ItemManager>().setSpecialAnim((M_SpecialAnim)specialAnim);
                        if (isFirstPos)
                        {
                            m_leveManager.SpecialNeeds[0]--;
                            newItem.GetComponent<ItemManager>().m_Color = M_ItemColor.Color_specail_Pos1;
                        }
                        else if (isThirdPos)
                        {
                            m_leveManager.SpecialNeeds[2]--;
                            newItem.GetComponent<ItemManager>().m_Color = M_ItemColor.Color_specail_Pos3;
                        }
                        else
                        {
                            m_leveManager.SpecialNeeds[1]--;
                            newItem.GetComponent<ItemManager>().m_Color = M_ItemColor.Color_specail_Pos2;
                        }
                        m_leveManager.m_specailItemInGame++;
                    }
                    else if (isMagicBottle)
                    {
                        newItem = (GameObject)Instantiate(m_Blocks[5], Vector3.zero, Quaternion.identity);
                        newItem.GetComponent<ItemManager>().SetMagicBottle();
                        m_leveManager.m_MagicBottleInGame++;
                        m_leveManager.m_TotleMagicBottle--;
                    }
                    else if (isBombBox)
                    {
                        newItem = (GameObject)Instantiate(m_Blocks[4], Vector3.zero, Quaternion.identity);
                        newItem.GetComponent<ItemManager>().SetBombBox(m_leveManager.BombStepInLevel, true);
                        m_leveManager.BombsInLevel++;
                    }
                    else
                    {
                        newItem = (GameObject)Instantiate(m_leveManager.RandomItem(), Vector3.zero, Quaternion.identity);
                    }
                    newItem.transform.parent = m_transform;
                    newItem.transform.localPosition = new Vector2((col - 4) * UnitScale, (topLine - 4 + 1) * UnitScale);
                    MyDotweenAdd.FadeFrom(newItem, 0, 0.3f, Ease.InSine);
                    Vector3[] movePath = GetMovePath2(col, topLine + 1, false);
                    StartCoroutine(DropItemDown2(newItem, movePath, 0));
                }
            }
            if (hasNullPos)
            {
                yield return new WaitForSeconds(dropTimeUnit);
            }
        } while (hasNullPos);
        m_gameState = M_GameState.waitToCheck;
        waitTime = 0;
        yield return new WaitForSeconds(waitTime);
    }
    public IEnumerator DropItemDown2(GameObject m_item, Vector3[] m_movePath, float time0)
    {
        if (m_movePath.Length > 0)
        {
            Vector3 finalPos = m_movePath[m_movePath.Length - 1];
            int finalX = Mathf.RoundToInt(finalPos.x / UnitScale + 4);
            int finalY = Mathf.RoundToInt(finalPos.y / UnitScale + 4);
            bool isCollectSpecail = false;
            M_ItemColor m_Color = m_item.GetComponent<ItemManager>().m_Color;
            if (checkSpecailDrop(new Vector2(finalX, finalY)))
            {
                if (m_Color == M_ItemColor.Color_specail || m_Color == M_ItemColor.Color_specail_Pos1 || m_Color == M_ItemColor.Color_specail_Pos2 || m_Color == M_ItemColor.Color_specail_Pos3)
                {
                    if (m_item.GetComponent<ItemManager>().ItemType == M_ItemType.Specail)
                    {
                        isCollectSpecail = true;
                    }
                }
            }
            if (!isCollectSpecail)
            {
                ItemPool[finalX, finalY] = m_item;
            }
            if (time0 > 0)
            {
                yield return new WaitForSeconds(time0);
            }
            M_Functions.SetItemLayer(m_item, finalY, m_item.GetComponent<ItemManager>().ItemType);
            m_item.GetComponent<ItemManager>().droping(m_movePath, isCollectSpecail);
        }
    }
    public bool checkSpecailDrop(Vector2 m_pos)
    {
        for (int a = 0; a < m_DropPoses.Count; a++)
        {
            if (m_DropPoses.Contains(m_pos))
            {
                return true;
            }
        }
        return false;
    }
    public IEnumerator MultyItemDrop2(GameObject m_item, Vector2 m_pos, Vector3[] m_movePath, float time)
    {
        Vector2 finalPos = m_movePath[0];
        ItemPool[Mathf.RoundToInt(finalPos.x / UnitScale + 4), Mathf.RoundToInt(finalPos.y / UnitScale + 4)] = m_item;
        explosionCount--;
        if (m_item != null)
        {
            Vector3 m_LocalPosition = m_item.transform.localPosition;
            m_LocalPosition.z = -9 + Mathf.RoundToInt(finalPos.y / UnitScale + 4);
            m_item.transform.localPosition = m_LocalPosition;
            m_pos -= Vector2.one * 4;
            int moveStep = Mathf.RoundToInt(finalPos.y / UnitScale + 4 - m_pos.y);
            m_pos.y += moveStep;
            time *= 1.6f;
            float moveTime = time * (0.5f - 0.5f * moveStep / 9f) * 3f;
            m_item.transform.DOLocalMove(new Vector3(m_item.transform.localPosition.x - 25, m_item.transform.localPosition.y, m_transform.localPosition.z), moveTime * 0.05f).SetEase(Ease.OutSine);
            m_item.transform.DOScale(1.5f, moveTime * 0.55f).SetEase(Ease.OutSine);
            yield return new WaitForSeconds(moveTime * 0.05f);
            if (m_item == null)
            {
                yield break;
            }
            m_item.GetComponent<ItemManager>().DropingStart(3);
            m_item.transform.DOLocalMove(new Vector3(finalPos.x, finalPos.y, m_item.transform.localPosition.z), moveTime).SetEase(Ease.InSine);
            yield return new WaitForSeconds(moveTime * 0.5f);
            if (m_item == null)
            {
                yield break;
            }
            m_item.transform.DOScale(1f, moveTime * 0.5f).SetEase(Ease.InSine);
            yield return new WaitForSeconds(moveTime * 0.5f);
            if (m_item != null)
            {
                m_item.GetComponent<ItemManager>().NewItemDrop();
            }
            yield return new WaitForSeconds(0.12f);
        }
        else
        {
            explosionCount--;
        }
    }
    public IEnumerator MultyItemDrop(GameObject m_item, Vector2 m_pos, ArrayList m_movePath, float time)
    {
        Transform m_ItemTransform = m_item.transform;
        Vector2 finalPos = m_pos;
        finalPos.y += (int)m_movePath[0];
        ItemPool[Mathf.RoundToInt(finalPos.x), Mathf.RoundToInt(finalPos.y)] = m_item;
        if (m_item != null)
        {
            Vector3 m_LocalPosition = m_ItemTransform.localPosition;
            m_LocalPosition.z = -9 + Mathf.RoundToInt(finalPos.y);
            m_ItemTransform.localPosition = m_LocalPosition;
            m_pos -= Vector2.one * 4;
            int moveStep = (int)m_movePath[0];
            m_pos.y += moveStep;
            float moveTime = time * (0.5f - 0.5f * moveStep / 9f);
            m_ItemTransform.DOMoveY(m_ItemTransform.localPosition.y + 80, time * 0.6f).SetEase(Ease.OutSine);
            m_ItemTransform.DOScale(2f, time * 0.6f).SetEase(Ease.OutSine);
            yield return new WaitForSeconds(time * 0.6f);
            m_ItemTransform.DOMoveY(Mathf.RoundToInt(m_pos.y) * UnitScale, moveTime * 2f).SetEase(Ease.InExpo);
            m_ItemTransform.DOScale(1f, moveTime * 2f).SetEase(Ease.InExpo);
            yield return new WaitForSeconds(moveTime * 2f);
            explosionCount--;
            m_ItemTransform.DOPunchPosition(m_ItemTransform.position + Vector3.up * 200, time * 2f, 10, 1f);
            yield return new WaitForSeconds(time * 2f);
        }
        else
        {
            explosionCount--;
        }
    }
    public ArrayList GetMovePath(int x, int y, bool isSolo)
    {
        ArrayList m_path = new ArrayList();
        int step = 0;
        for (int row = y - 1; row >= 0; row--)
        {
            if (ItemPool[x, row] == null && FloorPool[x, row].CanMove)
            {
                step--;
                if (row == 0)
                {
                    m_path.Add(step);
                }
            }
            else if (!isSolo)
            {
                if (x > 0 && ItemPool[x - 1, row] == null && FloorPool[x - 1, row].CanMove && checkCanSlip(x - 1, row, true))
                {
                    x--;
                    m_path.Add(step);
                    m_path.Add(-1);
                    step = 0;
                }
                else if (x < 8 && ItemPool[x + 1, row] == null && FloorPool[x + 1, row].CanMove && checkCanSlip(x + 1, row, false))
                {
                    x++;
                    m_path.Add(step);
                    m_path.Add(1);
                    step = 0;
                }
                else
                {
                    if (step < 0)
                    {
                        m_path.Add(step);
                    }
                    break;
                }
            }
            else
            {
                if (step < 0)
                {
                    m_path.Add(step);
                }
                break;
            }
        }
        return m_path;
    }
    public Vector3[] GetMovePath2(int x, int y, bool isSolo)
    {
        ArrayList m_path = new ArrayList();
        int lastDirection = 0;//0:下 1:左下 2:右下
        int moveCount = 0;
        for (int row = y - 1; row >= 0; row--)
        {
            if (ItemPool[x, row] == null && FloorPool[x, row].CanMove)
            {
                if (lastDirection == 0 || moveCount == 0)
                {
                    moveCount--;
                }
                else if (moveCount < 0)
                {
                    m_path.Add(new Vector3(x, row + 1, 0));
                    moveCount = -1;
                }
                lastDirection = 0;
                if (row == 0)
                {
                    m_path.Add(new Vector3(x, row, 0));
                }
            }
            else if (!isSolo)
            {
                if (x > 0 && ItemPool[x - 1, row] == null && FloorPool[x - 1, row].CanMove && checkCanSlip(x - 1, row, true))
                {
                    if (lastDirection == 1 || moveCount == 0)
                    {
                        moveCount--;
                    }
                    else if (moveCount < 0)
                    {
                        m_path.Add(new Vector3(x, row + 1, 0));
                        moveCount = -1;
                    }
                    lastDirection = 1;
                    x--;
                    if (row == 0)
                    {
                        m_path.Add(new Vector3(x, row, 0));
                    }
                }
                else if (x < 8 && ItemPool[x + 1, row] == null && FloorPool[x + 1, row].CanMove && checkCanSlip(x + 1, row, false))
                {
                    if (lastDirection == 2 || moveCount == 0)
                    {
                        moveCount--;
                    }
                    else if (moveCount < 0)
                    {
                        m_path.Add(new Vector3(x, row + 1, 0));
                        moveCount = -1;
                    }
                    lastDirection = 2;
                    x++;
                    if (row == 0)
                    {
                        m_path.Add(new Vector3(x, row, 0));
                    }
                }
                else
                {
                    if (moveCount < 0)
                    {
                        m_path.Add(new Vector3(x, row + 1, 0));
                    }
                    break;
                }
            }
            else
            {
                if (moveCount < 0)
                {
                    m_path.Add(new Vector3(x, row + 1, 0));
                }
                break;
            }
        }
        Vector3[] m_movePath = new Vector3[m_path.Count];
        for (int k = 0; k < m_path.Count; k++)
        {
            m_movePath[k] = ((Vector3)m_path[k] - new Vector3(1, 1, 0) * 4) * UnitScale;
        }
        return m_movePath;
    }
    bool checkCanSlip(int x, int y, bool isFromRight)
    {
        for (int step = 1; y + step <= m_leveManager.ColumnTopLine[x]; step++)
        {
            if (FloorPool[x, y + step].isBlocked)
            {
                return true;
            }
            if (ItemPool[x, y + step] != null && FloorPool[x, y + step].CanMove)
            {
                return false;
            }
        }
        return false;
    }
    IEnumerator createNewColumnItems(int i, float columnDelay)
    {
        float temp = UnityEngine.Random.Range(0.9f, 1.1f);
        float delayTime = temp * columnDelay;
        float moveTime = temp * 0.4f;
        int newItemCount = 0;
        for (int j = 0; j < 9; j++)
        {
            if ((newItemCount > 0 || ItemPool[i, j] == null) && FloorPool[i, j].CanMove)
            {
                while (j + newItemCount < 9 && m_wholeMarch.Contains(new Vector2(i, j + newItemCount)))
                {
                    newItemCount++;
                }
                if (j + newItemCount < 9 && ItemPool[i, j + newItemCount] != null && FloorPool[i, j + newItemCount].CanMove)
                {
                    StartCoroutine(MoveTo(ItemPool[i, j + newItemCount], new Vector2((i - 4) * UnitScale, (j - 4) * UnitScale), moveTime * 0.4f));
                }
                else
                {
                    GameObject m_newItem = (GameObject)Instantiate(m_leveManager.RandomItem(), Vector3.zero, Quaternion.identity);
                    m_newItem.transform.parent = m_transform;
                    float dropDistance = (10 - j) / 10f;
                    m_newItem.transform.localPosition = new Vector2((i - 4) * UnitScale, 5 * UnitScale);
                    MyDotweenAdd.FadeFrom(m_newItem, 0, moveTime * dropDistance * 0.6f, Ease.InSine);
                    StartCoroutine(MoveTo(m_newItem, new Vector2((i - 4) * UnitScale, (j - 4) * UnitScale), moveTime * dropDistance));
                    yield return new WaitForSeconds(delayTime * 6);
                }
            }
        }
    }
    void resetPosition()
    {
        for (int a = 0; a < 9; a++)
        {
            for (int b = 0; b < 9; b++)
            {
                GameObject item = ItemPool[a, b];
                if (item != null)
                {
                    Transform itemTransform = item.transform;
                    itemTransform.localPosition = new Vector2((a - 4) * UnitScale, (b - 4) * UnitScale);
                    itemTransform.localRotation = Quaternion.identity;
                    itemTransform.localScale = Vector3.one;
                }
            }
        }
    }

    //提示
    void hintNextMove()
    {
        ArrayList m_hintItems = m_marchManager.findNextMove();
        if (m_hintItems.Count < 2)
        {
            isReadyToHint = false;
            m_gameState = M_GameState.waitToReset;
            LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.ResetMap);
            StartCoroutine(m_moveEffectManager.ResetAllItemsPosition());
            isResetAllItems = true;
        }
        else
        {
            HintIntervalTime = 3f;
            for (int a = 0; a < m_hintItems.Count; a++)
            {
                ((GameObject)m_hintItems[a]).GetComponent<ItemManager>().hint();
            }
        }
    }
    void stopHintAnimation()
    {
        for (int a = 0; a < 9; a++)
        {
            for (int b = 0; b < 9; b++)
            {
                try
                {
                    ItemPool[a, b].GetComponent<ItemManager>().stopAnimaiton();
                }
                catch
                {
                }
            }
        }
    }
    void checkNextMove()
    {
        if (m_marchManager.findNextMove().Count > 1)
        {
            isReadyToHint = true;
            waitHintTime = HintTime;
        }
        else
        {
            isReadyToHint = false;
            m_gameState = M_GameState.waitToReset;
            LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.ResetMap);
            StartCoroutine(m_moveEffectManager.ResetAllItemsPosition());
            isResetAllItems = true;
        }
    }
    IEnumerator CleanMultyItems()
    {
        for (int j = 8; j >= 0; j--)
        {
            for (int i = 0; i < 9; i++)
            {
                if (m_marchManager.checkMultyExplosion(ItemPool[i, j], new Vector2(i, j)).Count > 0)
                {
                    explosionCount++;
                    doMultyExplosion();
                    yield return new WaitForSeconds(UnityEngine.Random.Range(0f, 0.3f));
                }
            }
        }
    }

    //剩余步数奖励
    IEnumerator HarvestStepChange(int origCount)
    {
        ArrayList m_targets = new ArrayList();
        for (int a = 0; a < 9; a++)
        {
            for (int b = 0; b < 9; b++)
            {
                if (ItemPool[a, b] != null && ItemPool[a, b].GetComponent<ItemManager>().ItemType == M_ItemType.Normal && FloorPool[a, b].CanMove)
                {
                    m_targets.Add(new Vector2(a, b));
                }
            }
        }
        int maxItems = 8;
        for (int i = origCount; i < maxItems && m_leveManager.getSteps() > 0; i++)
        {
            int targetIndex = M_Functions.RandomInt(m_targets.Count);
            Vector2 m_pos = (Vector2)m_targets[targetIndex];
            Vector2 localPosition = m_leveManager.m_UIHeadManager.m_StepPos;
            Vector2 temp = (m_pos - Vector2.one * 4) * UnitScale - localPosition;
            StartCoroutine(createHarvestLightning(localPosition, temp, m_pos, 1001, true));
            yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 0.3f) * (0.4f + 0.6f * (maxItems - i) / maxItems));
            m_leveManager.moveOnce();
        }
        HarvestOrigCount = 0;
        yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 0.3f));
        m_gameState = M_GameState.waitToCheck;
        waitTime = 0.5f;
    }
    ArrayList tryRemoveAround(ArrayList m_targets, Vector2 m_pos)
    {
        for (int a = -2; a < 3; a++)
        {
            for (int b = -2; b < 3; b++)
            {
                try
                {
                    m_targets.Remove(new Vector2(m_pos.x + a, m_pos.y + b));
                }
                catch
                {
                }
            }
        }
        return m_targets;
    }
    public void StartPopupVictory()
    {
        M_GameData.SetLevelScore(M_GameData.getMapLevel(), m_leveManager.m_scoreInLevel);
        if (M_GameData.isChallengeMod)
        {
            if (m_leveManager.m_scoreInLevel > m_leveManager.m_ChallengeScore)
            {
                Instantiate(m_PopupCanvas_Victory_Challenge, Vector2.zero, Quaternion.identity);
            }
            else
            {
                Instantiate(m_PopupCanvas_Fail, Vector2.zero, Quaternion.identity);
            }
        }
        else
        {
            Instantiate(m_PopupCanvas_Victory, Vector2.zero, Quaternion.identity);
        }
        LevelSounds.Instance.StopMusic(M_MusicIndex_Level.Bonus);
    }
    public void CheckTags()
    {
        GameObject[] m_items = GameObject.FindGameObjectsWithTag("Items");
        ArrayList m_poolItems = new ArrayList();
        for (int a = 0; a < 9; a++)
        {
            for (int b = 0; b < 9; b++)
            {
                if (ItemPool[a, b] != null)
                {
                    m_poolItems.Add(ItemPool[a, b]);
                }
            }
        }
        for (int a = 0; a < m_items.Length; a++)
        {
            if (m_poolItems.Contains(m_items[a]))
            {
                m_poolItems.Remove(m_items[a]);
            }
            else if (m_items[a].GetComponent<ItemManager>().ItemType != M_ItemType.Specail && !flyItems.Contains(m_items[a]))
            {
                Destroy(m_items[a]);
            }
        }
    }
    IEnumerator InitGrowPos()
    {
        yield return new WaitForEndOfFrame();
        initGrowPos();
    }
    void initGrowPos()
    {
        int x = M_Functions.RandomInt(9);
        int y = M_Functions.RandomInt(9);
        if (ItemPool[x, y] != null && ItemPool[x, y].GetComponent<ItemManager>().ItemType == M_ItemType.Normal)
        {
            FloorPool[x, y].setModGrow();
        }
        else
        {
            for (int c = 1; (x + c) % 9 != x; c++)
            {
                for (int e = 1; (y + e) % 9 != y; e++)
                {
                    if (ItemPool[(x + c) % 9, (y + e) % 9] != null && ItemPool[(x + c) % 9, (y + e) % 9].GetComponent<ItemManager>().ItemType == M_ItemType.Normal)
                    {
                        FloorPool[(x + c) % 9, (y + e) % 9].setModGrow();
                        return;
                    }
                }
            }
        }
    }
    IEnumerator CheckeEmpty()
    {
        isCheckedPlaying = true;
        yield return new WaitForSeconds(0.4f);
        if (m_gameState == M_GameState.playing)
        {
            for (int a = 0; a < 9; a++)
            {
                for (int b = 0; b < 9; b++)
                {
                    if (FloorPool[a, b].CanMove && ItemPool[a, b] == null)
                    {
                        m_gameState = M_GameState.waitToCreateNew;
                        waitTime = 0;
                    }
                }
            }
        }
        else
        {
            isCheckedPlaying = false;
        }
    }

    //魔法瓶
    public void magicBottleClean()
    {
        m_leveManager.m_MagicBottleInGame--;
        explosionCount++;
        for (int row = 0; row < 9; row++)
        {
            for (int col = 0; col < 9; col++)
            {
                if (ItemPool[col, row] != null && !m_MultyExplosionMarch.Contains(new Vector2(col, row)) && !m_wholeMarch.Contains(new Vector2(col, row)) && !m_CleanItems.Contains(ItemPool[col, row]))
                {
                    ArrayList cleanPair = new ArrayList();
                    m_wholeMarch.Add(new Vector2(col, row));
                    cleanPair.Add(new Vector2(col, row));
                    cleanPair.Add(ItemPool[col, row]);
                    m_CleanItems.Add(cleanPair);
                    if (ItemPool[col, row].GetComponent<ItemManager>().ItemType < M_ItemType.Specail)
                    {
                        GameObject lightEffect = (GameObject)Instantiate(m_lightning, Vector2.zero, Quaternion.identity);
                        lightEffect.transform.parent = ItemPool[col, row].transform;
                        lightEffect.transform.localPosition = Vector2.zero;
                        lightEffect.GetComponent<SkeletonAnimation>().state.SetAnimation(1, new M_Functions.AniamtionAction().putong_xunhuan_5, true);
                        ItemPool[col, row].GetComponent<ItemManager>().StartFiveMarchDance();
                    }
                }
            }
        }
    }
    public void doMagicBottleClean()
    {
        ArrayList m_cleanItems = (ArrayList)m_CleanItems.Clone();
        if (isDoMagicBottleChean)
        {
            return;
        }
        isDoMagicBottleChean = true;
        if (isNewTurnMagic)
        {
            isNewTurnMagic = false;
        }
        else
        {
            CheckTags();
        }
        ArrayList m_checkPairs = new ArrayList();
        for (int a = 0; a < m_cleanItems.Count; a++)
        {
            ArrayList cleanPair = (ArrayList)m_cleanItems[a];
            StartCoroutine(_DoAClean(cleanPair));
            Vector2 pos = (Vector2)cleanPair[0];
            ArrayList checkPair = new ArrayList();
            if (ItemPool[Mathf.RoundToInt(pos.x), Mathf.RoundToInt(pos.y)] != null)
            {
                checkPair.Add(pos);
                checkPair.Add(ItemPool[Mathf.RoundToInt(pos.x), Mathf.RoundToInt(pos.y)].GetComponent<ItemManager>().ItemType);
                if (!m_checkPairs.Contains(checkPair))
                {
                    m_checkPairs.Add(checkPair);
                }
            }
        }
        StartCoroutine(WaitClean());
        m_moveEffectManager.checkCleanBlock(m_checkPairs);
        if (m_leveManager.isModBoss)
        {
            m_moveEffectManager.checkHurtBoss(m_checkPairs);
        }
    }
    IEnumerator WaitClean()
    {
        yield return new WaitForSeconds(0.6f);
        explosionCount--;
        m_gameState = M_GameState.waitToCreateNew;
        waitTime = 0;
        isDoMagicBottleChean = false;
        m_CleanItems.Clear();
    }
    IEnumerator _DoAClean(ArrayList m_itemPair)
    {
        GameObject m_item = (GameObject)m_itemPair[1];
        Vector2 m_pos = (Vector2)m_itemPair[0];
        yield return new WaitForSeconds(UnityEngine.Random.Range(0f, 0.5f));
        if (m_item != null)
        {
            M_ItemType itemType = m_item.GetComponent<ItemManager>().ItemType;
            if (itemType < M_ItemType.Specail)
            {
                ScoreManager.Instance.addCombos();
                int towards = 1;
                if (m_pos.x > 4.5f)
                {
                    towards = -1;
                }
                m_item.GetComponent<ItemManager>().StopFiveMarchDance();
                if (m_item != null && !m_moveEffectManager.tryCleanLock(m_pos))
                {
                    m_moveEffectManager.removeItem(m_item, m_pos, towards, false, false);
                    if (m_item.GetComponent<ItemManager>().ItemType == M_ItemType.Normal)
                    {
                        ItemPool[(int)m_pos.x, (int)m_pos.y] = null;
                    }
                }
            }
        }
    }
    public void MagicBottleCreateBats(Vector2 m_pos)
    {
        int posX = Mathf.RoundToInt(m_pos.x / UnitScale);
        int posY = Mathf.RoundToInt(m_pos.y / UnitScale);
        GameObject effect = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, new Vector3(posX, posY, -0.01f) * UnitScale, Quaternion.identity).gameObject;
        effect.transform.localScale *= 2f;
        effect.GetComponent<MultyExPlosionEffect>().setAnimation(new M_Functions.AniamtionAction().baozha_L);
        m_moveTerms.Clear();
        Vector2 centerPos = new Vector2(posX + 4, posY + 4);
        AddMoveTerms(centerPos, 2f, 1.5f, 5, true);
        m_moveEffectManager.Explosion(m_moveTerms);
        for (int a = 0; a < 5; a++)
        {
            CreateAMagicBottleBat(centerPos);
        }
    }
    void CreateAMagicBottleBat(Vector2 m_pos)
    {
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.MultyItemCreate_Square);
        GameObject bat = (GameObject)Instantiate(m_MultyItems[2], FloorPool[Mathf.RoundToInt(m_pos.x), Mathf.RoundToInt(m_pos.y)].transform.localPosition, Quaternion.identity);
        ItemManager itemManager = bat.GetComponent<ItemManager>();
        itemManager.m_Color = (M_ItemColor)(m_leveManager.RandomItemIndex() + 1);
        itemManager.setSquareMarch();
        Vector2 target = m_marchManager.FindSquareMarchTarget(0);
        if (target != Vector2.one * 10000)
        {
            explosionCount++;
            StartCoroutine(MoveEffectManager.Instance.squareMarchEffect(bat, target, 0));
        }
    }
}
