/*
 * Scratch behaviour that logs button clicks and presses and builds a map as a grid of grass tiles
 * under layoutGroup. InitMap first resets the shared GameIngUtils flags. It then parses the map
 * string into a flat list of tile ids and a centre cell and places each tile relative to that
 * centre. Unlike MapTestScreen, it adds no floor pieces.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class Test : MonoBehaviour
{
    [SerializeField] private TextAsset mapdata;
    [SerializeField] private Transform layoutGroup;

    [SerializeField] private GameObject m_objGrass_1;
    [SerializeField] private GameObject m_objGrass;
    [SerializeField] private GameObject Flower;
    MapCollector levelColl = new MapCollector();
    [SerializeField]
    private ButtonDownClick button;

    private void Awake() {
        // Logs once through onClick and once through action_down.
        button.onClick.AddListener(()=>{
            Debug.Log("ccccccccccc");
        });

        button.action_down =()=>{Debug.Log("fuck");};
    }

    public void InitMap(MapData map,bool bFirstLoad=true)
    {
        //静止点击
        GameIngUtils.bGameOver=false;
        GameIngUtils.bCanClick = false;

        if(GameIngUtils.player_speed.Equals(GameIngUtils.iplayer_speed)==false)
            GameIngUtils.iplayer_speed=GameIngUtils.player_speed;

        GameIngUtils.nextClick_creteSpeed = false;

        layoutGroup.localPosition=Vector3.zero;
        //清除之前子物体
        for (int i = 0; i < layoutGroup.childCount; i++)
        {
            // Destroy is deferred to the end of the frame, so this loop sees a fixed childCount.
            // DetachChildren then empties layoutGroup at once for the new tiles.
            Destroy(layoutGroup.GetChild(i).gameObject);
        }
        layoutGroup.DetachChildren();
        //获取对应地图 ‘’
        string arr = null;

        //是否垂直
        bool bTurn = false;

        //数据处理
        string[] hang;//&分开横向
        int icenter_x = 0;
        int icenter_y = 0;
        List<int> idList = new List<int>();
        int ijs = -1;

        arr = map.map;
        //是否垂直
        bTurn = map.turn.Equals(0);

        //最外层  每一列
        hang = arr.Split('&');
        for (int i = 0; i < hang.Length; i++)
        {
            if (string.IsNullOrEmpty(hang[i]) == false)
            {
                //最外层，每一行
                string[] mut = hang[i].Split(',');
                // Cells are read last to first, so in a five-cell column cell j is stored at
                // position 4 - j. Empty and single-space cells add no id.
                for (int j = mut.Length-1; j >=0; j--)
                {
                    if (string.IsNullOrEmpty(mut[j]) == false
                       && mut[j].Equals(" ")==false)
                    {
                        string[] listarry = mut[j].Split('_');

                        //地图编辑器中的对象   ','分割格子，  '_'分割是对象
                        if (listarry.Length > 1)
                        {    
                                // Any cell containing '_' takes its id from the first part and
                                // becomes the centre; if several do, the last one read wins. ijs
                                // keeps the centre's list index.
                                int id = int.Parse(listarry[0]);

                                idList.Add(id);
                                ijs = idList.Count - 1;
                                icenter_x = i;
                                icenter_y = j;                  
                        }
                        else
                        {
                            // Plain cells must be whole numbers, or int.Parse throws.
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

                // An id of -1 leaves a gap but keeps its index; id 9 uses m_objGrass_1 and every
                // other id uses m_objGrass. ibase, the first column's cell count, turns each index
                // back into a column and row.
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


   
                }

               
            

    }
  /// <summary>
  /// Rows are stored reversed, so the centre's text column is turned into its stored one. With
  /// ibase 5 and i 7: x = (1 - cx) * 44, y = -(2 - (4 - cy)) * 44.
  /// </summary>
  private void InitMapPos(int _id, int _base, GameObject obj, int _icenter_x ,int _icenter_y)
    {
        //控制位置

        Vector3 TFpos = new Vector3();
        TFpos.z = 0;


              TFpos.x = (_id / _base - _icenter_x) * 44;
        TFpos.y = -(_id % _base - (_base - _icenter_y - 1)) * 44;
       

        obj.transform.localPosition = TFpos;
    }
}
