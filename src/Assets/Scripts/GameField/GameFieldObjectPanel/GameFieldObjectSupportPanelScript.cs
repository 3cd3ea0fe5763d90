/*
 * Runs the two limited helpers of a level, reload and booster, plus the OK button that ends them.
 * Init stores the use counts and the start and finish callbacks, then shows the panel in its idle
 * state. A helper button with uses left switches to its mode, where only OK is visible, and calls
 * the start callback. With no uses left but ad uses remaining, it shows a rewarded ad instead, and
 * the ad's callback turns one ad use into a normal use. OK charges a use only if the matching
 * ...OnThisStep method was called since the helper button was pressed, then refreshes the button
 * visuals, calls the finish callback and returns to idle.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GameFieldObjectSupportPanelScript : MonoBehaviour
{
    [SerializeField]
    SpriteRenderer buttonReloadSpriteRenderer;
    [SerializeField]
    SpriteRenderer buttonBoosterSpriteRenderer;
    [SerializeField]
    SpriteRenderer buttonOkSpriteRenderer;

    [SerializeField]
    private ColliderEventsInterceptorScript buttonReloadInterceptor;
    [SerializeField]
    private ColliderEventsInterceptorScript buttonBoosterInterceptor;
    [SerializeField]
    private ColliderEventsInterceptorScript buttonOkInterceptor;
    [SerializeField]
    Text numberOfUsesReloadText;

    [SerializeField]
    SpriteRenderer adsReloadImage;
    [SerializeField]
    SpriteRenderer adsBoosterImage;

    /// <summary>
    /// Reload uses available now, mirrored in numberOfUsesReloadText.
    /// </summary>
    int numberOfUsesReload;

    /// <summary>
    /// Reload uses that can still be earned; each completed rewarded ad moves one of them into
    /// numberOfUsesReload.
    /// </summary>
    int numberOfUsesReloadForAds;

    Action OnStartReloadMode;
    Action OnFinishReloadMode;

    int numberOfUsesBooster;

    int numberOfUsesBoosterForAds;

    Action OnStartBoosterMode;
    Action OnFinishBoosterMode;

    /// <summary>
    /// Decides which buttons are shown: None shows reload and booster, the other two modes show
    /// only OK.
    /// </summary>
    enum eSupportPanelMode
    {
        None,
        RefreshBlock,
        Booster,
    }

    eSupportPanelMode supportPanelMode;

    /// <summary>
    /// Holds the level step at which the last ad reward was granted; -1 until the first reward.
    /// </summary>
    int lastViewAdsLevelStep = -1;

    /// <summary>
    /// Set by ReloadedBlockOnThisStep and cleared by a reload click; OnButtonOkClick reads it to
    /// decide whether a reload use is charged.
    /// </summary>
    bool reloadedBlockOnThisStep;

    bool boostedBlockOnThisStep;

    /// <summary>
    /// Must run before any click handler, because those handlers invoke the stored callbacks
    /// without a null check.
    /// </summary>
    public void Init(int NumberOfUsesReload, int NumberOfUsesReloadForAds, 
        Action OnStartReloadMode, Action OnFinishReloadMode,
        int NumberOfUsesBooster, int NumberOfUsesBoosterForAds,
        Action OnStartBoosterMode, Action OnFinishBoosterMode
        )
    {
        // In a tutorial level the panel is hidden, but the rest of the setup still runs so the
        // fields hold valid values.
        if (GameFieldManager.Instance.IsTutorialLevel )
        {
            gameObject.SetActive(false);
        }
        // The ad icons start hidden; OnButtonOkClick shows them once the normal uses run out while
        // ad uses remain.
        adsReloadImage.gameObject.SetActive(false);
        adsBoosterImage.gameObject.SetActive(false);

        numberOfUsesReload = NumberOfUsesReload;
        numberOfUsesReloadForAds = NumberOfUsesReloadForAds;

        numberOfUsesReloadText.text = numberOfUsesReload.ToString();

        this.OnStartReloadMode = OnStartReloadMode;
        this.OnFinishReloadMode = OnFinishReloadMode;

        numberOfUsesBooster = NumberOfUsesBooster;
        numberOfUsesBoosterForAds = NumberOfUsesBoosterForAds;

        this.OnStartBoosterMode = OnStartBoosterMode;
        this.OnFinishBoosterMode = OnFinishBoosterMode;

        // Passes -1 as the transition time; ChangeSkin does not read that argument.
        ChangeSkin(PlayerProfile.GameSkinType, -1f);

        // Start idle, with reload and booster visible and OK hidden.
        ChangeSupportPanelMode(eSupportPanelMode.None);
       
    }

    /// <summary>
    /// Loads sprites by a path built from the skin's enum name, so each skin needs matching
    /// ADS_Icon_ and Button_Ok_ textures; both ad icons share one sprite.
    /// </summary>
    public void ChangeSkin(eGameSkinType skinType, float transitionTime)
    {
        adsReloadImage.sprite = Resources.Load<Sprite>("Textures/ADS_Icon_" + skinType.ToString());
        adsBoosterImage.sprite = Resources.Load<Sprite>("Textures/ADS_Icon_" + skinType.ToString());

        buttonOkSpriteRenderer.sprite = Resources.Load<Sprite>("Textures/UI/Button_Ok_" + skinType.ToString());
    }
   

    /// <summary>
    /// Game logic calls this once a reload has actually been applied in reload mode, so the next OK
    /// charges a use.
    /// </summary>
    public void ReloadedBlockOnThisStep()
    {
        reloadedBlockOnThisStep = true;
    }
    public void BoostedBlockOnThisStep()
    {
        boostedBlockOnThisStep = true;
    }


    /// <summary>
    /// Disables the colliders of all three buttons, so none of them receives input until
    /// UnlockButtonReload.
    /// </summary>
    public void LockButtonReload()
    {
        buttonReloadInterceptor.handledCollider.enabled = false;
        buttonBoosterInterceptor.handledCollider.enabled = false;
        buttonOkInterceptor.handledCollider.enabled = false;
    }


    public void UnlockButtonReload()
    {
        buttonReloadInterceptor.handledCollider.enabled = true;
        buttonBoosterInterceptor.handledCollider.enabled = true;
        buttonOkInterceptor.handledCollider.enabled = true;
    }

    public void OnButtonReloadClick()
    {
        // Cleared first, so only a reload reported after this click is charged on OK.
        reloadedBlockOnThisStep = false;

        // The use is not spent here; it is charged in OnButtonOkClick and only if a reload
        // happened.
        if (numberOfUsesReload > 0)
        {
            AudioController.PlaySound(eSoundClip.ButtonPush);
            ChangeSupportPanelMode(eSupportPanelMode.RefreshBlock);
            OnStartReloadMode();
        }
        else if(numberOfUsesReload == 0 && numberOfUsesReloadForAds > 0)
        {
            AudioController.PlaySound(eSoundClip.ButtonPush);
            AdsManager.ShowRewardedAd(() =>
            {
                lastViewAdsLevelStep = GameFieldManager.Instance.LevelStep;
                numberOfUsesReloadForAds--;
                numberOfUsesReload++;

                buttonReloadSpriteRenderer.color = new Color(1f, 1f, 1f, 1f);
                numberOfUsesReloadText.text = numberOfUsesReload.ToString();

                adsReloadImage.gameObject.SetActive(false);
            });
        }
       


    }


    public void OnButtonBoosterClick()
    {
        AudioController.PlaySound(eSoundClip.ButtonPush);
        // Same flow as reload: the flag is cleared so only a boost reported after this click is
        // charged.
        boostedBlockOnThisStep = false;

        if (numberOfUsesBooster > 0)
        {
            AudioController.PlaySound(eSoundClip.ButtonPush);
            ChangeSupportPanelMode(eSupportPanelMode.Booster);
            OnStartBoosterMode();
        }
        else if (numberOfUsesBooster == 0 && numberOfUsesBoosterForAds > 0)
        {
            AudioController.PlaySound(eSoundClip.ButtonPush);
            AdsManager.ShowRewardedAd(() =>
            {
                lastViewAdsLevelStep = GameFieldManager.Instance.LevelStep;
                numberOfUsesBoosterForAds--;
                numberOfUsesBooster++;

                // The full booster sprite marks that a use is available again, since the booster
                // has no counter text.
                buttonBoosterSpriteRenderer.sprite = Resources.Load<Sprite>("Textures/UI/Button_BombBoosterFull");
                adsBoosterImage.gameObject.SetActive(false);
            });
        }



    }



    /// <summary>
    /// Example: reload mode, 1 use, flag set; the count drops to 0, the button fades to half alpha,
    /// and the counter text is cleared with the ad icon shown if ad uses remain, otherwise it reads
    /// "0". Without the flag the count is unchanged, but the finish callback still runs.
    /// </summary>
    public void OnButtonOkClick()
    {
        AudioController.PlaySound(eSoundClip.ButtonPush);
        if (supportPanelMode == eSupportPanelMode.RefreshBlock)
        {
            if(reloadedBlockOnThisStep)
            {
                numberOfUsesReload--;
            }
           
            numberOfUsesReloadText.text = numberOfUsesReload.ToString();

            if (numberOfUsesReload <= 0)
            {
                buttonReloadSpriteRenderer.color = new Color(1f,1f,1f,0.5f);

                if (numberOfUsesReloadForAds > 0)
                {
                    numberOfUsesReloadText.text = string.Empty;
                    adsReloadImage.gameObject.SetActive(true);
                }
                else
                {
                    numberOfUsesReloadText.text = "0";
                    adsReloadImage.gameObject.SetActive(false);

                }
            }
            OnFinishReloadMode();
        }

        // Only one mode is active at a time, so at most one of the two branches runs.
        if (supportPanelMode == eSupportPanelMode.Booster)
        {
            if (boostedBlockOnThisStep)
            {
                numberOfUsesBooster--;
            }
            

            if (numberOfUsesBooster <= 0)
            {
                // Switches back to the plain booster sprite once no uses are left.
                buttonBoosterSpriteRenderer.sprite = Resources.Load<Sprite>("Textures/UI/Button_BombBooster");

                if (numberOfUsesBoosterForAds > 0)
                {
                    adsBoosterImage.gameObject.SetActive(true);
                }
                else
                {
                    adsBoosterImage.gameObject.SetActive(false);

                }
            }
            OnFinishBoosterMode();
        }
        // Always returns to idle after OK, whether or not a use was charged.
        ChangeSupportPanelMode(eSupportPanelMode.None);


    }

    /// <summary>
    /// Hides all three buttons first, then shows only those the new mode allows, so no button from
    /// the previous mode stays visible.
    /// </summary>
    void ChangeSupportPanelMode(eSupportPanelMode mode)
    {
        supportPanelMode = mode;

        buttonReloadSpriteRenderer.gameObject.SetActive(false);
        buttonBoosterSpriteRenderer.gameObject.SetActive(false);
        buttonOkSpriteRenderer.gameObject.SetActive(false);

        if (supportPanelMode == eSupportPanelMode.None)
        {
            buttonReloadSpriteRenderer.gameObject.SetActive(true);
            buttonBoosterSpriteRenderer.gameObject.SetActive(true);
        }

        if (supportPanelMode == eSupportPanelMode.RefreshBlock || supportPanelMode == eSupportPanelMode.Booster)
        {
            buttonOkSpriteRenderer.gameObject.SetActive(true);
        }
        
    }


}
