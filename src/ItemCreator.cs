/*
 * Builds a 9x9 board centered on this transform with 160-unit cells. Start lays out a checkerboard
 * of floor tiles at once. Update then spawns one random item prefab every 0.05 s into the next
 * cell, and MoveIn drops each item from above and plays its landing clip. The fields i and j carry
 * the spawn position across frames until all 81 cells are filled.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class ItemCreator : MonoBehaviour {
    public GameObject[] m_Items;
    public GameObject[] m_Floors;

    Transform m_transform;

    bool isCreating;
    /// <summary>
    /// The fields i and j mark the next cell to fill during the timed spawn in Update; the loops
    /// below declare their own locals.
    /// </summary>
    int i;
    int j;
    float waitTime = 0.05f;
	// Use this for initialization
	void Start () {
        m_transform = transform;
        initFloor();
        isCreating = true;
	}

    void initFloor()
    {
        for (int i = 0; i < 9; i++)
        {
            for (int j = 0; j < 9; j++)
            {
                GameObject m_item;
                // Alternates the two floor prefabs in a checkerboard by the parity of i + j.
                if ((i + j) % 2 == 1)
                {
                    m_item = m_Floors[0];
                }
                else
                {
                    m_item = m_Floors[1];
                }
                GameObject m_temp = GameObject.Instantiate(m_item, Vector3.zero, Quaternion.identity) as GameObject;
                m_temp.transform.localScale = m_temp.transform.localScale;
                m_temp.transform.parent = m_transform;
                // Indices 0..8 map to -640..640 in steps of 160, which centers the grid on this
                // transform.
                m_temp.GetComponent<RectTransform>().localPosition = new Vector2((i - 4) * 160, (j - 4) * 160);
            }
        }
    }

    /// <summary>
    /// Fills all 81 cells at once with random items and no drop animation.
    /// </summary>
    void initItems()
    {
        for (int i = 0; i < 9; i++)
        {
            for ( int j = 0; j < 9; j++ )
            {
                GameObject m_temp = GameObject.Instantiate(m_Items[Random.Range(0, m_Items.Length)], Vector3.zero, Quaternion.identity) as GameObject;
                m_temp.transform.localScale = m_temp.transform.localScale;
                m_temp.transform.parent = m_transform;
                m_temp.GetComponent<RectTransform>().localPosition = new Vector2((i - 4) * 160, (j - 4) * 160);
            }
        }
    }
	
	// Update is called once per frame
	void Update () {
	    if(isCreating)
        {
            waitTime -= Time.deltaTime;
            if (waitTime < 0)
            {
                // Adding instead of resetting keeps the 0.05 s cadence, but at most one item
                // spawns per frame, so the 81 cells take at least 81 frames or about 4 s.
                waitTime += 0.05f;
                GameObject m_temp = GameObject.Instantiate(m_Items[Random.Range(0, m_Items.Length)], Vector3.zero, Quaternion.identity) as GameObject;
                m_temp.transform.localScale = m_temp.transform.localScale;
                m_temp.transform.parent = m_transform;
                // Here j drives x and i drives y, so each row fills left to right from the bottom
                // before moving up.
                m_temp.GetComponent<RectTransform>().localPosition = new Vector2((j - 4) * 160, (i - 4) * 160);
                StartCoroutine(MoveIn(m_temp, 0.3f));

                j++;
                if (j == 9)
                {
                    j = 0;
                    i++;
                }
                // After cell (8, 8), j wraps to 0 and i reaches 9, which ends creation.
                if (i == 9)
                {
                    isCreating = false;
                }
            }
            
        }
	}
    
    public System.Collections.IEnumerator MoveIn( GameObject m_item, float time)
    {
        // Drops the item from local y 800 (same x) down into its cell.
        m_item.transform.DOLocalMove(new Vector2(m_item.GetComponent<RectTransform>().localPosition.x, 800), time, false).From();
        // Waits for the drop tween to finish before playing the landing clip on the child "Item".
        yield return new WaitForSeconds(time);
        Animation m_anim = m_item.transform.FindChild("Item").GetComponent<Animation>();
        m_anim["ItemDrop"].wrapMode = WrapMode.Clamp;
        m_anim.Play("ItemDrop");
    }
}
