/*
 * Drives a bar-shaped player that spins around one of two anchor transforms, tou and di. Each
 * frame, Update ticks both AroundSelf components and, while playing, Around rotates the whole
 * object about the current pivot. Setting Change asks GameIngUtils.ChangeCentralAxis to swap the
 * pivot and then lights the trail on the other anchor. Setting playerLength runs UpdatePlayer,
 * which tweens the free anchor and the body image's width and centre, and through LengthChange the
 * box collider. ResetLength and ResetInfo put the pivot back on tou and clear the length state
 * that UpdatePlayer reads.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerControll : MonoBehaviour
{
    [SerializeField]
    Transform transform_around_tou;
    [SerializeField]
    Transform transform_around_di;
    [SerializeField]
    Image image_tou;
    [SerializeField]
    Image image_di;
    [SerializeField]
    GameObject m_objTouLG;
    [SerializeField]
    GameObject m_objDiLG;
    [SerializeField]
    AroundSelf aroundSelf_tou;
    [SerializeField]
    AroundSelf aroundSelf_di;
    [SerializeField]
    TrailRenderer light_tou;
    [SerializeField]
    TrailRenderer light_di;
    [SerializeField]
    Transform sort;
    [SerializeField]
    Image body;
    [SerializeField]
    BoxCollider collider_box;
    [SerializeField]
    List<Sprite> sprites;
    [SerializeField]
    Animator animator_tou;
    [SerializeField]
    Animator animator_di;
    [SerializeField]
    Image imaged_tou;
    [SerializeField]
    Image imaged_di;
    /// <summary>
    /// Current pivot, either transform_around_tou or transform_around_di; Around does nothing while
    /// it is null.
    /// </summary>
    Transform transform_around;
    [SerializeField]
    float _fbasebody = 0;
    [SerializeField]
    float _ftarget = 0;
    float _fTimeDelta = 0;
    [SerializeField]
    float _ftitlevalue = 20;
    /// <summary>
    /// -1 means no length has been applied since the last reset, so the next UpdatePlayer skips the
    /// distance change; otherwise it holds the value computed from the last length.
    /// </summary>
    float _lengthCount = -1;
    float _baseDis = 2.85f;
    private void Start()
    {
        GameIngUtils.iplayer_speed = 3;
        transform_around = transform_around_tou;
        GameIngUtils.SetTFStart(GameIngView.I.m_tfCenter);
    }
    /// <summary>
    /// setLimit fills these as pairs: index 0 holds the minimum and index 1 the maximum.
    /// </summary>
    List<float> xLimit;
    List<float> yLimit;
    public bool isPlaying
    {
        get
        {
            return _isPlaying;
        }
        set
        {
            _isPlaying = value;
        }
    }


    public void PauseGame()
    {
        isPlaying = false;
    }

    public void setLimit(float minX, float minY, float maxX, float maxY)
    {
        xLimit = new List<float>();
        xLimit.Add(minX);
        xLimit.Add(maxX);
        yLimit = new List<float>();
        yLimit.Add(minY);
        yLimit.Add(maxY);
    }

    bool _isPlaying = false;
    float _playerLength = 0;
    /// <summary>
    /// Each assignment tweens the player over one second through UpdatePlayer; assigning the same
    /// length as the last one applied does nothing.
    /// </summary>
    public float playerLength
    {
        get
        {
            return _playerLength;
        }
        set
        {
            _playerLength = value;
            UpdatePlayer(_playerLength);
        }
    }
    /// <summary>
    /// Returns the anchor that is not the pivot: di while Change is 0 (tou pivot), tou otherwise.
    /// </summary>
    public Transform transform_end
    {
        get
        {
            if (!Change.Equals(0))
            {
                return transform_around_tou;
            }
            return transform_around_di;

        }
    }
    int _state = 0;
    public int Change
    {
        get
        {
            return _state;
        }
        // Child positions are zeroed even when the switch is refused because the game is over or
        // stopped.
        set
        {
            aroundSelf_tou.transform.localPosition = Vector3.zero;
            aroundSelf_di.transform.localPosition = Vector3.zero;
            if (GameIngUtils.bGameOver || GameIngUtils.isStop)
            {
       
                return;
            }
            _state = value;
            //切换中心。。。。
            bool m_isTou = _state.Equals(0);
            bool result = false;
            Transform trans = null;
            if (m_isTou)
            {
                trans = transform_around_tou;
            }
            else
            {
                trans = transform_around_di;
            }
            // If the axis change is refused, the state is flipped away from the requested value,
            // while transform_around and the lights stay unchanged.
            GameIngUtils.ChangeCentralAxis(trans, out result);
            if (result)
            {
                SetLight(_state);
                transform_around = trans;
                // bCenter marks which AroundSelf sits on the pivot: tou when the state is 0, di
                // otherwise.
                aroundSelf_tou.bCenter = m_isTou;
                aroundSelf_di.bCenter = !m_isTou;
                
            }
            else
            {
                _state = _state.Equals(0) ? 1 : 0;
                m_isTou = _state.Equals(0);
            }


            //切换直冷动画效果
            PlayLZldh(_state);
        }
    }

    void SetLight(int _id)
    {
        StartCoroutine(WaitTimeChangeLight(_id));
    }
    /// <summary>
    /// After 0.2 s, enables the trail only on the non-pivot anchor: state 0 lights di, and any
    /// other state lights tou.
    /// </summary>
    IEnumerator WaitTimeChangeLight(int _id)
    {
        yield return new WaitForSeconds(0.2f);
        light_tou.enabled = !_id.Equals(0);
        light_di.enabled = _id.Equals(0);
    }



    // Update is called once per frame
    void Update()
    {
        // Both AroundSelf components are ticked every frame, even while not playing.
        aroundSelf_di.Update_Event();
        aroundSelf_tou.Update_Event();

        if (null != transform_around)
        {
            if (isPlaying&& !GameIngUtils.isStop)
            {
                Around();
            }
        }
    }

    /// <summary>
    /// Collapses the free anchor onto the current pivot over 0.1 s and shrinks the body to zero
    /// width. Only after that is the pivot set back to tou and the length state cleared, so the
    /// next length is treated as the first.
    /// </summary>
    public void ResetLength(bool isWin)
    {
        UpdatePlayer(0, 0.1f, true, isWin);
        _afterLength = 0f;
        _lengthCount = -1;
        isPlaying = false;
        transform_around = transform_around_tou;
        aroundSelf_tou.transform.localPosition = Vector3.zero;
        aroundSelf_di.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Unlike ResetLength, this snaps the body and both anchors to the local origin without
    /// tweening; the body width and the collider stay as they are.
    /// </summary>
    public void ResetInfo()
    {
        _afterLength = 0f;
        _lengthCount = -1;
        isPlaying = false;
        transform_around = transform_around_tou;
        body.transform.localPosition = Vector3.zero;
        transform_around_tou.localPosition = Vector3.zero;
        transform_around_di.localPosition = Vector3.zero;
        aroundSelf_tou.transform.localPosition = Vector3.zero;
        aroundSelf_di.transform.localPosition = Vector3.zero;
    }

    public Transform transform_center
    {
        get
        {
            return transform_around;
        }
    }

    #region 动画
    public void PlayLZldh(int id)
    {
    }

    /// <summary>
    /// Disabling and then re-enabling the animator restarts it so the "hu" bool fires again; GI
    /// stops it after one second and hides the image with zero scale and zero alpha.
    /// </summary>
    void PlayDH_LZ(Animator animator, Image image)
    {
        animator.SetBool("hu", false);
        animator.enabled = false;
        animator.enabled = true;
        animator.SetBool("hu", true);
        StartCoroutine(GI(animator, image));
    }

    IEnumerator GI(Animator animator, Image image)
    {
        yield return new WaitForSeconds(1f);
        animator.enabled = false;
        animator.SetBool("hu", false);
        ResetDH(image);
    }

    void ResetDH(Image image)
    {
        image.transform.localScale = Vector3.zero;
        Color cc = image.color;
        cc.a = 0;
        image.color = cc;
    }
    #endregion

    /// <summary>
    /// Puts the body and anchors at the origin with zero width, and sets the collider to the same
    /// zero-width shape LengthChange uses on reset.
    /// </summary>
    public void PlayerResetInfo()
    {
        transform_around_tou.localPosition = Vector3.zero;
        transform_around_di.localPosition = Vector3.zero;
        body.transform.localPosition = Vector3.zero;
        body.rectTransform.sizeDelta = new Vector2(0, 7);
        collider_box.center = new Vector3(0, 0, 30);
        collider_box.size = new Vector3(0, 20, 10);

    }

    void UpdatePlayer(float length, float timer = 1, bool isReset = false, bool isWin = false)
    {

        // Compares with the last length applied, so repeating a length starts no tweens; this
        // includes 0 right after a reset.
        if (length.Equals(_afterLength))
        {
            return;
        }
        float baseLength = 160;
        // A length of exactly 300 switches both end images to sprites[1] and hides both LG
        // objects; any other length uses sprites[0] with the objects shown.
        image_di.sprite = length.Equals(300) ? sprites[1]: sprites[0];
        image_tou.sprite = length.Equals(300) ? sprites[1]: sprites[0];
        m_objTouLG.SetActive(!length.Equals(300));
        m_objDiLG.SetActive(!length.Equals(300));
        if (!isReset)
        {
            if (!_lengthCount.Equals(-1))
            {
                // +1.07 when the new length is 300 and -1.07 otherwise;
                // GameIngPresenters.ChangeDis receives it together with the tween time.
                float _dis_change = length.Equals(300) ? 1.07f : -1.07f;
                StartCoroutine(GameIngView.I.StopTween(timer));
                GameIngPresenters.ChangeDis(_dis_change, timer);
            }
            // With baseLength = 160, length 161 gives a _lengthCount of 1.
            _lengthCount = (length - 1) / baseLength;

            Vector3 post_target = transform_around_di.localPosition;
            // IsR is true when di sits at local x 0, except on the first growth (_afterLength 0).
            // With di as pivot, flagN 1 moves tou right by the length change, and -1 moves it
            // left.
            bool IsR = post_target.x.Equals(0);
            if (_afterLength.Equals(0))
            {
                IsR = false;
            }
            float baseP_tou = transform_around_tou.localPosition.x;
            float baseP_di = transform_around_di.localPosition.x;
            int flagN = IsR ? 1 : -1;
            // Example with tou as pivot: tou at 0, di at 160, last length 160 and new length 300
            // give value_diff 140. So di tweens to 300, the body centre to (300 + 0) / 2 = 150,
            // and the body width to 300.
            float value_diff = length - _afterLength;
            if (null != transform_around)
            {
                if (transform_around.Equals(transform_around_tou))
                {
                    transform_around_di.DOLocalMoveX(baseP_di + value_diff, timer).SetEase(Ease.Linear);
                    body.transform.DOLocalMoveX((baseP_di + value_diff + baseP_tou) / 2f, timer).SetEase(Ease.Linear);
                }
                else
                {
                    transform_around_tou.DOLocalMoveX(baseP_tou + value_diff * flagN, timer).SetEase(Ease.Linear);
                    body.transform.DOLocalMoveX((baseP_di + (baseP_tou + value_diff * flagN)) / 2f, timer).SetEase(Ease.Linear);
                }
            }
            _afterLength = length;
            // The collider is resized on every tween step, so it follows the body's animated width
            // and centre instead of jumping to the final size.
            body.rectTransform.DOSizeDelta(new Vector2(length, 7), timer).SetEase(Ease.Linear).OnUpdate(() =>
             {
                 LengthChange(isReset);
             });

        }
        else
        {
            // Reset moves the free anchor and the body centre onto the pivot's x while the width
            // tweens to the given length, and sets _afterLength to 0.
            Vector3 post_target = transform_around.position;
            float tran_tou = transform_around_tou.localPosition.x;
            float tran_di = transform_around_di.localPosition.x;
            if (transform_around.Equals(transform_around_di))
            {
                transform_around_tou.DOLocalMoveX(tran_di, timer).SetEase(Ease.Linear);
                body.transform.DOLocalMoveX(tran_di, timer).SetEase(Ease.Linear);
                _afterLength = 0f;
                body.rectTransform.DOSizeDelta(new Vector2(length, 7), timer).SetEase(Ease.Linear).OnUpdate(() =>
                {
                   LengthChange(isReset);
                });
            }
            else
            {
                transform_around_di.DOLocalMoveX(tran_tou, timer).SetEase(Ease.Linear);
                body.transform.DOLocalMoveX(tran_tou, timer).SetEase(Ease.Linear);
                _afterLength = 0f;
                body.rectTransform.DOSizeDelta(new Vector2(length, 7), timer).SetEase(Ease.Linear).OnUpdate(() =>
                {
                    LengthChange(isReset);
                });
            }
        }
    }

    /// <summary>
    /// In reset mode the collider goes to zero width at the local origin. Otherwise it copies the
    /// body's current width and x centre, keeping z centre 30, height 20 and depth 10.
    /// </summary>
    private void LengthChange(bool _bReset)
    {
        float _fsize = body.rectTransform.sizeDelta.x;
        float _fdx = body.transform.localPosition.x;
        if (_bReset)
        {
            collider_box.center = new Vector3(0, 0, 30);
            collider_box.size = new Vector3(0, 20, 10);
            return;
        }
        collider_box.center = new Vector3(_fdx, 0, 30);
        collider_box.size = new Vector3(_fsize, 20, 10);
    }
    float afterLength;
    float leftOffset;
    float rightOffset;
    float _afterLength = 0f;
    Tween t_top;
    Tween t_di;

    void Around()
    {
        // State 0 rotates by a positive angle and any other state by a negative one, so switching
        // the pivot reverses the spin. The step per frame is iplayer_speed times ienable degrees,
        // e.g. 3 when ienable is 1.
        int change = Change.Equals(0) ? 1 : -1;
        float value = GameIngUtils.iplayer_speed * GameIngUtils.ienable;
        transform.RotateAround(transform_around.position, transform.forward, change * value);
        // Zeroing local z on the player, both anchors and the collider's transform keeps them in
        // the plane after the rotation.
        Vector3 lo1 = transform.localPosition; lo1.z = 0; transform.localPosition = lo1;
        Vector3 lo2 = transform_around_di.localPosition; lo2.z = 0; transform_around_di.localPosition = lo2;
        Vector3 lo3 = transform_around_tou.localPosition; lo3.z = 0; transform_around_tou.localPosition = lo3;
        Vector3 lo4 = collider_box.transform.localPosition; lo4.z = 0; collider_box.transform.localPosition = lo4;
    }
}
