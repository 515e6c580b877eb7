/*
 * Scales a given UI object to onClickScale and back to 1 with DOTween, either as a timed pulse on
 * click or instantly on press and release.
 */
using DG.Tweening;
using UnityEngine;

public class ButtonClickAnimation : MonoBehaviour
{
    public float onClickScale;
    public float toScaleTime;
    public float fromScaleTime;

    public void AnimateButtonClick(GameObject go)
    {
        go.transform.DOScale(onClickScale, toScaleTime).OnComplete(() => {
            go.transform.DOScale(1, fromScaleTime);
        });
    }

    public void OnButtonDown(GameObject go)
    {
        go.transform.DOScale(onClickScale, 0);
    }

    public void OnButtonUp(GameObject go)
    {
        go.transform.DOScale(1, 0);
    }
}
