/*
 * Runs the crate-opening panel. The slots show the player's crates, and a click selects one.
 * Opening it fills a row of roulette items with rolls from that crate and scrolls them with a
 * slowing coroutine. The item that stops third from the left is granted, then a highlight plays.
 * The crate list comes from PlayerRewards and is redrawn whenever its chest-removal event fires.
 * State shared across these steps is selectedReward, spinCoroutine and isSpinning: spinCoroutine
 * blocks new selections from the start of a spin until EndSpinning, and isSpinning gates the open
 * button and tells OnDisable whether a grant is still owed.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

public class AllRewardsDisplayer : MonoBehaviour
{
    /// <summary>
    /// Raised once per crate opened through Spin, reaching the plot and quest controllers
    /// subscribed in Awake.
    /// </summary>
    private event EventHandler onOpenCrate;

    public Transform rewardsContainer;
    public SpriteAtlasContainer atlases;
    public PlotQuestsSO plotQuestsSO;

    private ShoppingManager shoppingManager;

    [Header("Animation Things")]
    public Transform rouletteItemsContainer;
    public Button openCrateButton;
    public Button openWithAdButton;
    public Button openNextButton;

    public ItemsStorage itemsStorage;

    public AppodealManager appodealManager;
    public ItemsInCrateDisplayer itemsInCrateDisplayer;
    public GameObject shinigPrefab;

    /// <summary>
    /// Slots in child order; slot i shows the i-th entry of playerRewards.rewards.
    /// </summary>
    private List<RewardDisplayer> displayers;
    /// <summary>
    /// In spin list
    /// </summary>
    private List<ItemInRewardDisplayer> spinList;

    private RewardDisplayer selectedReward;
    /// <summary>
    /// Non-null from the start of a spin until EndSpinning or OnDisable; OnClick refuses new
    /// selections while it is set.
    /// </summary>
    private Coroutine spinCoroutine;

    private PlayerRewards playerRewards;
    /// <summary>
    /// Set by Spinner while items scroll; it disables the open button and makes OnDisable grant the
    /// prize on early close.
    /// </summary>
    bool isSpinning;

    private void Awake()
    {
        playerRewards = plotQuestsSO.plotController.GetComponent<PlayerRewards>();
        onOpenCrate += plotQuestsSO.plotController.GetComponent<PlotController>().OnEventCall;
        onOpenCrate += plotQuestsSO.plotController.GetComponent<PlayerQuestsController>().OnEventCall;

        // Any removal of a crate redraws every slot, since the slot-to-crate mapping is by list
        // position.
        playerRewards.onChestRemvoe += OnRewardsSizeChange;

        // The list order is the order Spinner recycles items in, until GetReward re-sorts it by
        // screen position.
        spinList = rouletteItemsContainer.GetComponentsInChildren<ItemInRewardDisplayer>().ToList();
        for (int i = 0; i < spinList.Count; i++)
        {
            spinList[i].getSprite += GetItemSprite;
        }

        // Each slot reports clicks and press/release and asks this class for its crate sprite.
        displayers = rewardsContainer.GetComponentsInChildren<RewardDisplayer>().ToList();
        for (int i = 0; i < displayers.Count; i++)
        {
            displayers[i].onClick += OnClick;
            displayers[i].getBoxSprite += GetBoxSprite;
            displayers[i].onPointerUpDown += OnCrateDisplay;
        }

        SetDisplays();

        // The shopping manager, used only when granting a prize, is looked up on the object tagged
        // GameManager.
        shoppingManager = GameObject.FindGameObjectWithTag("GameManager").transform.GetComponent<ShoppingManager>();
    }

    public void OnEnable()
    {
        // Reopening the panel clears any selection and leaves one disabled open button until a
        // crate is picked.
        isSpinning = false;

        if (selectedReward != null)
        {
            selectedReward.Dehighlight();
        }
        selectedReward = null;

        ActivateOneButton();
        SetButtonsInteraction();
    }

    public void SetDisplays()
    {
        List<RewardController> rewards = playerRewards.rewards;

        // Slots beyond the number of crates get a null reward, which RewardDisplayer draws as an
        // empty slot; crates beyond the number of slots are not shown. Example: 3 crates and 5
        // slots leave slots 3 and 4 empty.
        for (int i = 0; i < displayers.Count; i++)
        {
            displayers[i].Reward = null;
            if (i < rewards.Count)
            {
                displayers[i].Reward = rewards[i];
            }

            displayers[i].Display();
        }
    }

    public void OnRewardsSizeChange(object sender, EventArgs args)
    {
        SetDisplays();
    }

    public void OnClick(object sender, EventArgs args)
    {
        // Selection is frozen from the moment a spin starts until the highlight ends, so the crate
        // being opened cannot change underneath Spinner.
        if (spinCoroutine != null)
        {
            return;
        }

        if (selectedReward != null)
        {
            selectedReward.Dehighlight();
        }

        selectedReward = sender as RewardDisplayer;
        selectedReward.Highlight();

        ActivateOneButton();
        SetButtonsInteraction();
    }

    public void OnCrateDisplay(object sender, EventArgs args)
    {
        // Pressing a crate shows its contents popup over the slot; releasing fades it out.
        LongClickEventArgs argsCast = args as LongClickEventArgs;
        if (argsCast.pressed)
        {
            var rewDisplayer = sender as RewardDisplayer;

            itemsInCrateDisplayer.transform.position = rewDisplayer.transform.position;
            itemsInCrateDisplayer.ShowDisplayer();
            itemsInCrateDisplayer.DisplayCrateItems(rewDisplayer.Reward.reward);
        }
        else
        {
            itemsInCrateDisplayer.HideDisplayer();
        }
    }

    public Sprite GetBoxSprite(int id)
    {
        return atlases.GetBoxSprite(id);
    }

    public Sprite GetItemSprite(int id)
    {
        return atlases.GetItemSpriteById(id);
    }

    //Spin roulette
    public void Spin()
    {
        // Quest progress for one opened crate is reported first, then every roulette item gets its
        // own roll from the crate.
        onOpenCrate.Invoke(this, new QuestEventArgs(1, QuestType.OpenCrate));

        openCrateButton.interactable = false;

        for (int i = 0; i < spinList.Count; i++)
        {
            spinList[i].Display(selectedReward.Reward.reward.GetReward());
        }
        // StartCoroutine runs Spinner up to its first yield, so isSpinning is already true when
        // SetButtonsInteraction runs below and the open button stays disabled.
        spinCoroutine = StartCoroutine(Spinner());

        // The crate goes to RemoveReward only after the rolls are made from it; the slot is then
        // redrawn to show the change.
        playerRewards.RemoveReward(selectedReward.Reward);

        selectedReward.Display();
        SetButtonsInteraction();
    }

    public void OnWatchWithAdButtonClick()
    {
        appodealManager.LootBoxVideo();
    }

    public void AfterAdWached()
    {
        // Spins, then returns to the single-button layout that EndSpinning may have switched to
        // two buttons.
        Spin();

        ActivateOneButton();
        SetButtonsInteraction();
    }

    /// <summary>
    /// For Animator
    /// </summary>
    public void SpinWithAd()
    {
        // Same start as Spin, but no quest event is raised and no crate is passed to RemoveReward.
        openCrateButton.interactable = false;

        for (int i = 0; i < spinList.Count; i++)
        {
            spinList[i].Display(selectedReward.Reward.reward.GetReward());
        }
        spinCoroutine = StartCoroutine(Spinner());

        ActivateOneButton();

        SetButtonsInteraction();
    }

    public void SpinForFree()
    {

    }

    public IEnumerator Spinner()
    {
        isSpinning = true;

        // Speed falls by 0.1 each frame from 20.4, so the loop runs about 204 frames, and each
        // frame shifts every item left by speed × 0.1 × 10.5: about 21.3 units at first, shrinking
        // linearly to zero, roughly 2170 units in all.
        float size = -84; //Half of the size of item icon display box
        float speed = 20.4f;
        float scaler = 10.5f;
        float dt = 0.1f;
        int lessCounter = 0;
        float distance = 0;
        int itemsCount = spinList.Count;
        int index = 0;

        Vector3 right = new Vector3(1, 0, 0);

        while (speed > 0)
        {
            yield return new WaitForEndOfFrame();

            speed -= dt;

            // Only the item at index is checked, so at most one item is recycled per frame; once
            // past the left edge it goes last among its siblings with a fresh roll, and index
            // wraps, e.g. with 6 items from 5 back to 0.
            if (spinList[index].transform.GetComponent<RectTransform>().anchoredPosition.x <= size)
            {
                //Move index item to the end of the row - again.
                spinList[index].transform.SetSiblingIndex(spinList.Count - 1);
                //Get new sprite for obj.
                spinList[index].Display(selectedReward.Reward.reward.GetReward());

                index++;
                index %= itemsCount;

                Debug.Log(index + " " + spinList[index].name);

                lessCounter++;
            }

            for (int i = 0; i < spinList.Count; i++)
            {
                distance += (speed * dt) * scaler;
                spinList[i].transform.localPosition -= right * (speed * dt) * scaler;
            }
        }

        // The container's layout is recomputed at once so the positions GetReward sorts by are
        // current.
        LayoutRebuilder.ForceRebuildLayoutImmediate(rouletteItemsContainer as RectTransform);
        // Grant is done before the highlight, so the item is given even if the animation is
        // interrupted; the roulette has stopped, so closing the panel now gives nothing more.
        isSpinning = false;
        GetReward();
        HighlightWinningItem();
    }

    public void HighlightWinningItem()
    {
        // With 0.5 s per half pulse and 2 loops the pulse lasts 2 s, and the shine turns once over
        // the same 0.5 × 2 × 2 = 2 s before its OnKill destroys it.
        float bufferTime = 0.5f;
        float scaleFactor = 1.35f;
        int loops = 2;

        // spinList[2] is the third item from the left because GetReward has just sorted the list
        // by x.
        GameObject shinig = GameObject.Instantiate<GameObject>(shinigPrefab, spinList[2].transform);
        shinig.transform.SetSiblingIndex(0);

        Transform winnerImageTransform = spinList[2].ItemImage.transform;
        shinig.transform.DORotate(new Vector3(0, 0, 360), bufferTime * loops * 2, RotateMode.LocalAxisAdd).OnKill(() =>
        {
            GameObject.Destroy(shinig.gameObject);
        });

        Sequence seq = DOTween.Sequence();
        seq.Append(winnerImageTransform.DOScale(scaleFactor, bufferTime));
        seq.Append(winnerImageTransform.DOScale(1f, bufferTime));
        seq.SetLoops(loops);
        // Only the end of the pulse ends the spin, so the panel stays locked while it plays.
        seq.OnComplete(() =>
        {
            EndSpinning();
        });
    }

    public void EndSpinning()
    {
        Debug.Log("Ending");
        // Resetting the roulette items hides their images and removes the shine clone.
        ClearSpininigLine();
        isSpinning = false;
        SetButtonsInteraction();
        spinCoroutine = null;

        // Another crate of the same kind can be opened at once, or after an ad.
        if (selectedReward != null && selectedReward.Reward.count > 0)
            ActivateTwoButtons();
    }

    public void ClearSpininigLine()
    {
        for (int i = 0; i < spinList.Count; i++)
        {
            spinList[i].OnEnable();
        }
    }

    public void GetReward()
    {
        // Sorting by world x puts the items in screen order; the prize is whatever lands third.
        spinList = spinList.OrderBy(i => i.transform.position.x).ToList();

        var itemInStorage = itemsStorage.Items.FirstOrDefault(storageItem => storageItem.Id == spinList[2].reward.itemID);
        // Stackable when the item's slot type shares any bit with Inventory.StackableSlotType.
        var stackable = (itemInStorage.InventorySlotType & Inventory.StackableSlotType) != 0;

        shoppingManager.AddReward(itemInStorage.Name, stackable, spinList[2].reward.count);
    }

    public void ActivateOneButton()
    {
        openCrateButton.gameObject.SetActive(true);
        openWithAdButton.gameObject.SetActive(false);
        openNextButton.gameObject.SetActive(false);
    }

    public void ActivateTwoButtons()
    {
        openCrateButton.gameObject.SetActive(false);
        openWithAdButton.gameObject.SetActive(true);
        openNextButton.gameObject.SetActive(true);
    }

    public void SetButtonsInteraction()
    {
        // The open button works only for a selected crate with a count above zero and no spin in
        // progress.
        if (selectedReward == null || selectedReward.Reward.count == 0 || isSpinning)
        {
            openCrateButton.interactable = false;
        }
        else
        {
            openCrateButton.interactable = true;
        }
    }

    public void OnDisable()
    {
        // Closing the panel while the roulette still scrolls grants at once the item then sitting
        // third from the left.
        if (isSpinning)
        {
            GetReward();
        }

        isSpinning = false;
        // Clearing the handle lets OnClick accept selections again once the panel reopens.
        spinCoroutine = null;
    }
}
