/*
 * Plays a dialog phrase by phrase in speech bubbles: the plot controller's showDialog event starts
 * it, each continue press advances one phrase, and after the last one the panel closes. The
 * player's portrait and a second portrait for the parrot, journal or Jack slide in and out with
 * DOTween anchored-position tweens. An active bubble marks its portrait as already shown, so
 * consecutive phrases from one side do not restart the slide.
 */
using DG.Tweening;

using UnityEngine;
using UnityEngine.UI;

public class DialogDisplayer : MonoBehaviour
{
    public PlotQuestsSO plot;
    public LocalizationDictionary localization;

    public Sprite manSprite;
    public Sprite womanSprite;
    public Sprite parrotSprite;
    public Sprite jackSprite;
    public Sprite journalSprite;

    public Image playerImage;
    public Text playerText;

    public Image otherSpeakerImage;
    public Text otherSpeakerText;

    public Transform playerBubble;
    public Transform otherspeakerBubble;

    public float ShowTime = 1f;
    public float HideTime = 1f;

    Dialog currentDialog;
    /// <summary>
    /// Index into currentDialog.phrases of the phrase on screen.
    /// </summary>
    int phraseIndex;

    private void Awake()
    {
        plot.plotController.showDialog += PlayDialog;

        // A true playerGender selects the man sprite and false the woman sprite, once at Awake.
        playerImage.sprite = plot.plotController.GetComponent<PlayerManager>().
            currentPlayerStats.playerGender ? manSprite : womanSprite;

        // The panel starts hidden; PlayDialog reactivates it, and the subscription above keeps
        // working while it is inactive.
        gameObject.SetActive(false);
    }

    public void PlayDialog(Dialog dialog)
    {
        if (dialog == null)
        {
            return;
        }

        gameObject.SetActive(true);

        currentDialog = dialog;

        phraseIndex = 0;
        // The first phrase shows at once; later ones wait for OnContinueButtonPress.
        ShowPhrase(currentDialog.phrases[0]);
    }

    public void ShowPhrase(Phrase phrase)
    {
        // A Player phrase shows the player's bubble and withdraws the other; each other listed
        // speaker does the reverse and swaps in its sprite, so one image serves three speakers.
        // Any other speaker value changes nothing and leaves the previous phrase on screen.
        switch (phrase.speaker)
        {
            case Speaker.Player:
                ShowPlayer();
                HideOtherSpeaker();

                playerText.text = localization.GetLocalizedValueDescription(phrase.phrase, "not localized");
                break;
            case Speaker.Parrot:
                HidePlayer();
                ShowOhterSpeaker();
                otherSpeakerImage.sprite = parrotSprite;

                otherSpeakerText.text = localization.GetLocalizedValueDescription(phrase.phrase, "not localized");
                break;
            case Speaker.Journal:
                HidePlayer();
                ShowOhterSpeaker();
                otherSpeakerImage.sprite = journalSprite;

                otherSpeakerText.text = localization.GetLocalizedValueDescription(phrase.phrase, "not localized");
                break;
            case Speaker.Jack:
                HidePlayer();
                ShowOhterSpeaker();
                otherSpeakerImage.sprite = jackSprite;

                otherSpeakerText.text = localization.GetLocalizedValueDescription(phrase.phrase, "not localized");
                break;
            default:
                break;
        }
    }


    public void ShowPlayer()
    {
        // Already shown portraits are not animated again, so consecutive phrases from one speaker
        // do not restart the tween. A portrait still sliding out has its bubble off already.
        if (playerBubble.gameObject.activeSelf)
        {
            return;
        }

        playerBubble.gameObject.SetActive(true);
        playerImage.gameObject.SetActive(true);

        var rect = playerImage.transform as RectTransform;
        // A hide tween still running would deactivate the portrait when it ends.
        rect.DOKill();

        Debug.Log("Player pos showing at " + -(rect.rect.width + 127));

        // Shown position is 127 minus the portrait width: a 200-wide portrait slides to x = -73.
        rect.DOAnchorPosX(-rect.rect.width + 127, ShowTime);
    }

    public void HidePlayer()
    {
        if (!playerImage.gameObject.active)
        {
            return;
        }

        playerBubble.gameObject.SetActive(false);

        var rect = playerImage.transform as RectTransform;

        Debug.Log("Player pos hiding at " + -(rect.rect.width));

        // Hiding slides the portrait to x = width, 200 for the same portrait, and deactivates it
        // when the slide ends; the bubble goes at once.
        rect.DOAnchorPosX(rect.rect.width, HideTime).OnComplete(() => { rect.gameObject.SetActive(false); });
    }

    public void ShowOhterSpeaker()
    {
        if (otherspeakerBubble.gameObject.activeSelf)
        {
            return;
        }

        otherspeakerBubble.gameObject.SetActive(true);
        otherSpeakerImage.gameObject.SetActive(true);

        var rect = otherSpeakerImage.transform as RectTransform;
        rect.DOKill();

        // Shown at minus half its width and hidden at minus its full width: a 300-wide portrait
        // rests at -150 and leaves to -300.
        rect.DOAnchorPosX(-rect.rect.width / 2, ShowTime);
    }

    public void HideOtherSpeaker()
    {
        if (!otherSpeakerImage.gameObject.active)
        {
            return;
        }

        otherspeakerBubble.gameObject.SetActive(false);
        var rect = otherSpeakerImage.transform as RectTransform;

        rect.DOAnchorPosX(-rect.rect.width, HideTime).OnComplete(() => { rect.gameObject.SetActive(false); });
    }


    public void HidePlayerImmediatly()
    {
        playerBubble.gameObject.SetActive(false);

        var rect = playerImage.transform as RectTransform;
        // Snaps to the same end state that HidePlayer's tween reaches, with no animation.
        rect.anchoredPosition = new Vector2(rect.rect.width, rect.anchoredPosition.y);
        playerImage.gameObject.SetActive(false);
    }

    public void HideOtherSpeakerImmediatly()
    {
        otherspeakerBubble.gameObject.SetActive(false);

        var rect = otherSpeakerImage.transform as RectTransform;
        rect.anchoredPosition = new Vector2(-rect.rect.width, rect.anchoredPosition.y);
        otherSpeakerImage.gameObject.SetActive(false);
    }

    public void OnContinueButtonPress()
    {
        phraseIndex++;
        if (phraseIndex < currentDialog.phrases.Count)
        {
            ShowPhrase(currentDialog.phrases[phraseIndex]);
        }
        else
        {
            // Both bubbles go off at once, so the next PlayDialog finds them inactive and animates
            // its first speaker in.
            HideOtherSpeakerImmediatly();
            HidePlayerImmediatly();
            gameObject.SetActive(false);
        }
    }
}
