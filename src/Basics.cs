/*
 * Loops cubeA and cubeB forever between their start and an offset of (-2,2,0). One uses DOMove and
 * the other a generic DOTween.To getter and setter.
 */
using DG.Tweening;
using UnityEngine;

public class Basics : MonoBehaviour
{
    public Transform cubeA;
    public Transform cubeB;

    void Start() {
        DOTween.Init(false, true, LogBehaviour.ErrorsOnly);
        cubeA.DOMove(new Vector3(-2,2,0),1).SetRelative().SetLoops(-1,LoopType.Yoyo);
        DOTween.To(()=>cubeB.position,x=>cubeB.position=x,new Vector3(-2,2,0),1)
            .SetRelative()
            .SetLoops(-1,LoopType.Yoyo);
    }
}
