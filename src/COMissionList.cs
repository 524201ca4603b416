/*
 * Shows the missions of GameSlot.toShowMissionList, one per line, on the mission panel whenever
 * missionListChanged is set, and a short notice for two seconds when a mission is completed
 * (missionCheckedToShow) or failed (missionFailedToShow). Each flag is cleared once shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class COMissionList : MonoBehaviour
{
    [SerializeField]
    private GameObject missionListText;
    [SerializeField]
    private GameObject missionNoticeText;
    private float noticeTime;

    // Update is called once per frame
    void Update()
    {
        if (GameSlot.missionListChanged)
        {
            missionListText.GetComponent<Text>().text = GameSlot.GetMissionListStr().Replace(";", "\n").TrimEnd('\n');
            GameSlot.missionListChanged = false;
        }
        if (GameSlot.missionCheckedToShow || GameSlot.missionFailedToShow)
        {
            missionNoticeText.GetComponent<Text>().text = GameSlot.missionCheckedToShow ? "任务完成" : "任务失败";
            noticeTime = 2f;
            GameSlot.missionCheckedToShow = false;
            GameSlot.missionFailedToShow = false;
        }
        if (noticeTime > 0)
        {
            noticeTime -= Time.deltaTime;
            if (noticeTime <= 0)
                missionNoticeText.GetComponent<Text>().text = "";
        }
    }
}
