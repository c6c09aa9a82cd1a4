using DG.Tweening;
using UnityEngine;

public class Sequences : MonoBehaviour
{
    public Transform target;

    /// <summary>
    /// Four Yoyo loops is an even count, so the sequence ends back in its starting state.
    /// </summary>
    void Start() {
        // Create the sequence:
        var seq = DOTween.Sequence();

        // Add tweens
        seq.Append(target.DOMoveY(2, 1));
        // Join runs the rotation alongside the Y move, so this first step lasts one second.
        seq.Join(target.DORotate(new Vector3(0, 135, 0), 1, RotateMode.Fast));
        // The scale runs from 1 s to 2 s, so seq.Duration() is 2 when read and the inserted X move
        // spans the whole sequence.
        seq.Append(target.DOScaleY(0.2f, 1));

        // Insert tweens. 0 means at start of sequence
        seq.Insert(0, target.DOMoveX(4, seq.Duration()).SetRelative());

        // Set when it's done
        seq.SetLoops(4, LoopType.Yoyo);
    }
}
