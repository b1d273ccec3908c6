/*
 * Shows a single effect image for the bonus the player gained, after first hiding the images that
 * are showing.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBonusEffectPanelController : MonoBehaviour
{
    [SerializeField]
    private Image imgEffectTornado;
    [SerializeField]
    private Image imgEffectNinja;
    [SerializeField]
    private Image imgEffectDragon;
    [SerializeField]
    private Image imgEffectGhost;
    [SerializeField]
    private Image imgEffectBallon;
    [SerializeField]
    private Image imgEffectUFO;
    [SerializeField]
    private Image imgEffectMidas;
    [SerializeField]
    private Image imgEffectKingKong;
    [SerializeField]
    private Image imgEffectRider;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetGainBonus(BonusType bonusType)
    {
        // Without includeInactive, GetComponentsInChildren finds only active images. That is
        // enough to hide whatever is showing, including any Image on this object itself.
        foreach (Image item in GetComponentsInChildren<Image>())
        {
            item.gameObject.SetActive(false);
        }
        // Bonus names and field names don't pair by name: Tsunami shows the tornado image, GiantZ
        // the dragon image, Dragon the ghost image, Quarterback the King Kong image and GoldZ the
        // Midas image. imgEffectUFO is not shown here, and other bonus types leave all images
        // hidden.
        switch (bonusType)
        {
            case BonusType.Tsunami:
                imgEffectTornado.gameObject.SetActive(true);
                break;
            case BonusType.Ninja:
                imgEffectNinja.gameObject.SetActive(true);
                break;
            case BonusType.GiantZ:
                imgEffectDragon.gameObject.SetActive(true);
                break;
            case BonusType.Dragon:
                imgEffectGhost.gameObject.SetActive(true);
                break;
            case BonusType.Quarterback:
                imgEffectKingKong.gameObject.SetActive(true);
                break;
            case BonusType.GoldZ:
                imgEffectMidas.gameObject.SetActive(true);
                break;
            case BonusType.Balloons:
                imgEffectBallon.gameObject.SetActive(true);
                break;
            case BonusType.RiderZ:
                imgEffectRider.gameObject.SetActive(true);
                break;
            default:
                break;
        }
    }
}
