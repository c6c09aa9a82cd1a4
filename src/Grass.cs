/*
 * A tile the player eats on contact. Trigger hits on layer 10 from the tile or its SmallGrass
 * blades go to Grass_Out, which cuts and scores blades, chips a stone, or eats a grown flower.
 * Setting propType drives state changes. Floor spawns a flower whose collider turns on after about
 * one second; seven seconds later the flower is removed, and the tile falls back to Grass if
 * blades remain. Stone swaps in the model for the current iStoneBlood. Stone hits slow the player
 * through this tile's own DOTween speed tween, and a pending flag lets a blade cut seed
 * neighbouring tiles and start fever.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using TapticPlugin;
using UnityEngine;
using UnityEngine.UI;

//草
public class Grass : MonoBehaviour
{
    /// <summary>
    /// Blades still standing. GrassOut removes each cut blade, and an empty list marks the tile as
    /// cleared.
    /// </summary>
    [SerializeField] private List<SmallGrass> m_objGrass;  //所有草
    [SerializeField] private Transform m_tfFloor; //地板父物体
    [SerializeField] private bool isTest;

    private bool isHaveFloor = false;   //是否有生成过地板

    private PropType _propType = PropType.Grass;  //草的状态
    /// <summary>
    /// Setting propType runs SwitchPropType even when the value is unchanged. Only Floor and Stone
    /// trigger work; other values are only stored.
    /// </summary>
    public PropType propType { get => _propType; set { _propType = value; SwitchPropType(_propType); } }

    public PosCompare m_tfPosCompare;

    private bool grass_out;
    private GameObject m_objFloor;
    private static System.Action action_end_stone;
    private GameObject obj_grass;

    private void SwitchPropType(PropType _Type)
    {
        switch (_Type)
        {
            case PropType.Floor:
                FloorCreate();
                break;
            case PropType.Stone:
                UpdateStoneState();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 创建花朵
    /// </summary>
    private void FloorCreate()
    {
        // The timer coroutine starts before the flower is created. The collider turns back on
        // after 1.01 s so the flower can be eaten.
        StartCoroutine(WaitTimeFlowerGrow());
        m_objFloor = GameIngPresenters.CreateFlowerAt(transform);
        m_objFloor.GetComponent<Animator>().SetBool("grow", true);
    }

    private IEnumerator WaitTimeFlowerGrow()
    {
        yield return new WaitForSeconds(1.01f);
        GetComponent<CapsuleCollider>().enabled = true;
        StartCoroutine(WaitTimeDesFlower());
    }

    private IEnumerator WaitTimeDesFlower()
    {
        yield return new WaitForSeconds(7);   //摧毁花朵
        // If play is still running, an uneaten flower is destroyed and GameIngView.action_length
        // runs. A tile with blades left becomes Grass again, while a cleared tile keeps its
        // collider off.
        if (GameIngUtils.isPlaying)
        {
            if(null!=m_objFloor)
            {
                Destroy(m_objFloor);
                m_objFloor = null;
                if (null != GameIngView.I.action_length)
                    GameIngView.I.action_length();
            }
            if (!grass_out)
            {
                propType = PropType.Grass;
            }
            else
            {
                GetComponent<CapsuleCollider>().enabled = false;
            }
        };
    }

    private void OnDisable()
    {
        // The last cut effect is moved back under the pool before this object goes inactive, and
        // running coroutines are stopped.
        if (null != obj_grass)
            obj_grass.transform.SetParent(ObjectPool.I.transform);
        StopAllCoroutines();
    }

    private List<Sprite> litBg = null;
    private void Start()
    {
        litBg = new List<Sprite>(PublicPropertyManager.I.litGrassBg);
    }

    private int iStoneBlood = 3;

    private void UpdateStoneState()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            Destroy(transform.GetChild(i).gameObject);
        }
        transform.DetachChildren();
        // Destroy is deferred, so DetachChildren is what empties the child list at once. The model
        // at index iStoneBlood of litStoneState is then spawned.
        GameIngPresenters.CreateObjAt(transform, PublicPropertyManager.I.litStoneState[iStoneBlood]);
    }
    private bool bClick = true;
    /// <summary>
    /// bClick is reset one frame later, so at most one stone hit counts per frame.
    /// </summary>
    private IEnumerator Enumerator_Click()
    {
        yield return null;
        bClick = true;
    }

    private bool bCanClick = true; //石头禁止点击
    /// <summary>
    /// 草或者石头消失
    /// </summary>
    /// <param name="smallGrass"></param>
    public void Grass_Out(SmallGrass smallGrass, bool isOther = false)
    {
        if (!GameIngUtils.isPlaying)
            return;
        // Stones ignore hits reported by blades (isOther) and repeat hits within the same frame.
        if (propType.Equals(PropType.Stone))
        {
            if (isOther)
                return;

            if (!bClick)
            {
                return;
            }
            bClick = false;
            StartCoroutine(Enumerator_Click());
            // A new hit during a running slowdown kills that tween and restores normal speed
            // without running its callback, then a fresh slowdown starts below.
            if(!bCanClick)
            {
                if(null!=tween_stone)
                {
                    bCanClick = true;
                    tween_stone.Kill();
                    tween_stone = null;
                    GameIngUtils.iplayer_speed = GameIngUtils.player_speed;
                }
            }
            bCanClick = false;

            // Each hit costs one blood, and fever breaks the stone at once. From 3, the first two
            // hits leave 2 and 1, redrawing the model and slowing the player. The third hit
            // reaches 0 and breaks it.
            if (GameIngView.I.isFeverState)
            {
                iStoneBlood = 0;
            }
            else
            {
                iStoneBlood--;
            }

            if (iStoneBlood >= 1)
            {
                UpdateStoneState();
                StoneCollider(() => bCanClick = true);
            }
            else
            {
                // At zero the broken model shows, the collider turns off, and 40 points are added
                // through the label's action; both the label and UpdateScore double this in fever.
                // The screen shakes, and the slowdown runs only outside fever.
                iStoneBlood = 0;
                UpdateStoneState();
                gameObject.GetComponent<CapsuleCollider>().enabled = false;
                GameIngPresenters.CreateAddLbl(transform, 40, new Color(251f / 255, 195f / 255, 50f / 255),()=> GameIngPresenters.UpdateScore(40));
                GameIngView.I.Shake();

                if(!GameIngView.I.isFeverState)
                    StoneCollider(() => bCanClick = true);
            }

            TapticManager.Impact(ImpactFeedback.Heavy);
        }
        else
        {
            // On grass, a blade is cut only when a SmallGrass reported the hit; the tile's own
            // trigger passes null and is ignored here.
            if(propType.Equals(PropType.Grass))
            {
                if (null != smallGrass)
                    GrassOut(smallGrass);
            }
            else
            {
                if (isOther)
                    return;
                // Any other state is a flower. It is eaten only from the tile's own trigger: it
                // scores 50, raises fever progress and cancels the flower timers.
                GameIngPresenters.CreateAddLbl(transform, 50, new Color(54f / 255, 53f / 255, 58f / 255), () => GameIngPresenters.UpdateScore(50));
                TapticManager.Impact(ImpactFeedback.Medium);
                gameObject.GetComponent<CapsuleCollider>().enabled = false;

                if (GameIngUtils.isPlaying)
                    GameIngView.I.feverManager.iFeverPro+=1;  //每次吃花就加1
                StopAllCoroutines();  //花朵没摧毁之前吃草
                if (null != m_objFloor)
                {
                    Destroy(m_objFloor);
                    m_objFloor = null;  //销毁花朵
                }

                // Index 0 is cut each pass because GrassOut removes that blade from the list. The
                // count is taken beforehand, so every remaining blade is cut.
                if (!grass_out)
                {
                    int cnt = m_objGrass.Count;
                    for (int i = 0; i < cnt; i++)
                    {
                        GrassOut(m_objGrass[0]);   //吃很多草
                    }
                }
            }
        }
    }

    Tween tween_stone = null;
    /// <summary>
    /// Same slowdown as GameIngPresenters.StoneCollider, but held in this tile's own tween_stone so
    /// Grass_Out can kill it.
    /// </summary>
    public void StoneCollider(System.Action action = null)
    {
        GameIngUtils.UpdateEnable();
        GameIngUtils.iplayer_speed = 4;
        tween_stone=DOTween.To(() => GameIngUtils.iplayer_speed, (v) =>
        {
            GameIngUtils.iplayer_speed = v;
        }, GameIngUtils.player_speed, 0.3f).OnComplete(() =>
        {
            tween_stone = null;
            if (null != action)
                action();
            GameIngUtils.iplayer_speed = GameIngUtils.player_speed;
        }); //石头缓慢通过
    }

    /// <summary>
    /// 生成草苗
    /// </summary>
    private void CreateSeed()
    {
        // Integer Random.Range excludes the upper bound, so each value is 2, 3 or 4. The values go
        // to getAroundLit with this tile, each returned tile gets a seed, and fever state is
        // switched on.
        int iRan1 = UnityEngine.Random.Range(2, 5);
        int iRan2 = UnityEngine.Random.Range(2, 5);
        int iRan3 = UnityEngine.Random.Range(2, 5);
        List<int> iRans = new List<int>();
        iRans.Add(iRan1);
        iRans.Add(iRan2);
        iRans.Add(iRan3);
        List<Grass> lits = GameIngUtils.getAroundLit(iRans, this);

        for (int i = 0; i < lits.Count; i++)
        {
            GameIngPresenters.SeedGrowDH(transform, lits[i]);
        }

        GameIngView.I.feverState = true;
    }

    private float lastImpactTime;
    /// <summary>
    /// 把草砍掉
    /// </summary>
    private void GrassOut(SmallGrass smallGrass)
    {
        GameIngPresenters.CreateAddLbl(transform, 10,new Color(54f/255,53f/255,58f/255),()=>GameIngPresenters.UpdateScore(10));
        // Haptics are limited to one light impact per 0.3 s of real time, while a score label is
        // created for every blade.
        if (Time.realtimeSinceStartup - lastImpactTime > .3f)
        {
            lastImpactTime = Time.realtimeSinceStartup;
            TapticManager.Impact(ImpactFeedback.Light);
        }
        
        // The blade is hidden and both colliders are disabled at once, so one contact cannot cut
        // twice. The blade object is destroyed after the 2.4 s cut effect.
        smallGrass.GetComponent<MeshRenderer>().enabled = false;
        smallGrass.GetComponent<CapsuleCollider>().enabled = false;  //禁用碰撞，防止多次触发
        gameObject.GetComponent<CapsuleCollider>().enabled = false;  //禁用碰撞，防止多次触发

        // A pending nextClick_creteSpeed flag is used up by the first cut, which seeds
        // neighbouring tiles.
        if (GameIngUtils.nextClick_creteSpeed)  //如果吃了棒棒糖
        {
            GameIngUtils.nextClick_creteSpeed = false;  //则随机生成吃棒棒糖的位置
            CreateSeed();
           
        }

        // Cutting the last blade of the last tile (grassCnt 1) sets bGameOver. Emptying the list
        // removes this tile from GameIngUtils and sets grass_out.
        if (GameIngUtils.grassCnt.Equals(1)&& m_objGrass.Count ==1)
            GameIngUtils.bGameOver = true;        //通过游戏
        m_objGrass.Remove(smallGrass);
        if (m_objGrass.Count <= 0)
        {
            GameIngUtils.RemoveGrass(this);
            grass_out = true; //只有一根草没有了才吃花
        }

         obj_grass= GameIngPresenters.PlayGrass_CutDH(smallGrass.transform, 2.4f, () => {
             if (null != smallGrass && null != smallGrass.gameObject)
                 Destroy(smallGrass.gameObject);
         });  //播放砍草动画(中间停顿一下)
    }

    /// <summary>
    /// 设置图片
    /// </summary>
    public void SetImage(int id,int id_1)
    {
        CreateFloor(id, id_1);

        //加个随机旋转角度
        int iRan= UnityEngine.Random.Range(0, 3999);
        // iRan / 1000 is integer division giving 0 to 3, so the first child turns by 0, 90, 180 or
        // 270 degrees. For example, 2500 gives 180.
        transform.GetChild(0).localRotation = Quaternion.Euler(new Vector3(0, 0, 90 * (iRan / 1000)));
    }

    /// <summary>
    /// 地板类型，颜色
    /// </summary>
    private void CreateFloor(int id,int id_1)
    {
        // id 0 selects floor prefab 0, any other id up to 4 selects prefab 1, and larger ids
        // select prefab 2. id_1 picks the top material.
        int iFloorIdx = 2;
        if (id == 0)
            iFloorIdx = 0;
        else if (id <= 4)
            iFloorIdx = 1;

        GameObject obj = Instantiate(PublicPropertyManager.I.LitFloor[iFloorIdx]);
        obj.transform.Find("top").GetComponent<MeshRenderer>().material = PublicPropertyManager.I.LitFloor_Mat[id_1];
        obj.name = iFloorIdx.ToString();
        obj.transform.SetParent(m_tfFloor, true);
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;
        Vector3 vec_floor = Vector3.zero;
        // ids 2 and 5 turn 90 degrees, 3 and 6 turn -90, and 4 and 8 turn 180. Any other id keeps
        // zero rotation.
        switch (id)
        {
            case 2://右上
            case 5: //右下
              vec_floor.y = 90;
                break;
            case 3://左上
            case 6: //左下
                vec_floor.y = -90;
                break;
            case 4://上下
            case 8://上下变换
                 vec_floor.y = 180;
                break;
        }
        obj.transform.localRotation = Quaternion.Euler(vec_floor);
    }

    /// <summary>
    /// 碰撞检测
    /// </summary>
    /// <param name="other"></param>
    private void OnTriggerEnter(Collider other)
    {
        // Only layer 10 counts. The tile's own trigger passes no blade.
        if(other.gameObject.layer.Equals(10))
        {
            Grass_Out(null);
        };
    }
}
