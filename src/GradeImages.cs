/*
 * Picks a grade badge from a player's rank and percent, either as a sprite on an Image or as a
 * prefab built under a parent. Ranks 1 to 10 use the rank thresholds, any other nonzero rank uses
 * the percent thresholds, and rank 0 or an unmatched percent falls back to the last grade. Sprite
 * index n matches prefab Grade_{n+1}.
 */
using UnityEngine;
using UnityEngine.UI;

public class GradeImages : DGSingleton<GradeImages> {
    public Sprite[] m_images;

    /// <summary>
    /// Only the first three entries can match, because ranks above 10 never reach this table: rank
    /// 1 gives index 0, ranks 2 to 4 give 1, and ranks 5 to 10 give 2.
    /// </summary>
    private int[] m_gradeForRank =
            { 1, 4, 10, 50, 150, 300, 500, 700, 1100};

    /// <summary>
    /// Results here are offset by three, past the rank grades: percent 25 first meets 30 at index
    /// 3, giving sprite 6 or Grade_07, while percent above 98 matches nothing.
    /// </summary>
    private int[] m_gradeForPercent =
            { 1, 3, 10, 30, 60, 98 };

    public void SetImage(Image image, int rank, int percent) {
        bool isSet = false;

        if(rank != 0) {
            if(rank <= 10) {
                for(int i = 0; i < m_gradeForRank.Length; i++) {
                    if(m_gradeForRank[i] >= rank) {
                        image.sprite = m_images[i];
                        isSet = true;
                        break;
                    }
                }
            } else {
                for(int i = 0; i < m_gradeForPercent.Length; i++) {
                    if(m_gradeForPercent[i] >= percent) {
                        image.sprite = m_images[i + 3];
                        isSet = true;
                        break;
                    }
                }
            }
        }

        if(!isSet && m_images != null && m_images.Length > 0) {
            image.sprite = m_images[m_images.Length-1];
        }
    }

    public void SetPrefab(Transform parent, int rank, int percent, float scale) {
        bool isSet = false;

        if(parent.childCount > 0) {
            // Clears the badge from an earlier call; Unity defers Destroy to the end of the frame,
            // so old children still count in childCount until then.
            for(int i = parent.childCount-1; i >= 0; i--) {
                Destroy(parent.GetChild(i).gameObject);
            }
        }

        GameObject prefab = null;

        if(rank != 0) {
            if(rank <= 10) {
                for(int i = 0; i < m_gradeForRank.Length; i++) {
                    if(m_gradeForRank[i] >= rank) {
                        prefab = Resources.Load(string.Format("Prefab/Grade_{0:00}", i+1)) as GameObject;
                        isSet = true;
                        break;
                    }
                }
            } else {
                for(int i = 0; i < m_gradeForPercent.Length; i++) {
                    if(m_gradeForPercent[i] >= percent) {
                        prefab = Resources.Load(string.Format("Prefab/Grade_{0:00}", i + 4)) as GameObject;
                        isSet = true;
                        break;
                    }
                }
            }
        }

        if(!isSet) {
            //순위밖은 가장 마지막 prefab
            prefab = Resources.Load(string.Format("Prefab/Grade_{0:00}", 10)) as GameObject;
        }

        GameObject newObj = Instantiate(prefab);
        newObj.transform.SetParent(parent);
        newObj.transform.localScale = new Vector3(scale, scale, 1.0f);
        // Zeroing the anchored position puts the badge on its anchor, and the 70 by 70 size
        // overrides whatever size the prefab had.
        newObj.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
        newObj.GetComponent<RectTransform>().sizeDelta = new Vector2(70.0f,70.0f);
    }
}
