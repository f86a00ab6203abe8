/*
 * Applies a sorting layer name and order from its fields to a Renderer, also in edit mode. It
 * keeps the order found at Start so SetLayerToDefault can restore it.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Renderer))]
public class RendererSorting : MonoBehaviour
{
    public Renderer Renderer;

    public string SortingLayer;

    public int SortingOrderInLayer;

    private int DefaultSortingOrder;

    void Start()
    {
        if (Renderer == null)
        {
            Init();
        }
        // Recorded again here so that a Renderer assigned in the Inspector also has its starting
        // order kept as the default.
        DefaultSortingOrder = Renderer.sortingOrder;
    }

    private void Init()
    {
        Renderer = GetComponent<Renderer>();
        DefaultSortingOrder = Renderer.sortingOrder;
    }

    public void SetLayer(int sortOrder,string layerName)
    {
        SortingOrderInLayer = sortOrder;
        SortingLayer = layerName;
        UpdateSortingLayer();
    }

    public void SetLayer(int sortOrder)
    {
        // Keeps the current SortingLayer string, which is still written to the Renderer.
        SortingOrderInLayer = sortOrder;
        UpdateSortingLayer();
    }

    public void SetLayerToDefault()
    {
        SortingOrderInLayer = DefaultSortingOrder;
        UpdateSortingLayer();
    }

    private void UpdateSortingLayer()
    {
        // Lets SetLayer run before Start has assigned Renderer.
        if (Renderer == null)
        {
            Init();
        }
        Renderer.sortingLayerName = SortingLayer;
        Renderer.sortingOrder = SortingOrderInLayer;
    }

    void LateUpdate()
    {
    }

}
