/*
 * Fills a level panel with the current and next level numbers and a counter read from
 * DynamiPointUtils.iDynamiPointId. It also fills a bar in fifths of that counter, places a marker
 * along the bar, and sets the next-level icon's sprite and scale. The isOver flag of ShowLevel
 * picks between a finished layout and an in-progress one.
 */
using UnityEngine;
using UnityEngine.UI;
public class LevelView : MonoBehaviour
{
    [SerializeField] private Text iLevelNow;
    [SerializeField] private Text iLevelNext;
    [SerializeField] private System.Collections.Generic.List<Sprite> sprites;
    [SerializeField] private GameObject obj_huangguan;
    [SerializeField] private Text m_textlevel;
    [SerializeField] private Image progress;
    [SerializeField] private Image nextImage;
    public void ShowLevel(int level, bool isOver = false)
    {
        int huangguanCount = DynamiPointUtils.iDynamiPointId;
        bool isMaxLevel = false;
        int main_level = level;
        // The finished layout treats level as the next one, so level 5 shows 4 and 5, with the bar
        // full and the marker hidden.
        if (isOver == true)
        {
            iLevelNow.text = (main_level - 1) + "";
            if (isMaxLevel == false)
            {
                iLevelNext.text = (main_level) + "";
            }
            else
            {
                iLevelNext.text = "Max";
            }

            obj_huangguan.SetActive(false);
            nextImage.overrideSprite = sprites[0];
            nextImage.transform.localScale = new Vector3(1.981326f, 1.981326f, 1.981326f);
            nextImage.transform.GetChild(0).localScale = Vector3.one;
            m_textlevel.text = huangguanCount + "";
            progress.fillAmount = 1;
        }
        else
        {
            iLevelNow.text = (main_level) + "";
            if (isMaxLevel == false)
            {
                iLevelNext.text = (main_level + 1) + "";
            }
            else
            {
                iLevelNext.text = "Max";
            }
            // The marker moves 56 units per count from -140, so count 2 gives x = -28. It shows
            // only for counts 1 to 4, and the bar fills count/5, so 3 gives 0.6.
            double subCount = -140 + (huangguanCount) * 56;
            obj_huangguan.SetActive(huangguanCount > 0 && huangguanCount <= 4);
            obj_huangguan.transform.localPosition = new Vector3((float)subCount, 0, 0);
            m_textlevel.text = huangguanCount + "";
            progress.fillAmount = (huangguanCount / 5f);
            // sprites needs at least two entries: index 1 here and index 0 in the finished layout.
            nextImage.overrideSprite = sprites[1];
            nextImage.transform.localScale = new Vector3(1.8f, 1.8f, 1.8f);
            nextImage.transform.GetChild(0).localScale = new Vector3(1.100737f, 1.100737f, 1.100737f);
        }
    }
}
