/*
 * Runs the endings-collection screen while the state is endinglist or endinglist_moreinfo. Each
 * frame it moves and culls bubbles, adds one bubble while there are fewer than six, spawns and
 * swims fish up to six, and rewrites the statistics text when the public static statisticsChanged
 * flag is raised. Fish data sits in three lists, fish, fishSpeed and fishLength, that share
 * indices, so every add and remove must touch all three together. Start caches the Text and Image
 * components used later.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class COEndingList : MonoBehaviour
{
    [SerializeField]
    private GameObject[] fishPrefab = new GameObject[3];
    private List<GameObject> fish = new List<GameObject>();
    private List<Vector3> fishSpeed = new List<Vector3>();
    private List<int> fishLength = new List<int>();
    private int fishSide = 1; //1为右游，2为左游

    [SerializeField]
    private GameObject bubblePrefab;
    /// <summary>
    /// This is the rise rate in units per second at scale 1; UpdateBubbleRemove multiplies it by
    /// the bubble's x scale.
    /// </summary>
    private float bubbleSpeed = 250;
    private List<GameObject> bubbleList = new List<GameObject>();
    [SerializeField]
    private GameObject backWater;
    public GameObject contentFrontLayer;
    public GameObject contentBackLayer;
    private Image backWaterImage;

    /// <summary>
    /// One-shot flag: it is cleared when consumed, so each raise rewrites the texts once.
    /// </summary>
    public static bool statisticsChanged = false;

    [SerializeField]
    private GameObject CompletePct;
    [SerializeField]
    private GameObject EndingCount;
    private Text CompletePctText;
    private Text EndingCountText;

    //详细数据的面板
    [SerializeField]
    private GameObject moreCompletePct;
    [SerializeField]
    private GameObject moreNormalEndingCount;
    [SerializeField]
    private GameObject moreEggEndingCount;
    [SerializeField]
    private GameObject moreBigEndingCount;
    [SerializeField]
    private GameObject moreDreamPoint;
    [SerializeField]
    private GameObject morePlayingTime;
    [SerializeField]
    private GameObject moreRoundPlayingTime;
    private Text moreCompletePctText;
    private Text moreNormalEndingCountText;
    private Text moreEggEndingCountText;
    private Text moreBigEndingCountText;
    private Text moreDreamPointText;
    private Text morePlayingTimeText;
    private Text moreRoundPlayingTimeText;

    // Start is called before the first frame update
    void Start()
    {
        backWaterImage = backWater.GetComponent<Image>();

        CompletePctText = CompletePct.GetComponent<Text>();
        EndingCountText = EndingCount.GetComponent<Text>();

        moreCompletePctText = moreCompletePct.GetComponent<Text>();
        moreNormalEndingCountText = moreNormalEndingCount.GetComponent<Text>();
        moreEggEndingCountText = moreEggEndingCount.GetComponent<Text>();
        moreBigEndingCountText = moreBigEndingCount.GetComponent<Text>();
        moreDreamPointText = moreDreamPoint.GetComponent<Text>();
        morePlayingTimeText = morePlayingTime.GetComponent<Text>();
        moreRoundPlayingTimeText = moreRoundPlayingTime.GetComponent<Text>();
        Debug.Log("fish length = " + fishPrefab[1].GetComponent<RectTransform>().sizeDelta.x);
    }

    // Update is called once per frame
    void Update()
    {
        if (GameStatus.CurrentSceneState == SceneState.endinglist || GameStatus.CurrentSceneState == SceneState.endinglist_moreinfo)
        {
            UpdateBubbleRemove();
            UpdateBubbleCreate();
            UpdateFishCreateAndMove();
            CheckStatisticsUpdate();
        }
    }

    void CheckStatisticsUpdate()
    {
        if (statisticsChanged)
        {
            statisticsChanged = false;
            //刷新数值

            CompletePctText.text = GameSlot.CompletePctStr;
            EndingCountText.text = GameSlot.EndingGotCountStr;


            moreCompletePctText.text = GameSlot.CompletePctStr;
            moreNormalEndingCountText.text = GameSlot.NormalEndingGotCount.ToString();
            moreEggEndingCountText.text = GameSlot.EggEndingGotCount.ToString();
            moreBigEndingCountText.text = GameSlot.BigEndingGotCount.ToString();
            moreDreamPointText.text = GameSlot.DreamPointGot.ToString();
            morePlayingTimeText.text = MyStrFunc.GetPlayTimeByFloat(GameSlot.totalPlayingTime);
            moreRoundPlayingTimeText.text = MyStrFunc.GetPlayTimeByFloat(GameSlot.currentRoundPlayingTime);
        }
    }

    void UpdateWaterLight()
    {
        float t = Mathf.Cos(Time.time * 2);
        backWaterImage.color = new Color(0.9f + t * 0.1f, 0.9f + t * 0.1f, 0.9f + t * 0.1f, 1);
    }

    void UpdateBubbleRemove()
    {
        // The loop runs backwards, so RemoveAt only shifts entries that have already been visited
        // this frame.
        for(int i = bubbleList.Count; i >= 1; i--)
        {
            // Bigger bubbles rise faster; a bubble at scale 0.5 climbs 125 units per second.
            bubbleList[i - 1].transform.localPosition += new Vector3(0, Time.deltaTime * bubbleSpeed * (bubbleList[i - 1].transform.localScale.x), 0);
            if (bubbleList[i - 1].transform.localPosition.y > 960)
            {
                Destroy(bubbleList[i - 1]);
                bubbleList[i - 1] = null;
                bubbleList.RemoveAt(i - 1);
            }
        }
    }

    void UpdateBubbleCreate()
    {
        // At most one bubble is added per frame while the list is below six. Each starts at the
        // bottom edge, y = -960, with an integer x from -230 to 229.
        if (bubbleList.Count < 6)
        {
            bubbleList.Add(Instantiate(bubblePrefab, contentFrontLayer.transform));
            bubbleList[bubbleList.Count - 1].transform.localPosition = new Vector3(Random.Range(-230, 230), -960, 0);
            float scale = Random.Range(0.3f, 1.3f);
            bubbleList[bubbleList.Count - 1].transform.localScale = new Vector3(scale, scale, 1);
        }
    }

    void UpdateFishCreateAndMove()
    {
        //生成
        if(fish.Count < 6)
        {
            // The integer overload excludes its upper bound, so kind is 0, 1 or 2 and indexes
            // fishPrefab.
            int kind = Random.Range(0, 3); //小，中，大
            fish.Add(Instantiate(fishPrefab[kind], contentBackLayer.transform));
            // The heading lies between 0 and π radians, so sin is never negative and every fish
            // drifts upward or level; 0 points right and π points left.
            float rotateAngle = Random.Range(0f, Mathf.PI);
            float scale = Random.Range(0.2f, 1f);
            fish[fish.Count - 1].transform.localScale = new Vector3(scale, scale, 1);
            fish[fish.Count - 1].transform.localRotation = Quaternion.Euler(0, 0, rotateAngle / Mathf.PI * 180);
            fish[fish.Count - 1].GetComponent<Image>().color = new Color(0.8f + Random.Range(0f, 0.2f), 0.8f + Random.Range(0f, 0.2f), 0.8f + Random.Range(0f, 0.2f));
            // Speed drops with kind and rises as scale shrinks. Kind 0 at scale 0.5 gives 250, and
            // kind 2 at scale 1 gives 75.
            float moveSpeed = (125 - 25 * kind) / scale;
            fishSpeed.Add(new Vector3(moveSpeed * Mathf.Cos(rotateAngle), moveSpeed * Mathf.Sin(rotateAngle), 0));
            // The scaled on-screen width is rounded and used to spawn and cull each fish just
            // outside the ±270 side edges.
            fishLength.Add(Mathf.RoundToInt(fish[fish.Count - 1].GetComponent<RectTransform>().sizeDelta.x * (scale)));
            // Right-leaning headings (below about 0.33π) start off the left edge, and left-leaning
            // ones (above 0.66π) start off the right edge. Steep headings start below the bottom
            // at x = -270·cos. At an angle of 0.4π that gives x ≈ -83, so a fish heading up and to
            // the right starts left of centre.
            if (rotateAngle < Mathf.PI * 0.33f)
            {
                fish[fish.Count - 1].transform.localPosition = new Vector3(-270 - fishLength[fish.Count - 1], Random.Range(-960, 480), 0);
            }
            else if (rotateAngle > Mathf.PI * 0.66f)
            {
                fish[fish.Count - 1].transform.localPosition = new Vector3(270 + fishLength[fish.Count - 1], Random.Range(-960, 480), 0);
            }
            else
            {
                fish[fish.Count - 1].transform.localPosition = new Vector3(-270 * Mathf.Cos(rotateAngle), -960 - fishLength[fish.Count - 1], 0);
            }
        }
        //更新位置，并出界后删掉
        for (int i = fish.Count; i >= 1; i--)
        {
            fish[i - 1].transform.localPosition += fishSpeed[i - 1] * Time.deltaTime;
            // A fish is culled past a side edge only when moving toward that edge, or above y =
            // 960. The direction test keeps a fish spawned just outside one edge from being culled
            // while it swims in.
            if (fish[i - 1].transform.localPosition.x < -270 - fishLength[i - 1] && fishSpeed[i - 1].x < 0
                || fish[i - 1].transform.localPosition.x > 270 + fishLength[i - 1] && fishSpeed[i - 1].x > 0
                || fish[i - 1].transform.localPosition.y > 960)
            {
                Destroy(fish[i - 1]);
                // The same index is removed from all three parallel lists, keeping them aligned.
                fish[i - 1] = null;
                fish.RemoveAt(i - 1);
                fishSpeed.RemoveAt(i - 1);
                fishLength.RemoveAt(i - 1);
            }
        }
    }

    /// <summary>
    /// Adds a burst of 13 bubbles in the lower band, y from -800 to -500, without checking the cap
    /// of six. Until enough of them rise off screen, the list stays at six or more and
    /// UpdateBubbleCreate adds none.
    /// </summary>
    public void CreateALotOfBubble()
    {
        for(int i = 1; i <= 13; i++)
        {
            bubbleList.Add(Instantiate(bubblePrefab, contentFrontLayer.transform));
            bubbleList[bubbleList.Count - 1].transform.localPosition = new Vector3(Random.Range(-230, 230), Random.Range(-800, -500), 0);
            float scale = Random.Range(0.3f, 1.3f);
            bubbleList[bubbleList.Count - 1].transform.localScale = new Vector3(scale, scale, 1);
        }
        
    }
}
