/*
 * Finds matches on the 9 by 9 item grid that M_GamePlay owns and turns them into the removal and
 * spawn lists M_GamePlay reads back, and also runs several grid searches for targets and hint
 * moves. checkMatch re-reads the grid and the swap from M_GamePlay and finds row, column and 2 by
 * 2 runs. It ranks them as fives, crossings, fours and squares, so that a cell claimed by a
 * higher-ranked shape is not reused by a lower one, then splits the matched cells into connected
 * same-colour groups with ordered sub-groups and publishes these lists when asked.
 * checkExchangeExplosion works out what a swap of two special items removes, and
 * checkMultyExplosion does the same for one item's blast; both append to lists shared by reference
 * with M_GamePlay, so cells one blast claims are skipped by the next. FindSquareMarchTarget and
 * the other finders scan from a random cell and wrap around the grid, and FindSquareMarchTarget
 * records each pick in UseredTarget so later picks avoid it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MarchManager : MonoBehaviour {
	/// <summary>
	/// Assigned in Awake; other scripts reach this component through it instead of holding their
	/// own reference.
	/// </summary>
	public static MarchManager Instance = null;
	public GameObject m_MultyItem;

	private M_GamePlay m_gamePlay;
	private LevelManager levelManager;
	/// <summary>
	/// Indexed [x, y] with both indices 0 to 8. Start, checkMatch and checkMultyExplosion replace
	/// this placeholder with M_GamePlay's own array, so setting a cell to null here, as
	/// checkExchangeExplosion does, empties that cell on the shared board.
	/// </summary>
	GameObject[,] ItemPool = new GameObject[9,9];
	private bool isExchangeMarch = false;


	
	/// <summary>
	/// Types of the two swapped items, copied from M_GamePlay at the start of checkMatch and
	/// checkExchangeExplosion; checkExchangeExplosion sets both back to Normal when it finishes.
	/// </summary>
	private M_ItemType m_typeCur;
	private M_ItemType m_typeTar;
	/// <summary>
	/// Swap positions held in coordinates offset from the grid index; adding Vector2.one * 4 gives
	/// the [x, y] index, so (-4, 0) becomes cell (0, 4).
	/// </summary>
	private Vector2 currentPositionByIndex = Vector2.zero;
	private Vector2 targetPositionByIndex = Vector2.zero;


	//所有匹配的元素合集
	private ArrayList m_wholeMarch = new ArrayList ();
	//从匹配合集中“收集”，过滤掉单元素匹配，只留下数量>=3的匹配的一行和一列的Vector2的合集;
	private ArrayList m_RepeatMarchPoint = new ArrayList ();
	//拆分出来的横匹配和竖匹配中，出现的相同的Vector2的合集;
	private ArrayList m_UsedPoint = new ArrayList ();

	private ArrayList m_FiveMarch = new ArrayList (); //五个匹配;
	private ArrayList m_ItemPoint_FiveMarch = new ArrayList (); //五连所产生多消地点;
	private ArrayList m_CrossMarch = new ArrayList (); //交叉匹配;
	private ArrayList m_ItemPoint_CrossMarch = new ArrayList (); //交叉多消元素地点;
	private ArrayList m_FourMarch = new ArrayList (); //四连匹配;
	private ArrayList m_ItemPoint_FourMarchRow = new ArrayList (); //横四连所产生多消地点;
	private ArrayList m_ItemPoint_FourMarchColumn = new ArrayList (); //竖四连所产生多消地点;
	private ArrayList m_SquareMarch = new ArrayList (); //四元素匹配;
	private ArrayList m_ItemPoint_SquareMarch = new ArrayList (); //四元素匹配所产生多消地点;
	private ArrayList m_ThreeMarch = new ArrayList (); //三元素匹配；

	private ArrayList m_ItemPoint_All = new ArrayList (); //汇总所有多消元素的位置(五连/交叉/横竖四连/竖四连/四块匹配位置);
	private ArrayList m_ItemPoint_Dragon = new ArrayList(); //连线匹配所产生多消地点;


	/// <summary>
	/// Each entry is a list whose first item is a centre position and whose second is a type code,
	/// followed by the cells that blast removes. checkExchangeExplosion and checkMultyExplosion
	/// take this list from M_GamePlay and append to it.
	/// </summary>
	private ArrayList m_MultyExplosionList = new ArrayList ();
	/// <summary>
	/// Cells already claimed by a blast. Blasts that check it skip cells already listed, and most
	/// of them add the cells they take, so a later blast in the same chain does not list those
	/// cells again.
	/// </summary>
	private ArrayList m_MultyExplosionMarch = new ArrayList ();
	//所有炸解的连线,相通的为一个组，如果长度短于1则不组成组合;
	private ArrayList m_AllExplosionPairList = new ArrayList ();
	//所有有效炸解元素合集;
	private ArrayList m_AllExplosionPointInPairs = new ArrayList ();
	//所有以顺序分割的消除合集;
	private ArrayList m_AllOrderExplosionPairs = new ArrayList ();
	//顺序消除组中的所有原始多消组合，方便进行分组,
	private ArrayList m_OrigMultyExplosionPoint = new ArrayList ();  //顺序消除组的所有原始连线合集;
	/// <summary>
	/// Cell lists of the fives, crosses, fours and squares that produced an item point.
	/// makeOrderPairsInGroup starts each ordered sub-group from one of these lists and grows it in
	/// place.
	/// </summary>
	private ArrayList m_OrigMultyExplosionPairs = new ArrayList ();  //顺序消除组的所有原始连线合集;

	[HideInInspector]
	public ArrayList UseredTarget = new ArrayList();		//魔法烟雾弹用到的Vector2；

	/// <summary>
	/// Shared list taken from M_GamePlay. When a five, four or square contains one of these cells
	/// and that cell's item can carry a special, the item point goes there instead of to the
	/// default cell.
	/// </summary>
	private ArrayList m_SortExchange = new ArrayList ();
	
	private bool isReadyToAttackBoss = true;

	void Awake()
	{
		// Set in Awake, which runs before Start, so scripts that read Instance in their own Start
		// find it assigned.
		Instance = this;
	}
    // Use this for initialization
    void Start()
    {
		m_gamePlay = M_GamePlay.Instance;
		levelManager = LevelManager.Instance;
		// ItemPool now refers to M_GamePlay's array itself, not to a copy, so later reads see the
		// live board.
		ItemPool=m_gamePlay.ItemPool;
    }



	//暂留为编辑器执行命令;
	public bool checkMatch()
	{

		// Passes true, so the results are written back to M_GamePlay and the shared swap list is
		// cleared.
		return checkMatch (true);
	}

	/// <summary>
	/// 检查宝石可消除情况并计算
	/// 1.调用时依据原始数据进行重生成----》检测方式修改为单步检测：
	/// (例：有五个连同时存在，可以先消除五个连，再发现交叉）；
	/// </summary>
	/// <returns><c>true</c>, if match was checked, <c>false</c> otherwise.</returns>
	/// <param name="isCallBack">If set to <c>true</c> is call back.</param>
	public bool checkMatch(bool isCallBack)
	{
		// The grid, the swap types and the swap positions are re-read on every call, so the scan
		// works on the board as it is now rather than on what Start cached.
		m_gamePlay = M_GamePlay.Instance;
		ItemPool = m_gamePlay.ItemPool;
		m_typeCur = m_gamePlay.m_typeCur;
		m_typeTar = m_gamePlay.m_typeTar;
		currentPositionByIndex = m_gamePlay.currentPositionByIndex;
		targetPositionByIndex = m_gamePlay.targetPositionByIndex;
		// While guiding, a swap counts only if both scaled positions pass CheckGuidePos. This
		// return happens before any list is cleared, so the previous results stay in place.
		if (levelManager.isGuiding)	{
			if (!levelManager.CheckGuidePos (currentPositionByIndex * m_gamePlay.UnitScale) || !levelManager.CheckGuidePos (targetPositionByIndex * m_gamePlay.UnitScale)) {
				return false;
			}
		}
		// This is the same list object as M_GamePlay's, so clearing it at the end of a callback
		// check also empties M_GamePlay's list.
		m_SortExchange = m_gamePlay.m_SortExchange;
		ArrayList m_toolDestry = m_gamePlay.m_toolDestryItem;

		// Set by the tool and harvest branches, and again at the end when any cell is matched; the
		// caller reads it as whether anything will be removed.
		bool bo = false;
		// Only the per-check lists are reset here. m_UsedPoint and m_ItemPoint_Dragon are cleared
		// later, just before they are filled, and m_MultyExplosionList near the end.
		m_wholeMarch.Clear ();
		m_AllExplosionPairList.Clear ();
		m_AllExplosionPointInPairs.Clear ();
		m_AllOrderExplosionPairs.Clear ();
		m_OrigMultyExplosionPairs.Clear ();

		m_ItemPoint_All.Clear ();
		m_FiveMarch.Clear ();
		m_CrossMarch.Clear ();
		m_FourMarch.Clear ();
		m_SquareMarch.Clear ();
		m_ThreeMarch.Clear ();
		// Scratch lists for this call: cells of row runs, column runs and 2 by 2 blocks, plus the
		// harvest and tool groups, which are built in the same nested shape as one entry of
		// m_AllOrderExplosionPairs.
		ArrayList horizontalMarch = new ArrayList ();
		ArrayList verticalMarch = new ArrayList ();
		ArrayList squareMarch = new ArrayList ();
		ArrayList harvestMarch = new ArrayList();
		ArrayList toolMarch = new ArrayList();
		//当交换的两个元素均可消除，则进行交换，如果不可消除，则不交换;
        //1：五连和十字，杀伤力最大，不会被单、双、三连和四连顺序分割，会把相邻的四连和三连全部吃掉;
        //2：双杀会被单杀顺序分割，但单杀点是被双杀顺序消灭的，可交换并消除，否则(独立消除)不能交换;

		//当交换的两个元素均可消除，则进行交换，如果不可消除，则不交换;
		if (!m_gamePlay.isHarvest && (int)m_typeCur < 6 && (int)m_typeTar < 6 &&
            ( ((int)m_typeCur > 0 && (int)m_typeTar > 0) || 
	          (m_typeCur == M_ItemType.FiveMarch && m_typeTar != M_ItemType.Dragon) || 
	          (m_typeTar == M_ItemType.FiveMarch && m_typeCur != M_ItemType.Dragon) )) {
			// Taken when not harvesting, when both types are below 6, and when either both are
			// above 0 or one is FiveMarch and the other is not Dragon. No line scan runs in this
			// branch: m_wholeMarch gets only the two swapped cells, converted to grid indices.
			m_gamePlay.isExchangeMarch = true;
			m_wholeMarch.Add (currentPositionByIndex + Vector2.one * 4);
			m_wholeMarch.Add (targetPositionByIndex + Vector2.one * 4);
		} else {
			// Tool launch: each tool cell becomes a one-cell pair, and all of them sit in one step
			// of one group; bo is set as soon as one cell exists.
			if (m_gamePlay.m_gameState==M_GameState.waitToolLaunch) {
				ArrayList toolMarchPair = new ArrayList();
				for (int i=0; i<m_toolDestry.Count; i++)
				{
					m_wholeMarch.Add(m_toolDestry[i]);
					ArrayList thisMarch = new ArrayList();
					thisMarch.Add(m_toolDestry[i]);
					toolMarchPair.Add(thisMarch);
					bo = true;
				}
				if (toolMarchPair.Count>0) {
					toolMarch.Add(toolMarchPair);
				}
			} else {
				// Harvest mode collects every item whose type is 1 to 5, rows from index 8 down to
				// 0, each as its own one-cell pair, and counts them in HarvestOrigCount. The
				// normal scans below still run afterwards.
				if (m_gamePlay.isHarvest) {
					m_gamePlay.HarvestOrigCount=0;
					ArrayList harvestMarchPair = new ArrayList ();
					for (int j = 8; j >= 0; j--) {
						for (int i = 0; i < 9; i++) {
							if (ItemPool[i, j] != null) {
								int t = (int)ItemPool[i, j].GetComponent<ItemManager> ().ItemType;
								if (t <6 && t > 0) {
									m_gamePlay.HarvestOrigCount++;
									Vector2 postion=new Vector2((float)i,(float)j);
									m_wholeMarch.Add (postion);
									ArrayList thisMarchPair=new ArrayList();
									thisMarchPair.Add(postion);
									harvestMarchPair.Add(thisMarchPair);
									bo = true;
								}
							}
						}
					}
					if (harvestMarchPair.Count > 0) {
						harvestMarch.Add (harvestMarchPair);
					}
				}

				//检查横行相同宝石焦点;
				int num = 0;
				// Row scan: num is the length of the run that ends at the previous cell. For
				// colours A A A B at x 0 to 3, num reaches 3 at x 2; at x 3 the mismatch records
				// cells (2,y), (1,y) and (0,y), and num falls back to 1.
				for (int j = 0; j < 9; j++) {
					for (int i = 0; i < 9; i++) {
						// An empty cell keeps Color_Null, and the run test below also requires
						// both cells to exist, so a gap always ends a run.
						M_ItemColor colorTemp = M_ItemColor.Color_Null;

						if (ItemPool [i, j] != null) {
							colorTemp = ItemPool [i, j].GetComponent<ItemManager> ().m_Color;
						}

						// Each row starts a fresh run at x 0, so a run never carries over from the
						// end of one row into the next.
						if (i == 0) {
	                        //如果相同宝石是第一个，则计次数;
	                        num = 1;
	                    }
	                    else
	                    {
	                        // The run grows only when both cells exist, the current item is not a
	                        // Stone, its colour is below 8 or one of the three dragon colours, and
	                        // that colour equals the left neighbour's.
	                        if (ItemPool [i, j] != null &&
								ItemPool [i - 1, j] != null && 
								ItemPool [i, j].GetComponent<ItemManager> ().ItemType != M_ItemType.Stone &&
								( 	((int)colorTemp < 8 || 
									colorTemp == M_ItemColor.Color_Dragon1 ||
									colorTemp == M_ItemColor.Color_Dragon2 ||
									colorTemp == M_ItemColor.Color_Dragon3) &&
									ItemPool [i, j].GetComponent<ItemManager> ().m_Color == 
									ItemPool [i - 1, j].GetComponent<ItemManager> ().m_Color )) {
								
	                                //如果和前一个相同计数增加; 
	                                num++;
	                        } else {
	                                //如果和前一个不同，不计数;
	                                if (num >= 3) {
	                                    // The run ended at i - 1, so its cells are i - 1 back to i
	                                    // - num.
	                                    for (int ai = 1; ai <= num; ai++) {
	                                   		 horizontalMarch.Add (new Vector2 (i - ai, j));
	                                		//检查四连和色块;
	                                    	}
												// Also files the run as a five, four or three group,
												// listing the same cells in the same order.
												checkFourOrFiveMarch (num, i, j, true);
	                                	}
	                                //如果和前一个不同，则将次数归为1;
	                                num = 1;
	                        }
	                        //如果最后一个相同则要检查; 
	                        if (i == 8) {
	                            // The last cell in the row closes any open run. If that cell broke
	                            // the run, num was already reset to 1 above, so no run is recorded
	                            // twice. Passing i + 1 keeps the offset rule and lists cells 8
	                            // back to 9 - num.
	                            if (num >= 3) {
	                                    for (int ai = 0; ai < num; ai++) {
	                                        horizontalMarch.Add (new Vector2 (i - ai, j));
	                                    	}
										checkFourOrFiveMarch (num, i + 1, j, true);
									
	                                }
	                            //如果和前一个不同则重新开始计数; 
	                        }
	                    }

	                }
	            }
	            //检查竖行相同宝石焦点;

	            for (int i = 0; i < 9; i++) {
	                // Column scan: the same run logic with y in place of x, recording into
	                // verticalMarch.
	                for (int j = 0; j < 9; j++) {
						M_ItemColor colorTemp = M_ItemColor.Color_Null;

						if (ItemPool [i, j] != null) {
							colorTemp = ItemPool [i, j].GetComponent<ItemManager> ().m_Color;
						}

	                    if (j == 0) {
	                        //如果相同宝石是第一个，则计次数;
	                        num = 1;
	                    }
	                    else
	                    {
	                        // Same run test as the row scan, compared with the cell at j - 1 in
	                        // the same column.
	                        if (ItemPool [i, j] != null &&
								ItemPool [i, j - 1] != null && 
								ItemPool [i, j].GetComponent<ItemManager> ().ItemType != M_ItemType.Stone &&
								( 	((int)colorTemp < 8 || 
									colorTemp == M_ItemColor.Color_Dragon1 ||
									colorTemp == M_ItemColor.Color_Dragon2 ||
									colorTemp == M_ItemColor.Color_Dragon3) &&
									ItemPool [i, j].GetComponent<ItemManager> ().m_Color == 
									ItemPool [i, j - 1].GetComponent<ItemManager> ().m_Color )) {
								
	                                //如果和前一个相同计数增加; 
	                                num++;
	                        } else {
	                                //如果和前一个不同，不计数;
	                                if (num >= 3) {
	                                    // The run ended at j - 1 in column i, so its cells are j -
	                                    // 1 down to j - num.
	                                    for (int ai = 1; ai <= num; ai++) {
	                                   		 verticalMarch.Add (new Vector2 (i, j - ai));
	                                		//检查四连和色块;
	                                    	}
												checkFourOrFiveMarch (num, i, j, false);
	                                	}
	                                //如果和前一个不同，则将次数归为1;
	                                num = 1;
	                        }
	                        //如果最后一个相同则要检查; 
	                        if (j == 8) {
	                            // The last cell in the column closes any open run, using the same
	                            // rule as the row scan.
	                            if (num >= 3) {
	                                    for (int ai = 0; ai < num; ai++) {
	                                        verticalMarch.Add (new Vector2 (i, j - ai));
	                                    	}
										checkFourOrFiveMarch (num, i, j + 1, false);
									
	                                }
	                            //如果和前一个不同则重新开始计数; 
	                        }
	                    }
	                }
	            }
            
	            //检查色块;
	            for (int j = 0; j < 8; j++) {
	                // The block scan stops at index 7 because each block also reads x + 1 and y +
	                // 1. Overlapping blocks each make a group, so a 2 by 3 patch of one colour
	                // gives two groups that share two cells.
	                for (int i = 0; i < 8; i++) {
	                    if (ItemPool [i, j] != null) {
	                        M_ItemColor colorTemp = ItemPool [i, j].GetComponent<ItemManager> ().m_Color;
	                        // The Stone and colour rules are checked only on cell (i, j); the
	                        // other three cells only need to match its colour.
	                        if (ItemPool [i, j] != null &&
	               				ItemPool [i + 1, j] != null && 
	               				ItemPool [i, j + 1] != null && 
	               				ItemPool [i + 1, j + 1] != null && 
	                   		 	ItemPool [i, j].GetComponent<ItemManager> ().ItemType != M_ItemType.Stone &&
	                   		 	(((int)colorTemp < 8 ||
								colorTemp==	M_ItemColor.Color_Dragon1 ||
								colorTemp==	M_ItemColor.Color_Dragon2 ||
								colorTemp==	M_ItemColor.Color_Dragon3) &&
	                    		ItemPool [i, j].GetComponent<ItemManager> ().m_Color == 
	                    		ItemPool [i, j + 1].GetComponent<ItemManager> ().m_Color &&
	                    		ItemPool [i, j + 1].GetComponent<ItemManager> ().m_Color== 
	                    		ItemPool [i + 1, j + 1].GetComponent<ItemManager> ().m_Color &&
	                    		ItemPool [i, j + 1].GetComponent<ItemManager> ().m_Color == 
	                    		ItemPool [i + 1, j].GetComponent<ItemManager> ().m_Color)) {
		                            // tryAddToArray keeps squareMarch free of the cells shared by
		                            // overlapping blocks, while m_SquareMarch keeps every block
		                            // whole.
		                            tryAddToArray (squareMarch, new Vector2 (i, j));
		                            tryAddToArray (squareMarch, new Vector2 (i + 1, j));
		                            tryAddToArray (squareMarch, new Vector2 (i, j + 1));
		                            tryAddToArray (squareMarch, new Vector2 (i + 1, j + 1));
		                            ArrayList squareArray=new ArrayList();
		                            squareArray.Add (new Vector2 (i, j));
		                            squareArray.Add (new Vector2 (i + 1, j));
		                            squareArray.Add (new Vector2 (i, j + 1));
		                            squareArray.Add (new Vector2 (i + 1, j + 1));
									m_SquareMarch.Add (squareArray);
	                        	}
	                    	}
	              		}
	            	}
	        	}

		}
	    //拆分，去掉可直接完成消除的元素;
		m_RepeatMarchPoint = new ArrayList ();
		// Merges run and block cells into m_wholeMarch once each. A cell met a second time, such
		// as where a row run crosses a column run, also goes into m_RepeatMarchPoint.
		tryGatherMarch (m_wholeMarch, horizontalMarch, m_RepeatMarchPoint);  //m_RepeatMarchPoint中含所有命中连线相交点;
		tryGatherMarch (m_wholeMarch, verticalMarch, m_RepeatMarchPoint);
		tryGatherMarch (m_wholeMarch, squareMarch, m_RepeatMarchPoint);

		// From here the shapes are ranked five, cross, four, square. Each records its cells in
		// m_UsedPoint, and later shapes skip used cells or are cut at them, so a cell claimed by a
		// higher-ranked shape does not feed a lower one.
		m_UsedPoint.Clear ();
	//汇总各种元素所产生的消除点;
	//五连点; 
		 m_ItemPoint_FiveMarch=new ArrayList();
		// A five is cut at cells an earlier five already used. A row five at y 4, x 0 to 4, is
		// handled first. A column five at x 2, y 2 to 6, is listed from y 6 down, so it splits at
		// (2,4) into two runs of 2 and adds no item point.
		for (int i=0; i<m_FiveMarch.Count; i++) {
			int sameCount=0;
			ArrayList thisMarch=(ArrayList)m_FiveMarch[i];
			for (int j=0; j<thisMarch.Count; j++) {
				Vector2 posTemp=(Vector2)thisMarch[j];
				if (m_UsedPoint.Contains (posTemp)) {
					// Closes the run of unused cells that ends just before index j.
					checkItemPointOfFiveMarch(sameCount,j,m_ItemPoint_FiveMarch,thisMarch);	
					sameCount=0;
				} else {
					sameCount++;
				}
			}
			// Closes the run after the last listed cell; passing thisMarch.Count makes the run end
			// at the end of the list.
			checkItemPointOfFiveMarch(sameCount,thisMarch.Count,m_ItemPoint_FiveMarch,thisMarch);
		}
		// Builds connected groups starting from the fives, so a five and every matched cell of its
		// colour that touches it form one group.
		TryCombineGroup(m_FiveMarch);
	
	//交叉点;
		 m_ItemPoint_CrossMarch = new ArrayList ();

		// A crossing is a cell that lies in both a row run and a column run and is not already
		// claimed by a five.
		for (int i=0; i<horizontalMarch.Count; i++) {
			if (verticalMarch.Contains ((Vector2)horizontalMarch [i])) {
	            if (!m_UsedPoint.Contains ((Vector2)horizontalMarch [i])) {
	                	gatherCrossMarchPair (m_ItemPoint_CrossMarch, (Vector2)horizontalMarch [i]);
	            		}
				}
		}
		// Adds groups for the crosses that have not already been reached from a five.
		TryCombineGroup (m_CrossMarch);

	//横四连和竖四连; 
		m_ItemPoint_FourMarchRow=new ArrayList();
		m_ItemPoint_FourMarchColumn=new ArrayList();
		// Fours built from a cut five are handled here along with the fours found by the scans.
		for (int i=0; i<m_FourMarch.Count; i++) {
			ArrayList thisMarch=(ArrayList)m_FourMarch[i];
			// The default item point is the second cell listed.
			Vector2 m_multyPoint=((Vector2)thisMarch[1]);
			if(((int)m_gamePlay.ItemPool [(int)m_multyPoint.x, (int)m_multyPoint.y].GetComponent<ItemManager> ().ItemType >= 6&&
			   m_gamePlay.ItemPool [(int)m_multyPoint.x, (int)m_multyPoint.y].GetComponent<ItemManager> ().ItemType != M_ItemType.Dragon)){
				// Sentinel: the default cell's item is a special other than Dragon and cannot turn
				// into the new item, so the loop takes the first cell that can.
				m_multyPoint=Vector2.one*10000;
			}
			bool needStop=false;
			for (int j=0; j<thisMarch.Count; j++) {
				// A swapped cell that can hold the item replaces the default; if several qualify,
				// the last one listed wins.
				if(m_SortExchange.Contains(thisMarch[j])||m_multyPoint==Vector2.one*10000){
					if((int)m_gamePlay.ItemPool [(int)((Vector2)thisMarch[j]).x, (int)((Vector2)thisMarch[j]).y].GetComponent<ItemManager> ().ItemType < 6||
					   m_gamePlay.ItemPool [(int)((Vector2)thisMarch[j]).x, (int)((Vector2)thisMarch[j]).y].GetComponent<ItemManager> ().ItemType == M_ItemType.Dragon){
					   m_multyPoint=(Vector2)thisMarch[j];
					}
				}
				// A single claimed cell drops the whole four, whereas a five is cut into pieces
				// instead.
				if(m_UsedPoint.Contains(thisMarch[j])){
					needStop=true;
				}
			}
			if(!needStop){
				// Equal x in the first two cells means the run is vertical, so its item point goes
				// to the column list.
				if(((Vector2)thisMarch[0]).x==((Vector2)thisMarch[1]).x){
					m_ItemPoint_FourMarchColumn.Add(m_multyPoint);
				}else{
					m_ItemPoint_FourMarchRow.Add(m_multyPoint);
				}
				// A four holds exactly four cells, so all of them are claimed.
				for(int j=0;j<4;j++){
					m_UsedPoint.Add((Vector2)thisMarch[j]);
				}
				m_OrigMultyExplosionPairs.Add(thisMarch);
			}
		}
		TryCombineGroup (m_FourMarch);

	//四元素匹配点; 
		m_ItemPoint_SquareMarch=new ArrayList();
		// Squares follow the four rules, with the first listed cell, (i, j) of the block, as the
		// default; here a claimed cell is never chosen as the item point.
		for (int i=0; i<m_SquareMarch.Count; i++) {
			ArrayList thisMarch=(ArrayList)m_SquareMarch[i];
			Vector2 m_multyPoint=((Vector2)thisMarch[0]);
			if(((int)m_gamePlay.ItemPool [(int)m_multyPoint.x, (int)m_multyPoint.y].GetComponent<ItemManager> ().ItemType >= 6&&
			    m_gamePlay.ItemPool [(int)m_multyPoint.x, (int)m_multyPoint.y].GetComponent<ItemManager> ().ItemType != M_ItemType.Dragon)){
				m_multyPoint=Vector2.one*10000;
			}
			bool needStop=false;
			for (int j=0; j<thisMarch.Count; j++) {
				if(m_UsedPoint.Contains(thisMarch[j])){
									needStop=true;
				}else if(m_SortExchange.Contains(thisMarch[j])||m_multyPoint==Vector2.one*10000){
					if((int)m_gamePlay.ItemPool [(int)((Vector2)thisMarch[j]).x, (int)((Vector2)thisMarch[j]).y].GetComponent<ItemManager> ().ItemType < 6||
					   m_gamePlay.ItemPool [(int)((Vector2)thisMarch[j]).x, (int)((Vector2)thisMarch[j]).y].GetComponent<ItemManager> ().ItemType == M_ItemType.Dragon){
						m_multyPoint=(Vector2)thisMarch[j];
					}
				}
			}
			// An accepted square claims its four cells and becomes an original shape list for
			// ordering.
			if(!needStop){
				m_ItemPoint_SquareMarch.Add(m_multyPoint);
				for(int j=0;j<4;j++){
					m_UsedPoint.Add((Vector2)thisMarch[j]);
				}
				m_OrigMultyExplosionPairs.Add(thisMarch);
			}
		}
		TryCombineGroup (m_SquareMarch);

	//三个匹配的点;
		m_ItemPoint_Dragon.Clear();
		// Threes give no item point and only join groups. With dragon mode on, a group that starts
		// with dragon cells also yields one dragon point.
		TryCombineGroup (m_ThreeMarch, levelManager.isMod_Dragon);

	//重新集合元素消除合集;
	//五连和交叉已可保证不被顺序分割;
		tryGatherMarch (m_ItemPoint_All, m_ItemPoint_FiveMarch, null);
		tryGatherMarch (m_ItemPoint_All, m_ItemPoint_CrossMarch , null);
	//横四连和竖四连;
		tryGatherMarch (m_ItemPoint_All, m_ItemPoint_FourMarchRow, null);
		tryGatherMarch (m_ItemPoint_All, m_ItemPoint_FourMarchColumn, null);
	//四元素;
		tryGatherMarch (m_ItemPoint_All, m_ItemPoint_SquareMarch, null);
	//龙消除;
		if (levelManager.isMod_Dragon) {
			tryGatherMarch(m_ItemPoint_All, m_ItemPoint_Dragon, null);
		}

	//在所有消除组增加顺序消除分组;
		makeOrderPairsInGroup ();
		// Harvest and tool groups are placed after the match groups.
		if (m_gamePlay.isHarvest) {
			m_AllOrderExplosionPairs.Add(harvestMarch);
		}
		if (toolMarch.Count>0) {
			m_AllOrderExplosionPairs.Add(toolMarch);
			// Of the tools, only MagicCap marks the result as a tool match.
			if (m_gamePlay.m_tool_Type==M_Tool_Type.MagicCap) {
				m_gamePlay.isToolMarch=true;
			}
		}
		//标记所有元素为不可多消;
		m_MultyExplosionList.Clear ();

		// Any listed cell makes the check succeed, including the two swapped cells from the
		// special-swap branch.
		if(m_wholeMarch.Count>0){
			bo=true;
		}
		// With isCallBack false, the result lists stay here and the swap list is kept, so
		// M_GamePlay's result lists are not replaced; the flags set on M_GamePlay above still
		// change.
		if (isCallBack) {
			m_SortExchange.Clear ();
			m_gamePlay.m_wholeMarch = m_wholeMarch;
			m_gamePlay.m_ItemPoint_All = m_ItemPoint_All;
			m_gamePlay.m_AllOrderExplosionPairs = m_AllOrderExplosionPairs;
			m_gamePlay.m_ItemPoint_FiveMarch = m_ItemPoint_FiveMarch;
			m_gamePlay.m_ItemPoint_CrossMarch = m_ItemPoint_CrossMarch;
			m_gamePlay.m_ItemPoint_FourMarchColumn = m_ItemPoint_FourMarchColumn;
			m_gamePlay.m_ItemPoint_FourMarchRow = m_ItemPoint_FourMarchRow;
			m_gamePlay.m_ItemPoint_SquareMarch = m_ItemPoint_SquareMarch;
		}
		return bo;
    }

	#region 匹配检测规则定义
	//验证 经检查不Split交叉三连不与已命中单杀对碰，稳命中!
	private void checkItemPointOfFiveMarch(int Count,int j,ArrayList m_ItemPoint_FiveMarch,ArrayList m_FiveMarchPair){
		// Handles one uncut run of Count cells that ends at index j - 1 of m_FiveMarchPair. Runs
		// of 5 or more become a five item point; runs of 4 or 3 are filed as four or three groups.
		if (Count >= 5) {
			// Index of the middle cell. For Count 5 and j 5 it is 5 - 2 - 1 = 2, the third cell;
			// for a run of 7 with j 7 it is 7 - 3 - 1 = 3, again the middle.
			int correctIndex=j-Mathf.RoundToInt(Count/2)-1;
			if ((int)m_gamePlay.ItemPool [Mathf.RoundToInt (((Vector2)m_FiveMarchPair [correctIndex]).x), 
										 Mathf.RoundToInt (((Vector2)m_FiveMarchPair [correctIndex]).y)].GetComponent<ItemManager> ().ItemType >= 6){
				if (m_gamePlay.ItemPool [Mathf.RoundToInt (((Vector2)m_FiveMarchPair [correctIndex]).x), 
										 Mathf.RoundToInt (((Vector2)m_FiveMarchPair [correctIndex]).y)].GetComponent<ItemManager> ().ItemType != M_ItemType.Dragon){
					// Sentinel: the middle item is a special other than Dragon, so the first cell
					// met in the loop below that can hold the item takes the spot.
					correctIndex=10000;
				}
			}
			// Walks the run backwards from j - 1 and claims each cell. A swapped cell that can
			// hold the item overrides the middle, and because the walk goes backwards, the one
			// listed first wins.
			for (int i = 1; i <= Count; i++) {
				m_UsedPoint.Add (m_FiveMarchPair [j-i]);
				if(correctIndex==10000||m_SortExchange.Contains(m_FiveMarchPair [j-i])){
					if((int)m_gamePlay.ItemPool [Mathf.RoundToInt (((Vector2)m_FiveMarchPair [j-i]).x), 
										 Mathf.RoundToInt (((Vector2)m_FiveMarchPair [j-i]).y)].GetComponent<ItemManager> ().ItemType >= 6){
						if (m_gamePlay.ItemPool [Mathf.RoundToInt (((Vector2)m_FiveMarchPair [j-i]).x), 
										 Mathf.RoundToInt (((Vector2)m_FiveMarchPair [j-i]).y)].GetComponent<ItemManager> ().ItemType != M_ItemType.Dragon){
							continue;
						}
					}
					correctIndex=j-i;
				}
			}
			Vector2 m_pos=(Vector2)m_FiveMarchPair [correctIndex];
			m_ItemPoint_FiveMarch.Add (m_pos);
			// The whole list is stored, not just the run, so a cut five still seeds its ordered
			// pair with all of its cells.
			m_OrigMultyExplosionPairs.Add (m_FiveMarchPair);
		} else if (Count == 4) {
			// A cut piece of four is listed backwards, from j - 1 to j - 4, and judged later by
			// the four rules, where any claimed cell drops it.
			ArrayList m_fourPair=new ArrayList();
			for (int i = 1; i <= Count; i++) {
				m_fourPair.Add(m_FiveMarchPair [j-i]);
			}
			m_FourMarch.Add (m_fourPair);
		} else if (Count == 3) {
			ArrayList m_threePair=new ArrayList();
			for (int i = 1; i <= Count; i++) {
				m_threePair.Add(m_FiveMarchPair [j-i]);
			}
			m_ThreeMarch.Add (m_threePair);
		}
	}

	/// <summary>
	/// Grows a cross from m_pos along four arms. Each arm walks while the next cell is matched and
	/// unclaimed, and both arm counts include the centre.
	/// </summary>
	private void gatherCrossMarchPair(ArrayList m_ItemPoint_CrossMarch,Vector2 m_pos){
		ArrayList m_crossPair = new ArrayList ();  //经过筛选检查交叉多消宝石的长度，最后保留有效连线组合;
		int xOfCross = 1;
		int yOfCross = 1;
		m_crossPair.Add (m_pos);
		int i = 1;
		while (m_wholeMarch.Contains (m_pos + new Vector2 (0, i))&&	!m_UsedPoint.Contains (m_pos + new Vector2 (0, i))) {
			m_crossPair.Add (m_pos + new Vector2 (0, i));
			i += 1;
			yOfCross += 1;
		}
		int j = -1;
		while (m_wholeMarch.Contains (m_pos + new Vector2 (0, j))&&	!m_UsedPoint.Contains (m_pos + new Vector2 (0, j))) {
			m_crossPair.Add (m_pos + new Vector2 (0, j));
			j -= 1;
			yOfCross += 1;
		}
		int m = -1;
		while (m_wholeMarch.Contains (m_pos + new Vector2 (m, 0))&&	!m_UsedPoint.Contains (m_pos + new Vector2 (m, 0))) {
			m_crossPair.Add (m_pos + new Vector2 (m, 0));
			m -= 1;
			xOfCross += 1;
		}
		int n = 1;
		while (m_wholeMarch.Contains (m_pos + new Vector2 (n, 0))&&	!m_UsedPoint.Contains (m_pos + new Vector2 (n, 0))) {
			m_crossPair.Add (m_pos + new Vector2 (n, 0));
			n += 1;
			xOfCross += 1;
		}
		// Needs at least 3 on each axis. For the cells (2,4), (3,4), (4,4), (4,5) and (4,6) with
		// centre (4,4), the +y arm makes yOfCross 3 and the -x arm makes xOfCross 3, so the cross
		// qualifies.
		if (xOfCross >= 3 && yOfCross >= 3) {
			//getItemPoint;
			bool getItemPoint=false;
			// The centre takes the item point unless it is a special other than Dragon; in that
			// case the first cell in arm order that can hold it is used.
			if((int)m_gamePlay.ItemPool [(int)m_pos.x,(int)m_pos.y].GetComponent<ItemManager> ().ItemType < 6||
			   m_gamePlay.ItemPool [(int)m_pos.x,(int)m_pos.y].GetComponent<ItemManager> ().ItemType == M_ItemType.Dragon){
				m_ItemPoint_CrossMarch.Add (m_pos);
			}else{
				getItemPoint=true;
			}
			//addMarch;
			m_CrossMarch.Add (m_crossPair);
			for (int l = 0; l < m_crossPair.Count; l++) {
				m_UsedPoint.Add ((Vector2)m_crossPair [l]);
				if(getItemPoint){
					if((int)m_gamePlay.ItemPool [(int)((Vector2)m_crossPair [l]).x,(int)((Vector2)m_crossPair [l]).y].GetComponent<ItemManager> ().ItemType >= 6&&
					   m_gamePlay.ItemPool [(int)((Vector2)m_crossPair [l]).x,(int)((Vector2)m_crossPair [l]).y].GetComponent<ItemManager> ().ItemType != M_ItemType.Dragon){
						continue;
					}
					m_ItemPoint_CrossMarch.Add ((Vector2)m_crossPair [l]);
					getItemPoint=false;
				}
			}
			m_OrigMultyExplosionPairs.Add (m_crossPair);
		}
	}


	/// <summary>
	/// Lists the Count cells before index i (rows) or j (columns), going back from i - 1, and files
	/// them by length, with 5 or more counting as a five.
	/// </summary>
	private void checkFourOrFiveMarch(int Count,int i,int j,bool isRow){ 
		ArrayList SameMarchStack=new ArrayList();
	    for (int ai = 1; ai <= Count; ai++) {
			if(isRow){
	   		 	SameMarchStack.Add (new Vector2 (i - ai, j));
			}else{
				SameMarchStack.Add (new Vector2 (i, j - ai));
			}
				//检查四连和色块;
		   }
		if (Count >= 5) {
	 		m_FiveMarch.Add(SameMarchStack); //五个横匹配
		}else if (Count == 4) {                 // 检查横四个匹配;
			m_FourMarch.Add(SameMarchStack);
		}else if (Count == 3) {                 // 检查横三个匹配;
			m_ThreeMarch.Add(SameMarchStack);
		}

	}

	/// <summary>
	/// Rebuilds the union of all original shape cells and empties the ordered result, so
	/// makeOrderPairsInGroup starts fresh.
	/// </summary>
	private void resetOrderPairs(){
		m_OrigMultyExplosionPoint.Clear ();
		for (int i=0; i<m_OrigMultyExplosionPairs.Count; i++) {
			tryGatherMarch (m_OrigMultyExplosionPoint, (ArrayList)m_OrigMultyExplosionPairs[i],null);
		}
		m_AllOrderExplosionPairs.Clear ();
	}

	/// <summary>
	/// Each entry it adds is a list of steps, each step a list of pairs, and each pair a list of
	/// cells. A group with fewer than two item points becomes one pair; otherwise each item point
	/// gets its own pair, which then absorbs the group's loose cells.
	/// </summary>
	private void makeOrderPairsInGroup(){
		//重置顺序分割用的原始组;
		resetOrderPairs ();
		//对每组元素进行分组;
		for (int i=0; i<m_AllExplosionPairList.Count; i++) {
			ArrayList tempAllGroup=(ArrayList)m_AllExplosionPairList[i];

			//分组，三连或者顺序消除一对时不进行分组;
			ArrayList tempGroup=new ArrayList();
			ArrayList tempItemPointGroup=new ArrayList();
			for(int j=0;j<tempAllGroup.Count;j++){
				Vector2 tempPos=(Vector2)tempAllGroup[j];
				// Collects the item points that lie inside this group.
				if(m_ItemPoint_All.Contains(tempPos)){
					tempItemPointGroup.Add(tempPos);
				}
			}
			// With fewer than two item points, the entry holds one step that holds one pair of all
			// the group's cells.
			if(tempItemPointGroup.Count<2){
				ArrayList paierTempGroup=new ArrayList();
				ArrayList tempGroupALL=new ArrayList();
				for(int tempj=0; tempj<tempAllGroup.Count; tempj++){
					Vector2 tempPostion=(Vector2)tempAllGroup[tempj];
					paierTempGroup.Add(tempPostion);
				}
				tempGroupALL.Add(paierTempGroup);
				tempGroup.Add(tempGroupALL);
			}else{
				ArrayList innerTempGroup=new ArrayList();
				ArrayList finalGroup=new ArrayList();
				ArrayList usedPoints=new ArrayList();
				// Each item point takes the first original shape list that contains it. That
				// list's cells are marked used, so other pairs cannot absorb them.
				for(int tempj=0;tempj<tempItemPointGroup.Count;tempj++){
					Vector2 tempPostion=(Vector2)tempItemPointGroup[tempj];
					for(int k=0;k<m_OrigMultyExplosionPairs.Count;k++){
						if(((ArrayList)m_OrigMultyExplosionPairs[k]).Contains(tempPostion)){
							ArrayList newTempPair=(ArrayList)m_OrigMultyExplosionPairs[k];
							innerTempGroup.Add(newTempPair);
							tryGatherMarch(usedPoints,newTempPair,null);
							break;
						}
					}
				}
				// Clone is shallow, so finalGroup holds the same lists as innerTempGroup and
				// m_OrigMultyExplosionPairs; cells added below extend those original lists too.
				finalGroup=(ArrayList)(innerTempGroup.Clone());
				// Logs whether every item point found a shape list.
				Debug.Log("原始顺序组的拆分数目应与多消元件生成数一直："+(tempItemPointGroup.Count==innerTempGroup.Count));
				//3:N;
				for(int j=0;j<innerTempGroup.Count;j++){
					for(int k=0;k<((ArrayList)innerTempGroup[j]).Count;k++){
						findPointsInGroup(((Vector2)((ArrayList)innerTempGroup[j])[k]),
							                    (ArrayList)finalGroup[j],
							                     tempAllGroup,
							                     usedPoints);
					}
				}
				tempGroup.Add(finalGroup);
			}

			//tempAllGroup是所有连通组合的个体消除组集合，每个组合中的原始组合OrigMultyExplosionPoint里包含包含原始顺序组合;

			//设置顺序分割位置;
			//对原始组合进一步分割，获取顺序组list;变为三维数组[所有组合[顺序分割组合[组合]]]，顺序消除时，遍历消除;
			m_AllOrderExplosionPairs.Add (tempGroup);
		}
		// Counts all cells across every entry into a local.
		int tempCount = 0;
		for(int i=0;i<m_AllOrderExplosionPairs.Count;i++){
			ArrayList tempGroup=(ArrayList)m_AllOrderExplosionPairs[i];
			for(int j=0;j<tempGroup.Count;j++){
				ArrayList tempGroup2=(ArrayList)tempGroup[j];
				for(int k=0;k<tempGroup2.Count;k++){
					ArrayList tempGroup3=(ArrayList)tempGroup2[k];
					for(int z=0;z<tempGroup3.Count;z++){
						tempCount++;
					}
				}
			}
		}
	}

	//对多消元素组进行筛选和再分割;
	//1.q去除非同色元素;
	//2.根据现有突出连组锚点，更新原始点位置，将点加入到连线走向中，分组;
	
	private	void findPointsInGroup(Vector2 m_pos,ArrayList m_pair,ArrayList m_group,ArrayList m_usedPoints){
		// Depth-first fill over 4-neighbours. A cell joins m_pair when it is in the group and not
		// yet used, and it is marked used before recursing, so recursion depth is bounded by the
		// group's size, at most 81.
		if(m_pos.x+1<9){
			Vector2 tempPos=new Vector2(m_pos.x+1,m_pos.y);
			if(m_group.Contains(tempPos)&&!m_usedPoints.Contains(tempPos)){
				m_pair.Add(tempPos);
				m_usedPoints.Add(tempPos);
				findPointsInGroup(tempPos,m_pair,m_group,m_usedPoints);
			}
		}
		if(m_pos.x-1>=0){
			Vector2 tempPos=new Vector2(m_pos.x-1,m_pos.y);
			if(m_group.Contains(tempPos)&&!m_usedPoints.Contains(tempPos)){
				m_pair.Add(tempPos);
				m_usedPoints.Add(tempPos);
				findPointsInGroup(tempPos,m_pair,m_group,m_usedPoints);
			}
		}
		if(m_pos.y+1<9){
			Vector2 tempPos=new Vector2(m_pos.x,m_pos.y+1);
			if(m_group.Contains(tempPos)&&!m_usedPoints.Contains(tempPos)){
				m_pair.Add(tempPos);
				m_usedPoints.Add(tempPos);
				findPointsInGroup(tempPos,m_pair,m_group,m_usedPoints);
			}
		}
		if(m_pos.y-1>=0){
			Vector2 tempPos=new Vector2(m_pos.x,m_pos.y-1);
			if(m_group.Contains(tempPos)&&!m_usedPoints.Contains(tempPos)){
				m_pair.Add(tempPos);
				m_usedPoints.Add(tempPos);
				findPointsInGroup(tempPos,m_pair,m_group,m_usedPoints);
			}
		}
	}
	//将连接组进行组合;
	private void TryCombineGroup(ArrayList m_MarchList){
		TryCombineGroup(m_MarchList,false);
	}
	
	//将连接组进行组合(+)
	private void TryCombineGroup(ArrayList m_MarchList,bool isCheckDragon){
		// Starts a new group at the first cell of each shape that is not yet grouped; a shape
		// whose first cell already sits in a group is skipped. CombineGroup then pulls in every
		// matched cell of the same colour reachable through 4-neighbours.
		for (int i = 0; i < m_MarchList.Count; i++) {
			Vector2 m_pos = (Vector2)((ArrayList)m_MarchList [i]) [0];
			if (!m_AllExplosionPointInPairs.Contains (m_pos)) {
				ArrayList m_AllpairList=new ArrayList();
				m_AllpairList.Add(m_pos);
				m_AllExplosionPointInPairs.Add (m_pos);
				CombineGroup (m_pos,m_AllpairList);
				// Dragon point: walks the group's cells in order and stops at the first one that
				// is empty or not a Dragon. If any Dragon came before that stop, a point is made.
				if(isCheckDragon){
					bool isAllDragon=false;
					Vector2 tempDragonPos=M_Functions.Pos_Unavailable;
					for(int j=0,count=m_AllpairList.Count;j<count;j++){
						Vector2 tempPos=(Vector2)m_AllpairList[j];
						GameObject tempGame=m_gamePlay.ItemPool[(int)tempPos.x,(int)tempPos.y];
						if(tempGame==null||tempGame.GetComponent<ItemManager>().ItemType!=M_ItemType.Dragon){
							break;
						}else{
							isAllDragon=true;
							// A swapped cell among those leading dragons becomes the point
							// outright.
							if(tempPos==m_gamePlay.currentPositionByIndex+Vector2.one*4||tempPos==m_gamePlay.targetPositionByIndex+Vector2.one*4){
								tempDragonPos=tempPos;
								break;
							}else if(tempDragonPos==M_Functions.Pos_Unavailable){
								tempDragonPos=tempPos;
							}else{
								// Running mean of the dragon cells seen so far, since the first
								// cell is index 0. After (2,3) and (4,3) at j 1 the point is
								// (3,3); a third cell (6,3) at j 2 gives (3,3)*2/3 + (6,3)/3 =
								// (4,3).
								tempDragonPos=(tempDragonPos*1/(j+1))*j+(tempPos*1/(j+1));
							}
						}
					}
					if(isAllDragon){
						// Rounded to a whole cell index.
						tempDragonPos.x=Mathf.RoundToInt(tempDragonPos.x);
						tempDragonPos.y=Mathf.RoundToInt(tempDragonPos.y);
						m_ItemPoint_Dragon.Add(tempDragonPos);
					}
				}
				// Each new group is stored; groups follow the order in which the shape lists were
				// passed in.
				m_AllExplosionPairList.Add (m_AllpairList);
			}
		}
	}
	
	//组合;
	private void CombineGroup(Vector2 m_pos,ArrayList m_group){
		// Flood fill over matched, not yet grouped, same-coloured 4-neighbours. Each cell is
		// marked grouped before recursing, so no cell is visited twice.
		if(m_pos.x+1<9){
			Vector2 tempPos=new Vector2(m_pos.x+1,m_pos.y);
			if(m_wholeMarch.Contains(tempPos)
				&&!m_AllExplosionPointInPairs.Contains(tempPos)
				&&checkSame(m_pos,tempPos)){
				m_AllExplosionPointInPairs.Add(tempPos);
				tryAddToArray(m_group,tempPos);
				CombineGroup(tempPos,m_group);
			}
		}
		if(m_pos.x-1>=0){
			Vector2 tempPos=new Vector2(m_pos.x-1,m_pos.y);
			if(m_wholeMarch.Contains(tempPos)
			   &&!m_AllExplosionPointInPairs.Contains(tempPos)
			   &&checkSame(m_pos,tempPos)){
				m_AllExplosionPointInPairs.Add(tempPos);
				tryAddToArray(m_group,tempPos);
				CombineGroup(tempPos,m_group);
			}
		}
		if(m_pos.y+1<9){
			Vector2 tempPos=new Vector2(m_pos.x,m_pos.y+1);
			if(m_wholeMarch.Contains(tempPos)
			   &&!m_AllExplosionPointInPairs.Contains(tempPos)
			   &&checkSame(m_pos,tempPos)){
				m_AllExplosionPointInPairs.Add(tempPos);
				tryAddToArray(m_group,tempPos);
				CombineGroup(tempPos,m_group);
			}
		}
		if(m_pos.y-1>=0){
			Vector2 tempPos=new Vector2(m_pos.x,m_pos.y-1);
			if(m_wholeMarch.Contains(tempPos)
			   &&!m_AllExplosionPointInPairs.Contains(tempPos)
			   &&checkSame(m_pos,tempPos)){
				m_AllExplosionPointInPairs.Add(tempPos);
				tryAddToArray(m_group,tempPos);
				CombineGroup(tempPos,m_group);
			}
		}
	}

	/// <summary>
	/// Compares colour only, so two special items of one colour match. An empty cell at either
	/// position never matches.
	/// </summary>
	private bool checkSame(Vector2 m_pos1,Vector2 m_pos2){
		if (ItemPool [Mathf.RoundToInt (m_pos1.x), Mathf.RoundToInt (m_pos1.y)] == null ||
		    ItemPool [Mathf.RoundToInt (m_pos2.x), Mathf.RoundToInt (m_pos2.y)] == null) {
			return false;
		}
		if (ItemPool [Mathf.RoundToInt (m_pos1.x), Mathf.RoundToInt (m_pos1.y)].GetComponent<ItemManager> ().m_Color ==
			ItemPool [Mathf.RoundToInt (m_pos2.x), Mathf.RoundToInt (m_pos2.y)].GetComponent<ItemManager> ().m_Color) {
			return true;
		} else {
			return false;
		}
	}

	//收集连接组; 
	public void tryGatherMarch(ArrayList m_wholeList,ArrayList m_childList,ArrayList m_repeatArry){
		// Adds each child cell to the whole list once; when a repeat list is given, repeated cells
		// are copied into it.
		for(int i=0;i<m_childList.Count;i++){
			tryAddToArray(m_wholeList,(Vector2)m_childList[i],m_repeatArry);
		}
	}
	
//尝试加入行为;
	private	void tryAddToArray(ArrayList m_array, Vector2 m_pos){
		tryAddToArray (m_array, m_pos, null);
	}

	private void tryAddToArray(ArrayList m_array, Vector2 m_pos,ArrayList m_repeatArry){
		// Contains uses Vector2.Equals, which compares the float components exactly; every
		// position here is a whole number, so equal cells match.
		if (!m_array.Contains (m_pos)) { 
			m_array.Add (m_pos);
		} else if (m_repeatArry != null) {
			m_repeatArry.Add(m_pos);
		}
	}

#endregion


		//== ================================================ ========== == 
		//============================= 检测多消情况 =====================
		// 第一阶段检测情况：检测五五/十字/五四/四四连环，把单杀加入待生成点位；
		// 第二阶段检测情况：收集所有达成消除条件的点位汇总，连环四十字五五，步骤检测
		//== ================================================ ========== == 

		/// <summary>
		/// 在交换时进行检测，考虑五连，四连，和正方形 
		/// </summary>
		/// <param name="targetItem">Target item.</param>
		/// <param name="currentItem">Current item.</param>
	public void checkExchangeExplosion(GameObject targetItem, GameObject currentItem){
			// Works out the effect of swapping two special items. multyType is 1000 plus ten times
			// a code for the current item plus a code for the target, with FiveMarch 0, CrossMarch
			// 1, either four 2 and SquareMarch 3. Cross on Four gives 1012 and Four on Cross gives
			// 1021; a side of any other type forces 1050.
			ArrayList chosens = new ArrayList();

			m_typeCur = m_gamePlay.m_typeCur;
			m_typeTar = m_gamePlay.m_typeTar;
			currentPositionByIndex = m_gamePlay.currentPositionByIndex;
			targetPositionByIndex = m_gamePlay.targetPositionByIndex;
		m_MultyExplosionList = m_gamePlay.m_MultyExplosionList;
			m_MultyExplosionMarch.Clear ();
			// Cells removed by five effects go to this separate list, which is handed to
			// M_GamePlay; they are not put in the blast list.
			ArrayList m_FiveMarchMultyExploList = new ArrayList ();
			int multyType = 1000;

			// isLeftBlock and isRightBlock mark a side that is not one of the four special kinds.
			// isHLine is set when either side is a column four.
			bool isLeftBlock=false;
			bool isRightBlock = false;
			bool isHLine=false;

			switch (m_typeCur) {
				case M_ItemType.FiveMarch:
					multyType += 0;
					break;
				case M_ItemType.CrossMarch:
					multyType += 10;
					break;
				case M_ItemType.FourMarch_Column:
						isHLine=true;
					multyType += 20;
					break;
				case M_ItemType.FourMarch_Row:
					multyType += 20;
					break;
				case M_ItemType.SquareMarch:
					// Squares are kept in swap order, current first, so chosens[0] is the current
					// item when both items are squares.
					chosens.Add(currentItem);
					multyType += 30;
					break;
				default:
					isLeftBlock = true;
					break;
			}

			//选择第二元素类型的点;
			switch (m_typeTar) {
				case M_ItemType.FiveMarch:
					multyType += 0;
					break;
				case M_ItemType.CrossMarch:
					multyType += 1;
					break;
				case M_ItemType.FourMarch_Column:
						isHLine=true;
					multyType += 2;
					break;
				case M_ItemType.FourMarch_Row:
					multyType += 2;
					break;
				case M_ItemType.SquareMarch:
					chosens.Add(targetItem);
					multyType += 3;
					break;
				default:
					isRightBlock = true;
					break;
			}
			//木有五连，十字，五四，四四
			if (isLeftBlock || isRightBlock) {
				// Any non-special side overrides the sum.
				multyType = 1050;
			}


			ArrayList m_crossMarchMilti = new ArrayList ();
			// The effect is centred on the target cell, or on the current cell when the current
			// item is not special.
			Vector2 ctarget=targetPositionByIndex+Vector2.one*4;
			Vector2 ccurrent=currentPositionByIndex+Vector2.one*4;

		if (isLeftBlock) {
				ctarget = currentPositionByIndex + Vector2.one * 4;
			}
			// The first entry of the blast list is its centre, the next its type code, and the
			// cells follow.
			m_crossMarchMilti.Add (ctarget);
			//简单描述绘制多消元素所在位置-------------------------------------------------------
		if (multyType == 1000) {
				// Two fives: every item whose type is below 6 is listed for removal.
				m_crossMarchMilti.Add (multyType);
				//遍历所有元素,标记未标记的普通色元素;
				for (int i = 0; i < 9; i++) {
					for (int j = 0; j < 9; j++) {
						if (ItemPool [j, i] != null &&
						  (int)ItemPool [j, i].GetComponent<ItemManager> ().ItemType<6&&
						    !m_MultyExplosionMarch.Contains (new Vector2 (j, i))) {
							m_FiveMarchMultyExploList.Add (new Vector2 (j, i));
						}
					}
				} 
            //保存所有多消元素的位置;
				m_MultyExplosionList.Add (m_crossMarchMilti);
			} else if (multyType == 1001 || multyType == 1010) {
				// Five with cross: the colour is taken from the item that is not the five, and
				// every cell of that colour is listed.
				m_crossMarchMilti.Add (1001);
				//消除同色颜色;
				M_ItemColor m_color = targetItem.GetComponent<ItemManager> ().m_Color;
				if (m_typeTar == M_ItemType.FiveMarch) {
					m_color = currentItem.GetComponent<ItemManager> ().m_Color;
				}
				// Scans from row index 8 down, each row from x 0 to 8.
				for (int i = 8; i >= 0; i--) {
					for (int j = 0; j < 9; j++) {
						if (ItemPool [j, i] != null &&
						  ItemPool [j, i].GetComponent<ItemManager> ().m_Color == m_color &&
						    !m_MultyExplosionMarch.Contains (new Vector2 (j, i))) {
							m_FiveMarchMultyExploList.Add (new Vector2 (j, i));
						}
					}
				}
				m_MultyExplosionList.Add (m_crossMarchMilti);
			} else if (multyType == 1002 || multyType == 1020) {
				m_crossMarchMilti.Add (1002);
				//消除同色颜色;
				M_ItemColor m_color = targetItem.GetComponent<ItemManager> ().m_Color;
				if (m_typeTar == M_ItemType.FiveMarch) {
					m_color = currentItem.GetComponent<ItemManager> ().m_Color;
				}
				for (int i = 8; i >= 0; i--) {
					for (int j = 0; j < 9; j++) {
						if (ItemPool [j, i] != null &&
						  ItemPool [j, i].GetComponent<ItemManager> ().m_Color == m_color &&
						    !m_MultyExplosionMarch.Contains (ItemPool [j, i])) {
							m_FiveMarchMultyExploList.Add (new Vector2 (j, i));
						}
					}
				}
				m_MultyExplosionList.Add (m_crossMarchMilti);
			} else if (multyType == 1003 || multyType == 1030) {
				m_crossMarchMilti.Add (1003);
				//消除同色颜色;
				M_ItemColor m_color = targetItem.GetComponent<ItemManager> ().m_Color;
				if (m_typeTar == M_ItemType.FiveMarch) {
					m_color = currentItem.GetComponent<ItemManager> ().m_Color;
				}
				for (int i = 8; i >= 0; i--) {
					for (int j = 0; j < 9; j++) {
						if (ItemPool [j, i] != null &&
						  ItemPool [j, i].GetComponent<ItemManager> ().m_Color == m_color &&
						    !m_MultyExplosionMarch.Contains (new Vector2 (j, i))) {
							m_FiveMarchMultyExploList.Add (new Vector2 (j, i));
						}
					}
				}
            
				m_MultyExplosionList.Add (m_crossMarchMilti);
			} else if (multyType == 1011) {
				// Two crosses: the target turns Normal and every cell within two of the centre is
				// taken, a 5 by 5 square clipped at the edges. Dragons are taken only on Lock1 or
				// Lock2 floor, and BossBlock floor is taken even when empty.
				targetItem.GetComponent<ItemManager> ().ItemType = M_ItemType.Normal;
				m_crossMarchMilti.Add (1011);
				for (int i = -2; i < 3; i++) {
					if ((int)ctarget.x + i >= 0 && (int)ctarget.x + i < 9) {
						for (int j = -2; j < 3; j++) {
							if ((int)ctarget.y + j >= 0 && (int)ctarget.y + j < 9) {
								if (ItemPool [(int)ctarget.x + i, (int)ctarget.y + j] != null && 
								(ItemPool [(int)ctarget.x + i, (int)ctarget.y + j].GetComponent<ItemManager> ().ItemType != M_ItemType.Dragon || 
								m_gamePlay.FloorPool [(int)ctarget.x + i, (int)ctarget.y + j].SquareState == M_SquareState.Lock2 ||
		 						m_gamePlay.FloorPool [(int)ctarget.x + i, (int)ctarget.y + j].SquareState == M_SquareState.Lock1) ||
								m_gamePlay.FloorPool [(int)ctarget.x + i, (int)ctarget.y + j].SquareState == M_SquareState.BossBlock) {
									if (!m_MultyExplosionMarch.Contains (new Vector2 ((int)ctarget.x + i, (int)ctarget.y + j))) {
										m_crossMarchMilti.Add (new Vector2 ((int)ctarget.x + i, (int)ctarget.y + j));
										m_MultyExplosionMarch.Add (new Vector2 ((int)ctarget.x + i, (int)ctarget.y + j));
									}
								} 
							}
						}
					} 
				}
				m_MultyExplosionList.Add (m_crossMarchMilti);
			} else if (multyType == 1012 || multyType == 1021) {
				//考虑 十字和五连，消除所有Boss范围内的宝石;
				m_crossMarchMilti.Add (1012);
				// Cross with four: three full columns and three full rows through the centre,
				// clipped at the edges. BossBlock floor is taken even when empty, and Dragons only
				// when locked.
				for (int i = -1; i < 2; i++) {
					if (ctarget.x + i >= 0 && ctarget.x + i < 9) {
						for (int j = 0; j < 9; j++) {
							if (m_gamePlay.FloorPool [(int)ctarget.x + i, j].SquareState == M_SquareState.BossBlock && 
							    !m_MultyExplosionMarch.Contains (new Vector2 ((int)ctarget.x + i, j))) {
								m_crossMarchMilti.Add (new Vector2 ((int)ctarget.x + i, j));
								m_MultyExplosionMarch.Add (new Vector2 ((int)ctarget.x + i, j));
							} else if (!m_MultyExplosionMarch.Contains (new Vector2 ((int)ctarget.x + i, j)) &&
							           ItemPool [(int)ctarget.x + i, j] != null) {
								if (ItemPool [(int)ctarget.x + i, j].GetComponent<ItemManager> ().ItemType != M_ItemType.Dragon || 
								    m_gamePlay.FloorPool [(int)ctarget.x + i, j].SquareState == M_SquareState.Lock2 ||
								    m_gamePlay.FloorPool [(int)ctarget.x + i, j].SquareState == M_SquareState.Lock1) {
									m_crossMarchMilti.Add (new Vector2 ((int)ctarget.x + i, j));
									m_MultyExplosionMarch.Add (new Vector2 ((int)ctarget.x + i, j));
								}
							}
						} 
					} 
                
					if (ctarget.y + i >= 0 && ctarget.y + i < 9) {
						for (int j = 0; j < 9; j++) {
							if (m_gamePlay.FloorPool [j, (int)ctarget.y + i].SquareState == M_SquareState.BossBlock && 
							    !m_MultyExplosionMarch.Contains (new Vector2 (j, (int)ctarget.y + i))) {
								m_crossMarchMilti.Add (new Vector2 (j, (int)ctarget.y + i));
								m_MultyExplosionMarch.Add (new Vector2 (j, (int)ctarget.y + i));
							} else if (!m_MultyExplosionMarch.Contains (new Vector2 (j, (int)ctarget.y + i)) &&
							           ItemPool [j, (int)ctarget.y + i] != null)  {

								if (ItemPool [j, (int)ctarget.y + i].GetComponent<ItemManager> ().ItemType != M_ItemType.Dragon || 
								    m_gamePlay.FloorPool [j, (int)ctarget.y + i].SquareState == M_SquareState.Lock2 ||
								    m_gamePlay.FloorPool [j, (int)ctarget.y + i].SquareState == M_SquareState.Lock1) {
									m_crossMarchMilti.Add (new Vector2 (j, (int)ctarget.y + i));
									m_MultyExplosionMarch.Add (new Vector2 (j, (int)ctarget.y + i));
								}

							}
						} 
					}

				}
				m_MultyExplosionList.Add (m_crossMarchMilti);
			} else if (multyType == 1013 || multyType == 1031) {
				// Cross with square: the square flies to a cell from FindSquareMarchTarget; when
				// the 10000 sentinel comes back, the square is destroyed on the spot.
				Vector2 newTarget = FindSquareMarchTarget (0);
				if (newTarget == Vector2.one * 10000) {
					Destroy((GameObject)chosens[0]);
				} else {
					// explosionCount counts the flight started here.
					m_gamePlay.explosionCount++;
					StartCoroutine (MoveEffectManager.Instance.squareMarchEffect ((GameObject)chosens [0], newTarget,1));
					//设定被消除;
					ItemPool [Mathf.RoundToInt (ctarget.x), Mathf.RoundToInt (ctarget.y)] = null;
				}

				// The other item of the pair is destroyed, and the current cell is emptied in both
				// branches.
				if ((GameObject)chosens [0] == currentItem) {
					Destroy (targetItem);
					//设定被消除;
					ItemPool [Mathf.RoundToInt (ccurrent.x), Mathf.RoundToInt (ccurrent.y)] = null;
				} else {
					Destroy (currentItem);
					//设定被消除;
					ItemPool [Mathf.RoundToInt (ccurrent.x), Mathf.RoundToInt (ccurrent.y)] = null;
				}

			// Adds a fixed score at the target's position.
			StartCoroutine (levelManager.addScore(1500,targetPositionByIndex*m_gamePlay.UnitScale,0.2f));

			} else if (multyType == 1022) {
				//考虑，四连和五连，消除所有Boss范围内的宝石;
				m_crossMarchMilti.Add (1022);
				// Two fours: the target turns Normal, its animation child object is destroyed, and
				// its whole row and column are taken, BossBlock floor included.
				targetItem.GetComponent<ItemManager> ().ItemType = M_ItemType.Normal;
				//消除原本的点;
				Destroy(targetItem.GetComponentInChildren<SkeletonAnimation>().gameObject);
				for (int i = 0; i < 9; i++) {
					if (m_gamePlay.FloorPool [i, (int)ctarget.y].SquareState == M_SquareState.BossBlock && 
					    !m_MultyExplosionMarch.Contains (new Vector2 (i, (int)ctarget.y))) {
						m_crossMarchMilti.Add (new Vector2 (i, (int)ctarget.y));
						m_MultyExplosionMarch.Add (new Vector2 (i, (int)ctarget.y));
					}
					
					if (m_gamePlay.FloorPool [(int)ctarget.x, i].SquareState == M_SquareState.BossBlock && 
					    !m_MultyExplosionMarch.Contains (new Vector2 ((int)ctarget.x, i))) {
						m_crossMarchMilti.Add (new Vector2 ((int)ctarget.x, i));
						m_MultyExplosionMarch.Add (new Vector2 ((int)ctarget.x, i));
					}
					if (!m_MultyExplosionMarch.Contains (new Vector2 (i, (int)ctarget.y)) &&
					    ItemPool [i, (int)ctarget.y] != null) {
						if (ItemPool [i, (int)ctarget.y].GetComponent<ItemManager> ().ItemType != M_ItemType.Dragon || 
						    m_gamePlay.FloorPool [i, (int)ctarget.y].SquareState == M_SquareState.Lock2 ||
						    m_gamePlay.FloorPool [i, (int)ctarget.y].SquareState == M_SquareState.Lock1) {
							m_crossMarchMilti.Add (new Vector2 (i, (int)ctarget.y));
							m_MultyExplosionMarch.Add (new Vector2 (i, (int)ctarget.y));
						}
					}
					if (!m_MultyExplosionMarch.Contains (new Vector2 ((int)ctarget.x, i)) &&
					    ItemPool [(int)ctarget.x, i] != null) {
						if (ItemPool [(int)ctarget.x, i].GetComponent<ItemManager> ().ItemType != M_ItemType.Dragon || 
						    m_gamePlay.FloorPool [(int)ctarget.x, i].SquareState == M_SquareState.Lock2 ||
						    m_gamePlay.FloorPool [(int)ctarget.x, i].SquareState == M_SquareState.Lock1) {
							m_crossMarchMilti.Add (new Vector2 ((int)ctarget.x, i));
							m_MultyExplosionMarch.Add (new Vector2 ((int)ctarget.x, i));
						}
					}
				}
				m_MultyExplosionList.Add (m_crossMarchMilti);
			} else if (multyType == 1023 || multyType == 1032) {
				Vector2 newTarget = FindSquareMarchTarget (0);
				if (newTarget == Vector2.one * 10000) {
					Destroy((GameObject)chosens[0]);
				} else {
					// Four with square: the flight effect gets 2 when a column four is in the pair
					// and 3 otherwise.
					int specialRow=3;
					if(isHLine){
						specialRow=2;
					}
					m_gamePlay.explosionCount++;
					StartCoroutine (MoveEffectManager.Instance.squareMarchEffect ((GameObject)chosens [0], newTarget,specialRow));
					//设定被消除;
					ItemPool [Mathf.RoundToInt (ctarget.x), Mathf.RoundToInt (ctarget.y)] = null;
				}
				
				
				if ((GameObject)chosens [0] == currentItem) {
					Destroy (targetItem);
					//设定被消除;
					ItemPool [Mathf.RoundToInt (ccurrent.x), Mathf.RoundToInt (ccurrent.y)] = null;
				} else {
					Destroy (currentItem);
					//设定被消除;
					ItemPool [Mathf.RoundToInt (ccurrent.x), Mathf.RoundToInt (ccurrent.y)] = null;
				}
				
				StartCoroutine (levelManager.addScore(1500,targetPositionByIndex*m_gamePlay.UnitScale,0.2f));
			}else if (multyType == 1033) {
				// Two squares: three flights start, for the current square, the target square and
				// a new square made at the centre in the current square's colour. Each flight asks
				// FindSquareMarchTarget separately, and UseredTarget keeps their targets apart.
				Vector2 newTarget = FindSquareMarchTarget (0);
				if (newTarget == Vector2.one * 10000) {
					Destroy((GameObject)chosens[0]);
				} else {
					m_gamePlay.explosionCount++;
					StartCoroutine (MoveEffectManager.Instance.squareMarchEffect ((GameObject)chosens [0], newTarget,0));

					//设定被消除;
					ItemPool [Mathf.RoundToInt (ccurrent.x), Mathf.RoundToInt (ccurrent.y)] = null;
				}


			Vector2 newTargetA = FindSquareMarchTarget (0);
			if (newTargetA == Vector2.one * 10000) {
				Destroy((GameObject)chosens[1]);
			} else {
				m_gamePlay.explosionCount++;
				StartCoroutine (MoveEffectManager.Instance.squareMarchEffect ((GameObject)chosens [1], newTargetA,0));
					//设定被消除;
					ItemPool [Mathf.RoundToInt (ctarget.x), Mathf.RoundToInt (ctarget.y)] = null;
				}

			// The new square uses chosens[0]'s colour and is flown only when a target is found.
			GameObject fakeSquare=m_gamePlay.CreateSquareItem(ctarget,((GameObject)chosens[0]).GetComponent<ItemManager>().m_Color);
			Vector2 newTargetB = FindSquareMarchTarget (0);
			if (newTargetB != Vector2.one * 10000) {
				m_gamePlay.explosionCount++;
				base.StartCoroutine (MoveEffectManager.Instance.squareMarchEffect (fakeSquare, newTargetB,0));
				//设定被消除;
				ItemPool [Mathf.RoundToInt (ctarget.x), Mathf.RoundToInt (ctarget.y)] = null;
			}
			StartCoroutine (levelManager.addScore(1500,targetPositionByIndex*m_gamePlay.UnitScale,0.2f));
//============================================================================
			} else if (multyType == 1050) {
				//考虑构成正方形，五连，消除所有本色;
				m_crossMarchMilti.Add (1050);
				M_ItemColor itemColor;
				// Only one side is special: the colour comes from the current item when its type
				// value is 0, otherwise from the target, and every cell of that colour is listed.
				if((int)ItemPool [(int)currentPositionByIndex.x+4, (int)currentPositionByIndex.y+4].GetComponent<ItemManager> ().ItemType==0){
					itemColor = ItemPool [(int)currentPositionByIndex.x+4, (int)currentPositionByIndex.y+4].GetComponent<ItemManager> ().m_Color;
				}else{
					itemColor = ItemPool [(int)targetPositionByIndex.x+4, (int)targetPositionByIndex.y+4].GetComponent<ItemManager> ().m_Color;
				}
				//遍历所有元素,标记同色;
				for (int i = 0; i < 9; i++) {
					for (int j = 0; j < 9; j++) {
						if (ItemPool [j, i] != null &&
							ItemPool [j, i].GetComponent<ItemManager> ().m_Color == itemColor &&
							!m_MultyExplosionMarch.Contains (new Vector2 (j, i))) {
							m_FiveMarchMultyExploList.Add (new Vector2 (j, i));
						}
					}
				}
				m_MultyExplosionList.Add (m_crossMarchMilti);
			} 


		// Both types go back to Normal here and in M_GamePlay, and the result lists are handed
		// over.
		m_typeCur = M_ItemType.Normal;
		m_typeTar = M_ItemType.Normal;
		m_gamePlay.m_typeTar = m_typeTar;
		m_gamePlay.m_typeCur = m_typeCur;
			m_gamePlay.m_MultyExplosionList = m_MultyExplosionList;
			m_gamePlay.m_FiveMarchMultyExploList=m_FiveMarchMultyExploList;
			m_gamePlay.m_MultyExplosionMarch = m_MultyExplosionMarch;
		}

	//检查组合点是否含有多消点;
	public void tryRemoveCreatePoint(ArrayList m_wholeList,ArrayList m_MultyCreateList){
		// Removes every listed cell that is also a spawn point, stepping back after each removal
		// so the next cell is not skipped. With the list (1,1), (2,1), (3,1) and spawn point
		// (2,1), it leaves (1,1) and (3,1).
		if (m_MultyCreateList.Count > 0) {
			for(int i=0;i< m_wholeList.Count;i++){
				if(m_MultyCreateList.Contains((Vector2)m_wholeList[i])){
					m_wholeList.RemoveAt(i);
					i--;
				}
			}
		}
	}
	
	/// <summary>
	/// The overloads default to an empty exclusion list, no Stone flag and no square attack.
	/// </summary>
	public ArrayList checkMultyExplosion(GameObject m_item,Vector2 m_pos){
		return checkMultyExplosion (m_item, m_pos, new ArrayList (),false);
	}

	public ArrayList checkMultyExplosion(GameObject m_item,Vector2 m_pos,bool isStone){
		return checkMultyExplosion (m_item, m_pos, new ArrayList (),isStone);
	}

	public ArrayList checkMultyExplosion(GameObject m_item,Vector2 m_pos,ArrayList m_pair,bool isStone){
		return checkMultyExplosion(m_item,m_pos,m_pair,isStone,false);
	}

	/// <summary>
	/// Lists the cells one special item clears. Most kinds skip cells in m_pair, cells already
	/// matched and cells already claimed by a blast. Returns [blasts, cells]: blasts holds this
	/// blast's list (centre, type code 0 to 4, cells) or nothing, and cells holds only the newly
	/// taken cells.
	/// </summary>
	public ArrayList checkMultyExplosion(GameObject m_item,Vector2 m_pos,ArrayList m_pair,bool isStone,bool isSquareAttack){
		// The blasting cell itself is taken out of the exclusion list unless it is a Stone. A null
		// item is left to the null check below.
		if(m_pair.Contains(m_pos)&&m_item!=null&&m_item.GetComponent<ItemManager>().ItemType!=M_ItemType.Stone){
			m_pair.Remove(m_pos);
		}

		ArrayList m_checkReturn=new ArrayList();
		ArrayList m_ddd=new ArrayList();
		ArrayList m_returnArray = new ArrayList();
		if(m_item==null){
			return m_returnArray;
		}
		M_ItemType m_type = m_item.GetComponent<ItemManager> ().ItemType;
		// Normal and Dragon items blast nothing, and a Lock1 floor holds the blast back unless the
		// call is a square attack.
		if (m_type == M_ItemType.Normal ||m_type==M_ItemType.Dragon||
            !isSquareAttack&&m_gamePlay.FloorPool [Mathf.RoundToInt (m_pos.x),Mathf.RoundToInt (m_pos.y)].SquareState==M_SquareState.Lock1) {
			return m_returnArray;
		}
		// The shared lists are re-read from M_GamePlay on every call, so successive blasts in a
		// chain see each other's claims.
		ItemPool=m_gamePlay.ItemPool;
		m_wholeMarch = m_gamePlay.m_wholeMarch;
		m_MultyExplosionMarch = m_gamePlay.m_MultyExplosionMarch;
		m_MultyExplosionList = m_gamePlay.m_MultyExplosionList;
		int posX=Mathf.RoundToInt (m_pos.x);
		int posY=Mathf.RoundToInt (m_pos.y);
		//myTemp是一个包含当前元素位置，元素类型和元素名字的数组;
		ArrayList myTemp = new ArrayList ();
		myTemp.Add (m_pos);
		int multyType = 0;
		//simple 定义多个元素类型,
		//myTemp合集是当前消除的类型;
        //检查名单代码：
        //类型为5连的时候：生成myTemp列表【m_pos,0,所选同色元素名单】【m_pos】


		switch(m_type){
            case  M_ItemType.FiveMarch: //type为五连时，把自身加入列表，同色的全部炸掉; 
                multyType = 0;
                myTemp.Add(multyType);
                // The five's colour comes from a freshly picked random item, not from the five
                // itself.
                M_ItemColor CcolorRed = levelManager.RandomItem().GetComponent<ItemManager>().m_Color;  //随机选取一种颜色，准备炸解同色;
                //准备5连元素列表;
                for (int i = 0; i < 9; i++)
                {
                    for (int j = 0; j < 9; j++)
                    {
                        // Each cell taken goes into the match list, the claim list, this blast's
                        // list and the returned cells.
                        if (ItemPool[i, j] != null &&
                       ItemPool[i, j].GetComponent<ItemManager>().m_Color == CcolorRed &&
                        !m_wholeMarch.Contains(new Vector2(i, j))&&
                        !m_MultyExplosionMarch.Contains(new Vector2(i, j))&&
						!m_pair.Contains(new Vector2(i, j))//保持不会连锁炸解;
						)
                        {
                            m_wholeMarch.Add(new Vector2(i, j));
                            myTemp.Add(new Vector2(i, j));
                            //标记多消元素不可消除（可根据规则修改）；
                            m_MultyExplosionMarch.Add(new Vector2(i, j));//标记多消元素不可多消（可根据规则修改）；
                            m_checkReturn.Add(new Vector2(i, j));
                        }

                    }
                }
                //至list List中保存同色5连合集（包括自身）
                m_MultyExplosionList.Add(myTemp);
                m_ddd.Add(myTemp);
                break;
//============================================================================	
            case M_ItemType.CrossMarch: //检查交叉十字，十字元素自身加上周边8个共9个元素;
                multyType = 1;
                myTemp.Add(multyType);
                //消除范围内元素;
                for (int i = -1; i < 2; i++)
                {
                    if (m_pos.x + i >= 0 && m_pos.x + i < 9)
                    {
                        for (int j = -1; j < 2; j++)
                        {
                            if (m_pos.y + j >= 0 && m_pos.y + j < 9)
                            {
                                // An empty cell counts only on BossBlock floor; an item counts
                                // unless it is a Dragon on floor that is neither Lock1 nor Lock2.
                                if (ItemPool[(int)m_pos.x + i, (int)m_pos.y + j] != null ||
			 						m_gamePlay.FloorPool[(int)m_pos.x + i, (int)m_pos.y + j].SquareState==M_SquareState.BossBlock)
                                {
                                    //标记消除染色除boss外，不能大于2级锁定;
                                    if ((ItemPool[(int)m_pos.x + i, (int)m_pos.y + j] != null?
                                    	(ItemPool[(int)m_pos.x + i, (int)m_pos.y + j].GetComponent<ItemManager>().ItemType != M_ItemType.Dragon ||
				                    	m_gamePlay.FloorPool[(int)m_pos.x + i, (int)m_pos.y + j].SquareState==M_SquareState.Lock2 ||
					 					m_gamePlay.FloorPool[(int)m_pos.x + i, (int)m_pos.y + j].SquareState==M_SquareState.Lock1) //普通元素;
					 					: true) &&        //统一加入boss消除;
                                        //判定是否在元素汇集和特效合集中，都不存在情况下（不拼合相同值，无重复值，可把数组当集合）合并;
                                        !m_wholeMarch.Contains(new Vector2(m_pos.x + i, m_pos.y + j)) &&
                                        !m_MultyExplosionMarch.Contains(new Vector2(m_pos.x + i, m_pos.y + j))&&
										!m_pair.Contains(new Vector2((int)m_pos.x + i, (int)m_pos.y + j))
										)
                                    {
                                        //被消除元素记录;
                                        m_wholeMarch.Add(new Vector2(m_pos.x + i, m_pos.y + j));
                                        //至List中，针对炸这个点;
                                        myTemp.Add(new Vector2(m_pos.x + i, m_pos.y + j));
                                        //标记多消元素不可消除不可多消（可根据规则修改）；
                                        m_MultyExplosionMarch.Add(new Vector2(m_pos.x + i, m_pos.y + j));//标记多消元素不可多消（可根据规则修改）；
                                        m_checkReturn.Add(new Vector2(m_pos.x + i, m_pos.y + j));
                                    }
                                }
                            }
                        }
                    }
                }
                //加入总名单;
                m_MultyExplosionList.Add(myTemp);
                m_ddd.Add(myTemp);
                break;
            //检测竖四元素，同列消掉;
            case M_ItemType.FourMarch_Column:
                multyType = 2;
                myTemp.Add(multyType);
                for (int i = 0; i < 9; i++)
                {
                    // Column four: the whole column posX, with the same rules as the cross.
                    if (ItemPool[posX, i] != null ||
                        m_gamePlay.FloorPool[posX, i].SquareState == M_SquareState.BossBlock)
                    {
                        if ((ItemPool[posX, i] != null ?
                            (ItemPool[posX, i].GetComponent<ItemManager>().ItemType != M_ItemType.Dragon ||
                            m_gamePlay.FloorPool[posX, i].SquareState == M_SquareState.Lock2 ||
                            m_gamePlay.FloorPool[posX, i].SquareState == M_SquareState.Lock1)
                            : true) &&
                            !m_wholeMarch.Contains(new Vector2(posX, i)) &&
                            !m_MultyExplosionMarch.Contains(new Vector2(posX, i)) &&
                            !m_pair.Contains(new Vector2(posX, i)))
                        {
                            m_wholeMarch.Add(new Vector2(posX, i));
                            myTemp.Add(new Vector2(posX, i));
                            m_MultyExplosionMarch.Add(new Vector2(posX, i));
                            m_checkReturn.Add(new Vector2(posX, i));
                        }
                    }
                }
                //保存将合并到全部炸解的数据列表;
                m_MultyExplosionList.Add(myTemp);
                m_ddd.Add(myTemp);
                break;
            //检测横四元素，同行消掉;
			case M_ItemType.FourMarch_Row:
                multyType = 3;
                myTemp.Add(multyType);
                for (int i = 0; i < 9; i++)
                {
                    // Row four: the whole row posY, with the same rules.
                    if (ItemPool[i, posY] != null ||
                        m_gamePlay.FloorPool[i, posY].SquareState == M_SquareState.BossBlock)
                    {
                        if ((ItemPool[i, posY] != null ?
                            (ItemPool[i, posY].GetComponent<ItemManager>().ItemType != M_ItemType.Dragon ||
                            m_gamePlay.FloorPool[i, posY].SquareState == M_SquareState.Lock2 ||
                            m_gamePlay.FloorPool[i, posY].SquareState == M_SquareState.Lock1)
                            : true) &&
                            !m_wholeMarch.Contains(new Vector2(i, posY)) &&
                            !m_MultyExplosionMarch.Contains(new Vector2(i, posY)) &&
                            !m_pair.Contains(new Vector2(i, posY)))
                        {
                            m_wholeMarch.Add(new Vector2(i, posY));
                            myTemp.Add(new Vector2(i, posY));
                            m_MultyExplosionMarch.Add(new Vector2(i, posY));
                            m_checkReturn.Add(new Vector2(i, posY));
                        }
                    }
                }
                //保存将合并到全部炸解的数据列表;
                m_MultyExplosionList.Add(myTemp);
                m_ddd.Add(myTemp);
                break;
                //检测四色块;
			case M_ItemType.SquareMarch: //四色块只加入自身;
                multyType = 4;
                myTemp.Add(multyType);
                // A square takes only its own cell, with no checks.
                m_wholeMarch.Add(new Vector2(m_pos.x, m_pos.y));
                myTemp.Add(new Vector2(m_pos.x, m_pos.y));
                m_MultyExplosionMarch.Add(new Vector2(m_pos.x, m_pos.y));
                m_checkReturn.Add(new Vector2(m_pos.x, m_pos.y));
                m_MultyExplosionList.Add(myTemp);
                m_ddd.Add(myTemp);
                break;
            case M_ItemType.Specail:
                // A Specail item only calls AddMagic and takes no cells; the call still returns
                // two empty lists.
                m_item.GetComponent<ItemManager>().AddMagic();
                break;

        }
		m_returnArray.Add (m_ddd);
		m_returnArray.Add (m_checkReturn);
        //执行合流操作;
        m_gamePlay.m_MultyExplosionList = m_MultyExplosionList;
	    m_gamePlay.m_wholeMarch = m_wholeMarch;
		m_gamePlay.m_MultyExplosionMarch=m_MultyExplosionMarch;
        return m_returnArray;
    }

	/// <summary>
	/// 在目标元素集合内找一个随机非本色Boss元素，通常4，5连情况用。
	/// </summary>
	/// <returns>The square march target.</returns>
	public Vector2 FindSquareMarchTarget(int n){
		return FindSquareMarchTarget (n, false);
	}

	/// <summary>
	/// Picks a cell for a flying square and records it in UseredTarget. Only the first call of a
	/// search (n 0, not bless) tries priority targets; after that come random tries, and from n 6 a
	/// full scan.
	/// </summary>
	public Vector2 FindSquareMarchTarget(int n,bool isBless){
		if (!isBless&&n == 0) {
			int row = M_Functions.RandomInt (9);
			int column = M_Functions.RandomInt (9);
			// In boss mode, the boss centre is taken once, and the first pick returns it.
			if (levelManager.isModBoss&&!UseredTarget.Contains(m_gamePlay.m_BossCenter)) {
				Vector2 bossPos=m_gamePlay.m_BossCenter;
				UseredTarget.Add(bossPos);
				levelManager.isBatTryHurtBoss=true;
				return bossPos; 
            }
			// BombBox mode returns the first unused BombBox item met from the random start.
			if(levelManager.isMod_BombBox){
				for (int i=0; i<9; i++) {
					for (int j=0; j<9; j++) {
						Vector2 newVector=new Vector2((row +i)%9,(column +j)%9);
						if(m_gamePlay.ItemPool[(row +i)%9,(column +j)%9]!=null
							&&m_gamePlay.ItemPool[(row +i)%9,(column +j)%9].GetComponent<ItemManager>().ItemType==M_ItemType.BombBox
							&&!UseredTarget.Contains(newVector)){
							UseredTarget.Add(newVector);
							return newVector;
						}
					}
				}
			}
			// Key mode returns a Frozen2 cell with an item at once; otherwise it keeps the first
			// Frozen1 cell met and returns it after the scan.
			if(levelManager.isModKey){
				Vector2 posOne=Vector2.one*100;
				for (int i=0; i<9; i++) {
					for (int j=0; j<9; j++) {
						Vector2 keyPos=new Vector2((row +i)%9,(column +j)%9);
						if(m_gamePlay.FloorPool[(row +i)%9,(column +j)%9].SquareState==M_SquareState.Frozen2
						   &&m_gamePlay.ItemPool[(row +i)%9,(column +j)%9]!=null
						   &&!UseredTarget.Contains(keyPos)){
	                        UseredTarget.Add(keyPos);
	                        return keyPos;
	                    }else if(posOne==Vector2.one*100
                             &&m_gamePlay.FloorPool[(row +i)%9,(column +j)%9].SquareState==M_SquareState.Frozen1
	                       	 &&m_gamePlay.ItemPool[(row +i)%9,(column +j)%9]!=null
	                        &&!UseredTarget.Contains(keyPos)){
	                        posOne=keyPos;
	                    }
					}
				}
				if(posOne!=Vector2.one*100){
					UseredTarget.Add(posOne);
					return posOne;
				}
			}else if(levelManager.isMod_Collect){
                    // Collect mode takes its colour from m_Collections, at index
                    // FindLeakCollection(false) - 1 when FindLeakCollection(true) is above 0, and
                    // at index 0 otherwise.
                    M_ItemColor m_ChangeCollect = (M_ItemColor)levelManager.m_Collections[levelManager.m_UIHeadManager.FindLeakCollection(true)>0?levelManager.m_UIHeadManager.FindLeakCollection(false)-1:0];
				for (int i=0; i<9; i++) {
					for (int j=0; j<9; j++) {
						Vector2 newVector=new Vector2((row +i)%9,(column +j)%9);
						if(m_gamePlay.ItemPool[(row +i)%9,(column +j)%9]!=null
							&&m_gamePlay.ItemPool[(row +i)%9,(column +j)%9].GetComponent<ItemManager>().m_Color==m_ChangeCollect
							&&!UseredTarget.Contains(newVector)){
							UseredTarget.Add(newVector);
							return newVector;
						}
					}
				}
			}else{
				// On other levels, one slot per floor kind is filled by the first matching cell,
				// and the slots are returned in priority order: Lock1, Block1, Block2, Block3,
				// SantaGift, then any Book floor.
				Vector2 Block1Pos=M_Functions.Pos_Unavailable;
				Vector2 Block2Pos=M_Functions.Pos_Unavailable;
				Vector2 Block3Pos=M_Functions.Pos_Unavailable;
				Vector2 LockBlockPos=M_Functions.Pos_Unavailable;
				Vector2 SantaGiftBlockPos=M_Functions.Pos_Unavailable;
				Vector2 CilpboardBlockPos=M_Functions.Pos_Unavailable;
				
				for (int i=0; i<9; i++) {
					for (int j=0; j<9; j++) {
						Vector2 newTempPos=new Vector2((row +i)%9,(column +j)%9);
						// The checks are nested, so a cell is tried for a slot only while every
						// higher-priority slot is still empty; the highest kind found still wins.
						if(Block1Pos==M_Functions.Pos_Unavailable){
							if(m_gamePlay.ItemPool[(row +i)%9,(column +j)%9]!=null
							   &&m_gamePlay.FloorPool[(row +i)%9,(column +j)%9].SquareState == M_SquareState.Lock1
							   &&!UseredTarget.Contains(newTempPos)){
								Block1Pos=newTempPos;
							}else if(Block2Pos==M_Functions.Pos_Unavailable){
								if(m_gamePlay.ItemPool[(row +i)%9,(column +j)%9]!=null
								   &&m_gamePlay.FloorPool[(row +i)%9,(column +j)%9].SquareState == M_SquareState.Block1
								   &&!UseredTarget.Contains(newTempPos)){
									Block2Pos=newTempPos;
								}else if(Block3Pos==M_Functions.Pos_Unavailable){
									if(m_gamePlay.ItemPool[(row +i)%9,(column +j)%9]!=null
									   &&m_gamePlay.FloorPool[(row +i)%9,(column +j)%9].SquareState == M_SquareState.Block2
									   &&!UseredTarget.Contains(newTempPos)){
										Block3Pos=newTempPos;
									}else if(LockBlockPos==M_Functions.Pos_Unavailable){
										if(m_gamePlay.ItemPool[(row +i)%9,(column +j)%9]!=null
										   &&m_gamePlay.FloorPool[(row +i)%9,(column +j)%9].SquareState == M_SquareState.Block3
										   &&!UseredTarget.Contains(newTempPos)){
											LockBlockPos=newTempPos;
	                                    }else if(SantaGiftBlockPos==M_Functions.Pos_Unavailable){
	                                        if (m_gamePlay.FloorPool[(row + i) % 9, (column + j) % 9].SquareState == M_SquareState.SantaGift
	                                   			&& m_gamePlay.ItemPool[(row + i) % 9, (column + j) % 9] != null
	                                   			&& !UseredTarget.Contains(newTempPos)) { 
	                                   			SantaGiftBlockPos = newTempPos;
	                                   		}else if(CilpboardBlockPos==M_Functions.Pos_Unavailable){
												if((m_gamePlay.FloorPool [(row + i) % 9, (column + j) % 9].SquareState == M_SquareState.Book1||
												    m_gamePlay.FloorPool [(row + i) % 9, (column + j) % 9].SquareState == M_SquareState.Book2||
												    m_gamePlay.FloorPool [(row + i) % 9, (column + j) % 9].SquareState == M_SquareState.Book3)){
													if(m_gamePlay.ItemPool[(row +i)%9,(column +j)%9]!=null
													   &&!UseredTarget.Contains(newTempPos)){
														CilpboardBlockPos=newTempPos;
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
				if(Block1Pos!=M_Functions.Pos_Unavailable){
					UseredTarget.Add(Block1Pos);
					return Block1Pos;
				}
				if(Block2Pos!=M_Functions.Pos_Unavailable){
					UseredTarget.Add(Block2Pos);
					return Block2Pos;
				}
				if(Block3Pos!=M_Functions.Pos_Unavailable){
					UseredTarget.Add(Block3Pos);
					return Block3Pos;
				}
				if(LockBlockPos!=M_Functions.Pos_Unavailable){
					UseredTarget.Add(LockBlockPos);
					return LockBlockPos;
				}
				if(SantaGiftBlockPos!=M_Functions.Pos_Unavailable){
					UseredTarget.Add(SantaGiftBlockPos);
					return SantaGiftBlockPos;
				}
				if(CilpboardBlockPos!=M_Functions.Pos_Unavailable){
					UseredTarget.Add(CilpboardBlockPos);
					return CilpboardBlockPos;
				}
			}
		} 
		// Random phase, also reached when no priority target was found.
		int m = M_Functions.RandomInt (9);
		int mb = M_Functions.RandomInt (9);
		// For n above 5, the quick test on the random cell is skipped and the full scan runs.
		if (n > 5 || ItemPool [m, mb] != null && !m_wholeMarch.Contains (new Vector2 (m, mb)) && !m_MultyExplosionMarch.Contains (new Vector2 (m, mb)) && ItemPool [m, mb].GetComponent<ItemManager> ().ItemType != M_ItemType.Specail) {
			if (n <= 5) {
				// In bless mode, only plain items (type 0) in a collected colour and not on Lock1
				// floor qualify.
				if (isBless?(((int)ItemPool [m, mb].GetComponent<ItemManager> ().ItemType == 0 
					&& Common_Expand.contains<Collections>(levelManager.m_Collections,(Collections)ItemPool [m, mb].GetComponent<ItemManager> ().m_Color)
					&& !(m_gamePlay.FloorPool [m, mb].SquareState==M_SquareState.Lock1))):true) {
					// Dragons qualify only on Lock1 floor.
					if (ItemPool [m, mb].GetComponent<ItemManager> ().ItemType != M_ItemType.Dragon || 
					    m_gamePlay.FloorPool [m, mb].SquareState == M_SquareState.Lock1) {
						if(!UseredTarget.Contains(new Vector2(m, mb))){
							// Random and scanned picks are also added to m_wholeMarch; the
							// priority targets above are not.
							m_wholeMarch.Add (new Vector2 (m, mb));
							UseredTarget.Add (new Vector2 (m, mb));
							return new Vector2 (m, mb);
						}
					}
				}
                // Up to six random tries (n 0 to 5) run before the full scan.
                n++;
                return FindSquareMarchTarget(n,isBless);
            } else {
				int m0 = m, mb0 = mb;
				for (int j=0; j<9; j++) {
					for (int i=0; i<9; i++) {
						// Starts at the random cell and wraps with %9, so the scan covers all 81
						// cells.
						m = (m0 + i) % 9;
						mb = (mb0 + j) % 9;
						if(ItemPool [m, mb] != null && !m_wholeMarch.Contains (new Vector2 (m, mb))&&
							!m_MultyExplosionMarch.Contains (new Vector2 (m, mb)) 
							&& ItemPool [m, mb].GetComponent<ItemManager> ().ItemType != M_ItemType.Specail){
							if (isBless?(((int)ItemPool [m, mb].GetComponent<ItemManager> ().ItemType == 0 
					    		&& Common_Expand.contains<Collections>(levelManager.m_Collections,(Collections)ItemPool [m, mb].GetComponent<ItemManager> ().m_Color)
					    		&& !(m_gamePlay.FloorPool [m, mb].SquareState==M_SquareState.Lock1))):true) {
								if(ItemPool [m, mb].GetComponent<ItemManager> ().ItemType != M_ItemType.Dragon || 
								   m_gamePlay.FloorPool [m, mb].SquareState == M_SquareState.Lock1){
									if(!UseredTarget.Contains(new Vector2(m, mb))){
										m_wholeMarch.Add (new Vector2 (m, mb));
										UseredTarget.Add (new Vector2 (m, mb));
 										return new Vector2 (m, mb);
									}
								}
							}
                    	}
					}
				}
                // When nothing is left, it sets NoMoreTarget and returns (10000, 10000), which
                // checkExchangeExplosion compares against.
                levelManager.NoMoreTarget=true;
                return Vector2.one * 10000;
            }

        }
        else
        {
            // A random cell that fails the basic check also costs a try. After 6 tries the full
            // scan above runs.
            n++;
            return FindSquareMarchTarget(n,isBless);
        }
    }

	public Vector2 FindColorTarget(M_ItemColor m_color,ArrayList m_Poss,bool isPC){
		return FindColorTarget (m_color, m_Poss, Vector2.zero,isPC);
	}

	/// <summary>
	/// Starting from a random cell, returns the first plain item whose colour is neither m_color
	/// nor a collected colour and whose cell is not in m_Poss; returns Pos_Unavailable when there
	/// is none.
	/// </summary>
	public Vector2 FindColorTarget(M_ItemColor m_color,ArrayList m_Poss,Vector2 StartPos,bool isPC){
		int i = M_Functions.RandomInt (9);
		int j = M_Functions.RandomInt (9);

		for(int k = 0; k < 9; k++) {
			for(int l = 0; l < 9; l++) {
				GameObject item = ItemPool [(i +k)%9, (j +l)%9];
				if (item != null && 
					!Common_Expand.contains<Collections>(levelManager.m_Collections,(Collections)item.GetComponent<ItemManager> ().m_Color) && 
					item.GetComponent<ItemManager> ().m_Color != m_color &&
					(int)item.GetComponent<ItemManager> ().ItemType == 0) {
					// SantaGift levels also need a distance above 2 from StartPos, movable floor
					// and a colour other than Bless.
					if(levelManager.isMod_SantaGift?
					   (MapManager.Instance.checkDistanceByIndex(StartPos,new Vector2((i +k)%9, (j +l)%9))>2&&
						m_gamePlay.FloorPool[(i +k)%9, (j +l)%9].CanMove
					    &&!(item.GetComponent<ItemManager>().m_Color==M_ItemColor.Color_Bless)):true){
						// With isPC set, the cell must also be on movable floor.
						if ((isPC)?m_gamePlay.FloorPool[(i +k)%9, (j +l)%9].CanMove:true) {
							if(!m_Poss.Contains(new Vector2((i +k)%9, (j +l)%9))){
								return new Vector2((i +k)%9, (j +l)%9);
							}
						}
					}
				}
			}
		}
		return M_Functions.Pos_Unavailable;
	}

	public Vector2 FindANormalItem(){
		return FindANormalItem (false);
	}

	/// <summary>
	/// Returns a random-start plain item on movable floor that is not Scoreched; with
	/// FindPreItemPos set, cells near the boss are passed over.
	/// </summary>
	public Vector2 FindANormalItem(bool FindPreItemPos){
		int i = M_Functions.RandomInt (9);
		int j = M_Functions.RandomInt (9);
		for(int k = 0; k < 9; k++) {
			for(int l = 0; l < 9; l++) {
				GameObject item = ItemPool [(i +k)%9, (j +l)%9];
				if (item != null && 
					(int)item.GetComponent<ItemManager> ().ItemType == 0 &&m_gamePlay.FloorPool[(i +k)%9, (j +l)%9].CanMove &&
					item.GetComponent<ItemManager> ().m_Color != M_ItemColor.Color_specail_Scoreched) {
					if(!(FindPreItemPos&&isBossPos(new Vector2((i +k)%9, (j +l)%9)))){
						
						return new Vector2((i +k)%9, (j +l)%9);
					}
				}
			}
		}
		return M_Functions.Pos_Unavailable;
	}
	
	/// <summary>
	/// A cell is near the boss when boss mode is on and its nearby distance to the boss centre is
	/// at most 1.
	/// </summary>
	private bool isBossPos(Vector2 m_pos){
		if (!levelManager.isModBoss) {
			return false;
		}
		if (MapManager.Instance.checkNearbyDistanceByIndex (m_pos, m_gamePlay.m_BossCenter) > 1) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// Looks for a hint move and returns the items involved, or an empty list. First it tries, for
	/// each cell and each colour, to find three same-coloured items around it; then it pairs a cell
	/// of the colour of m_MultyItems[1] with a plain neighbour; last it pairs two special items
	/// lying close together.
	/// </summary>
	public ArrayList findNextMove(){
		GameObject[] items=	levelManager.m_Items;
		GameObject[,] posssibleThings=m_gamePlay.ItemPool;
		SquareManager[,] squareManager=m_gamePlay.FloorPool;
		GameObject[] multyItems=	m_gamePlay.m_MultyItems;
		
		
		
		ArrayList attackable = new ArrayList ();
		ArrayList foundAttackable = new ArrayList ();
		
		ArrayList specialItemsPos = new ArrayList ();

		int newX = 0;
		int newY = 0;
		
		// Random start, so repeated calls can suggest different moves.
		int x = M_Functions.RandomInt (9);
		int y = M_Functions.RandomInt (9);
		//检检颜色锁;
		Vector2 colorLockPos = Vector2.one * 100;
		List<Vector2> posOfMissedColor = new List<Vector2> ();

		// Cells of this colour are set aside for the second pass.
		M_ItemColor missedColor = multyItems [1].GetComponent<ItemManager> ().m_Color;
		for (int m=0; m<9; m++) {
			for (int n=0; n<9; n++){
				// Same as (x + m) % 9, so all 81 cells are visited.
				newX=(x+m<9?x+m:x+m-9);
				newY=(y+n<9?y+n:y+n-9);
				// posssibleThings is indexed [newY, newX], so in this method newY is the first
				// grid index despite its name.
				if(posssibleThings[newY,newX]!=null
				   &&squareManager[newY,newX].CanMove){
					M_ItemType itemType =posssibleThings[newY,newX].GetComponent<ItemManager>().ItemType;
					// Cross, four and five items on movable floor are kept for the last pass.
					if(itemType==M_ItemType.CrossMarch
					   ||itemType==M_ItemType.FourMarch_Column
					   ||itemType==M_ItemType.FourMarch_Row
					   ||itemType==M_ItemType.FiveMarch) {
						specialItemsPos.Add(new Vector2(newY,newX));
					}
					for(int i=0;i<items.Length;i++){
						attackable.Clear();
						foundAttackable.Clear();
						M_ItemColor desiredColor = items[i].GetComponent<ItemManager>().m_Color;

						// A cell of the missed colour is not tested with any colour.
						if (posssibleThings[newY, newX].GetComponent<ItemManager> ().m_Color == missedColor) {
							posOfMissedColor.Add (new Vector2 (newY, newX));
							break;
							}
						int count1=0;
						int count2=0;
						// count1 counts desiredColor items along the first index, up to 2 each
						// way, and count2 along the second; each direction stops at the first cell
						// that does not match.
						for(int loop=1;loop<3;loop++){
							int newXLoop=newY+loop;
							if (newXLoop >= 0 && newXLoop < 9&&posssibleThings[newXLoop,newX]!=null&&posssibleThings[newXLoop,newX].GetComponent<ItemManager>().m_Color==desiredColor) {
								attackable.Add(posssibleThings[newXLoop,newX]);
								foundAttackable.Add(new Vector2(newXLoop,newX));
								count1++;
							}else{
								break;
							}
						}
						for(int loop=1;loop<3;loop++){
							int newXLoop=newY-loop;
							if (newXLoop >= 0 && newXLoop < 9&&posssibleThings[newXLoop,newX]!=null&&posssibleThings[newXLoop,newX].GetComponent<ItemManager>().m_Color==desiredColor) {
								attackable.Add(posssibleThings[newXLoop,newX]);
								foundAttackable.Add(new Vector2(newXLoop,newX));
								count1++;
							}else{
								break;
							}
						}
						for(int loop=1;loop<3;loop++){
							int newYLoop=newX+loop;
							if (newYLoop >= 0 && newYLoop < 9&&posssibleThings[newY,newYLoop]!=null&&posssibleThings[newY,newYLoop].GetComponent<ItemManager>().m_Color==desiredColor) {
								attackable.Add(posssibleThings[newY,newYLoop]);
								foundAttackable.Add(new Vector2(newY,newYLoop));
								count2++;
							}else{
								break;
							}
						}
						for(int loop=1;loop<3;loop++){
							int newYLoop=newX-loop;
							if (newYLoop >= 0 && newYLoop < 9&&posssibleThings[newY,newYLoop]!=null&&posssibleThings[newY,newYLoop].GetComponent<ItemManager>().m_Color==desiredColor) {
								attackable.Add(posssibleThings[newY,newYLoop]);
								foundAttackable.Add(new Vector2(newY,newYLoop));
								count2++;
							}else{
								break;
							}
						}
						// Three or more matching items lie around this cell.
						if (attackable.Count >= 3) {
							ArrayList foundAttackableTemp =new ArrayList();
							ArrayList foundCanMovePoss =new ArrayList();
							for(int loop=0;loop<foundAttackable.Count;loop++){
								Vector2 ableToAttack=(Vector2)foundAttackable[loop];
								// Only direct neighbours can move in: those on movable floor
								// become candidates, and the rest are fixed.
								if(MapManager.Instance.checkDistanceByIndex(ableToAttack,new Vector2(newY,newX))==1){
									if(squareManager[(int)ableToAttack.x,(int)ableToAttack.y].CanMove){
										foundCanMovePoss.Add(foundAttackable[loop]);
									}else{
										foundAttackableTemp.Add(foundAttackable[loop]);
									}
								}
							}
							// Without a movable neighbour, nothing can move into this cell.
							if(foundCanMovePoss.Count<1){
								continue;
							}
							// All direct neighbours are movable: with both counts even, for
							// example 2 and 2, the last item found is dropped, leaving three.
							if(foundAttackableTemp.Count<1){
								if(count1%2==0&&count2%2==0){
									attackable.RemoveAt(attackable.Count-1);
								}
								if(attackable.Count>2){
	                       			return attackable;
								}
							}else{
								// Some neighbour is fixed: each movable neighbour is tried as the
								// one moving into this cell, and the best-scoring try decides
								// which found items to leave out.
								ArrayList getFinalPos=new ArrayList();
								int feceSolution=0;
								ArrayList AbleChosenPosWayOut=new ArrayList();
								for(int loop=0;loop<foundCanMovePoss.Count;loop++){
									ArrayList solution=new ArrayList();
									int COUNTSOLUTION=0;
									Vector2 selectedPos=(Vector2)foundCanMovePoss[loop];
									Vector2 selectedHelp=Vector2.one*100;
									int count2Record=count2;
									int count1Record=count1;
									// The chosen neighbour is on the second axis. With centre
									// (4,4) and chosen (4,5), the mirror (4,3) is left out when
									// count2Record is 2, the single first-axis neighbour when
									// count1Record is 2, and (4,6), beyond the chosen cell, when
									// it was found, which also lowers count2Record.
									if(selectedPos.x==newY){
										count1Record++;
										if(count2Record==2){
											solution.Add(new Vector2(newY,2*newX-selectedPos.y));
										}
										if(count1Record==2){
											if(foundAttackable.Contains(new Vector2(newY+1,newX))){
												solution.Add(new Vector2(newY+1,newX));
											}else{
												solution.Add(new Vector2(newY-1,newX));
											}
										}
										if(foundAttackable.Contains(new Vector2(newY,2f*selectedPos.y-newX))){
											solution.Add(new Vector2(newY,2f*selectedPos.y-newX));
											count2Record--;
										}

									}else{
										// The chosen neighbour is on the first axis: the same
										// rules apply with the axes swapped.
										count2Record++;
										if(count1Record==2){
											solution.Add(new Vector2(2*newY-selectedPos.x,newX));
										}
										if(count2Record==2){
											if(foundAttackable.Contains(new Vector2(newY,newX+1))){
												solution.Add(new Vector2(newY,newX+1));
											}else{
												solution.Add(new Vector2(newY,newX-1));
											}
										}
										if(foundAttackable.Contains(new Vector2(2f*selectedPos.x-newY,newX))){
											solution.Add(new Vector2(2f*selectedPos.x-newY,newX));
											count1Record--;
										}

									}
									// count3 becomes the larger count and count4 the smaller.
									int count3=count2Record;
									int count4=count1Record;
									if(count3<count4){
										count3=count1Record;
										count4=count2Record;
									}
									// Scoring: a larger count of 5 scores 4 and ends the tries;
									// both counts above 2 score 3; a larger count of 4 scores 2,
									// and one of 3 scores 1. Counts of 3 and 1 therefore score 1.
									if(count3==5){
										feceSolution=4;
										AbleChosenPosWayOut.Clear();
										AbleChosenPosWayOut=solution;
										break;
									}else if(count4>2){
										COUNTSOLUTION=3;
									}else if(count3==4){
										COUNTSOLUTION=2;
									}else if(count3==3){
										COUNTSOLUTION=1;
									}
									// Only a strictly better score replaces the kept try, so among
									// equal scores the first try stays.
									if(COUNTSOLUTION>feceSolution){
										feceSolution=COUNTSOLUTION;
										AbleChosenPosWayOut.Clear();
										AbleChosenPosWayOut=solution;
									}
								}
								// The best try's cells are left out of the result.
								if(feceSolution>0){
									for(int loop=0;loop<AbleChosenPosWayOut.Count;loop++){
										Vector2 tempPos=(Vector2)AbleChosenPosWayOut[loop];
										// A cell mirrored past the board's edge holds nothing to remove.
										if(tempPos.x>=0&&tempPos.x<9&&tempPos.y>=0&&tempPos.y<9){
											attackable.Remove(posssibleThings[Mathf.RoundToInt(tempPos.x),Mathf.RoundToInt(tempPos.y)]);
										}
									}
									if(attackable.Count>2){
										return attackable;
									}
								}else{
									// No try scored, so the next colour is tried.
									continue;
								}

							}

						}
					}
				}
			}
		}

		//检测颜色锁;
		if (attackable.Count < 3) {
			// Second pass, after no three were found: a missed-colour cell is paired with its
			// first neighbour, checked in the order +x, -x, -y, +y, that is on movable floor and
			// has a type below 6.
			for(int loop=0,countNum=posOfMissedColor.Count;loop<countNum;loop++){
				attackable.Clear();
				foundAttackable.Clear();
				int mapX=Mathf.RoundToInt(posOfMissedColor[loop].x);
				int mapY=Mathf.RoundToInt(posOfMissedColor[loop].y);
				attackable.Add(posssibleThings[mapX,mapY]);
				if(mapX+1<9&&posssibleThings [mapX+1, mapY]!=null
	                   &&squareManager[mapX+1,mapY].CanMove
				   &&(int)posssibleThings [mapX+1, mapY].GetComponent<ItemManager>().ItemType<6
						){
					attackable.Add(posssibleThings [mapX+1, mapY]);
				}else if(mapX-1>=0&&posssibleThings [mapX-1, mapY]!=null
		                   &&squareManager[mapX-1,mapY].CanMove
					   &&(int)posssibleThings [mapX-1, mapY].GetComponent<ItemManager>().ItemType<6){
					attackable.Add(posssibleThings [mapX-1, mapY]);
				}else if(mapY-1>=0&&posssibleThings [mapX, mapY-1]!=null &&
		                   squareManager[mapX,mapY-1].CanMove
					   &&(int)posssibleThings [mapX, mapY-1].GetComponent<ItemManager>().ItemType<6){
					attackable.Add(posssibleThings [mapX, mapY-1]);
				}else if(mapY+1<9&&posssibleThings [mapX, mapY+1]!=null
						   &&squareManager[mapX,mapY+1].CanMove
					   &&(int)posssibleThings [mapX, mapY+1].GetComponent<ItemManager>().ItemType<6){
					attackable.Add(posssibleThings [mapX, mapY+1]);
				}
				if(attackable.Count==2){
					return attackable;
				}
			}
		}

		// Last pass: the first special item is compared with each later one, and a pair is
		// returned when their distance is below 2; otherwise the first item is dropped and the
		// rest are compared the same way.
		if (attackable.Count < 3 && specialItemsPos.Count > 1) {
			attackable.Clear();
			foundAttackable.Clear();
			while(specialItemsPos.Count>1){
				for (int loop=1, countNum=specialItemsPos.Count; loop<countNum; loop++) {
					if(MapManager.Instance.checkDistanceByIndex((Vector2)specialItemsPos[0],(Vector2)specialItemsPos[loop])<2){
						attackable.Add(posssibleThings[Mathf.RoundToInt(((Vector2)specialItemsPos[0]).x),Mathf.RoundToInt(((Vector2)specialItemsPos[0]).y)]);
						attackable.Add(posssibleThings[Mathf.RoundToInt(((Vector2)specialItemsPos[loop]).x),Mathf.RoundToInt(((Vector2)specialItemsPos[loop]).y)]);
						return attackable;
					}
				}
				specialItemsPos.RemoveAt(0);
			}

		}

		// An empty list means no hint was found.
		return new ArrayList ();
	}
}
