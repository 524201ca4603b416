/*
 * Parses one comma-separated story line into a sentence. The sentence carries part ids, dialogue
 * presentation fields, item put-in, get-out and case lists, two jump targets and a digit-coded set
 * of feature unlocks. MapStory fills sentenceOrderId and the isEndSentence and isEndOfKnot flags
 * after parsing. GetFirstMissionId reads the item lists and targets to drive bag changes and
 * branches. A malformed line sets errorId to 1 instead of throwing.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapStorySentence
{



    public int largePartId ;
    public int smallPartId;
    /// <summary>
    /// This value is not read from the line; MapStory.Load sets it to the 1-based position within
    /// the small part.
    /// </summary>
    public int sentenceOrderId;



    public int sentenceType;
    public int diaBoxType;
    public int waitMissionId;
    public float side;
    public int soundId;
    public int BGMId;

    public int endingId;

    public string diaBoxColorStr;
    public Color diaBoxColor;

    public string speakerFontColorStr;
    public Color speakerFontColor;

    public string sentenceFontColorStr;
    public Color sentenceFontColor;

    public string speaker;
    public string sentence;

    public int speed;
    public int msAfterSpeed;

    public string putInItemIdStr;
    public string putInItemLvStr;

    public string getOutItemIdStr;
    public string getOutItemLvStr;

    public string caseItemIdStr;
    public string caseItemLvStr;

    public int targetDayNightTime;

    /// <summary>
    /// Each decimal digit of functionOpenState controls features. The ones and tens digits are
    /// compared against 1 and 2, and the higher digits must equal exactly 2. Example: 21032 gives
    /// panel on and dissolve off (ones 2), both auto features on (tens 3), combine and crystal off
    /// (hundreds 0, thousands 1), and throw on (ten-thousands 2).
    /// </summary>
    public int functionOpenState;
    public bool IsOpenPanel
    {
        get
        {
            if(functionOpenState%10>1)
            {
                return true;
            }
            return false;
        }
    }
    public bool IsOpenDissolve
    {
        get
        {
            if (functionOpenState % 10 > 2)
            {
                return true;
            }
            return false;
        }
    }
    public bool IsOpenAutoForge
    {
        get
        {
            if (functionOpenState/10 % 10 > 1)
            {
                return true;
            }
            return false;
        }
    }
    public bool IsOpenAutoDissolve
    {
        get
        {
            if (functionOpenState / 10 % 10 > 2)
            {
                return true;
            }
            return false;
        }
    }
    public bool IsOpenCombine
    {
        get
        {
            if (functionOpenState / 100 % 10 == 2)
            {
                return true;
            }
            return false;
        }
    }
    public bool IsOpenCreateCrystal
    {
        get
        {
            if (functionOpenState / 1000 % 10 == 2)
            {
                return true;
            }
            return false;
        }
    }
    public bool IsOpenThrow
    {
        get
        {
            if (functionOpenState / 10000 % 10 == 2)
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Each list holds groups of ints, and id and level lists are matched by position.
    /// GetFirstMissionId uses only group 0 of the put-in and get-out lists, while the case lists
    /// are passed whole to the bag's any-group check.
    /// </summary>
    public List<List<int>> putInItemIdList = new List<List<int>>();
    public List<List<int>> putInItemLvList = new List<List<int>>();
    public List<List<int>> getOutItemIdList = new List<List<int>>();
    public List<List<int>> getOutItemLvList = new List<List<int>>();
    public List<List<int>> caseItemIdList = new List<List<int>>();
    public List<List<int>> caseItemLvList = new List<List<int>>();

    /// <summary>
    /// toPart[0] is taken when a case holds or a put-in item cannot be placed; toPart[1] is taken
    /// when a case does not hold.
    /// </summary>
    public Vector2Int[] toPart = new Vector2Int[2];

    public Vector2Int autoJumpTo = Vector2Int.zero;
    public bool canAutoJump = false;

    public int errorId;

    public bool isEndSentence = false;
    public bool isEndOfKnot = false;

    public MapStorySentence()
    {
        Init();
    }

    /// <summary>
    /// Resets the parsed fields. targetDayNightTime, functionOpenState, the end flags and the
    /// auto-jump fields are not touched and keep their field defaults.
    /// </summary>
    public void Init()
    {
        largePartId = 0;
        smallPartId = 0;
        sentenceType = 0;
        diaBoxType = 0;
        waitMissionId = 0;
        side = -1;
        soundId = 0;
        BGMId = 0;

        endingId = 0;

        diaBoxColorStr = "";
        diaBoxColor = Color.black;

        speakerFontColorStr = "";
        speakerFontColor = Color.black;

        sentenceFontColorStr = "";
        sentenceFontColor = Color.black;

        speaker = "";
        sentence = "";

        speed = 0;
        msAfterSpeed = 0;

        putInItemIdStr = "";
        putInItemLvStr = "";
        putInItemIdList.Clear();
        putInItemLvList.Clear();

        getOutItemIdStr = "";
        getOutItemLvStr = "";
        getOutItemIdList.Clear();
        getOutItemLvList.Clear();

        caseItemIdStr = "";
        caseItemLvStr = "";
        caseItemIdList.Clear();
        caseItemLvList.Clear();

        toPart[0] = new Vector2Int(0, 0);
        toPart[1] = new Vector2Int(0, 0);
    }

    public MapStorySentence(string dataStr)
    {
        Init();

        List<string> items = MyStrFunc.GetSplitStrByCSVFormat(dataStr);
        // A line needs at least 28 columns. Fewer columns, or a non-numeric value, throws into the
        // catch with errorId 1, keeping the fields parsed before the bad column.
        try
        {
            largePartId = int.Parse(items[0]);
            smallPartId = int.Parse(items[1]);
            sentenceType = int.Parse(items[2]);
            diaBoxType = int.Parse(items[3]);
            waitMissionId = int.Parse(items[4]);
            side = float.Parse(items[5]);
            soundId = int.Parse(items[6]);
            BGMId = int.Parse(items[7]);
            endingId = int.Parse(items[8]);
            diaBoxColorStr = items[9];
            // The success flag of the colour parse is not checked.
            ColorUtility.TryParseHtmlString(diaBoxColorStr, out diaBoxColor);
            speakerFontColorStr = items[10];
            ColorUtility.TryParseHtmlString(speakerFontColorStr, out speakerFontColor);

            sentenceFontColorStr = items[11];
            ColorUtility.TryParseHtmlString(sentenceFontColorStr, out sentenceFontColor);
            speaker = items[12];
            sentence = items[13];
            speed = int.Parse(items[14]);
            msAfterSpeed = int.Parse(items[15]);

            putInItemIdStr = items[16];
            putInItemLvStr = items[17];
            putInItemIdList = MyStrFunc.Get2DSplitIntListBy2Char(putInItemIdStr, '|', '&');
            putInItemLvList = MyStrFunc.Get2DSplitIntListBy2Char(putInItemLvStr, '|', '&');

            getOutItemIdStr = items[18];
            getOutItemLvStr = items[19];
            getOutItemIdList = MyStrFunc.Get2DSplitIntListBy2Char(getOutItemIdStr, '|', '&');
            getOutItemLvList = MyStrFunc.Get2DSplitIntListBy2Char(getOutItemLvStr, '|', '&');

            caseItemIdStr = items[20];
            caseItemLvStr = items[21];
            caseItemIdList = MyStrFunc.Get2DSplitIntListBy2Char(caseItemIdStr, '|', '&');
            caseItemLvList = MyStrFunc.Get2DSplitIntListBy2Char(caseItemLvStr, '|', '&');

            toPart[0] = new Vector2Int(int.Parse(items[22]), int.Parse(items[23]));
            toPart[1] = new Vector2Int(int.Parse(items[24]), int.Parse(items[25]));

            targetDayNightTime = int.Parse(items[26]);
            functionOpenState = int.Parse(items[27]);

            // A sentence whose case, get-out and put-in id lists all came back empty, and whose
            // first target has a positive large part, is marked to jump straight to toPart[0].
            if (caseItemIdList.Count==0&& getOutItemIdList.Count==0 && putInItemIdList.Count==0 && toPart[0].x>0)
            {
                canAutoJump = true;
                autoJumpTo = toPart [0];
            }

        }
        catch
        {
            errorId = 1;
            Debug.Log("wrong story sentence load");
            GameStatus.printErrorInfoBullet("wrong story sentence load");
        }

    }


    /// <summary>
    /// Logs the raw column strings rather than the parsed lists, and shows the put-in fields under
    /// throwIn labels.
    /// </summary>
    public void Output()
    {
        string debugStr = "";
        debugStr = debugStr + "largePartId = " + largePartId
        + ",smallPartId=" + smallPartId
        + ",sentenceType=" + sentenceType
        + ",diaBoxType = " + diaBoxType
        + ",waitMissionId=" + waitMissionId
        + ",side = " + side
        + ",soundId = " + soundId
        + ",BGMId = " + BGMId
        + ",endingId = " + endingId
        + ",diaBoxColorStr =" + diaBoxColorStr
        + ",speakerFontColorStr = " + speakerFontColorStr
        + ",sentenceFontColorStr = " + sentenceFontColorStr
        + ",speaker=" + speaker
        + ",sentence=" + sentence
        + ",speed=" + speed
        + ",msAfterSpeed=" + msAfterSpeed
        + ",throwInItemId=" + putInItemIdStr
        + ",throwInItemLv=" + putInItemLvStr
        + ",getOutItemId=" + getOutItemIdStr
        + ",getOutItemLv=" + getOutItemLvStr
        + ",caseItemId=" + caseItemIdStr
        + ",caseItemLv=" + caseItemLvStr
        + ",toPart[0]=" + toPart[0]
        + ",toPart[1]=" + toPart[1]
        + ",targetDayNightTime = " + targetDayNightTime
        + ",functionOpenState = " + functionOpenState;
        Debug.Log(debugStr);
    }

    /// <summary>
    /// Only a type-1 sentence with no item effects allows saving.
    /// </summary>
    public bool CanSave
    {
        get
        {
            if (sentenceType == 1)
            {
                if(putInItemIdList.Count==0 && getOutItemIdList.Count==0 && caseItemIdList.Count==0)
                {
                    return true;

                }
                return false;
            }
            return false;
        }
    }

    /// <summary>
    /// Types 1 and 4 allow pausing.
    /// </summary>
    public bool CanPause
    {
        get
        {
            if (sentenceType == 1 || sentenceType == 4)
            {
                return true;

            }
            return false;
        }
    }



}
