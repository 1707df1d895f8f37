/*
 * Fills one leaderboard row. It activates the row, builds a center-pivot avatar sprite when a
 * texture is given, and writes a label such as "No3. 1200 Player".
 */
using UnityEngine;
using UnityEngine.UI;


[System.Serializable]
public class RankItem
{
    public GameObject mGo;
    public Image avata;
    public Text lbl;
    public void SetInfo(int rank, string score, string name, Texture2D icon)
    {
        mGo.SetActive(true);
        if (icon)
        {

            avata.sprite = Sprite.Create(icon, new Rect(0, 0, icon.width, icon.height), new Vector2(0.5f, 0.5f));
        }

        lbl.text = string.Format("No{0}. {1} {2}", rank, score, name);
    }
}
