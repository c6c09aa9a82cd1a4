/*
 * Scrolls three RectTransforms to the right forever with DOTween as a looping strip, at a constant
 * speed of 3 widths per m_fDur seconds. SetNormalRect places them side by side and starts the
 * tweens.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class BackgroundManager: MonoBehaviour
{
    [SerializeField] private float m_fDur = 100;

    [SerializeField]
    private List<RectTransform> rectTransforms;

    private Vector2 vector2_end;

    public void SetNormalRect(int width)
    {
        // Indexes 0 to 2 must exist; the three rects sit one width left, at center and one width
        // right.
        rectTransforms[0].offsetMin = new Vector2(-width, 0f);
        rectTransforms[0].offsetMax = new Vector2(-width, 0f);
        vector2_end = new Vector2(width, 0f);
        rectTransforms[1].offsetMin = new Vector2(0, 0f);
        rectTransforms[1].offsetMax = new Vector2(0, 0f);
        rectTransforms[2].offsetMin = new Vector2(width, 0f);
        rectTransforms[2].offsetMax = new Vector2(width, 0f);
        StartTween();
    }

    private void StartTween()
    {
        for (int i = 0; i < rectTransforms.Count; i++)
        {
            ScrollLoop(rectTransforms[i]);
        }
    }

    private void ScrollLoop(RectTransform rect)
    {
        float _dur = 0;
        // Duration scales with the remaining distance over 3 widths: with width 100 and m_fDur
        // 100, a panel at -100 takes about 66.7 s and one at 0 takes about 33.3 s.
        _dur = m_fDur * ((vector2_end.x - rect.anchoredPosition.x) / (Mathf.Abs(vector2_end.x) * 3));
        rect.DOAnchorPos(vector2_end, _dur).SetEase(Ease.Linear).OnComplete(() =>
        {
            // Jumping to -2 widths gives a full 3-width run, so every later pass lasts exactly
            // m_fDur.
            rect.anchoredPosition = new Vector2(-vector2_end.x * 2, 0);
            ScrollLoop(rect);
        });
    }

    private void Start()
    {
    }
}
