/*
 * Shows one shop entry's price and lock state for a fighter. SetPrice chooses which currency icon,
 * text and button sprite appear, and SetUnlocked swaps the purchase controls for the owned marker.
 * The two calls set separate objects, so they can be made in either order.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class ShopItem : MonoBehaviour
{
	public Sprite NormalSprite;

	public Sprite AdsSprite;

	public Text DisplayText;

	public Button BTN_UNLOCK;

	public SkeletonGraphic IMG_FIGHTER;

	public Text LBL_PRICE;

	public Image IMG_ZENIE;

	public Image IMG_DIAMOND;

	public GameObject OBJ_UNLOCKED;

	public GameObject OBJ_GOTOSTORE;

	public Text VIEWADS;

	[HideInInspector]
	public int fighterIndex;

	/// <summary>
	/// The currentAmong argument is shown only for DIRECT_ADS, as progress, so 2 and 5 give "View
	/// 2/5 Ads".
	/// </summary>
	public void SetPrice(CurrencyType type, int amount, int currentAmong)
	{
		// ADS and DIRECT_ADS match neither check, so both currency icons are hidden for ad prices.
		IMG_ZENIE.gameObject.SetActive(type == CurrencyType.ZENIE);
		IMG_DIAMOND.gameObject.SetActive(type == CurrencyType.DIAMOND);
		if (type == CurrencyType.ADS)
		{
			Vector3 localPosition = LBL_PRICE.transform.localPosition;
			localPosition.x = 19f;
			LBL_PRICE.transform.localPosition = localPosition;
			LBL_PRICE.gameObject.SetActive(value: false);
			VIEWADS.gameObject.SetActive(value: true);
			VIEWADS.text = $"View total {amount} Ads\nto unlock";
			BTN_UNLOCK.image.sprite = AdsSprite;
		}
		else if (type == CurrencyType.DIRECT_ADS)
		{
			Vector3 localPosition = LBL_PRICE.transform.localPosition;
			localPosition.x = 19f;
			LBL_PRICE.transform.localPosition = localPosition;
			LBL_PRICE.gameObject.SetActive(value: false);
			VIEWADS.gameObject.SetActive(value: true);
			VIEWADS.text = $"View {currentAmong}/{amount} Ads\nto unlock";
			BTN_UNLOCK.image.sprite = AdsSprite;
		}
		else
		{
			LBL_PRICE.gameObject.SetActive(value: true);
			VIEWADS.gameObject.SetActive(value: false);
			// Zenie and diamond prices share this label, so amount 300 shows "x300" beside
			// whichever icon is active.
			LBL_PRICE.text = $"x{amount}";
			BTN_UNLOCK.image.sprite = NormalSprite;
		}
	}

	/// <summary>
	/// True hides both the unlock button and the store object and shows the unlocked marker; false
	/// does the reverse.
	/// </summary>
	public void SetUnlocked(bool isUnlocked)
	{
		BTN_UNLOCK.gameObject.SetActive(!isUnlocked);
		OBJ_UNLOCKED.SetActive(isUnlocked);
		OBJ_GOTOSTORE.SetActive(!isUnlocked);
	}
}
