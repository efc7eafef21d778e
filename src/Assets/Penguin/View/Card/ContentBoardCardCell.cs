/*
 * Shows one card thumbnail in a scroll list and sends taps back to the list that owns the data.
 * The cell reads a CardContentThumbnail from its bound CellAdaptor and shows either a completed
 * mark or a progress text. RebindAdaptor switches the cell to a new adaptor: it turns off events
 * on the old one and registers OnRefreshCell so the adaptor can ask for a redraw. OnAwake builds
 * the SmallCard, and OnUpdateCell draws into it, so OnAwake must run before any update.
 */
using Jigbox.Components;
using Penguin.DM;
using Penguin.DM.Dbapi;
using static Penguin.DM.ContentBoardDM;
using Penguin.Extends;
using Penguin.Loader;
using Penguin.View.Common.Card;
using Penguin.View.Common.Scroll;
using System;
using UnityEngine;

namespace Penguin.View.Card
{
  public class ContentBoardCardCell : ViewBase, ICell, IRefreshEvent
  {
    [SerializeField]
    private GameObject cardImageObject;
    [SerializeField]
    private GameObject emptyImageObject;
    [SerializeField]
    private RectTransform cardContainer;
    [SerializeField]
    private SimpleButton button;
    [SerializeField]
    private LocalizedText progressText;
    [SerializeField]
    private GameObject completeImage;
    private SmallCard card;
    private CellAdaptor<CardContentThumbnail> adaptor;

    public void RebindAdaptor(IAdaptor adaptor)
    {
      if (this.adaptor != null)
        this.adaptor.SetCellEventEnabled(false);
      // A null adaptor shows the empty placeholder and returns early, so the previous adaptor
      // stays referenced but with its events switched off.
      cardImageObject.SetActive(adaptor != null);
      emptyImageObject.SetActive(adaptor == null);
      if (adaptor == null)
        return;
      // The adaptor must be a CellAdaptor<CardContentThumbnail>, because the "as" cast yields null
      // for any other type and the next line would then dereference it.
      this.adaptor = adaptor as CellAdaptor<CardContentThumbnail>;
      this.adaptor.SetCellEventEnabled(true);
      this.adaptor.UpdateCellRefreshEvent(OnRefreshCell);
    }

    public void OnUpdateCell()
    {
      if (adaptor == null)
        return;
      CardContentThumbnail valueObject = adaptor.ValueObject;
      card.SetCardImage(valueObject.Image);
      // The completed mark and the progress text are shown exclusively: only one is visible at a
      // time.
      completeImage.SetActive(valueObject.IsCompleted);
      progressText.gameObject.SetActive(!valueObject.IsCompleted);
      progressText.text = LocaleDM.GetText("card", "ui_View_Card_ContentBoardCardCell_1", valueObject.ProgressRate);
      // The GameObject is named after the card id, so card id 57 gives the object the name "57".
      gameObject.name = valueObject.CardId.ToString();
    }

    public void OnRefreshCell() => OnUpdateCell();

    protected override void OnAwake()
    {
      // The prefab is loaded synchronously and instantiated once for each cell, so every cell owns
      // its own SmallCard.
      GameObject gameObject = AssetLoader.Load<GameObject>(AssetPath.SmallCardPath);
      GameObject instance = UnityEngine.Object.Instantiate(gameObject);
      card = instance.GetComponent<SmallCard>();
      // Passing false keeps the card's local layout rather than its world position, and the card
      // is then sized to fill the container's sizeDelta.
      card.transform.SetParent(cardContainer, false);
      card.SetSize(cardContainer.sizeDelta);
      card.ShowFrameUi(false, true, false);
      card.SetAttributeSize(new Vector2(26f, 26f));
      card.ResizeAttributeContainer(Vector3.one);
      button.AddEvent(InputEventType.OnClick, OnClick);
    }

    private void OnClick()
    {
      // The select sound plays even when no adaptor is bound, but the click is forwarded only when
      // one is.
      SingletonMonoBehaviour<Sound>.Instance.Play(SoundDM.GetCueInfo(SoundEvent.CommonIdolCardSelect));
      if (adaptor == null)
        return;
      adaptor.InvokeClickEvent();
    }
  }
}
