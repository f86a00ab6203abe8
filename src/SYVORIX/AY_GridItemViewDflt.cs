/*
 * After the base commit, copies the item's caption into the child named Caption and its icon into
 * the child named Icon; Find looks only at direct children by name, and a missing child is
 * skipped.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SYVORIX
{
    /// <summary>
    /// AY_GridView的默认列表项：在子对象Caption上显示标题，在Icon上显示图标。
    /// </summary>
    public class AY_GridItemViewDflt : AY_GridView.AY_GridItemViewBase
    {
        protected override void OnCommitData(AY_GridView.GridItem item)
        {
            base.OnCommitData(item);

            Transform caption = transform.Find("Caption");
            if (caption != null)
            {
                caption.GetComponent<Text>().text = item.caption;
            }
            Transform icon = transform.Find("Icon");
            if (icon != null)
            {
                icon.GetComponent<Image>().sprite = item.icon;
            }
        }
    }
}
