/*
 * Fills the text, fades from 0 over 0.4 s, then via delayCall at 1.2 fades to 0 while "Scaler"
 * moves to world y 400, destroying the object afterwards.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class GameToast : MonoBehaviour {
    [SerializeField]
    Text m_text;

    public void SetText (string text) {
        m_text.text = text;
        gameObject.FadeFrom (0.0f, 0.4f);
        this.delayCall (() => {
            gameObject.FadeTo (0.0f, 0.8f);
            transform.FindChild ("Scaler").DOMoveY (400.0f, 0.8f).SetEase (Ease.InBack).OnComplete (() => {
                Destroy (gameObject);    
            });
        }, 1.2f);
    }
}
