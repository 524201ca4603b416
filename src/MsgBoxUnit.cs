/*
 * Empty component whose Start and Update do nothing.
 */
using System.Collections; // 使用列表
using UnityEngine;
using UnityEngine.UI;

public class MsgBoxUnit : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
} // end of class
