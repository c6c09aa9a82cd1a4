/*
 * Plays out the player's length and pivot behaviour without game state. Awake sets a length of 120
 * at once, and Update spins the object around the current pivot. ChangeAround and ChangeScale move
 * m_tfCentralAxis through ChangeCentralAxis.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class TestPlayer : MonoBehaviour
{
    [SerializeField]
    Text m_textLength;

    [SerializeField]
    Text m_textScale;

    [SerializeField]
    Button m_btnL;
    [SerializeField]
    Button m_btnT;
    [SerializeField]
    Button m_btnS;

    [SerializeField]
    Transform transform_around_tou;
    [SerializeField]
    Transform transform_around_di;
    [SerializeField]
    Image body;

    Transform transform_around;

    private void Awake()
    {
        transform_around = transform_around_tou;
        UpdatePlayer(120, 0);
    }
    float _afterLength = 0f;

    [SerializeField]
    Transform transform_start;
    [SerializeField]
    Transform m_tfCentralAxis;

    void ChangeScale()
    {
        // int.Parse throws a FormatException if the text is not a whole number. ChangeCentralAxis
        // runs again on each scale step, so the axis is retargeted to the pivot's scaled position.
        float value = int.Parse(m_textScale.text);
        m_tfCentralAxis.DOScale(value, 1).SetEase(Ease.Linear).OnUpdate(() => 
        {
            UpdateL();
        });
    }
    void UpdateL()
    {
       ChangeCentralAxis(transform_around);
    }

    void ChangeAround()
    {
        if (transform_around.Equals(transform_around_tou))
        {
            transform_around = transform_around_di;
        }
        else
        {
            transform_around = transform_around_tou;
        }
       ChangeCentralAxis(transform_around);
    }
    void UpdatePlayer(float length, float timer = 1)
    {
        // Uses the same end-moving rule as PlayerControll.UpdatePlayer, but without the 300 case,
        // the distance change or the reset branch.
        bool IsR = transform_around_di.localPosition.x.Equals(0);
        if (_afterLength.Equals(0))
        {
            IsR = false;
        }
        float baseP_tou = transform_around_tou.localPosition.x;
        float baseP_di = transform_around_di.localPosition.x;
        int flagN = IsR ? 1 : -1;

        body.rectTransform.DOSizeDelta(new Vector2(length, 7), timer).SetEase(Ease.Linear).OnUpdate(()=> 
        {
            LengthChange();
        });
        float value_diff = length - _afterLength;
        if (transform_around.Equals(transform_around_tou))
        {
            transform_around_di.DOLocalMoveX(baseP_di + value_diff, timer).SetEase(Ease.Linear);
     
            body.transform.DOLocalMoveX((baseP_di + value_diff + baseP_tou) / 2f, timer).SetEase(Ease.Linear);
        }
        else
        {
            transform_around_tou.DOLocalMoveX(baseP_tou + value_diff * flagN, timer).SetEase(Ease.Linear);

            body.transform.DOLocalMoveX((baseP_di +( baseP_tou + value_diff * flagN)) / 2f, timer).SetEase(Ease.Linear);
        }
        _afterLength = length;
    }

    void LengthChange()
    {
    }


    private void Update()
    {
        // Rotating about the pivot and then forcing the local position to zero keeps only the
        // rotation, so the object turns in place by 2 degrees a frame.
        transform.RotateAround(transform_around.position, transform.forward, 2f);
        transform.localPosition = Vector3.zero;
    }
    /// <summary>
    ///  切换中心轴
    /// </summary>
    /// <param name="tf_touch"></param>
    public void ChangeCentralAxis(Transform tf_touch)
    {
        Vector3 target = tf_touch.position;

        // Moves the axis by transform_start minus the touched position. For example, start
        // (0,0,0), touch (2,1,0) and axis (5,5,0) give (3,4,0): a shift of (-2,-1,0) that carries
        // anything moving with the axis from the touch point onto the start point.
        Vector3 target_position = transform_start.position - target + m_tfCentralAxis.position;
        m_tfCentralAxis.DOMove(target_position, 1).SetEase(Ease.Linear);
    }

    float _lengthCount = -1f;
}
