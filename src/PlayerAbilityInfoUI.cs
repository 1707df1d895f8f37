/*
 * Holds Inspector-assigned text, image and transform references for one ability entry, with no
 * behavior of its own.
 */
using UnityEngine;
using UnityEngine.UI;
public class PlayerAbilityInfoUI : MonoBehaviour
{
    public Text indexLbl;
    public Text requireExpLbl;
    public Transform barMarker;
    public Image markerBg;
    public Transform infoTrans;
    public Image infoBg;
    public Text descriptionLbl;
    public Image abilityImage;
}
