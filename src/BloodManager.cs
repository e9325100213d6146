/*
 * Shows or hides the "full" child image of this object. damageIt and fillBlood set isDamaged and
 * spawn a pooled explosion effect, handing it an animation action and this manager. _DoDamage
 * hides the image and _DoFill shows it.
 */
using UnityEngine;
using UnityEngine.UI;

public class BloodManager : MonoBehaviour {
	public Sprite m_skillBloodSprite;
	public bool isDamaged;
	private Image Ring, m_Blood;
	
	void Start () {
		m_Blood = transform.FindChild("full").GetComponent<Image>();
		// Shrinks the whole object to 85% of its authored size once at start.
		transform.localScale = Vector2.one * 0.85f;
	}

	// 设置为技能
	public void SetSkillBlood(bool isSkillBlood){
		// The root image is visible only in skill mode, where the child "full" image also takes
		// m_skillBloodSprite.
		GetComponent<Image>().enabled = isSkillBlood;
		if(isSkillBlood)
			transform.FindChild("full").GetComponent<Image>().sprite = m_skillBloodSprite;
	}

	// 外部调用伤害BOSS的方法
	public void damageIt(){
		isDamaged = true;
		GameObject m_Expr = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, transform.position, Quaternion.identity).gameObject;
		m_Expr.GetComponent<MultyExPlosionEffect>().setAnimation(new M_Functions.AniamtionAction().Boss_LossBlood, this);
		// Sorting order 300 sets where the effect draws among other renderers.
		m_Expr.GetComponent<MeshRenderer>().sortingOrder = 300;
	}

	// 执行减少血条动画的方法
	public void _DoDamage(){
		// If this runs before Start has cached m_Blood, the child image is looked up here.
		if(m_Blood == null)
			m_Blood = transform.FindChild("full").GetComponent<Image>();
		m_Blood.enabled = false;
	}

	// 外部调用加血的方法
	public void fillBlood(){
		isDamaged = false;
		GameObject m_Expr = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, transform.position, Quaternion.identity).gameObject;
		m_Expr.GetComponent<MultyExPlosionEffect>().setAnimation(new M_Functions.AniamtionAction().Boss_AddBlood, this);
		m_Expr.GetComponent<MeshRenderer>().sortingOrder = 300;
	}

	// 执行添加血条动画的方法
	public void _DoFill(){
		if(m_Blood == null)
			m_Blood = transform.FindChild("full").GetComponent<Image>();
		m_Blood.enabled = true;
	}
}
