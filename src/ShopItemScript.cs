/*
 * Shop entry for an in-app product. The product id is built from the bundle id, the item type and
 * its value, and is used to show the store price on Start and to buy on click. A successful
 * purchase grants gold, or cubes plus balls, can switch ads off, refreshes the open displays and
 * saves. It then logs the sale to analytics when the receipt carries order and product ids.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using I2.Loc;
using DG.Tweening;

public class ShopItemScript : MonoBehaviour
{
	public Text m_textValue;
	public Text m_textPrice;
	public ShopType m_type;
	public int m_value;
	public int m_value2;
	public bool m_isNoAds = false;
	public GameObject m_imageNoAds;

	// Use this for initialization
	void Start () 
	{
		m_textValue.text = m_value.ToString ("N0");
		string id = string.Empty;
		if (m_type == ShopType.Gold) {
			// With gold type and value 1000, the id is the bundle id followed by ".gold1000"; any
			// other type leaves the id empty.
			id = string.Format("{0}.{1}{2}", Define.BundleId, "gold", m_value);
		}
		else if (m_type == ShopType.Cube) {
			id = string.Format("{0}.{1}{2}", Define.BundleId, "cube", m_value);
		}
		m_textPrice.text = UnityIap.Instance.GetProductPrice (id);
		// The no-ads badge is shown unless no-ads is already owned.
		if (m_imageNoAds != null) {
			m_imageNoAds.SetActive (true);
			if (Static.s_isNoAds && m_imageNoAds != null) {
				m_imageNoAds.SetActive (false);
			}
		}
	}

	public void OnClickBuyItem() {
		string id = string.Empty;
		if (m_type == ShopType.Gold) {
			id = string.Format("{0}.{1}{2}", Define.BundleId, "gold", m_value);
		}
		else if (m_type == ShopType.Cube) {
			id = string.Format("{0}.{1}{2}", Define.BundleId, "cube", m_value);
		}
		// Both values are set before the purchase starts, whatever its outcome.
		Static.s_playTime = Static.NowTime ();
		Static.s_isShownAds = true;
		Product product = UnityIap.Instance.GetProduct (id);
		UnityIap.Instance.BuyProductID (id, delegate(JSONObject result) {
			if (m_isNoAds) {
				Static.s_isNoAds = true;
				if (transform.parent.GetComponent<ItemParent> () != null){
					if (transform.parent.GetComponent<ItemParent> ().m_mainShop != null) {
						transform.parent.GetComponent<ItemParent> ().m_mainShop.DisableAdsImage ();
					}
					if (transform.parent.GetComponent<ItemParent> ().m_gameShop != null) {
						transform.parent.GetComponent<ItemParent> ().m_gameShop.DisableAdsImage ();
					}
				}
			}
			if (m_type == ShopType.Gold) {
				if (StageManager.Instance != null) {
					// The animation runs from the old total to the new one, so it must come before
					// the value is added below.
					DGSingleton<DGAnimation>.Instance.AnimateNumberUGUI (StageManager.Instance.ui.goldText, Static.s_goldCount, Static.s_goldCount + m_value, 1f, "N0");
					StageManager.Instance.ui.goldText.transform.DOPunchScale (new Vector3 (0.15f, 0.15f, 0.15f), 0.3f, 10, 1);
				}
				Static.s_goldCount += m_value;
				Static.SaveUserData ();
				if (TitleUI.Instance != null) {
					TitleUI.Instance.SetGoldText ();
				}
			}
			else if (m_type == ShopType.Cube) {
				Static.s_cubeCount += m_value;
				if (TitleUI.Instance != null) {
					TitleUI.Instance.SetGotchaBtn ();
				}
				// Cube packs also grant m_value2 balls through the life timer.
				LifeTimer.Instance.OnFillBalls(m_value2);
				Static.SaveUserData ();
			}
			if (GoogleAnalyticsV4.getInstance () != null) {
				string type = "Gold";
				if (m_type == ShopType.Gold) {
					type = "Gold";
				}
				else if (m_type == ShopType.Cube) {
					type = "Cube";
				}
				// The sale is logged only when the product metadata and the receipt's order and
				// product ids all exist. The price is the localized store price, and the quantity
				// is m_value.
				if (product != null
					&& product.metadata != null
					&& result ["json"] != null
					&& result ["json"] ["orderId"] != null
					&& result ["json"] ["productId"] != null) {
					GoogleAnalyticsV4.getInstance ().LogItem (new ItemHitBuilder ()
						.SetTransactionID (result ["json"] ["orderId"].str)
						.SetName (string.Format ("{0}{1}", type, m_value))
						.SetSKU (result ["json"] ["productId"].str)
						.SetCategory (type)
						.SetPrice ((double)product.metadata.localizedPrice)
						.SetQuantity (m_value)
						.SetCurrencyCode (product.metadata.isoCurrencyCode)
					);
				}
			}
		}, delegate {
		});
	}
}
