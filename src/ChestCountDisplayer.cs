/*
 * Shows the player's crate count as a badge, hidden at zero; OnEnable makes PlayerRewards raise
 * its chest event so the badge is current on show.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChestCountDisplayer : MonoBehaviour
{
    public PlotQuestsSO plotSO;
    public Text countText;

    private PlayerRewards playerRewards;

    private void Awake()
    {
        playerRewards = plotSO.plotController.GetComponent<PlayerRewards>();
        // The subscription stays while the object is inactive, so a later event with a nonzero
        // count reactivates it.
        playerRewards.onChestRemvoe += Show;
    }

    public void OnEnable()
    { 
        playerRewards.OnChestRemove();
    }

    public void Show(object sender, System.EventArgs args)
    {
        var argsCast = args as ChestCountEventArgs;

        if (argsCast.count == 0)
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
            countText.text = argsCast.count.ToString();
        }
    }
}
