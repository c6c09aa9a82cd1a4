/*
 * Plays the level transition. Each listed transform jumps to its start position, eases to its end
 * position over half of speed, then eases back, taking speed seconds in total.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 游戏开始&结束游戏动画
/// </summary>
public class NextLevelManager : MonoBehaviour
{
    [SerializeField] private List<Transform> transforms;  //游戏开始动画
    [SerializeField] private List<Vector2> vector2s_start; //游戏开始动画位置
    [SerializeField] private List<Vector2> vector2s_end; //游戏动画结束位置

    [SerializeField] private float speed = 3.0f;  //速度
    /// <summary>
    /// 游戏开始动画
    /// </summary>
    public void ShowNextLevelAnima()
    {
        transforms[0].localPosition = new Vector2(-Screen.width, 0);
        transforms[1].localPosition = new Vector2(Screen.width, 0);

        // vector2s_start and vector2s_end are read with the same index as transforms, so each list
        // needs at least as many entries.
        for (int i = 0; i < transforms.Count; i++)
        {
            transforms[i].localPosition = vector2s_start[i];
            MoveAnimator(transforms[i], i);
        }
    }
    private void MoveAnimator(Transform tf, int idx)
    {
        // With the default speed of 3, each leg lasts 1.5 s, easing out with OutSine and back with
        // InOutSine.
        tf.DOLocalMove(vector2s_end[idx], speed/2, false).SetEase(Ease.OutSine).OnComplete(() => {
            tf.DOLocalMove(vector2s_start[idx], speed / 2, false).SetEase(Ease.InOutSine);
        });
    }

}
