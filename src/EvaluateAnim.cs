/*
 * Plays Spine star-rating animations on this object's SkeletonAnimation and reacts when each one
 * ends. The public setters pick an animation name and hand it to startAnimaiton, which plays it
 * once on track 1 and hooks state_End. state_End then chains the victory entry into its loop,
 * swaps the map star for a child image, or destroys the object.
 */
using UnityEngine;
using Spine;
/*
 *	评价动画 - 左上角星星动画的表现
 * 
 * */
public class EvaluateAnim : MonoBehaviour
{
	SkeletonAnimation m_aniamtion;

	// Use this for initialization
	void Start ()
	{
		m_aniamtion = GetComponent<SkeletonAnimation> ();
		// Taken off before it is added, here and in startAnimaiton, so state_End fires once per
		// finished animation.
		m_aniamtion.state.End -= new Spine.AnimationState.StartEndDelegate (state_End);
		m_aniamtion.state.End += new Spine.AnimationState.StartEndDelegate (state_End);
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	//不同所个数的星星评价
	public void setEvaluate (int n)
	{
		string Name = "_dang";
		// For n = 2 the name becomes "2_dang".
		Name = n + Name;
		startAnimaiton (Name);
	}

	//星星上的光闪动画
	public void setShiningStar ()
	{
		string Name = "UI_xingxing";
		startAnimaiton (Name);
	}

    
	//过关画面显示正确星星动画的表现
	public void setVictoryStar ()
	{
		string Name = "shengli_tanchuang_ruchang";
		startAnimaiton (Name);
	}
	
	void startAnimaiton (string Name)
	{
		// Fetched again because a setter can run right after instantiation, before Start has run.
		m_aniamtion = GetComponent<SkeletonAnimation> ();
		m_aniamtion.state.SetAnimation (1, Name, false);
		m_aniamtion.state.End -= new Spine.AnimationState.StartEndDelegate (state_End);
		m_aniamtion.state.End += new Spine.AnimationState.StartEndDelegate (state_End);
	}

    #region --动画完成
	void state_End (Spine.AnimationState state, int trackIndex)
	{
		// The finished entry's string form is compared against the known animation names.
		string curAnimationName = state.GetCurrent (trackIndex).ToString ();
		if(curAnimationName=="shengli_tanchuang_ruchang")//星星闪烁循环动画
		{
			GetComponent<SkeletonAnimation> ().state.SetAnimation (2, "shengli_tanchuang_xunhuan", true);
			// A random speed from 0.95 to 1.05 gives each looping star a slightly different pace.
			GetComponent<SkeletonAnimation> ().state.TimeScale = Random.Range (0.95f, 1.05f);
		}
		else if(curAnimationName==M_Functions.Star_Shining_in_map)//地图上星星的闪动
		{
			GetComponent<MeshRenderer> ().enabled = false;
			transform.FindChild ("StarImg").gameObject.SetActive(true);
		}else if(curAnimationName=="shengli_tanchuang_xunhuan")	{
				
		}	else{
			// Any other finished animation, such as an "n_dang" rating, removes the whole object.
			Destroy (gameObject);
		}
			
	}
#endregion
}
