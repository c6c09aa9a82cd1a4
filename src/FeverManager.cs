/*
 * Shows fever progress as a row of images. At 3 or more it switches the game into fever state and
 * turns on a light, a flashing animator and a fading overlay. Setting iFeverPro refreshes
 * everything, and a value of 0 or below undoes the effects and cancels the timed fade.
 */
using System.Collections.Generic;
using DG.Tweening;
using PriviRio.Framework;
using UnityEngine;
using UnityEngine.UI;

public class FeverManager : MonoBehaviour
{
    [SerializeField]
    private List<Image> images;
    [SerializeField]
    private CanvasGroup Image;
    [SerializeField]
    private Animator animator;

    [SerializeField]
    private GameObject m_objLight;

    private int _iFeverPro;
    public int iFeverPro
    {
        get { return _iFeverPro; }
        set
        {
            _iFeverPro = value;
            UpdateFever();
        }
    }

    private System.Action action;
    private void Awake()
    {
        // Created once so that RemoveEvent receives the same delegate instance AddEvent
        // registered.
        action = () => { FlowerDH(0); };
    }
    private void FlowerDH(int idx_dh)
    {
        // One cycle is 0.5 s out and 0.5 s in; starting from 0 it runs three cycles, about 3 s,
        // then hides the overlay.
        Image.DOFade(0, 0.5f).SetEase(Ease.Linear).OnComplete
           (() =>
           {
               Image.DOFade(1f, 0.5f).SetEase(Ease.Linear).OnComplete(() =>
               {
                   if (++idx_dh < 3)
                   {
                       FlowerDH(idx_dh);
                   }
                   else
                   {
                       Image.gameObject.SetActive(false);
                   }
               });
           });
    }
    private void UpdateFever()
    {
        for (int i = 0; i < images.Count; i++)
        {
            // A value of 2 shows images 0 and 1 and hides the rest.
            images[i].gameObject.SetActive(i < iFeverPro);
        }

        if (iFeverPro >= 3)
        {
            GameIngUtils.SetFeverState();
            Image.gameObject.SetActive(true);
            m_objLight.SetActive(true);
            animator.enabled = true;
            animator.SetBool("shan", true);
            // Hands the fade action to TimerEventManager with the value 7.
            TimerEventManager.I.AddEvent(7, action);
        }
        if (iFeverPro <= 0)
        {
            m_objLight.SetActive(false);
            if (null != TimerEventManager.I && action != null)
            {
                TimerEventManager.I.RemoveEvent(action);
            }
            animator.SetBool("shan", false);
            animator.enabled = false;
            // Zeroing the alpha of the Image on the animator's object hides whatever frame the
            // stopped animation left visible.
            Color c = animator.GetComponent<Image>().color;
            c.a = 0;
            animator.GetComponent<Image>().color = c;
            Image.gameObject.SetActive(false);
        }
    }
}
