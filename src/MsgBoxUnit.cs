/*
 * Shows the first box queued in GameSlot.newMsgBoxList and keeps GameSlot.isMsgBoxOn and
 * isMsgBoxShowing set while it is on screen. ClickButton(n) appends the order id of button n to
 * GameSlot.systemOrderFunctionList (none for 0, which only closes) and moves on to the next box.
 */
using System.Collections; // 使用列表
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MsgBoxUnit : MonoBehaviour
{
    [SerializeField]
    private GameObject box;
    [SerializeField]
    private GameObject title;
    [SerializeField]
    private GameObject content;
    [SerializeField]
    private GameObject[] buttons = new GameObject[4];
    private List<int> buttonOrderIds = new List<int>();

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        ShowFirstBox();
    }

    void ShowFirstBox()
    {
        bool isOn = GameSlot.newMsgBoxList.Count > 0;
        GameSlot.isMsgBoxOn = isOn;
        GameSlot.isMsgBoxShowing = isOn;
        box.SetActive(isOn);
        if (!isOn)
            return;
        MsgBox mb = GameSlot.newMsgBoxList[0];
        title.GetComponent<Text>().text = mb.title;
        content.GetComponent<Text>().text = mb.content;
        List<string> labels = mb.labels;
        buttonOrderIds = mb.orderIds;
        if (mb.type == MsgBoxType.normal)
        {
            // An order id of 0 only informs, so the box offers a single button that closes it.
            labels = mb.orderId == 0 ? new List<string> { "确定" } : new List<string> { "确定", mb.btnText };
            buttonOrderIds = mb.orderId == 0 ? new List<int> { 0 } : new List<int> { mb.orderId, mb.orderId2 };
        }
        for (int i = 1; i <= buttons.Length; i++)
        {
            buttons[i - 1].SetActive(i <= labels.Count);
            if (i <= labels.Count)
                buttons[i - 1].GetComponent<Text>().text = labels[i - 1];
        }
    }

    /// <summary>
    /// Runs button n (from 1) of the box on screen; a number without a button does nothing.
    /// </summary>
    public void ClickButton(int n)
    {
        if (!box.activeSelf || GameSlot.newMsgBoxList.Count == 0 || n < 1 || n > buttonOrderIds.Count)
            return;
        if (buttonOrderIds[n - 1] != 0)
            GameSlot.systemOrderFunctionList.Add(buttonOrderIds[n - 1]);
        GameSlot.newMsgBoxList.RemoveAt(0);
        ShowFirstBox();
    }
} // end of class
