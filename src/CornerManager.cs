/*
 * Shows a number badge on a board item and keeps it in step with the item's power. Start raises
 * the text's sorting order above the badge sprite and plays a punch on scale and position, lasting
 * 0.6 s times a random factor from 0.7 to 1.3. setCorner adds to the item's ItemManager power,
 * attaches the badge under the item's "Item" child and spawns a pooled effect that follows it.
 * changePower later rewrites the number and shrinks and destroys the badge once power reaches 1 or
 * below.
 */
using UnityEngine;
using DG.Tweening;

public class CornerManager : MonoBehaviour {

    Transform m_transform;
    
	// Use this for initialization
	void Start () {
        m_transform = transform;
        m_transform.FindChild("CornerText").GetComponent<MeshRenderer>().sortingOrder = GetComponent<SpriteRenderer>().sortingOrder + 1;

        float m_time = Random.Range(0.7f, 1.3f);
        ShortcutExtensions.DOPunchScale(m_transform, Vector2.one * 0.1f, 0.6f * m_time, 5, 1f);
        ShortcutExtensions.DOPunchPosition(m_transform, Vector2.up * 15, 0.6f * m_time, 5, 1f,false);
	}
    public void setCorner(GameObject m_item, int n)
    {
        int power = n + m_item.GetComponent<ItemManager>().m_Power;
        m_item.GetComponent<ItemManager>().m_Power = power;
        // Also assigned here, so the method works when it is called before Start.
        m_transform = transform;
        Transform corner = m_transform.FindChild("CornerText");
        corner.GetComponent<TextMesh>().text = power.ToString();
        Vector3 finalPos = new Vector3(-40, 56, -0.5f);
        // One-digit values use larger text placed lower. For example, 7 gets size 7 at y -50, and
        // 12 gets size 5 at y -32.
        if (power < 10)
        {
            corner.GetComponent<TextMesh>().characterSize = 7;
            corner.localPosition = new Vector2(9.5f, -50);
        }
        else
        {
            corner.GetComponent<TextMesh>().characterSize = 5;
            corner.localPosition = new Vector2(9.5f, -32);
        }
        m_transform.parent = m_item.transform.FindChild("Item");
        m_transform.localPosition = finalPos;

      
        Transform m_multyEffect = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, m_transform.position, Quaternion.identity);
        m_multyEffect.gameObject.GetComponent<MultyExPlosionEffect>().setAnimation(new M_Functions.AniamtionAction().Effect_CornerCreate);
        PoolMaster.GetInstance().SetFollowTarget(m_multyEffect, m_transform);
    }

    public void changePower(int newPower)
    {
        Transform corner = m_transform.FindChild("CornerText");
        corner.GetComponent<TextMesh>().text = newPower.ToString();
        if (newPower <= 1)
        {
            // Stops running tweens such as the punch, without completing them, before the shrink
            // starts.
            m_transform.DOKill(false);
            TweenSettingsExtensions.OnComplete<Tweener>(TweenSettingsExtensions.SetEase<Tweener>(ShortcutExtensions.DOScale(m_transform, 0f, 0.4f * Random.Range(0.8f, 1.2f)), Ease.InOutBack),
                () =>
                {
                    Destroy(gameObject);
                }
                );
        }
        else if (newPower < 10)
        {
            corner.GetComponent<TextMesh>().characterSize = 7;
            corner.localPosition = new Vector2(9.5f, -50);
        }
        else
        {
            corner.GetComponent<TextMesh>().characterSize = 5;
            corner.localPosition = new Vector2(9.5f, -32);
        }
    }
}
