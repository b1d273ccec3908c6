/*
 * A mute toggle for either background music or sound effects, chosen by isBGM. A click flips the
 * matching flag in the saved game data and saves it. UpdateBtn then shows the on or off sprite and
 * switches the MusicManager or SFXManager to match. UpdateBtn is public, so it can also be called
 * to bring the button and audio into line with the saved state.
 */
using DoozyUI;
using UnityEngine;
using UnityEngine.UI;

public class UIBtnVolumn : MonoBehaviour
{
    [SerializeField]
    private Sprite onMode;
    [SerializeField]
    private Sprite offMode;
    [SerializeField]
    private bool isBGM;
    [SerializeField]
    private Image avatar;
    private Button btn;
    private void Awake()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(()=> { HandleSound(); });
    }

    public void UpdateBtn()
    {
        bool status;
        if(isBGM)
            status = LocalPlayerProfile.Instance.gameData.BGMStatus;
        else 
            status = LocalPlayerProfile.Instance.gameData.SoundStatus;
        if (status == true)
        {
            avatar.sprite = onMode;
            if(isBGM)
            {
                // Falls back to a scene search when the static instance isn't set yet, and stores
                // the result for later calls.
                if(MusicManager.instance == null)
                {
                    MusicManager.instance = FindObjectOfType<MusicManager>();
                }
                MusicManager.instance.OnSound();
            }
            else
            {
                if (SFXManager.instance == null)
                {
                    SFXManager.instance = FindObjectOfType<SFXManager>();
                }
                SFXManager.instance.OnSound();

            }
        }
        else
        {
            avatar.sprite = offMode;
            if(isBGM)
            {
                if (MusicManager.instance == null)
                {
                    MusicManager.instance = FindObjectOfType<MusicManager>();
                }
                MusicManager.instance.OffSound();
            }
            else
            {
                if (SFXManager.instance == null)
                {
                    SFXManager.instance = FindObjectOfType<SFXManager>();
                }
                SFXManager.instance.OffSound();
            }
        }

    }

    private void HandleSound()
    {
        bool status;
        if (isBGM)
        {
            status = LocalPlayerProfile.Instance.gameData.BGMStatus;
            if (status == true)
                LocalPlayerProfile.Instance.gameData.BGMStatus = false;
            else
                LocalPlayerProfile.Instance.gameData.BGMStatus = true;
        }
        else
        {
            status = LocalPlayerProfile.Instance.gameData.SoundStatus;
            if (status == true)
                LocalPlayerProfile.Instance.gameData.SoundStatus = false;
            else
                LocalPlayerProfile.Instance.gameData.SoundStatus = true;
        }
        // Saved before UpdateBtn runs, so the stored flag and the audio state change together.
        LocalPlayerProfile.Instance.SaveCommonData();

        UpdateBtn();
        DoozyUI.UIManager.PlaySound(TypeSoundUI.buttonClick.ToString ());
    }
}
