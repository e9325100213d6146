/*
 * Shows a floating damage number over a boss. The child "Score" text is set to a negative value,
 * popped in from a small scale, flown along a random arc that falls away to one side, then shrunk
 * and faded before the object goes back to the pool. Start caches the child and starts the
 * animation, and ShowBloodLose looks the child up itself if it runs before Start. Every stage of
 * the timeline is scaled by one duration, time, which is derived from the sideways distance of the
 * arc.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class BossBloodLoseShowManager : MonoBehaviour {
    private GameObject m_go;
    private GameObject m_goP;
    private Transform m_transform;

    [SerializeField]
    private AnimationCurve m_animationCurve;
    [SerializeField]
    private Color m_color;
    private bool isFade = false;
    private float time = 1;
    private float m_Alpha = 1;
    private Vector3 m_offsetPos = Vector3.zero;

    public int Scores = 60;
    void Start() {
        m_goP = this.gameObject;
        m_go = transform.FindChild("Score").gameObject;
        m_transform = m_go.transform;
        ShowBloodLose();
    }
    public void setBloodLose(int BloodLose) {
        this.transform.FindChild("Score").GetComponent<TextMesh>().text = "-" + BloodLose;
        // Sorting order 350 draws the text mesh above renderers with a lower order in the same
        // layer.
        this.transform.FindChild("Score").GetComponent<MeshRenderer>().sortingOrder = 350;
    }
    public void ShowBloodLose() {
        if (m_go == null) {
            m_go = this.transform.FindChild("Score").gameObject;
            this.transform.FindChild("Score").localPosition = Vector2.zero;
            m_transform = m_go.transform;
        }
        m_transform.GetComponent<TextMesh>().color = m_color;
        m_transform.localPosition = Vector2.down * 30;
        m_transform.localScale = Vector2.one;
        // From() reverses the tween, so the text grows from 0.2 up to the scale of one set just
        // above.
        m_transform.DOScale(0.2f, 0.2f).SetEase(Ease.InCirc).From();
        Vector3[] path = new Vector3[3];
        path[0] = m_transform.localPosition;
        path[2] = path[0] + Vector3.right * UnityEngine.Random.Range(100, 250) * (M_Functions.RandomInt(2) * 2 - 1);
        // The control point sits halfway between start and end and is lifted in proportion to the
        // sideways distance; an offset of 180 gives a rise of 250*180/450 = 100 units.
        path[1] = path[0] * 0.5f + path[2] * 0.5f + Vector3.up * (250 * (Mathf.Abs(path[2].x - path[0].x) / 450));
        path[2] += Vector3.down * 500;
        // The 500-unit drop added above changes only y, so the x distance is unchanged; for an
        // offset of 180, time = (0.6 + 0.4*0.4)*1.5 = 1.14 seconds.
        time = 0.6f + 0.4f * (Mathf.Abs(path[2].x - path[0].x) / 450);
        time *= 1.5f;
        m_transform.DOLocalPath(path, time, PathType.CatmullRom).SetEase(m_animationCurve);
        float Timer = 0;
        // The tweens on Timer only serve as delays. The text holds for 0.3*time, then for
        // 0.2*time, and then shrinks and fades over 0.5*time, so the fade ends when the path tween
        // ends.
        DOTween.To(() => {
            return Timer;
        }, (x) => {
            Timer = x;
        }, 1, 0.3f * time).OnComplete(() => {
            Timer = 0;
            DOTween.To(() => {
                return Timer;
            }, (x) => {
                Timer = x;
            }, 1, 0.2f * time).OnComplete(() => {
                m_transform.DOScale(0.2f, 0.5f * time).SetEase(Ease.InCirc);
                DOTween.To(() => {
                    return m_transform.GetComponent<TextMesh>().color;
                }, (x) => {
                    m_transform.GetComponent<TextMesh>().color = x;
                }, new Color(1, 0, 0, 0), 0.5f * time).SetEase(Ease.InCirc).OnComplete(
                    () => {
                        // Start runs only once per object, so a respawned instance is animated
                        // only if ShowBloodLose is called again.
                        PoolMaster.GetInstance().DespawnItem(this.transform);
                    });
            });
        });
    }
}
