/*
 * Shows the current and best score in a level. Init hides the panel in tutorial levels, shows 0
 * for the current score and the profile's best score, and applies the profile's skin. ChangeSkin
 * colors the current-score texts and the best-score texts with separate colors chosen per skin.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class GameFieldScorePanel : MonoBehaviour_ChangeSkin
{
    [SerializeField]
    private Text currentScoreText;
    [SerializeField]
    private Text currentScoreValueText;
    [SerializeField]
    private Text bestScoreText;
    [SerializeField]
    private Text bestScoreValueText;

    private static GameFieldScorePanel instance;
    public static GameFieldScorePanel Instance { get => instance; set => instance = value; }

    public void Init()
    {
        if (GameFieldManager.Instance.IsTutorialLevel)
        {
            gameObject.SetActive(false);
        }
        SetCurrentScoreValue(0);
        SetBestScoreValue(PlayerProfile.BestPlayerScore);

        ChangeSkin(PlayerProfile.GameSkinType,-1f);
    }

    /// <summary>
    /// Reads the score from PlayerProfile, so the profile must be updated before this is called.
    /// </summary>
    public void UpdateCurrentPlayerScore()
    {
        SetCurrentScoreValue(PlayerProfile.PlayerScore);
    }

    public void SetCurrentScoreValue(int value)
    {
        currentScoreValueText.text = value.ToString();
    }

    public void SetBestScoreValue(int value)
    {
        bestScoreValueText.text = value.ToString();
    }

    /// <summary>
    /// transitionTime is not read, so the color change is instant.
    /// </summary>
    public override void ChangeSkin(eGameSkinType skinType, float transitionTime)
    {
        // One color for the current-score texts and another for the best-score texts.
        Color textColor;
        Color textColorMainMenu;

        switch (skinType)
        {
            case eGameSkinType.BlackSkin:

                ColorUtility.TryParseHtmlString("#DBDFDFFF", out textColor);
                ColorUtility.TryParseHtmlString("#B6C5DAFF", out textColorMainMenu);
                break;

            case eGameSkinType.WhiteSkin:

                ColorUtility.TryParseHtmlString("#656565FF", out textColor);
                ColorUtility.TryParseHtmlString( "#5374A1FF", out textColorMainMenu);
                break;

            // Skins without their own entry fall back to white for both colors.
            default:
                textColor = Color.white;
                textColorMainMenu = Color.white;
                break;
        }
        currentScoreText.color =  textColor;
        currentScoreValueText.color =  textColor;

        bestScoreText.color =  textColorMainMenu;
        bestScoreValueText.color = textColorMainMenu;
    }
}
