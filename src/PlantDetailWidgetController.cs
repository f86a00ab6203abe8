/*
 * Unity component that holds a public reference to a background RectTransform.
 */
using SYVORIX.UIFrame;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PlantDetailWidgetController : MonoBehaviour 
{
    public RectTransform bgRect;    
   
    void Start () 
	{
		
	}
	
	void Update () 
	{
		
	}

    public void Init(Vector2 size)
    {

    }
}
