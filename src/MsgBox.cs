/*
 * Holds the data for one queued message box. A normal box shows a title and content; its orderId
 * is appended to GameSlot.systemOrderFunctionList when confirmed, and 0 means it only informs. An
 * optional btnText names the second button, which runs orderId2 (0 is a plain cancel). A
 * chooseList box shows a speaker and one button per label, each running its own order id.
 */
using System.Collections.Generic;

public class MsgBox
{
    public MsgBoxType type;
    public string title;
    public string content;
    public int orderId;
    public string btnText;
    public int orderId2;
    public List<string> labels = new List<string>();
    public List<int> orderIds = new List<int>();

    public MsgBox(string title1, string content1, int orderId1)
    {
        type = MsgBoxType.normal;
        title = title1;
        content = content1;
        orderId = orderId1;
        btnText = "取消";
    }

    public MsgBox(string title1, string content1, int orderId1, string btnText1) : this(title1, content1, orderId1)
    {
        btnText = btnText1;
    }

    public MsgBox(string title1, string content1, int orderId1, string btnText1, int orderId21) : this(title1, content1, orderId1, btnText1)
    {
        orderId2 = orderId21;
    }

    public MsgBox(string speaker1, List<string> labels1, List<int> orderIds1)
    {
        type = MsgBoxType.chooseList;
        title = speaker1;
        content = "";
        labels = labels1;
        orderIds = orderIds1;
    }
}
