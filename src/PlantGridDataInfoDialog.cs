/*
 * Read-only detail dialog: OnLoad takes a GridItem and puts the plant detail prefab for plants, or
 * the simple prefab for any other type, into the container. It initializes that prefab with no
 * owner dialog.
 */
using SYVORIX.UIFrame;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class PlantGridDataInfoDialog : AY_DialogView
{
    //物体预制
    public GameObject plantPrefab;
    public GameObject simplePrefab;

    public Transform container;
    //预览cell
    GridItem gridItem;

    BaseGridDetailItem curItem;

    bool needShowTime = false;
    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        gridItem = args as GridItem;
        if (gridItem == null)
        {
            return;
        }

        BaseGridData gridData = gridItem.gridData;
        BaseGridInfo gridInfo = gridItem.gridInfo;

        GameObject targetPrefab = GetPrefab(gridInfo.type);
        GameObject ins = CommonUtils.CreateObject(targetPrefab, container);
        BaseGridDetailItem itemIns = ins.GetComponent<BaseGridDetailItem>();
        // The owner argument is null here, whereas MultipleGridDataInfoDialog passes itself.
        itemIns.Init(gridItem, null);
        // Only plants set this flag, which Update checks first.
        needShowTime = gridInfo.type == GridType.Plant;
    }

    void Update()
    {
        if (!needShowTime)
        {
            return;
        }
        if (gridItem == null)
        {
            return;
        }
    }

    GameObject GetPrefab(GridType gridType)
    {
        switch (gridType)
        {
            case GridType.Plant:
                return plantPrefab;
            default:
                return simplePrefab;
        }
    }
}
