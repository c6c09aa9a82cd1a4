using System.Collections.Generic;
using UnityEngine;

public class PublicPropertyManager:MonoBehaviour
{
    static PublicPropertyManager  _i;

    public static PublicPropertyManager I
    {
        get
        {
            if (null == _i)
            {
                _i = GameObject.FindObjectOfType<PublicPropertyManager>();
            }
            return _i;
        }

    }

    [SerializeField]
    GameObject m_objFloor;
    [SerializeField]
    GameObject m_objSeed;
    [SerializeField]
    GameObject m_objLbl;
    public GameObject objSeed
    {
        get
        {
            return m_objSeed;
        }
    }

    public GameObject objFloor
    {
        get
        {
            return m_objFloor;
        }
    }
    public GameObject objLabel
    {
        get
        {
            return m_objLbl;
        }
    }

    [SerializeField]
    List<Sprite> m_litSprGrass_Bg;

    /// <summary>
    /// These getters return the serialized lists themselves, so any change a caller makes to a list
    /// is seen by every other caller.
    /// </summary>
    public List<Sprite> litGrassBg
    {
        get
        {
            return m_litSprGrass_Bg;
        }
    }
    [SerializeField]
    List<GameObject> m_objLitStoneState;

    public List<GameObject> litStoneState
    {
        get
        {
            return m_objLitStoneState;
        }
    }

    [SerializeField]
    List<GameObject> m_objLitFloor;

    public List<GameObject> LitFloor
    {
        get
        {
            return m_objLitFloor;
        }
    }

    [SerializeField]
    List<Material> colorsOfFloor_mat;
    public List<Material> LitFloor_Mat
    {
        get
        {
            return colorsOfFloor_mat;
        }
    }

    [SerializeField]
    List<Color> colorsOfFloor;

    public List<Color> LitFloor_Color
    {
        get
        {
            return colorsOfFloor;
        }
    }


    [SerializeField]
    AudioClip m_audio_bg;

    public AudioClip Audio_BG
    {
        get
        {
            return m_audio_bg;
        }
    }


}
