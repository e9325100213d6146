/*
 * Animates the obstacle layers on a square in one of three forms: books, gift boxes or stone
 * blocks. SetStone or SetBook caches the Spine child "Item" and subscribes the complete and event
 * handlers, then plays the loop or entrance for the given state. ClearBlock removes one layer per
 * call with an exit animation queued before the next loop. state_Complete swaps the stone entrance
 * for a static sprite and destroys the object after a stone exit.
 */
using UnityEngine;
using Spine;

public class StoneManager : MonoBehaviour {
	public ItemManager m_itemManager;
	public Sprite[] m_sprites;
	/// <summary>
	/// Each new book or gift animation uses ++Index, so it goes on a fresh track above the previous
	/// ones.
	/// </summary>
	private int Index = 1;
	private SkeletonAnimation m_animation;
	private bool isBook, isEnd, isBlockChange, isOpenGift;
	private LevelManager m_levelManager;
	private GameObject m_item, m_image;
	/// <summary>
	/// Index into m_sprites for the stone's static image: Block1 uses 0, Block2 uses 1 and any
	/// other state uses 2.
	/// </summary>
	private int SpriteIndex = 2;
	/// <summary>
	/// Gift stage, from 1 to 3. SantaGiftPCing resets it to 1.
	/// </summary>
	private int SantaGiftCollect = 1;
	private SpriteRenderer m_ImageSprite;

	void Start () {
		m_levelManager = LevelManager.Instance;
	}
	void state_Event(Spine.AnimationState state, int trackIndex, Spine.Event e){
		string EventName = e.ToString();
		switch(EventName){
			case "CX_yuanjian":
				m_levelManager.PositiveCreate_SantaGift();
				break;
		}
	}

	void Update () {
		// Cleared every frame, so books and gifts change at most one layer per frame.
		isBlockChange = false;
	}

	void OnDestroy () {
		// m_animation stays null if no setup method has run, and the empty catch absorbs the
		// exception that follows.
		try{
			m_animation.state.Complete -= state_Complete;
			m_animation.state.Event -= state_Event;
		}catch{}
	}
	// 清理一层障碍--可能是木头也可能是石头--碎片或书本--临时可能会有特殊结束以及事件发生
	public void ClearBlock(int n){
		if(isEnd)
			return;
		// ClearBlock can arrive before any setup, so the Spine reference and handlers are set up
		// here.
		if(m_animation == null){
			m_animation = transform.FindChild("Item").GetComponent<SkeletonAnimation>();
			m_animation.state.Complete += state_Complete;
			m_animation.state.Event += state_Event;
		}
		// For books, n is the number of layers left. 2 plays the third-book exit and queues the
		// second-book loop. 1 sets isEnd, after which all clears are ignored. 0 only loops the
		// first-book animation.
		if(isBook || m_itemManager.ItemType == M_ItemType.Book){	// 清理书本动画
			if(isBlockChange)
				return;
			isBlockChange = true;
			switch(n){
				case 2:
					m_animation.state.SetAnimation(++Index, "shu_3_TC", false);
					m_animation.state.AddAnimation(Index, "shu_2_XH", true, 0);
					break;
				case 1:
					isEnd = true;
					m_animation.state.SetAnimation(++Index, "shu_2_TC", false);
					m_animation.state.AddAnimation(Index, "shu_1_XH", true, 0);
					break;
				case 0:
					m_animation.state.SetAnimation(++Index, "shu_1_XH", true);
					break;
			}
		}else if(m_itemManager.ItemType == M_ItemType.SantaGift)
		{	// 清理礼物动画
			if(isBlockChange)
				return;
			isBlockChange = true;
			// Gifts ignore n and advance by stage. Stages 1 and 2 play an exit and queue the next
			// loop. Stage 3 stays on its loop and registers this object with LevelManager, whose
			// CX_yuanjian event later calls PositiveCreate_SantaGift.
			switch(SantaGiftCollect){
				case 1:
					SantaGiftCollect++;
					m_animation.state.SetAnimation(++Index, "hezi_3_TC", false);
					m_animation.state.AddAnimation(Index, "hezi_2_XH", true, 0);
					break;
				case 2:
					SantaGiftCollect++;
					m_animation.state.SetAnimation(++Index, "hezi_2_TC", false);
					m_animation.state.AddAnimation(Index, "hezi_1_XH", true, 0);
					break;
				case 3:
					m_animation.state.SetAnimation(++Index, "hezi_1_JH_XH", true);	// 结命动画,等待特效发生,触发后面gift自动消失
					m_levelManager.AddPositiveCreate_SantaGift(this);
					break;
			}
		}else{	// 清理碎片动画
			// For stones, n picks the exit suffix: 1 gives "_zhong", 0 gives "_xiao" and any other
			// value gives none. state_Complete destroys the object when that exit ends.
			m_image.SetActive(false); m_item.SetActive(true);
			SpriteIndex--;
			string _size = string.Empty;
			switch(n){
				case 1:
					_size = "_zhong";
					break;
				case 0:
					_size = "_xiao";
					break;
			}
			m_animation.state.SetAnimation(2, "shitou_tuichang"+_size, false);
		}
	}

	// 圣诞节担保启动下降动画
	public void SantaGiftPCing(){
		SantaGiftCollect = 1;
		isOpenGift = false;
		// Restarts the gift cycle: plays the first-box exit and queues the third-box loop.
		m_animation.state.SetAnimation(++Index, "hezi_1_TC", false);
		m_animation.state.AddAnimation(Index, "hezi_3_XH", true, 0);
	}

	// 根据生成时的类型语速度生成对应的动画
	public void SetStone(M_SquareState state, bool isStart = false){
		m_animation = transform.FindChild("Item").GetComponent<SkeletonAnimation>();
		m_animation.state.Complete += state_Complete;
		m_animation.state.Event += state_Event;

		// Any state whose integer value is above 20 is handled as a book. Only Book1 to Book3
		// start an animation.
		if((int)state > 20){	// 如果是书本
			m_animation.state.TimeScale = Random.Range(0.9f, 1.1f);
			switch(state){
				case M_SquareState.Book1:
					isBook = true;
					m_animation.state.SetAnimation(++Index, "shu_1_XH", true);
					break;
				case M_SquareState.Book2:
					isBook = true;
					m_animation.state.SetAnimation(++Index, "shu_2_XH", true);
					break;
				case M_SquareState.Book3:
					isBook = true;
					m_animation.state.SetAnimation(++Index, "shu_3_XH", true);
					break;
			}
			return;
		}

		// 不是书本则执行以下内容
		m_item = transform.FindChild("Item").gameObject;
		m_image = transform.FindChild("Image").gameObject;
		m_image.SetActive(false);
		m_ImageSprite = m_image.GetComponent<SpriteRenderer>();
		string _size = string.Empty;
		// Block1 maps to "_xiao" and sprite 0, and Block2 to "_zhong" and sprite 1. Other states
		// keep no suffix and sprite 2.
		switch(state){
			case M_SquareState.Block1:
				_size = "_xiao"; SpriteIndex = 0;
				break;
			case M_SquareState.Block2:
				_size = "_zhong"; SpriteIndex = 1;
				break;
		}
		if(isStart){
			// An entrance keeps the Spine child visible, and state_Complete later switches to the
			// static sprite.
			m_animation.state.SetAnimation(0, "shitou_ruchang"+_size, false);
		}else{
			m_animation.state.SetAnimation(1, "shitou_xunhuan"+_size, true);
			m_item.SetActive(false);
			m_image.SetActive(true);
			// When there is no entrance, the static sprite shows at once, and m_sprites must hold
			// an entry at SpriteIndex.
			m_ImageSprite.sprite = m_sprites[SpriteIndex];
		}
	}

	void OnMouseUp(){
		// Clicks are forwarded to M_GamePlay only while a tool is in use.
		if(M_GamePlay.Instance.m_gameState == M_GameState.useTools){
			M_GamePlay.Instance.ClickUp(transform.gameObject);
		}
	}

	// 存在动画时设置为书本的方法
	public void SetBook(bool IsBook = true){
		isBook = IsBook;
		m_animation = transform.FindChild("Item").GetComponent<SkeletonAnimation>();
		m_animation.state.Complete += state_Complete;
		m_animation.state.Event += state_Event;
	}

	void state_Complete(Spine.AnimationState state, int trackIndex, int loopCount){
		string stateName = state.GetCurrent(trackIndex).ToString();
		switch(stateName){
			case "shitou_ruchang":
				m_animation.state.SetAnimation(1, "shitou_xunhuan", false);
				m_item.SetActive(false); m_image.SetActive(true);
				// Entrance suffixes map back to sprites: none uses 2, "_zhong" uses 1 and "_xiao"
				// uses 0, matching SetStone.
				m_ImageSprite.sprite = m_sprites[2];
				break;
			case "shitou_ruchang_zhong":
				m_animation.state.SetAnimation(1, "shitou_xunhuan_zhong", false);
				m_item.SetActive(false); m_image.SetActive(true);
				m_ImageSprite.sprite = m_sprites[1];
				break;
			case "shitou_ruchang_xiao":
				m_animation.state.SetAnimation(1, "shitou_xunhuan_xiao", false);
				m_item.SetActive(false); m_image.SetActive(true);
				m_ImageSprite.sprite = m_sprites[0];
				break;
			case "shitou_tuichang":
				Destroy(this.gameObject);
				break;
			case "shitou_tuichang_zhong":
				Destroy(this.gameObject);
				break;
			case "shitou_tuichang_xiao":
				Destroy(this.gameObject);
				break;
		}
	}
}
