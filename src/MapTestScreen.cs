/*
 * Loads three map sets from JSON text assets and builds one map as a grid of tiles under
 * layoutGroup. A text such as "1_5" picks set 1 and level index 5, and the next button steps
 * forward through that set. InitMap turns the map string into a flat list of tile ids and a centre
 * cell, then places one grass tile per id around that centre. Each tile except id 9 gets a floor
 * piece whose model, stripe colour and rotation come from its id and position.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A map testing screen.
/// </summary>
public class MapTestScreen : MonoBehaviour
{
    [SerializeField]  private TextAsset textAssetMap;
    [SerializeField] private TextAsset textAssetMap_1;
    [SerializeField] private TextAsset textAssetMap_2;
    private MapJson mapJson;
    private MapJson mapJson_1;
    private MapJson mapJson_2;
    private MapJson map_normal;
    [SerializeField] private Transform layoutGroup;
    [SerializeField] private GameObject m_objGrass;
    [SerializeField] private GameObject m_objGrass_1;
    [SerializeField] private Text m_textLv;
    [SerializeField] private Button m_btnSure;
    [SerializeField] private Button m_btnNext;
    [SerializeField] private Text m_textLv_now;

    int levelIndex = 0;
[SerializeField]
    private List<GameObject>LitFloor=new List<GameObject>();
        [SerializeField]
    private List<Material>LitFloor_Mat=new List<Material>();
    private void Awake()
    {
        // An empty text does nothing. A first part other than 0, 1 or 2 keeps the current set, a
        // missing second part means index 0, and a non-numeric part makes int.Parse throw.
        m_btnSure.onClick.AddListener(() =>
        {
            MapData data = null;
            if (string.IsNullOrEmpty(m_textLv.text) == false)
            {
                string[] listarry = m_textLv.text.Split('_');        
                if (listarry[0].Equals("0"))
                {
                    map_normal = mapJson;
                }
                 else if (listarry[0].Equals("1"))
                {
                    map_normal = mapJson_1;
                }
                 else if (listarry[0].Equals("2"))
                {
                    map_normal = mapJson_2;
                }
                levelIndex = 0;
                if (listarry.Length>=2)
                {
                    levelIndex = int.Parse(listarry[1]);
                }
                // The index must lie within the chosen set's MapData, or the lookup throws.
                data = map_normal.MapData[levelIndex];
                InitMap(data);
                // The label is one-based, so index 5 reads 6.
                m_textLv_now.text = (levelIndex + 1) + "";
            }
            
        });
          m_btnNext.onClick.AddListener(() =>
        {
            MapData data = null;
            // At the last level the index stays put and that level is rebuilt; otherwise the index
            // advances by one.
            if (levelIndex >= map_normal.MapData.Count - 1)
            {
                levelIndex = map_normal.MapData.Count - 1;
            }
            else
                levelIndex++;
                data = map_normal.MapData[levelIndex];
                InitMap(data);
                m_textLv_now.text = (levelIndex + 1) + "";
        });
        mapJson = JsonUtility.FromJson<MapJson>(textAssetMap.text);
        mapJson_1 = JsonUtility.FromJson<MapJson>(textAssetMap_1.text);
        mapJson_2 = JsonUtility.FromJson<MapJson>(textAssetMap_2.text);
        map_normal = mapJson;
        InitMap(map_normal.MapData[levelIndex]);
            m_textLv_now.text = (levelIndex + 1) + "";
    }


    /// <summary>
    /// 初始化_自定义关卡
    /// </summary>
    public void InitMap(MapData map)
    {
               layoutGroup.transform.localPosition = Vector3.zero;
       
        //清除之前子物体
        for (int i = 0; i < layoutGroup.transform.childCount; i++)
        {
            // Destroy takes effect only at the end of the frame, so childCount stays fixed through
            // this loop and every child is reached.
            Destroy(layoutGroup.transform.GetChild(i).gameObject);
        }
        // DetachChildren removes the old children from layoutGroup at once, so the tiles added
        // below are its only children.
        layoutGroup.transform.DetachChildren();
        //获取对应地图 ‘’
        string arr = null;

        //是否垂直
        bool bTurn = false;

        //数据处理
        string[] hang;//&分开横向
        int icenter_x = 0;
        int icenter_y = 0;
        List<int> idList = new List<int>();
        int ijs = 0;

            arr = map.map;
            //是否垂直
            bTurn = map.turn.Equals(0);

        //最外层  每一列  
        hang = arr.Split('&');
        // Columns are separated by '&' and cells by ','. The column index i becomes the x
        // position.
        for (int i = 0; i < hang.Length; i++)
        {
            if (string.IsNullOrEmpty(hang[i]) == false)
            {
                //最外层，每一行
                string[] mut = hang[i].Split(',');
                // Cells are read last to first, so in a five-cell column cell j is stored at
                // position 4 - j. Empty and single-space cells add no id.
                for (int j = mut.Length - 1; j >= 0; j--)
                {
                    if (string.IsNullOrEmpty(mut[j]) == false
                        && mut[j].Equals(" ")==false)
                    {
                        string[] listarry = mut[j].Split('_');

                        //地图编辑器中的对象   ','分割格子，  '_'分割是对象
                        if (listarry.Length > 1)
                        {
                            // "3_a" gives id 3. A third part "z" marks the cell as the centre, as
                            // does a second part "z" or "Z" when there are only two parts. The
                            // centre records its column i and cell j.
                            int id = int.Parse(listarry[0]);
                            string desc = listarry[1];

                            idList.Add(id);

                            if (listarry.Length.Equals(3))
                            {
                                if (listarry[2].Equals("z"))
                                {
                                    ijs = idList.Count;
                                    icenter_x = i;
                                    icenter_y = j;
                                }
                            }
                            else if (desc.ToLower().Equals("z"))
                                {
                                    ijs = idList.Count;
                                    icenter_x = i;
                                    icenter_y = j;
                                }
                        }
                        else
                        {
                            int id = int.Parse(mut[j]);
                            idList.Add(id);
                        }
                    }
                }
            }
        }

        //横轴格子数  hang[0].Split(',');的长
        int ibase = hang[0].Split(',').Length;
        //根据颜色种类 创建几种颜色的 链接真实的颜色的list
        List<int> intQueueList = Algorithm.getlitIntbyDiff(0, idList.Count, 2);
        //存链接 所有生成格子中的起点周围路面
        List<Transform> tfList = new List<Transform>();

            int line = 0;
            // Each list index is split with ibase, the first column's cell count: column i /
            // ibase, row i % ibase. An id of -1 leaves a gap but still uses up its index.
            for (int i = 0; i < idList.Count; i++)
            {
                GameObject idObj = null;
                if (idList[i].Equals(-1)) continue;

                //创建视图
          
                    if (idList[i].Equals(9))
                    {
                    idObj = Instantiate(m_objGrass_1);
                    }
                    else
                    {
                    idObj = Instantiate(m_objGrass);
                    }
                    
          

                //统一添加父级挂点
                idObj.transform.SetParent(layoutGroup.transform, false);
                //设置位置
                InitMapPos(i, ibase, idObj, icenter_x, icenter_y);

                //存储起点周围的路，之后用于连接真实位置
                int row = i / ibase;
                // line picks floor material 0 or 1 in stripes. When map.turn is 0 it alternates by
                // column, otherwise by row, so with ibase 5, i = 7 gives 1 and 0 respectively.
                if (bTurn == true)
                {
                    line = (i / ibase) % 2;
                    //行数&1==行数%2
                    //行数是奇数的时候 &1==1 取到的值在颜色list中 为奇数位置
                }
                else
                {
                    line = (i % ibase) % 2;
                    //列数&1==列数%2
                    //列数是奇数的时候 &1==1
                }

 
                if (idList[i].Equals(9) == false)
                {
                    // Id 9 gets no floor. Other floors go under the tile's first child, so the
                    // grass prefab needs at least one child.
                    CreateFloor(idObj.transform.GetChild(0), idList[i], line);
                }
            }

    }
    //控制初始化位置
    private void InitMapPos(int _id, int _base, GameObject obj, int _icenter_x, int _icenter_y)
    {
        //控制位置
        Vector3 tfPos = new Vector3();
        tfPos.z = 0;


        // The centre lands at (0,0) with neighbours 44 units apart. Because rows are stored
        // reversed, the centre's stored row is base - cy - 1. With base 5, cy 1 and cx 1, index 8
        // gives (0,0).
        tfPos.x = (_id / _base - _icenter_x) * 44;
        tfPos.y = -(_id % _base - (_base - _icenter_y - 1)) * 44;


        obj.transform.localPosition = tfPos;
    }


        private void CreateFloor(Transform TF, int id, int line)
    {
        // Id 0 uses LitFloor[0], ids 1 to 4 use LitFloor[1], and any other id uses LitFloor[2].
        // LitFloor therefore needs three entries and LitFloor_Mat needs two.
        int idlit = 2;
        if (id == 0)
            idlit = 0;
        else if (id <= 4)
            idlit = 1;

        //创建地板颜色
        GameObject lit_floor_item = Instantiate(LitFloor[idlit]);
        // Only the child named "top" gets the stripe material, and the piece's name records its
        // model index.
        lit_floor_item.transform.Find("top").GetComponent<MeshRenderer>().material = LitFloor_Mat[line];
        lit_floor_item.name = idlit + "";
        // Parenting keeps the world pose, so local position and scale are reset right after to sit
        // the piece on the tile.
        lit_floor_item.transform.SetParent(TF, true);

        lit_floor_item.transform.localPosition = Vector3.zero;
        lit_floor_item.transform.localScale = Vector3.one;

        Vector3 dirMap = Vector3.zero;
        // Ids 2 and 5 turn the piece 90 degrees about y, 3 and 6 turn it -90, and 4 and 8 turn it
        // 180; every other id keeps zero rotation.
        switch (id)
        {
            //左
            case 2:
            case 5:
                dirMap.y = 90;
                break;
            //右
            case 3:
            case 6:
                dirMap.y = -90;

                break;
            //下
            case 4:
            case 8:
                dirMap.y = 180;
                break;
        }

        lit_floor_item.transform.localRotation = Quaternion.Euler(dirMap);
     }


}
