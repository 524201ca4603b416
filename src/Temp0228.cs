/*
 * Declares the ClearStoryKnotsType codes, and on each left-button release logs the screen mouse
 * position and tests it against the attached PolygonCollider2D.
 */
using UnityEngine;
public enum ClearStoryKnotsType { 
    newApp = 0,
    ClearAfterWrongData = 1,
    ManualClear = 2,
}


public class Temp0228 : MonoBehaviour
{
    void Start()
    {
	
    }

    void Update()
    {
        if (Input.GetMouseButtonUp(0)) {
            Debug.Log(Input.mousePosition);
            if (GetComponent<PolygonCollider2D>().OverlapPoint(Input.mousePosition))
            {
                print("点击到图片");
            }
        }
    }
}
