/*
 * Shows a helper slot's state: the full image once help is received, and the head image only when
 * the slot was also bought.
 */
using UnityEngine;
using UnityEngine.UI;

public class HelperManager : MonoBehaviour {
	
	public Image	m_Image_Helper;
	public Image	m_Image_Head;
	public Image	m_Image_Full;

	public void SetHelper(M_MapUnlockHelperInfo m_MapUnlockInfo){
			if (m_MapUnlockInfo.isGetHelp == false) {
				m_Image_Full.enabled = false;
				m_Image_Head.enabled = false;
			} else {
				m_Image_Full.enabled = true;
				if(m_MapUnlockInfo.isBought == true){
					m_Image_Head.enabled = true;
				}else{
					m_Image_Head.enabled = false;
				}
			}

	}

	private void ChangeImage(Sprite m_HeadImage){
		// A null sprite leaves the current one in place.
		if (m_HeadImage !=null) {
			this.m_Image_Helper.sprite = m_HeadImage;
		}
	}
}
