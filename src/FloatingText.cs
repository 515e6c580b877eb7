/*
 * A self-destroying floating label whose lifetime is the length of the clip playing on animator
 * layer 0 when it is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class FloatingText : MonoBehaviour {
    public Animator animator;
    public Text damageText;
    private void OnEnable() {
        AnimatorClipInfo[] clipInfo = animator.GetCurrentAnimatorClipInfo(0);
        // This assumes layer 0 already has a clip at OnEnable; an empty clip array would make the
        // index fail.
        Destroy(gameObject, clipInfo[0].clip.length);
    }
    public void SetText(string text) {
        damageText.text = text;
    }
}
