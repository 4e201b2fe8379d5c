using UnityEngine;
using DG.Tweening;

/// <summary>
/// Showing and hiding the chest of an opening: the fade sprite darkens the shop behind, the chest
/// grows in and then opens; after the skin is shown both go away and the shop is usable again.
/// </summary>
public partial class ChestOnShop
{
    /// <summary>
    /// Blocks the chest button and the shop's main buttons and touches until HideChestAfterOpen.
    /// </summary>
    private void ShowChest()
    {
        ChestButtonOnShop.Instance.isOpening = true;
        UI_Manager.MainButtonsInteractable(false);

        Color fadeColor = fadeSprite.color;
        fadeColor.a = 0f;
        fadeSprite.color = fadeColor;
        fadeSprite.gameObject.SetActive(true);
        fadeSprite.DOFade(1f, chestShowTime).SetEase(chestShowEase);

        mainChest.transform.localScale = Vector3.zero;
        mainChest.gameObject.SetActive(true);
        // Subscribed once the chest is on, so its state is built.
        EventsSubscribe();
        mainChest.transform.DOScale(1f, chestShowTime).SetEase(chestShowEase).OnComplete(OpenChestAfterShow);
    }

    private void HideChest()
    {
        fadeSprite.DOFade(0f, chestShowTime).SetEase(chestHideEase).OnComplete(FadeSetActive);
        mainChest.transform.DOScale(0f, chestShowTime).SetEase(chestHideEase).OnComplete(HideChestAfterOpen);
    }
}
