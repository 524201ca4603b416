/*
 * Holds global game state in statics: scene state, language, load progress flags, and the lists of
 * panel effects and scrolling text messages. Assigning CurrentSceneState is not a plain store.
 * Entering the title picks day or night music from the saved title time. Entering the ending list
 * marks its statistics for refresh and requests music box 3. printErrorInfoBullet is how load
 * failures reach the screen, and MainGame draws and removes those entries.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameStatus
{
    private static SceneState currentSceneState = SceneState.loading;

    public static SceneState CurrentSceneState
    {
        get
        {
            return currentSceneState;
        }
        set
        {
            currentSceneState = value;
            if (currentSceneState == SceneState.title)
            {
                // A title time from 6 up to but not including 18 picks music box 2; anything else,
                // for example 18.0 or 5.9, picks box 1.
                if (GameSlot.titleDayNightTime >= 6f && GameSlot.titleDayNightTime < 18f)
                {
                    GameSound.NewMusicPage(2);
                }
                else
                {
                    GameSound.NewMusicPage(1);
                }
            }
            else if (currentSceneState == SceneState.endinglist)
            {
                COEndingList.statisticsChanged = true;
                GameSound.NewMusicPage(3);
            }
        }
    }
    public static SceneState PreviousSceneState { get; set; }

    /// <summary>
    /// LoadManager uses the enum name as the prefix of every file it loads, so the default reads
    /// files such as chinese_pack.txt.
    /// </summary>
    public static LanguageType currentLanguageType = LanguageType.chinese;

    public static bool canControl = false;


    public static bool hasLoadMapData = false;
    public static bool hasLoadLanguage = false;
    public static bool hasLoadSound = false;
    public static bool hasLoadSlotData = false;
    public static bool hasLoadDisplay = false;
    public static bool hasLoadAll = false;

    public static List<TextBullet> textBulletList = new List<TextBullet>();
    public static int currentTextBulletUid = 1;
    public static int textBulletSize = 24;

    public static List<ItemPanelEffect> itemPanelEffectList = new List<ItemPanelEffect>();

    public static List<SuperTextBullet> superTextBulletList = new List<SuperTextBullet>();

    public static List<Vector2Int> targetItemProgressList = new List<Vector2Int>();
    public static List<Vector2Int> targetBagEnergyList = new List<Vector2Int>();
    public static List<Vector2Int> targetBagExpList = new List<Vector2Int>();

    public static List<EconomyFlowEffect> economyFlowEffectList = new List<EconomyFlowEffect>();
    public static Vector3 bagLvUpReportPosition = new Vector3(210, -380, 0);

    public static Rect getBulletTextRect(int strlength)
    {
        if (textBulletList.Count == 0)
        {
            // The uid counter restarts at 1 whenever the queue is empty.
            currentTextBulletUid = 1;
            // The first message starts just past the right edge of the screen on the top row, with
            // a width of textBulletSize pixels per character.
            return new Rect(Screen.width + 40 * (textBulletList.Count) + Mathf.FloorToInt(textBulletList.Count / 20) * 800, 0, strlength * textBulletSize, textBulletSize);
        }
        // Each later message starts 40 pixels further right for every queued message, plus 800 for
        // each full group of 20. Its row is 36 pixels times the last message's uid mod 20. For
        // example, 5 queued with last uid 5 gives x = width + 200 and y = 180.
        return new Rect(Screen.width + 40 * (textBulletList.Count)  + Mathf.FloorToInt(textBulletList.Count / 20) * 800, 36 * (textBulletList[textBulletList.Count - 1].uid % 20), strlength * textBulletSize, textBulletSize);
    }

    public static void printErrorInfoBullet(string str1) {
        // Messages are black and move at 80, which MainGame applies as pixels per second by
        // multiplying speed by deltaTime.
        textBulletList.Add(new TextBullet(str1, getBulletTextRect(str1.Length),Color.black, 80f));
    }





}
