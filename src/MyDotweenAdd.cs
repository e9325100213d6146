/*
 * Extension methods that tween a GameObject's CanvasGroup alpha with DOTween, adding a CanvasGroup
 * first when the object has none.
 */
using DG.Tweening;

public static class MyDotweenAdd
{

    /// <summary>
    ///  淡入
    /// </summary>
    public static void FadeTo(this UnityEngine.GameObject target,float EndValue,float duration, DG.Tweening.Ease easeType = DG.Tweening.Ease.Linear)
    {
        UnityEngine.CanvasGroup m_CanvansGroup;
        if (target.GetComponent<UnityEngine.CanvasGroup>() == null)
        {
            m_CanvansGroup = target.AddComponent<UnityEngine.CanvasGroup>();
        }
        else 
        { 
            m_CanvansGroup = target.GetComponent<UnityEngine.CanvasGroup>();
        }
        // Tweens from the current alpha to EndValue with the given ease; the tween is not returned
        // to the caller.
        m_CanvansGroup.DOFade(EndValue, duration).SetEase(easeType);
    }
    /// <summary>
    ///  淡出
    /// </summary>
    public static void FadeFrom(this UnityEngine.GameObject target, float StartValue, float duration, DG.Tweening.Ease easeType = DG.Tweening.Ease.Linear)
    {
        UnityEngine.CanvasGroup m_CanvansGroup;
        if (target.GetComponent<UnityEngine.CanvasGroup>() == null)
        {
            m_CanvansGroup = target.AddComponent<UnityEngine.CanvasGroup>();
        }
        else
        {
            m_CanvansGroup = target.GetComponent<UnityEngine.CanvasGroup>();
        }
        // From() reverses the tween: alpha jumps to StartValue and eases back to the value it had
        // at the call. For example, alpha 1 with StartValue 0 fades in from 0 to 1.
        m_CanvansGroup.DOFade(StartValue, duration).SetEase(easeType).From();
    }
}
