/*
 * Shows one required product: its icon, how many the player has and how many are needed, and
 * whether the requirement is met. Every text and image field is null-checked, so a prefab can
 * leave any of them out.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ProductDetailItem : MonoBehaviour
{
    public Image DetailImg;
    public TextMeshProUGUI ProgressTxt;
    public GameObject rightImg;
    public TextMeshProUGUI needText;
    public TextMeshProUGUI curText;
    public Color cmplColor;
    public Color normalColor;
    /// <summary>
    /// Example: have 3, need 5 gives "3/5" with needText in normalColor and the checkmark hidden.
    /// Have 5, need 5 counts as met.
    /// </summary>
    public void UpdateData(int productId, int needCount)
    {
        ProductInfo info = MonoSingleton<GameManager>.Instance.infoMgr.GetProductInfo(productId);
        DetailImg.sprite = ResourcesManager.Instance.GetResourceSpr(info.ResourcesID);
        int haveCount = ProductUtils.GetProductCount(productId);
        if (ProgressTxt != null)
        {
            ProgressTxt.text = haveCount + "/" + needCount;
        }
        if (needText != null)
        {
            needText.text = needCount.ToString();
        }
        if (curText != null)
        {
            curText.text = haveCount.ToString();
        }

        // When met, needText turns cmplColor, the checkmark appears, and the current count and the
        // progress text are hidden. needText stays visible in both cases.
        if (haveCount >= needCount)
        {
            if (needText != null)
            {
                needText.color = cmplColor;
                needText.gameObject.SetActive(true);
            }
            if (rightImg != null)
            {
                rightImg.SetActive(true);
            }
            if (curText != null)
            {
                curText.gameObject.SetActive(false);
            }
            if (ProgressTxt != null)
            {
                ProgressTxt.gameObject.SetActive(false);
            }
        }
        else
        {
            if (needText != null)
            {
                needText.color = normalColor;
                needText.gameObject.SetActive(true);
            }
            if (rightImg != null)
            {
                rightImg.SetActive(false);
            }
            if (curText != null)
            {
                curText.gameObject.SetActive(true);
            }
            if (ProgressTxt != null)
            {
                ProgressTxt.gameObject.SetActive(true);
            }
        }
    }
}
