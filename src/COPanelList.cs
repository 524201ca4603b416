/*
 * Drives every screen of the game from one MonoBehaviour. Start caches components, lays out the
 * 16-cell bag and hides the panels. Update waits for all GameStatus load flags, then dispatches
 * per-frame work by GameStatus.CurrentSceneState. Gameplay data lives in the static GameSlot and
 * its dataBag, whose four parallel lists (itemId, itemLv, itemProgress, itemPosition) every bag
 * operation here edits together before refreshing the matching ItemIconUnit. Other code talks to
 * this class by appending numeric commands to GameSlot.systemOrderFunctionList, which
 * CheckSystemOrderList drains one per frame. Screen changes run as coroutines started by name, so
 * each opener first stops its own coroutine and its counterpart, and each coroutine snaps objects
 * to exact end values after its timed lerp.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class COPanelList : MonoBehaviour
{
    /// <summary>
    /// Root of the title screen; Update and the transition coroutines show or hide it by setting
    /// its x scale to 1 or 0 rather than deactivating it.
    /// </summary>
    [SerializeField]
    private GameObject title;
    [SerializeField]
    private GameObject playing;
    /// <summary>
    /// Full-screen fade layer. The curtain coroutines raise it to scale 1 and drive imageCurtain's
    /// alpha, then collapse it to x scale 0 when done, so it only blocks input during a transition.
    /// </summary>
    [SerializeField]
    private GameObject curtain;
    private Image imageCurtain;
    [SerializeField]
    private GameObject btn_newGame;
    private Vector3 btn_newGame_startPosition;
    [SerializeField]
    private GameObject title_total_layer;

    /// <summary>
    /// Dark backdrop of the pause menu; starts collapsed and transparent and is faded by
    /// PausePlayingCR and ExitPausePlayingCR.
    /// </summary>
    [SerializeField]
    private GameObject pauseBack;
    private Image pauseBackImage;
    [SerializeField]
    private GameObject defaultReadSpeedStr;
    private Text defaultReadSpeedStrText;
    [SerializeField]
    private GameObject btnReadMode;
    private Text btnReadModeText;
    [SerializeField]
    private GameObject saveLoadExitBtn;
    [SerializeField]
    private GameObject saveLoadTitle;
    private Vector3 saveLoadTitleStartPosition;
    private Vector3 saveLoadTitleEndPosition;
    [SerializeField]
    private GameObject saveLoadTitleStr;
    private Text saveLoadTitleStrText;
    /// <summary>
    /// Eight save/load slot buttons, indexed 0–7 to match the slot ids passed to
    /// TrySaveOrLoadInSlot and GetSlotBriefStr.
    /// </summary>
    [SerializeField]
    private GameObject[] btnSaveLoadSlot = new GameObject[8];
    /// <summary>
    /// Per-slot animation endpoints computed in Start. Load positions come from the scene layout,
    /// and save positions are the same points raised 50 units.
    /// </summary>
    private Vector3[] btnSaveSlotStartPosition=new Vector3[8];
    private Vector3[] btnSaveSlotEndPosition = new Vector3[8];
    private Vector3[] btnLoadSlotStartPosition = new Vector3[8];
    private Vector3[] btnLoadSlotEndPosition = new Vector3[8];
    [SerializeField]
    private GameObject[] btnSaveLoadSlotBrief=new GameObject[8];
    private Text[] btnSaveLoadSlotBriefText = new Text[8];

    [SerializeField]
    private GameObject historySentenceLayer;
    [SerializeField]
    private GameObject historySentencePara;
    private Text historySentenceParaText;
    [SerializeField]
    private GameObject appVersionInHistoryLayer;
    private Text appVersionInHistoryLayerText;
    /// <summary>
    /// Offset the history window grows out of and shrinks back into; opening lerps from here to the
    /// origin.
    /// </summary>
    private Vector3 targetHistorySentenceWindowsPosition = new Vector3(0f, 320f, 0f);

    [SerializeField]
    private GameObject authorInfoTitle;
    [SerializeField]
    private GameObject otherAuthorInfo;
    [SerializeField]
    private GameObject btn_closeAuthorInfo;
    [SerializeField]
    private GameObject thankAuthorPanel;
    /// <summary>
    /// Three main credit entries with inspector-set start, in and out poses. Opening sets the start
    /// rotation and moves them to the in positions; only closing changes rotation, toward the out
    /// values.
    /// </summary>
    [SerializeField]
    private GameObject[] mainAuthor = new GameObject[3];
    [SerializeField]
    private Vector3[] mainAuthorStartPosition = new Vector3[3];
    [SerializeField]
    private Vector3[] mainAuthorStartRotation = new Vector3[3];
    [SerializeField]
    private Vector3[] mainAuthorTargetPositionIn = new Vector3[3];
    [SerializeField]
    private Vector3[] mainAuthorTargetPositionOut = new Vector3[3];

    [SerializeField]
    private Vector3[] mainAuthorTargetRotationIn = new Vector3[3];

    [SerializeField]
    private Vector3[] mainAuthorTargetRotationOut = new Vector3[3];



    [SerializeField]
    private GameObject versionStr;
    private Text versionStrText;
    /// <summary>
    /// On open the credits title slides down from y 530 to 450 and the other-credits block rises
    /// from y -700 to -360; closing reverses both.
    /// </summary>
    private Vector3 authorInfoTitleStartPosition = new Vector3(0f, 530f, 0f);
    private Vector3 authorInfoTitleTargetPosition = new Vector3(0f, 450f, 0f);
    private Vector3 otherAuthorInfoStartPosition = new Vector3(0f, -700f, 0f);
    private Vector3 otherAuthorInfoTargetPosition = new Vector3(0f, -360f, 0f);

    [SerializeField]
    private GameObject endingList;
    [SerializeField]
    private GameObject endingListTitle;
    [SerializeField]
    private GameObject endingListExitBtn;

    [SerializeField]
    private GameObject endingListMoreInfo;
    /// <summary>
    /// Point the ending statistics panel grows out of and shrinks back into.
    /// </summary>
    private Vector3 endingListMoreInfoStartPosition = new Vector3(-185.0f, 343.0f, 0f);

    [SerializeField]
    private GameObject bagCellBoard;
    [SerializeField]
    private GameObject bagCellBoardIconLayer;
    [SerializeField]
    private Texture2D[] itemTextures = new Texture2D[9];
    [SerializeField]
    private GameObject itemPrefab;    
    /// <summary>
    /// One icon object per bag cell, created in Start. The index is position id − 1, with ids 1–4
    /// on the top row and 13–16 on the bottom.
    /// </summary>
    private GameObject[] itemList = new GameObject[16];
    private ItemIconUnit[] itemIconUnitList = new ItemIconUnit[16];
    [SerializeField]
    private GameObject panelLockHint;
    [SerializeField]
    private GameObject readRushHint;
    private Text readRushHintText;

    [SerializeField]
    private Vector3 bagExitPosition;

    /// <summary>
    /// Gesture state kept between frames by CheckBagCellClick. A press stores the start cell and
    /// screen point, and the release compares against them.
    /// </summary>
    private int startPositionId;
    private int endPositionId;
    private bool hasClickDown = false;
    private Vector3 startPosition;
    private Vector3 endPosition;
    /// <summary>
    /// Local centre of each cell, filled in Start. Ids 1–4 sit at y 90 and 13–16 at y -270, with
    /// columns at x -180, -60, 60 and 180. Used to anchor level-up text, auto-forge labels, exp
    /// particles and the info panel's grow/shrink point.
    /// </summary>
    private Vector3[] cellCenterPosition = new Vector3[16];
    [SerializeField]
    private GameObject dragHint;
    private Text dragHintText;

    [SerializeField]
    private GameObject missionCountDownArea;
    [SerializeField]
    private GameObject missionCountDownBar;
    [SerializeField]
    private GameObject itemInfoPanel;
    [SerializeField]
    private GameObject infoPanel;
    [SerializeField]
    private GameObject btnForgePanel;
    [SerializeField]
    private GameObject btnDissolvePanel;
    [SerializeField]
    private GameObject btnAutoForgePanel;
    [SerializeField]
    private GameObject btnAutoDissolvePanel;
    [SerializeField]
    private GameObject btnForgePanelPic;
    [SerializeField]
    private GameObject btnDissolvePanelPic;
    [SerializeField]
    private GameObject btnAutoForgePanelPic;
    [SerializeField]
    private GameObject btnAutoDissolvePanelPic;
    [SerializeField]
    private GameObject btnAutoForgeToEndPanelPic;
    [SerializeField]
    private GameObject btnAutoDissolveToEndPanelPic;
    [SerializeField]
    private GameObject itemName;
    [SerializeField]
    private GameObject itemLevel;
    [SerializeField]
    private GameObject itemDesc;
    [SerializeField]
    private GameObject itemEnergy;
    [SerializeField]
    private GameObject itemProgressBar;
    [SerializeField]
    private GameObject itemProgressValue;
    [SerializeField]
    private GameObject itemInfoPanelExitBtn;

    /// <summary>
    /// Lerp rate per second for the info panel and its buttons; each frame it is multiplied by
    /// Time.deltaTime to form the lerp factor.
    /// </summary>
    [SerializeField]
    private float info_panel_trans_speed1 = 5.0f;
    /// <summary>
    /// Base lerp rate for the progress, energy and exp bars. CheckNumAndBarChange multiplies it by
    /// the queue length so a backlog of targets drains faster.
    /// </summary>
    [SerializeField]
    private float bar_trans_speed = 5.0f;

    private Text itemNameText;
    private Text itemLevelText;
    private Text itemDescText;
    private Text itemEnergyText;
    private Text itemProgressValueText;
    [SerializeField]
    private GameObject bagEnergyBar;
    [SerializeField]
    private GameObject bagEnergyValue;
    [SerializeField]
    private GameObject bagExpBar;
    [SerializeField]
    private GameObject bagExpValue;
    [SerializeField]
    private GameObject bagLv;
    /// <summary>
    /// Four floating labels, one per auto-forge kind 1–4 in AutoForge. A label parked at x 999 sits
    /// off the board, meaning that kind has nothing to do.
    /// </summary>
    [SerializeField]
    private GameObject[] autoForgeTitle = new GameObject[4];
    private Text[] autoForgeTitleText = new Text[4];

    private int currentBagEnergyValue;
    private int currentBagExpValue;

    private Text bagEnergyText;
    private Text bagExpText;
    private Text bagLvText;

    /// <summary>
    /// Local positions where SuperTextBullet messages spawn for forge results, errors, energy and
    /// exp gains, and level reports.
    /// </summary>
    [SerializeField]
    private Vector3 forgeResultPosition;   
    [SerializeField]
    private Vector3 forgeErrorPosition;
    [SerializeField]
    private Vector3 energyGotResultPosition;
    [SerializeField]
    private Vector3 expGotResultPosition;
    [SerializeField]
    private Vector3 itemLvUpReportPosition;    
    [SerializeField]
    private Vector3 bagLvUpReportPosition;    
    /// <summary>
    /// Start point of every exp particle made by AddExpFlowEffect.
    /// </summary>
    [SerializeField]
    private Vector3 expGotFlowStartPosition;
    /// <summary>
    /// Hand-off from PotionGenerate to CreatePotion: the target cell id and the level of the potion
    /// to insert. They keep the last values set.
    /// </summary>
    private int potionCreatePosition = 0;
    private int potionCreateLv = 0;
    [SerializeField]
    private GameObject storyParagraphBackBack;
    [SerializeField]
    private GameObject storyParagraphBackLayer;
    /// <summary>
    /// Current story backdrop instance. StoryParagraphAnimationCRFull destroys it and instantiates
    /// the prefab chosen by the sentence's diaBoxType.
    /// </summary>
    private GameObject storyParaBack;
    [SerializeField]
    private GameObject[] storyParaBackPrefab = new GameObject[3];
    [SerializeField]
    private GameObject storyAccHint;

    [SerializeField]
    private GameObject storyParagraphStr;
    [SerializeField]
    private GameObject storyParagraphTitleStr;
    private Text storyParagraphStrText;
    private Text storyParagraphTitleStrText;
    private Color storyParagraphTextColor = new Color(0.1f, 0.1f, 0.1f, 1.0f);
    [SerializeField]
    private GameObject storyParaExitBtn;
    /// <summary>
    /// Duration in seconds of the info panel open and close animations.
    /// </summary>
    [SerializeField]
    private float transTime = 0.6f;

    [SerializeField]
    private GameObject playingPanelMission;
    [SerializeField]
    private GameObject playingPanelItemCell;
    [SerializeField]
    private GameObject playingPanelBagInfo;
    [SerializeField]
    private GameObject playingPanelPausePanel;
    /// <summary>
    /// Every leaf spawned by the two leaf curtains is appended here, 170 per run.
    /// </summary>
    private List<GameObject> leavesInTitle = new List<GameObject>();
    [SerializeField]
    private GameObject[] leaf = new GameObject[2];

    /// <summary>
    /// Same end pose as the hard-coded zoom in newGameBtnStartCR: move to (-213, 372) and scale 1 +
    /// 0.8.
    /// </summary>
    private Vector3 titleMovePosition = new Vector3(- 213.0f,  372.0f, 0.0f);
    private Vector3 titleTargetScale = new Vector3(1.8f, 1.8f, 1.8f);

    /// <summary>
    /// Six pause-menu buttons. Index 0 stays in place and is where buttons 2–6 fold into when the
    /// menu is hidden.
    /// </summary>
    [SerializeField]
    private GameObject[] btnsPause = new GameObject[6];
    private Vector3[] btnsPausePosition = new Vector3[6];

    /// <summary>
    /// When false, Update skips story advance, mission checks and scripted item moves in playing
    /// state and runs AutoSave instead. The title and ending-list entries only start the first
    /// sentence when it is true.
    /// </summary>
    public bool isStoryModeOn = true;
    // Start is called before the first frame update
    void Start()
    {
        #region 瞬变画面，如转场黑幕、菜单栏等/Instant Appear Items, Such as Curtain, Menus
        // Components are looked up once here, and later code reads these cached references every
        // frame.
        imageCurtain = curtain.GetComponent<Image>();

        btn_newGame_startPosition = btn_newGame.transform.localPosition;
        readRushHintText = readRushHint.GetComponent<Text>();
        btnReadModeText = btnReadMode.GetComponent<Text>();
        // Save/load UI starts hidden: the exit button is at scale 0 and the title keeps its scene
        // position. Its open position is 120 units lower.
        saveLoadExitBtn.transform.localScale = Vector3.zero;
        saveLoadTitleStartPosition = saveLoadTitle.transform.localPosition;
        saveLoadTitleEndPosition = saveLoadTitleStartPosition - new Vector3(0f, 120.0f, 0f);
        saveLoadTitleStrText = saveLoadTitleStr.GetComponent<Text>();
        // For each of the 8 slots, load mode slides from the scene position to x 0 on the same
        // row, and save mode uses the same path 50 units higher. E.g. a slot placed at (400, -100)
        // loads to (0, -100) and saves from (400, -50) to (0, -50).
        for (int i = 1; i <= 8; i++)
        {
            btnLoadSlotStartPosition[i - 1] = btnSaveLoadSlot[i - 1].transform.localPosition;
            btnLoadSlotEndPosition[i - 1] = new Vector3(0f, btnSaveLoadSlot[i - 1].transform.localPosition.y, 0f);
            btnSaveSlotStartPosition[i-1] = new Vector3(btnLoadSlotStartPosition[i-1].x, btnLoadSlotStartPosition[i-1].y+50f, 0f);
            btnSaveSlotEndPosition[i-1] = new Vector3(0f, btnLoadSlotStartPosition[i-1].y + 50f, 0f);
            btnSaveLoadSlotBriefText[i - 1] = btnSaveLoadSlotBrief[i - 1].GetComponent<Text>();
        }
        // Pause overlay starts collapsed and fully transparent; PausePlayingCR restores its scale
        // and fades it in.
        pauseBack.transform.localScale = Vector3.zero;
        pauseBackImage = pauseBack.GetComponent<Image>();
        pauseBackImage.color = new Color(0f, 0f, 0f, 0f);
        // Scene positions of the pause buttons are recorded before ResetPauseBtnsPosition stacks
        // buttons 2–6 onto button 1, because PausePlayingCR needs them as the unfold targets.
        for (int i = 1; i <= 6; i++)
        {
            btnsPausePosition[i - 1] = btnsPause[i - 1].transform.localPosition;
        }
        ResetPauseBtnsPosition();

        defaultReadSpeedStrText = defaultReadSpeedStr.GetComponent<Text>();
        // -386.4 is also the lowest y OpenHistorySentenceWindowCR allows for this paragraph.
        historySentencePara.transform.localPosition = new Vector3(-3.0f, -386.4f, 0f);
        historySentenceParaText=historySentencePara.GetComponent<Text>();
        appVersionInHistoryLayerText = appVersionInHistoryLayer.GetComponent<Text>();
        historySentenceLayer.transform.localScale = Vector3.zero;

        // Story backdrop layers are hidden by x scale 0. A first backdrop from prefab 0 is created
        // so StoryParagraphAnimationCRFull always has an instance to destroy.
        storyParagraphBackBack.transform.localScale = new Vector3(0.0f, 1.0f, 1.0f);
        storyParaBack = Instantiate(storyParaBackPrefab[0], storyParagraphBackLayer.transform);
        storyParagraphStrText = storyParagraphStr.GetComponent<Text>();
        storyParagraphTitleStrText = storyParagraphTitleStr.GetComponent<Text>();
        storyParagraphStrText.text = "";
        storyParagraphTitleStrText.text = "";
        storyParagraphBackLayer.transform.localScale = new Vector3(0.0f, 1.0f, 1.0f);

        // i is the row from the top and j the column, giving id = (i−1)·4 + j. E.g. i=2, j=3 is id
        // 7 at x = -180 + 2·120 = 60 and y = -150 + (3−2)·120 = -30. The Vector2 widens to a
        // Vector3 with z 0.
        for (int i = 1; i <= 4; i++)
        {
            for (int j = 1; j <= 4; j++)
            {
                cellCenterPosition[(i - 1) * 4 + j - 1] = new Vector2(-180 + (j - 1) * 120, -150 + (3 - i) * 120);
            }
        }
        itemNameText = itemName.GetComponent<Text>();
        itemLevelText = itemLevel.GetComponent<Text>();
        itemDescText = itemDesc.GetComponent<Text>();
        itemEnergyText = itemEnergy.GetComponent<Text>();
        itemProgressValueText = itemProgressValue.GetComponent<Text>();

        bagEnergyText = bagEnergyValue.GetComponent<Text>();
        bagExpText = bagExpValue.GetComponent<Text>();
        bagLvText = bagLv.GetComponent<Text>();

        // Auto-forge labels start parked at x 999, off the board, until AutoForge finds work for
        // them.
        for (int i = 1; i <= 4; i++)
        {
            autoForgeTitle[i - 1].transform.localPosition = new Vector3(999.0f, 0f, 0f);
            autoForgeTitleText[i - 1] = autoForgeTitle[i - 1].GetComponent<Text>();
        }
        // order1 is the column and order2 the row, both counted from 1. E.g. i=6 gives column 2,
        // row ceil(1.5)=2, name "item2-2" and local position (-60, 60). InitPositionId(i) ties the
        // icon to position id i, matching its index in itemIconUnitList.
        for (int i = 1; i <= 16; i++)
        {
            itemList[i - 1] = Instantiate(itemPrefab, bagCellBoardIconLayer.transform);
            int order1 = (i - 1) % 4 + 1;
            int order2 = Mathf.CeilToInt(i / 4.0f);
            itemList[i - 1].name = "item" + order2 + "-" + order1;
            itemList[i - 1].transform.localPosition = new Vector3(-300 + order1 * 120, 300 - order2 * 120, 0f);
            itemIconUnitList[i - 1] = itemList[i - 1].GetComponent<ItemIconUnit>();
            itemIconUnitList[i - 1].InitPositionId(i);
        }
        dragHintText = dragHint.GetComponent<Text>();

        // Bag readouts start with fixed text and empty bars. The first UpdateCurrentBagValue
        // queues real targets for CheckNumAndBarChange.
        bagEnergyText.text = "100/100";
        bagExpText.text = "0/50";
        bagEnergyBar.transform.localScale = new Vector3(0f, 1f, 1f);
        bagExpBar.transform.localScale = new Vector3(0f, 1f, 1f);

        versionStrText = versionStr.GetComponent<Text>();
        versionStrText.text = "版本号：" + Application.version;
        // Reports this component's part of loading; Update leaves the loading phase only once this
        // and the four other load flags are all set.
        GameStatus.hasLoadDisplay = true;
        #endregion
    }

    // Update is called once per frame
    void Update()
    {
        // Until every loader has reported, nothing else runs. On the first frame where all flags
        // are set, the title is shown and the playing layer hidden, once.
        if (!GameStatus.hasLoadAll)
        {
            if (GameStatus.hasLoadSlotData && GameStatus.hasLoadLanguage && GameStatus.hasLoadSound && GameStatus.hasLoadMapData && GameStatus.hasLoadDisplay)
            {
                GameStatus.hasLoadAll = true;
                GameStatus.CurrentSceneState = SceneState.title;
                title.transform.localScale = new Vector3(1f, 1f, 1f);
                playing.transform.localScale = new Vector3(0f, 1f, 1f);
            }
        }
        else
        {
            // Debug keys and queued commands are processed in every state once loading is done,
            // including title and menus.
            Cheat();
            CheckSystemOrderList();
            // Play time accrues only in the three in-game states, not in pause, menus or the
            // history window.
            if (GameStatus.CurrentSceneState == SceneState.playing|| GameStatus.CurrentSceneState == SceneState.playing_infopanel || GameStatus.CurrentSceneState == SceneState.playing_story)
            {
                GameSlot.totalPlayingTime += Time.deltaTime;
                GameSlot.currentRoundPlayingTime += Time.deltaTime;

                CheckUIHintDisplay();
                if (GameStatus.CurrentSceneState == SceneState.playing)
                {
                    EnergyRecover();
                    if (GameStatus.canControl)
                    {
                        CheckBagCellClick();
                    }

                    AutoForge();
                    PotionGenerate();
                    CheckNumAndBarChange();
                    // Story, missions and scripted item moves wait while a message box is open. In
                    // that case, or with story mode off, the auto-save timer runs instead.
                    if (isStoryModeOn && !GameSlot.IsMsgBoxOn)
                    {               
                        UpdateShowStorySpeak();
                        CheckMissionComplete();
                        CheckItemInAndOut();

                        CheckExitStoryParagraph();
                    }
                    else
                    {
                        AutoSave();
                    }
                }
                else if (GameStatus.CurrentSceneState == SceneState.playing_infopanel)
                {
                    
                    if (!isStoryModeOn)
                    {
                        AutoSave();
                    }
                    CheckNumAndBarChange();
                    CheckPanelBtnDisplay();

                }
                else if (GameStatus.CurrentSceneState == SceneState.playing_story)
                {
                    CheckNumAndBarChange();
                    UpdateShowStoryParagraph();
                    CheckEndingExitBtn();
                }
            }
        }
    }

    #region 系统操作/System Orders
    /// <summary>
    /// Runs each frame in playing state for auto-forge kinds 1–4, each strengthened by
    /// GetTotalAutoForge(i). Kind 1 targets the cell of the first bag entry, kind 2 the cell from
    /// GetLeastLevelId, kind 3 the one from GetLeastProgressId. Kind 4 feeds the potion and partner
    /// from GetFeedPotionGroup into each other. Each kind has its own timer in GameSlot.autoForgeCD
    /// and acts when it reaches 3, while its label bobs above the chosen cell.
    /// </summary>
    private void AutoForge()
    {
        for (int i = 1; i <= 4; i++)
        {
            int itemLevel = GameSlot.dataBag.GetTotalAutoForge(i);
            // A strength of 0 means the kind is inactive, so its label is parked off-board in the
            // else branch.
            if (itemLevel > 0)
            {
                int choosedPositionId=0;
                int choosedPositionId2 = 0;
                int isSuccess = 0;
                if (i == 1)
                {
                    // Kind 1 reads itemPosition[0], the cell of the entry first in the parallel
                    // lists.
                    choosedPositionId = GameSlot.dataBag.itemPosition[0];
                }
                else if (i == 2)
                {
                    choosedPositionId = GameSlot.dataBag.GetLeastLevelId();
                    // Id 0 means no candidate: the label is parked and the loop moves on to the
                    // next kind.
                    if (choosedPositionId == 0)
                    {
                        autoForgeTitle[1].transform.localPosition = new Vector3(999.0f, 0f, 0f);
                        continue;
                    }
                   
                }
                else if (i == 3)
                {
                    choosedPositionId = GameSlot.dataBag.GetLeastProgressId();
                    if (choosedPositionId == 0)
                    {
                        autoForgeTitle[2].transform.localPosition = new Vector3(999.0f, 0f, 0f);
                        continue;
                    }
                    
                }
                else if (i == 4)
                {
                    Vector2Int temp = GameSlot.dataBag.GetFeedPotionGroup();
                    choosedPositionId = temp.x;
                    choosedPositionId2 = temp.y;
                    // Kind 4 is last in the loop, so returning here only ends this frame's pass.
                    if (choosedPositionId == 0 || choosedPositionId2 == 0)
                    {
                        return;
                    }
                    
                }
                // The label floats 130 units above the cell centre and bobs ±6 units following
                // cos(4·time).
                autoForgeTitle[i - 1].transform.localPosition = cellCenterPosition[choosedPositionId - 1] + new Vector3(0.0f, 130.0f + Mathf.Cos(Time.time * 4f) * 6f, 0f);
                // Each frame the timer gains frame time plus a tenth of the read-rush power. At 60
                // fps with no rush it fires every 3 s. With rush power 0.5 each frame adds about
                // 0.0167 + 0.05, so it fires after about 45 frames.
                GameSlot.autoForgeCD[i - 1] += Time.deltaTime + GameSlot.RealReadRushPower * 0.1f;
                if (GameSlot.autoForgeCD[i - 1] >= 3.0f)
                {
                    // Subtracting 3 instead of zeroing keeps the surplus toward the next cycle.
                    GameSlot.autoForgeCD[i - 1] -= 3.0f;
                    if (i == 4)
                    {
                        print("potionId = " + choosedPositionId2+",pId="+ choosedPositionId);
                        // The potion cell (y of the pair) is consumed into the partner cell (x),
                        // which keeps its place.
                        CombineTwoItem(choosedPositionId2, choosedPositionId);
                    }
                    else
                    {
                        int itemId = GameSlot.dataBag.GetItemId(choosedPositionId);
                        int itemOrderId = GameSlot.dataBag.GetItemOrderId(choosedPositionId);
                        
                        // The target's level decides whether auto-forge may act. At the hard cap
                        // of 300, or the bag cap of bagLevel·10 (e.g. 50 at bag level 5), the
                        // label gains a full-level suffix and no progress is added.
                        int checkStopAutoForgeItemLv= GameSlot.dataBag.itemLv[itemOrderId - 1];
                        // Leaving playing and the info panel between timer ticks also stops this
                        // kind's hit.
                        if (GameStatus.CurrentSceneState != SceneState.playing_infopanel && GameStatus.CurrentSceneState != SceneState.playing)
                        {
                            return;
                        }
                        else if (checkStopAutoForgeItemLv >= 300)
                        {
                            autoForgeTitleText[i - 1].text = SentenceBank.pack.sentences["auto"].ToString() + "(" + SentenceBank.pack.sentences["fullLv"].ToString() + ")";
                            return;
                        }
                        else if (checkStopAutoForgeItemLv >= GameSlot.dataBag.bagLevel * 10)
                        {
                            autoForgeTitleText[i - 1].text = SentenceBank.pack.sentences["auto"].ToString() + "(" + SentenceBank.pack.sentences["fullLv"].ToString() + ")";

                            return;
                        }
                        else
                        {
                            autoForgeTitleText[i - 1].text = SentenceBank.pack.sentences["auto"].ToString();
                        }

                        // Auto mode: ItemAddProgress leaves energy unchanged and reports level-ups
                        // over the cell instead of the info panel.
                        ItemAddProgress(choosedPositionId, itemLevel, true, false);
                    }
                }
            }
            else
            {
                autoForgeTitle[i - 1].transform.localPosition = new Vector3(999.0f, 0f, 0f);
            }
        }
    }
    /// <summary>
    /// Every 10 timer units (frame time plus a tenth of rush power per frame) restores 5 energy
    /// plus GetTotalEnergyRecoverPlus. E.g. a bonus of 3 restores 8 per tick. BagAddEnergy both
    /// applies the change and shows it.
    /// </summary>
    private void EnergyRecover()
    {
        GameSlot.energyRecoverCD += Time.deltaTime + GameSlot.RealReadRushPower * 0.1f;
        if (GameSlot.energyRecoverCD >= 10f)
        {
            int recoverAmount = 5 + GameSlot.dataBag.GetTotalEnergyRecoverPlus();
            GameSlot.energyRecoverCD -= 10f;
            BagAddEnergy(recoverAmount);            
        }
    }
    /// <summary>
    /// Each level in the list from GetTotalPotionGenerateLv is one generator with a timer slot in
    /// GameSlot.potionGenerateCD at the same index. A generator of level L fires after 20 + L timer
    /// units, e.g. 25 for level 5. It then inserts a level-L potion (item id 10) into the first
    /// empty cell.
    /// </summary>
    private void PotionGenerate()
    {
        List<int> createLvList = new List<int>();
        createLvList = GameSlot.dataBag.GetTotalPotionGenerateLv();
        if (createLvList.Count > 0)
        {
            for (int i = 1; i <= createLvList.Count; i++)
            {
                potionCreateLv = createLvList[i-1];
               
                GameSlot.potionGenerateCD[i-1] += Time.deltaTime + GameSlot.RealReadRushPower * 0.1f;
                if (GameSlot.potionGenerateCD[i-1] > 20 + createLvList[i-1])
                {
                    GameSlot.potionGenerateCD[i-1] -= 20 + createLvList[i-1];
                    int targetPosition = GameSlot.dataBag.GetFirstEmptyPosition();
                    // A full bag ends this frame's pass. The timer has already been reduced, so
                    // that cycle's potion is skipped rather than delayed.
                    if (targetPosition <= 0)
                    {
                        break;
                    }
                    // CreatePotion reads the target cell and level from these fields rather than
                    // taking parameters.
                    potionCreatePosition = targetPosition;
                    CreatePotion();

                }
            }

        }
    }
    /// <summary>
    /// Shows the dissolve, auto-forge and auto-dissolve buttons only while the current story state
    /// (GameSlot.current_mss) has each function open. Hidden buttons are scaled to zero on x and y.
    /// </summary>
    private void CheckPanelBtnDisplay()
    {
        
        if (GameSlot.current_mss.IsOpenDissolve)
        {
            btnDissolvePanel.transform.localScale = new Vector3(1f, 1f, 1f);
        }
        else
        {
            btnDissolvePanel.transform.localScale = new Vector3(0f, 0f, 1f);
        }

        if (GameSlot.current_mss.IsOpenAutoForge)
        {
            btnAutoForgePanel.transform.localScale = new Vector3(1f, 1f, 1f);
        }
        else
        {
            btnAutoForgePanel.transform.localScale = new Vector3(0f, 0f, 1f);
        }

        if (GameSlot.current_mss.IsOpenAutoDissolve)
        {
            btnAutoDissolvePanel.transform.localScale = new Vector3(1f, 1f, 1f);
        }
        else
        {
            btnAutoDissolvePanel.transform.localScale = new Vector3(0f, 0f, 1f);
        }
    }
    /// <summary>
    /// Per-frame hint updates. The acceleration hint shows while rush power is above 0.1, with a
    /// different text while missions are pending.
    /// </summary>
    private void CheckUIHintDisplay()
    {
        if (GameSlot.playerReadRushPower > 0.1f)
        {
            storyAccHint.transform.localScale = new Vector3(1f, 1f, 1f);
            if (GameSlot.MissionListCount > 0)
            {
                readRushHintText.text = "任务中无法加速阅读";
            }
            else
            {
                readRushHintText.text = "加速中……";
            }
          
        }
        else
        {
            storyAccHint.transform.localScale = new Vector3(0f, 1f, 1f);
            readRushHintText.text = "";
        }


        // Rush power falls by one unit per second while above the default read speed. With a
        // default of 0, the 0.5 set by RushReadStory drops to 0 in about half a second.
        if (GameSlot.playerReadRushPower > GameSlot.defaultReadSpeed)
        {
            GameSlot.playerReadRushPower -= Time.deltaTime;
        }

        // The lock hint appears only when functionOpenState equals exactly 11111.
        if (GameSlot.current_mss.functionOpenState == 11111)
        {
            panelLockHint.transform.localScale = new Vector3(1f, 1f, 1f);
        }
        else
        {
            panelLockHint.transform.localScale = new Vector3(0f, 1f, 1f);
        }

        // For sentence type 4 with a positive msAfterSpeed, the countdown bar's x scale is
        // missionCompleteCheckCD·1000 / msAfterSpeed. E.g. a 1.5 s timer against 3000 gives 0.5.
        // The positivity check also keeps the division away from zero.
        if (GameSlot.current_mss.sentenceType == 4 && GameSlot.current_mss.msAfterSpeed > 0)
        {
            missionCountDownArea.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            missionCountDownBar.transform.localScale = new Vector3(GameSlot.missionCompleteCheckCD * 1000.0f / GameSlot.current_mss.msAfterSpeed, 1.0f, 1.0f);
        }
        else
        {
            missionCountDownArea.transform.localScale = new Vector3(0.0f, 0, 0f);
        }
    }
    /// <summary>
    /// Writes slot 0 every 10 s of frame time while it is called; leftover time carries into the
    /// next interval.
    /// </summary>
    private void AutoSave()
    {
        GameSlot.autoSaveCD += Time.deltaTime;
        if (GameSlot.autoSaveCD > 10f)
        {
            GameSlot.autoSaveCD -= 10f;
            GameSlot.SaveSlot(0);
        }
    }
    /// <summary>
    /// Developer keys. F1–F3 print bag and story diagnostics, F4 prints the scene state, and number
    /// keys 1–8 play forge sounds 1–8. A right-click in one of four screen corners appends a code
    /// 1–4 to GameSlot's cheat list, and a middle-click clears the list.
    /// </summary>
    private void Cheat()
    {
        if (Input.GetKeyUp(KeyCode.F1))
        {
            print(GameSlot.dataBag.DataXML);
            print(System.DateTime.Now.ToString("yyyy-MM-dd HH:mm"));
        }
        else if (Input.GetKeyUp(KeyCode.F2))
        {           
            print("waitSentenceCD=" + GameSlot.waitSentenceCD);
        }
        else if (Input.GetKeyUp(KeyCode.F3))
        {
            print(GameSlot.ProgressSlotStr);
        }

        if (Input.GetKeyUp(KeyCode.F4))
        {
            print(GameStatus.CurrentSceneState);
        }

        if (Input.GetKeyUp(KeyCode.Alpha1))
        {
            GameSound.PlayForgeSound(1);
        }
        if (Input.GetKeyUp(KeyCode.Alpha2))
        {
            GameSound.PlayForgeSound(2);
        }
        if (Input.GetKeyUp(KeyCode.Alpha3))
        {
            GameSound.PlayForgeSound(3);
        }
        if (Input.GetKeyUp(KeyCode.Alpha4))
        {
            GameSound.PlayForgeSound(4);
        }
        if (Input.GetKeyUp(KeyCode.Alpha5))
        {
            GameSound.PlayForgeSound(5);
        }
        if (Input.GetKeyUp(KeyCode.Alpha6))
        {
            GameSound.PlayForgeSound(6);
        }
        if (Input.GetKeyUp(KeyCode.Alpha7))
        {
            GameSound.PlayForgeSound(7);
        }
        if (Input.GetKeyUp(KeyCode.Alpha8))
        {
            GameSound.PlayForgeSound(8);
        }

        if (Input.GetMouseButtonDown(1))
        {
            // Coordinates are measured from (270, 480). x below 170 with y above 680 is code 1,
            // and x above 370 with y above 680 is code 2. The two corners below y 280 give codes 3
            // and 4, and clicks in the middle bands add nothing.
            if (Input.mousePosition.x - 270f < -100f && Input.mousePosition.y - 480f > 200f)
            {
                print("code 1");
                GameSlot.AddCheatCode(1);
            }
            else if (Input.mousePosition.x - 270f > 100f && Input.mousePosition.y - 480f > 200f)
            {
                print("code 2");
                GameSlot.AddCheatCode(2);
            }
            else if (Input.mousePosition.x - 270f < -100f && Input.mousePosition.y - 480f < -200f)
            {
                print("code 3");
                GameSlot.AddCheatCode(3);
            }
            else if (Input.mousePosition.x - 270f > 100f && Input.mousePosition.y - 480f < -200f)
            {
                print("code 4");
                GameSlot.AddCheatCode(4);
            }
        }
        if (Input.GetMouseButtonDown(2))
        {
            print("cheat code cleared");
            GameSlot.cheatCodeList.Clear();
        }
    }
    /// <summary>
    /// Pops and runs one command per frame from the head of GameSlot.systemOrderFunctionList.
    /// isSystemOrderFunctionOn is set while a command runs and cleared by most branches. Codes that
    /// match no branch are removed without effect.
    /// </summary>
    private void CheckSystemOrderList()
    {
        if (GameSlot.systemOrderFunctionList.Count > 0)
        {
            GameSlot.isSystemOrderFunctionOn = true;
            // Small codes: 1 clears story progress, 2 refreshes bag bars, 3 auto-dissolves until
            // the item is gone, 4 dissolves at once until gone, 5 reloads every icon, 6 refreshes
            // the selected item, 7 refreshes slot summaries, 11 forges once, and 21/22 show or
            // hide the mission and item panels.
            if (GameSlot.systemOrderFunctionList[0] == 1)
            {             
                GameSlot.ClearStoryKnots(ClearStoryKnotsType.ManualClear);
                GameSlot.isSystemOrderFunctionOn = false;
            }
            else if (GameSlot.systemOrderFunctionList[0] == 2)
            {              
                UpdateCurrentBagValue();
                GameSlot.isSystemOrderFunctionOn = false;
            }
            else if (GameSlot.systemOrderFunctionList[0] == 3)
            {
                AutoDissolveUntilDisappear();
                GameSlot.isSystemOrderFunctionOn = false;
            }
            else if (GameSlot.systemOrderFunctionList[0] == 4)
            {
                GameSlot.dissolveUntilDisappear = true;
                TryDissolveToEndStep2();               
                GameSlot.isSystemOrderFunctionOn = false;
            }
            else if (GameSlot.systemOrderFunctionList[0] == 5)
            {
                UpdateItemCell();
                GameSlot.isSystemOrderFunctionOn = false;
            }
            else if (GameSlot.systemOrderFunctionList[0] == 6)
            {               
                UpdateCurrentItemValue(0);                
                GameSlot.isSystemOrderFunctionOn = false;
            }
            else if (GameSlot.systemOrderFunctionList[0] == 7)
            {
                UpdateSaveLoadSlotBriefText();
                GameSlot.isSystemOrderFunctionOn = false;
            }
            else if (GameSlot.systemOrderFunctionList[0] == 11)
            {
                Forge();
                GameSlot.isSystemOrderFunctionOn = false;
            }
            else if (GameSlot.systemOrderFunctionList[0] == 21)
            {
                StopCoroutine("ShowPlayingUIItemAndMissionCR");
                StartCoroutine("ShowPlayingUIItemAndMissionCR");
                GameSlot.isSystemOrderFunctionOn = false;
            }
            else if (GameSlot.systemOrderFunctionList[0] == 22)
            {
                StopCoroutine("HidePlayingUIItemAndMissionCR");
                StartCoroutine("HidePlayingUIItemAndMissionCR");
                GameSlot.isSystemOrderFunctionOn = false;
            }
            else if (GameSlot.systemOrderFunctionList[0] >= 100 && GameSlot.systemOrderFunctionList[0] <= 107)
            {
                // Codes 100–107 save into slots 0–7, e.g. 103 saves slot 3. They arrive from
                // TrySaveInSlot directly or through its overwrite confirm box.
                GameSlot.SaveSlot(GameSlot.systemOrderFunctionList[0] - 100); 
                UpdateSaveLoadSlotBriefText();
                GameSlot.isSystemOrderFunctionOn = false;
            }
            else if (GameSlot.systemOrderFunctionList[0] >= 200 && GameSlot.systemOrderFunctionList[0] <= 207)
            {
                // Codes 200–207 load slots 0–7 mid-game. They close the load list and pause menu,
                // play the leaf transition, load the slot, restart the sentence and rebuild icons
                // and bars from the loaded bag.
                StopCoroutine("CloseLoadListCR");
                StartCoroutine("CloseLoadListCR");
                
                StopCoroutine("ExitPausePlayingCR");
                StartCoroutine("ExitPausePlayingCR");

                StopCoroutine("CurtainLeafInOutInPlaying");
                StartCoroutine("CurtainLeafInOutInPlaying");

                GameSlot.InitData();
                GameSlot.LoadSingleSlot(GameSlot.systemOrderFunctionList[0] - 200);

                GameSlot.StartNewSentence();
                UpdateItemCell();
                UpdateCurrentBagValue();
                GameSlot.isSystemOrderFunctionOn = false;
            }
            else if (GameSlot.systemOrderFunctionList[0] > 10000 && GameSlot.systemOrderFunctionList[0] < 20000)
            {
                // Codes 10001–19999 restart at knot n − 10000 from its beginning, and 20001–29999
                // at its switch mission. Neither branch clears isSystemOrderFunctionOn;
                // FromEndingListToPlayingIn clears it when its fade ends.
                StartGameFromKnot(GameSlot.systemOrderFunctionList[0] - 10000);
            }
            else if (GameSlot.systemOrderFunctionList[0] > 20000 && GameSlot.systemOrderFunctionList[0] < 30000)
            {
                StartGameFromKnotAtSwitchMission(GameSlot.systemOrderFunctionList[0] - 20000);
            }
            else if(GameSlot.systemOrderFunctionList[0] > 1000000 && GameSlot.systemOrderFunctionList[0] < 2000000)
            {
                // Codes 1000001–1999999 jump to a story part. E.g. 1003012 gives large id 3 and
                // small id 12.
                int jumpTo_mss_partLargeId = (GameSlot.systemOrderFunctionList[0] - 1000000) / 1000;
                int jumpTo_mss_partSmallId = (GameSlot.systemOrderFunctionList[0] - 1000000) % 1000;
                GameSlot.StoryJumpTo(jumpTo_mss_partLargeId, jumpTo_mss_partSmallId, false);
                GameSlot.StartNewSentence();

                GameSlot.isSystemOrderFunctionOn = false;
            }
            // The head is removed only after running, so commands a branch appends land behind
            // everything already queued.
            GameSlot.systemOrderFunctionList.RemoveAt(0);
        }
    }
    /// <summary>
    /// The ending exit button shows only while the current sentence carries a positive endingId.
    /// </summary>
    private void CheckEndingExitBtn()
    {
        if (GameSlot.current_mss.endingId > 0)
        {
            storyParaExitBtn.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        }
        else
        {
            storyParaExitBtn.transform.localScale = new Vector3(0f, 0f, 1f);
        }
    }
    #endregion
    #region 剧情展示相关/Story Showing Methods
    /// <summary>
    /// Advances bubble-style story in playing state. Mid-part, the wait timer counts down by frame
    /// time plus a tenth of rush power, and on expiry the next sentence starts. Manual read mode
    /// also needs hasClickManualComplete before moving on.
    /// </summary>
    private void UpdateShowStorySpeak()
    {
        if (!GameSlot.justEndOfPart)
        {
            GameSlot.waitSentenceCD -= Time.deltaTime + GameSlot.RealReadRushPower * 0.1f;
            if (GameSlot.waitSentenceCD <= 0)
            {
                if (GameSlot.IsRealManualRead)
                {
                    if (GameSlot.hasClickManualComplete)
                    {
                        GameSlot.currentSentenceId += 1;
                        GameSlot.StartNewSentence();
                    }
                }
                else
                {
                    GameSlot.currentSentenceId += 1;
                    GameSlot.StartNewSentence();
                }
            }
        }
        else
        {
                // At a part's end the timer only runs when there is somewhere to go: the auto-jump
                // target (autoJumpTo.x, .y), or for sentence type 1 a pending switch checked by
                // CheckSwitchCase. Otherwise the story waits.
                if (GameSlot.current_mss.canAutoJump)
                {
                    GameSlot.waitSentenceCD -= Time.deltaTime + GameSlot.RealReadRushPower * 0.1f;
                    if (GameSlot.waitSentenceCD <= 0)
                    {
                        if (GameSlot.IsRealManualRead)
                        {
                            if (GameSlot.hasClickManualComplete)
                            {
                                GameSlot.StoryJumpTo(GameSlot.current_mss.autoJumpTo.x, GameSlot.current_mss.autoJumpTo.y, false);
                                GameSlot.StartNewSentence();
                            }
                        }
                        else
                        {
                            GameSlot.StoryJumpTo(GameSlot.current_mss.autoJumpTo.x, GameSlot.current_mss.autoJumpTo.y, false);
                            GameSlot.StartNewSentence();
                        }
                    }
                }
                else
                {
                    if (GameSlot.current_mss.sentenceType == 1)
                    {
                        if (GameSlot.HasSwitch)
                        {
                            GameSlot.waitSentenceCD -= Time.deltaTime + GameSlot.RealReadRushPower * 0.1f;
                            if (GameSlot.waitSentenceCD <= 0)
                            {
                                if (GameSlot.IsRealManualRead)
                                {
                                    if (GameSlot.hasClickManualComplete)
                                    {
                                        GameSlot.CheckSwitchCase();
                                    }
                                }
                                else
                                {
                                    GameSlot.CheckSwitchCase();
                                }

                            }
                        }
                    }
                }
        }
    }
    /// <summary>
    /// Polls the flag set when a full-screen paragraph should give way to the playing UI; clearing
    /// it first makes the exit start once.
    /// </summary>
    private void CheckExitStoryParagraph()
    {
        if (GameSlot.toChangeFromStoryToPlaying)
        {
            GameSlot.toChangeFromStoryToPlaying = false;
            StartExitStoryParagraph();
        }
    }
    private void StartExitStoryParagraph()
    {
        StopCoroutine("ExitStoryParagraphCR");
        StartCoroutine("ExitStoryParagraphCR");
    }
    /// <summary>
    /// At speed 2 the curtain is fully black after 0.5 s. The wait ends then, so the playing UI
    /// starts returning and the paragraph layers vanish behind the black. Control returns at that
    /// moment while the curtain fades out.
    /// </summary>
    private IEnumerator ExitStoryParagraphCR()
    {
        float speedScale = 2.0f;
        StartCoroutine("CurtainInOut", speedScale);
        float t = 0.5f;
        while (t >= 0f)
        {
            yield return 0;
            t -= Time.deltaTime;
        }
        StopCoroutine("UnHidePlayingUIUnitsCR");
        StartCoroutine("UnHidePlayingUIUnitsCR");
        storyParagraphBackLayer.transform.localScale = new Vector3(0.0f, 1.0f, 1.0f);
        storyParagraphBackBack.transform.localScale = new Vector3(0.0f, 1.0f, 1.0f);
        GameStatus.canControl = true;
    }
    /// <summary>
    /// Entering from playing clears both text fields and runs the full transition. Continuing
    /// inside paragraph mode clears them and restarts only the text reveal.
    /// </summary>
    private void UpdateShowStoryParagraph()
    {
        if (GameSlot.toChangeFromPlayingToStory)
        {
            GameSlot.toChangeFromPlayingToStory = false;
            storyParagraphStrText.text = "";
            storyParagraphTitleStrText.text = "";
            StartStoryParagraphAnimation();
        }
        else if (GameSlot.toContinueStory)
        {
            GameSlot.toContinueStory = false;
            storyParagraphStrText.text = "";
            storyParagraphTitleStrText.text = "";
            StopCoroutine("StoryParagraphAnimationCR");
            StartCoroutine("StoryParagraphAnimationCR");
        }    
    }

    private void StartStoryParagraphAnimation()
    {
        
        
        StopCoroutine("StoryParagraphAnimationCRFull");
        StartCoroutine("StoryParagraphAnimationCRFull");
    }
    /// <summary>
    /// At speed 1 the curtain is fully black after 1 s, when the wait loop ends. The backdrop is
    /// swapped and shown under the black, then the text reveal starts. diaBoxType n selects prefab
    /// n − 1.
    /// </summary>
    private IEnumerator StoryParagraphAnimationCRFull()
    {
        float speedScale = 1.0f;
        StartCoroutine("CurtainInOut", speedScale);
        StopCoroutine("HidePlayingUIUnitsCR");
        StartCoroutine("HidePlayingUIUnitsCR");
        for (float t = 0f; t <= 1f; t += Time.deltaTime)
        {
            yield return 0;
        }
        Destroy(storyParaBack);
        storyParaBack = null;
        storyParaBack = Instantiate(storyParaBackPrefab[GameSlot.current_mss.diaBoxType - 1], storyParagraphBackLayer.transform);
        storyParagraphBackLayer.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        storyParagraphBackBack.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        StartCoroutine("StoryParagraphAnimationCR");
        
    }
    /// <summary>
    /// Eases the four playing panels toward zero scale for 0.7 s with a per-frame factor of min(1,
    /// 15·dt), about 0.25 at 60 fps, then snaps them to exact zero.
    /// </summary>
    private IEnumerator HidePlayingUIUnitsCR()
    {

        for (float t = 0.0f; t <= 0.7f; t += Time.deltaTime)
        {
            playingPanelMission.transform.localScale = Vector3.Lerp(playingPanelMission.transform.localScale, Vector3.zero, Mathf.Min(1.0f, 15.0f * Time.deltaTime));
            playingPanelItemCell.transform.localScale = Vector3.Lerp(playingPanelItemCell.transform.localScale, Vector3.zero, Mathf.Min(1.0f, 15.0f * Time.deltaTime));
            playingPanelBagInfo.transform.localScale = Vector3.Lerp(playingPanelBagInfo.transform.localScale, Vector3.zero, Mathf.Min(1.0f, 15.0f * Time.deltaTime));
            playingPanelPausePanel.transform.localScale = Vector3.Lerp(playingPanelPausePanel.transform.localScale, Vector3.zero, Mathf.Min(1.0f, 15.0f * Time.deltaTime));
            yield return 0;
        }
        playingPanelMission.transform.localScale = Vector3.zero;
        playingPanelItemCell.transform.localScale = Vector3.zero;
        playingPanelBagInfo.transform.localScale = Vector3.zero;
        playingPanelPausePanel.transform.localScale = Vector3.zero;
    }
    /// <summary>
    /// Same ease toward full scale, used after a story paragraph closes.
    /// </summary>
    private IEnumerator UnHidePlayingUIUnitsCR()
    {

        for (float t = 0.0f; t <= 0.7f; t += Time.deltaTime)
        {
            playingPanelMission.transform.localScale = Vector3.Lerp(playingPanelMission.transform.localScale, Vector3.one, Mathf.Min(1.0f, 15.0f * Time.deltaTime));
            playingPanelItemCell.transform.localScale = Vector3.Lerp(playingPanelItemCell.transform.localScale, Vector3.one, Mathf.Min(1.0f, 15.0f * Time.deltaTime));
            playingPanelBagInfo.transform.localScale = Vector3.Lerp(playingPanelBagInfo.transform.localScale, Vector3.one, Mathf.Min(1.0f, 15.0f * Time.deltaTime));
            playingPanelPausePanel.transform.localScale = Vector3.Lerp(playingPanelPausePanel.transform.localScale, Vector3.one, Mathf.Min(1.0f, 15.0f * Time.deltaTime));
            yield return 0;
        }
        playingPanelMission.transform.localScale = Vector3.one;
        playingPanelItemCell.transform.localScale = Vector3.one;
        playingPanelBagInfo.transform.localScale = Vector3.one;
        playingPanelPausePanel.transform.localScale = Vector3.one;
    }
    /// <summary>
    /// Moves only the mission and item-cell panels, for commands 21 and 22; bag info and pause
    /// panels keep their scale.
    /// </summary>
    private IEnumerator ShowPlayingUIItemAndMissionCR()
    {

        for (float t = 0.0f; t <= 0.7f; t += Time.deltaTime)
        {
            playingPanelMission.transform.localScale = Vector3.Lerp(playingPanelMission.transform.localScale, Vector3.one, Mathf.Min(1.0f, 15.0f * Time.deltaTime));
            playingPanelItemCell.transform.localScale = Vector3.Lerp(playingPanelItemCell.transform.localScale, Vector3.one, Mathf.Min(1.0f, 15.0f * Time.deltaTime));
            yield return 0;
        }
        playingPanelMission.transform.localScale = Vector3.one;
        playingPanelItemCell.transform.localScale = Vector3.one;
    }
    private IEnumerator HidePlayingUIItemAndMissionCR()
    {

        for (float t = 0.0f; t <= 0.7f; t += Time.deltaTime)
        {
            playingPanelMission.transform.localScale = Vector3.Lerp(playingPanelMission.transform.localScale, Vector3.zero, Mathf.Min(1.0f, 15.0f * Time.deltaTime));
            playingPanelItemCell.transform.localScale = Vector3.Lerp(playingPanelItemCell.transform.localScale, Vector3.zero, Mathf.Min(1.0f, 15.0f * Time.deltaTime));
            yield return 0;
        }
        playingPanelMission.transform.localScale = Vector3.zero;
        playingPanelItemCell.transform.localScale = Vector3.zero;
    }
    /// <summary>
    /// Reveals the current text character by character, waits, then advances the story itself.
    /// Colours come from the sentence data.
    /// </summary>
    private IEnumerator StoryParagraphAnimationCR()
    {
        storyParagraphTitleStrText.color = GameSlot.current_mss.speakerFontColor;
        storyParagraphStrText.color = GameSlot.current_mss.sentenceFontColor;

        // With a speaker set, mode 1 reveals the speaker text in the title field; otherwise the
        // sentence text is revealed.
        int mode = 0;
        if (GameSlot.current_mss.speaker != "")
        {
            mode = 1;
        }

        // speed is milliseconds per character, so the shown length is ceil(t / (speed·0.001)).
        // With speed 50 at t = 0.12 s that is ceil(2.4) = 3 characters. textFlowTime must not
        // exceed text length × speed·0.001, or Substring runs past the end. Rush power adds to
        // each step.
        for (float t = 0.0f; t <= GameSlot.textFlowTime; t += Time.deltaTime + GameSlot.RealReadRushPower * 0.1f)
        {
            if (mode == 1)
            {
                storyParagraphTitleStrText.text = GameSlot.current_mss.speaker.Substring(0, Mathf.CeilToInt(t / (GameSlot.current_mss.speed * 0.001f)));
            }
            else
            {
                storyParagraphStrText.text = GameSlot.current_mss.sentence.Substring(0, Mathf.CeilToInt(t / (GameSlot.current_mss.speed * 0.001f)));
            }
            yield return 0;
        }

        //流淌过程完毕，进行跳转
        for (float t = GameSlot.textFlowTime + 0.5f; t <= GameSlot.waitSentenceCD; t += Time.deltaTime)
        {
            yield return 0;

        }
        // In manual read mode the story waits here until a tap marks the sentence complete.
        while (GameSlot.IsRealManualRead && !GameSlot.hasClickManualComplete)
        {
            yield return 0;
        }

        // Same order as UpdateShowStorySpeak: the next sentence mid-part, else the auto-jump, else
        // for sentence type 3 a switch check.
        if (!GameSlot.justEndOfPart)
        {
            GameSlot.currentSentenceId += 1;
            GameSlot.StartNewSentence();
        }
        else
        {
            if (GameSlot.current_mss.canAutoJump)
            {
                print("jump happened");
                GameSlot.StoryJumpTo(GameSlot.current_mss.autoJumpTo.x, GameSlot.current_mss.autoJumpTo.y, false);
                GameSlot.StartNewSentence();
            }
            else if (GameSlot.current_mss.sentenceType == 3)//选择
            {
                if (GameSlot.HasSwitch)
                {
                    GameSlot.CheckSwitchCase();
                }
            }
        }
    }

    /// <summary>
    /// Thin per-frame wrapper so mission checks run only in the story-enabled branch of Update.
    /// </summary>
    private void CheckMissionComplete()
    {
        GameSlot.CheckMissionComplete();
    }
    #endregion

    #region Item/Bag/Info-Panel相关
    /// <summary>
    /// Starts icon animations for items the story removed from or added to the bag; each queue is
    /// drained in the same call.
    /// </summary>
    private void CheckItemInAndOut()
    {
        if (GameSlot.systemGetOutItemIdList.Count > 0)
        {
            StartSystemItemOutAnimation();
        }
        if (GameSlot.systemPutInItemIdList.Count > 0)
        {
            StartSystemItemInAnimation();
        }
    }
    /// <summary>
    /// Maps a screen point to a cell id 1–16, or 0 outside the 480×480 grid spanning x 30–510 and y
    /// 150–630. Screen y grows upward while ids run top-down, so the row is flipped with 5 − numY.
    /// E.g. (100, 600) gives numX = ceil(70/120) = 1 and numY = ceil(450/120) = 4, so row 1 and id
    /// 1 at top-left.
    /// </summary>
    private int GetCellClickPosition(Vector3 cp)
    {
        if (cp.x > 30.0f && cp.x < 510.0f && cp.y > 150.0f && cp.y < 630.0f)
        {
            int numX = Mathf.CeilToInt((cp.x - 30.0f) / 120.0f);
            int numY = Mathf.CeilToInt((cp.y - 150.0f) / 120.0f);
            numY = 5 - numY;
            return (numY - 1) * 4 + numX;
        }
        else
        {
            return 0;
        }        
    }
    /// <summary>
    /// Reads one press/release pair on the grid. A release within 30 pixels of the press counts as
    /// a click, a longer one is a drag from the press cell to the release cell, and other releases
    /// go to the throw branches. Only presses that land on a cell start a gesture.
    /// </summary>
    private void CheckBagCellClick()
    {
        if (GameStatus.CurrentSceneState == SceneState.playing && !GameSlot.IsMsgBoxOn)
        {
            if (Input.GetMouseButtonDown(0))
            {
                if (GetCellClickPosition(Input.mousePosition) > 0)
                {
                    hasClickDown = true;
                    startPosition = Input.mousePosition;
                    startPositionId = GetCellClickPosition(Input.mousePosition);
                }
            }
            else if (!Input.GetMouseButton(0) && Input.GetMouseButtonUp(0))
            {
                dragHintText.text = "";
                {
                    // Gestures whose start cell is still animating (itemIconIsMoving) are not
                    // treated as a click or drag.
                    if (GetCellClickPosition(Input.mousePosition) > 0 && hasClickDown && !GameSlot.itemIconIsMoving[startPositionId - 1])//移动和点击判定
                    {
                        hasClickDown = false;
                        endPosition = Input.mousePosition;
                        if (Vector3.Distance(startPosition, endPosition) <= 30.0f)
                        {
                            // A click acts on the cell under the release point, which can differ
                            // from the press cell by up to 30 pixels.
                            startPositionId = GetCellClickPosition(Input.mousePosition);
                            // Order id 0 means the cell is empty. Clicking it creates a level-1
                            // crystal when that function is open and energy covers the level-1
                            // cost. Otherwise a puff, a sound and a story rush play.
                            if (GameSlot.dataBag.GetItemOrderId(startPositionId) == 0)
                            {
                                if (GameSlot.current_mss.IsOpenCreateCrystal)
                                {
                                    if (GameSlot.dataBag.BagEnergy >= MapDataLib.mdItem.GetEnergyNeedByLv(1))
                                    {                                      
                                        GameSlot.dataBag.currentChoosedPositionId = startPositionId;

                                        CreateCrystal(1);
                                    }
                                    else
                                    {
                                        GameStatus.superTextBulletList.Add(new SuperTextBullet(SentenceBank.pack.sentences["error_notenouphenergy"].ToString(), 39, new Color(0.7f, 0.2f, 0.2f), forgeErrorPosition));
                                    }
                                }
                                else
                                {
                                    GameStatus.itemPanelEffectList.Add(new ItemPanelEffect(ParticleEffectsType.dissolve, 0.2f, new Vector3(UnityEngine.Random.Range(-210, 210), UnityEngine.Random.Range(-300, 120), 0f)));
                                    GameSound.PlaySystemSoundByMode(3);
                                    RushReadStory();
                                }

                            }
                            else
                            {
                                // Clicking an item opens the info panel when allowed; otherwise
                                // the tap only speeds up the story.
                                if (GameSlot.current_mss.IsOpenPanel)
                                {
                                    GameSlot.dataBag.currentChoosedPositionId = startPositionId;
                                    OpenInfoPanel();
                                }
                                else
                                {
                                    GameStatus.itemPanelEffectList.Add(new ItemPanelEffect(ParticleEffectsType.dissolve, 0.2f, new Vector3(UnityEngine.Random.Range(-210, 210), UnityEngine.Random.Range(-300, 120), 0f)));
                                    GameSound.PlaySystemSoundByMode(3);
                                    RushReadStory();
                                }
                            }
                        }
                        else
                        {
                            endPositionId = GetCellClickPosition(Input.mousePosition);
                            // Dragging needs an item at the start cell and a different end cell.
                            if (startPositionId != endPositionId && GameSlot.dataBag.GetItemOrderId(startPositionId) != 0)//可合成
                            {
                                // Move to an empty cell: the entry leaves all four parallel lists,
                                // then is reinserted at the order GetInsertOrderId gives for the
                                // target cell. The lookup runs after RemoveItem, so it sees the
                                // lists without the moved entry.
                                if (GameSlot.dataBag.GetItemOrderId(endPositionId) == 0)//空格子
                                {

                                    int startPositionOrderId = GameSlot.dataBag.GetItemOrderId(startPositionId);
                                    int startPositionItemId = GameSlot.dataBag.itemId[startPositionOrderId - 1];
                                    int startPositionItemLevel = GameSlot.dataBag.itemLv[startPositionOrderId - 1];
                                    int startPositionItemProgress = GameSlot.dataBag.itemProgress[startPositionOrderId - 1];
                                    RemoveItem(startPositionId);                                  
                                    int insertOrderId = GameSlot.dataBag.GetInsertOrderId(endPositionId);
                                    GameSlot.dataBag.itemId.Insert(insertOrderId - 1, startPositionItemId);
                                    GameSlot.dataBag.itemLv.Insert(insertOrderId - 1, startPositionItemLevel);
                                    GameSlot.dataBag.itemProgress.Insert(insertOrderId - 1, startPositionItemProgress);                                    
                                    GameSlot.dataBag.itemPosition.Insert(insertOrderId - 1, endPositionId);                                    
                                    // RemoveItem already refreshed the old cell's icon; this
                                    // refreshes the new one.
                                    itemIconUnitList[endPositionId - 1].UpdateItemId(0.5f);
                                  
                                }
                                else//合成
                                {
                                    // Dropping on an occupied cell consumes the dragged item into
                                    // the target.
                                    if (GameSlot.current_mss.IsOpenCombine)
                                    {
                                        CombineTwoItem(startPositionId, endPositionId);
                                    }
                                    else
                                    {
                                        GameStatus.itemPanelEffectList.Add(new ItemPanelEffect(ParticleEffectsType.dissolve, 0.2f, new Vector3(UnityEngine.Random.Range(-210, 210), UnityEngine.Random.Range(-300, 120), 0f)));
                                        GameSound.PlaySystemSoundByMode(3);                                        
                                        GameStatus.superTextBulletList.Add(new SuperTextBullet("合成功能未开放", 39, new Color(0.588f, 0.478f, 0.4f), new Vector3(0f, -90f, 0f)));
                                    }
                                }
                            }
                        }

                    }
                    else if (hasClickDown && GameSlot.current_mss.IsOpenThrow && GameSlot.dataBag.GetItemOrderId(startPositionId) > 0)
                    {
                        // Throw: the entry leaves all four lists and is recorded in
                        // manualThrowOutItem as (item id, level). It is then queued as (cell, item
                        // id) for the out animation, and the cell is marked as moving.
                        int startPositionOrderId = GameSlot.dataBag.GetItemOrderId(startPositionId);
                        int startPositionItemId = GameSlot.dataBag.itemId[startPositionOrderId - 1];
                        int startPositionItemLevel = GameSlot.dataBag.itemLv[startPositionOrderId - 1];
                        GameSlot.dataBag.itemId.RemoveAt(startPositionOrderId - 1);
                        GameSlot.dataBag.itemLv.RemoveAt(startPositionOrderId - 1);
                        GameSlot.dataBag.itemProgress.RemoveAt(startPositionOrderId - 1);
                        GameSlot.dataBag.itemPosition.RemoveAt(startPositionOrderId - 1);

                        GameSlot.manualThrowOutItem.Add(new Vector2Int(startPositionItemId, startPositionItemLevel));
                        GameSlot.systemGetOutItemIdList.Add(new Vector2Int(startPositionId, startPositionItemId));
                        GameSlot.itemIconIsMoving[startPositionId - 1] = true;
                    }
                    else if (hasClickDown && GameSlot.dataBag.GetItemOrderId(startPositionId) > 0)
                    {
                        // With throwing closed, a release off the grid from an item only shows a
                        // not-open message.
                        GameStatus.superTextBulletList.Add(new SuperTextBullet("丢弃功能未开放", 39, new Color(0.588f, 0.478f, 0.4f), new Vector3(0f, -90f, 0f)));
                    }//结束移动拖动判定
                    // Any release ends the gesture.
                    hasClickDown = false;
                }
            }
        }
    }
    /// <summary>
    /// Merges the item at costPositionId into the one at leftPositionId. The consumed item's
    /// ValueOfCombine becomes progress on the kept item through GetNewItemData, capped by
    /// bagLevel·10. Level gains pay exp with bonus: getExp 20 with a +15 bonus gives round(23.0) =
    /// 23. Overflow progress is converted to a level and refunded as that level's entry in
    /// energyNeedSum.
    /// </summary>
    private void CombineTwoItem(int costPositionId, int leftPositionId)
    {
        int costPositionOrderId = GameSlot.dataBag.GetItemOrderId(costPositionId);
        int costPositionItemId = GameSlot.dataBag.GetItemId(costPositionId);
        int leftPositionItemId = GameSlot.dataBag.GetItemId(leftPositionId);
        int costPositionItemValue = 0; //被消耗物品提供能量           
        int leftPositionOrderId = GameSlot.dataBag.GetItemOrderId(leftPositionId);
        int leftPositionItemLevel = GameSlot.dataBag.itemLv[leftPositionOrderId - 1];
        int leftPositionItemProgress = GameSlot.dataBag.itemProgress[leftPositionOrderId - 1];      
        //获得被消耗物品贡献功能点/Get item mature function points from costPositionId
        costPositionItemValue = GameSlot.dataBag.ValueOfCombine(costPositionOrderId);       
        int removedItemId = costPositionId;//消耗物
        GameStatus.itemPanelEffectList.Add(new ItemPanelEffect(ParticleEffectsType.dissolve, 2f, Vector3.zero));
        // The new kind comes from the recipe table for the pair (consumed kind, kept kind).
        int combinedItemId = MapDataLib.mdItem.GetNewItemId(costPositionItemId, leftPositionItemId);//后种
        ItemNewData newItemData = MapDataLib.mdItem.GetNewItemData(leftPositionItemLevel, leftPositionItemProgress, costPositionItemValue, GameSlot.dataBag.bagLevel * 10);//后物
        GameSlot.dataBag.itemProgress[leftPositionOrderId - 1] = newItemData.progress;
        if (newItemData.level > leftPositionItemLevel)
        {
            GameStatus.superTextBulletList.Add(new SuperTextBullet(SentenceBank.pack.sentences["lv"] + "+" + (newItemData.level - leftPositionItemLevel), 39, new Color(0.7f, 0.2f, 0.2f), cellCenterPosition[leftPositionId - 1]));
            GameSlot.dataBag.itemLv[leftPositionOrderId - 1] = newItemData.level;
            BagAddExp(leftPositionId, Mathf.RoundToInt(newItemData.getExp * (100 + GameSlot.dataBag.GetTotalExpBonus()) / 100f), false);
        }
        if (newItemData.overflow > 0)
        {
            int levelFromOverflow = MapDataLib.mdItem.GetLvByProgress(newItemData.overflow);
            int energyFromOverflow = MapDataLib.mdItem.energyNeedSum[levelFromOverflow - 1];
            BagAddEnergy(energyFromOverflow);
        }
        GameStatus.itemPanelEffectList.Add(new ItemPanelEffect(ParticleEffectsType.forge, 1f, Vector3.zero));
        // When the recipe result differs from the consumed item's kind, the kept cell takes the
        // new kind and reloads its icon; otherwise only its numbers refresh. The kept item's order
        // index is written before RemoveItem because removal shifts later indices.
        if (combinedItemId != costPositionItemId)//种类改变
        {
            GameSlot.dataBag.itemId[leftPositionOrderId - 1] = combinedItemId;
            RemoveItem(removedItemId);
            itemIconUnitList[leftPositionId - 1].UpdateItemId(0.5f);
        }
        else//种类未改变
        {
            RemoveItem(removedItemId);
            itemIconUnitList[leftPositionId - 1].ChangeValue();
        }       
        UpdateCurrentBagValue();

        GameSound.PlayForgeSound(13);
        GameSound.PlayForgeSound(16);
    }
    /// <summary>
    /// Max-forge button. It repeatedly pays the next level's energy and adds one level until level
    /// 300, the bag cap bagLevel·10, or energy runs short. E.g. level 10 at bag level 3 climbs
    /// toward 30 unless energy for some level L+1 is missing. Each level grants exp and an effect,
    /// and one combined "+n" report follows.
    /// </summary>
    public void TryForgeToEnd()
    {
        if (GameStatus.CurrentSceneState == SceneState.playing_infopanel)
        {
            // Stops any running auto-forge or auto-dissolve loop so it does not keep editing the
            // same item alongside this one.
            StopCoroutine("OpenPanelAutoForgeCR");
            StopCoroutine("OpenPanelAutoDissolveCR");
            int choosedCellPosition = GameSlot.dataBag.currentChoosedPositionId;
            int choosedCellItemOrderId = GameSlot.dataBag.GetItemOrderId(choosedCellPosition);
            int choosedCellItemId = GameSlot.dataBag.GetItemId(choosedCellPosition);
            int itemLevel = GameSlot.dataBag.itemLv[choosedCellItemOrderId - 1];
            int lastItemLevel = itemLevel;
            int thisItemLevel = lastItemLevel;
            while (itemLevel < 300 && itemLevel < GameSlot.dataBag.bagLevel * 10 && GameStatus.CurrentSceneState == SceneState.playing_infopanel)
            {
                // Progress is set one short of this level's requirement, so if energy then runs
                // out the item is left just below its next level.
                GameSlot.dataBag.itemProgress[choosedCellItemOrderId - 1] = MapDataLib.mdItem.GetExpNeedByLv(itemLevel) - 1;
                if (GameSlot.dataBag.BagEnergy < MapDataLib.mdItem.GetEnergyNeedByLv(itemLevel + 1))
                {
                    break;
                }
                else
                {
                    BagAddEnergy(-MapDataLib.mdItem.GetEnergyNeedByLv(itemLevel + 1));
                    GameSlot.dataBag.itemLv[choosedCellItemOrderId - 1] += 1;
                    itemLevel = GameSlot.dataBag.itemLv[choosedCellItemOrderId - 1];
                    thisItemLevel = itemLevel;
                    GameStatus.itemPanelEffectList.Add(new ItemPanelEffect(ParticleEffectsType.forge, 2f, Vector3.zero));
                    BagAddExp(choosedCellPosition, Mathf.RoundToInt(MapDataLib.mdItem.GetExpGotByLv(itemLevel) * (100 + GameSlot.dataBag.GetTotalExpBonus()) / 100f),false);
                }
            }

            if (thisItemLevel > lastItemLevel)
            {
                GameStatus.superTextBulletList.Add(new SuperTextBullet(SentenceBank.pack.sentences["lv"] + "+" + (thisItemLevel - lastItemLevel), 39, new Color(0.7f, 0.2f, 0.2f), itemLvUpReportPosition));
            }
           
            UpdateCurrentItemValue(0);
            UpdateCurrentBagValue();

            GameSound.PlaySystemSound(9);
        }
    }
    /// <summary>
    /// Max-dissolve button. It clears the until-gone flag so the dissolve stops once the bag is
    /// full.
    /// </summary>
    public void TryDissolveToEnd()
    {
        if (GameStatus.CurrentSceneState == SceneState.playing_infopanel)
        {
            StopCoroutine("OpenPanelAutoForgeCR");
            StopCoroutine("OpenPanelAutoDissolveCR");
            GameSlot.dissolveUntilDisappear = false;
            TryDissolveToEndStep2();
        }
    }
    /// <summary>
    /// Strips whole levels from the selected item after zeroing its progress, refunding
    /// GetEnergyNeedByLv(level) for each. Unless dissolveUntilDisappear is set, it stops when the
    /// bag is full and offers a confirm box with code 4, the command that reruns this with the flag
    /// set. At level 0 the panel closes and the item is removed; otherwise the panel refreshes.
    /// </summary>
    private void TryDissolveToEndStep2()
    {
        int choosedCellPosition = GameSlot.dataBag.currentChoosedPositionId;
        int choosedCellItemOrderId = GameSlot.dataBag.GetItemOrderId(choosedCellPosition);
        int choosedCellItemId = GameSlot.dataBag.GetItemId(choosedCellPosition);
        int itemLevel = GameSlot.dataBag.itemLv[choosedCellItemOrderId - 1];
        int lastItemLevel = itemLevel;
        int thisItemLevel = lastItemLevel;
        GameSlot.dataBag.itemProgress[choosedCellItemOrderId - 1] = 0;
        while (itemLevel >= 1)
        {
            if (!GameSlot.dissolveUntilDisappear && GameSlot.dataBag.BagEnergyIsFull)
            {
                break;
            }
            else
            {
                BagAddEnergy(MapDataLib.mdItem.GetEnergyNeedByLv(itemLevel));
                GameSlot.dataBag.itemLv[choosedCellItemOrderId - 1] -= 1;
                itemLevel = GameSlot.dataBag.itemLv[choosedCellItemOrderId - 1];
                thisItemLevel = itemLevel;
                GameStatus.itemPanelEffectList.Add(new ItemPanelEffect(ParticleEffectsType.dissolve, 2f, Vector3.zero));
            }
        }
        if (thisItemLevel < lastItemLevel)
        {
            GameStatus.superTextBulletList.Add(new SuperTextBullet(SentenceBank.pack.sentences["lv"] + "-" + (lastItemLevel - thisItemLevel), 39, new Color(0.7f, 0.2f, 0.2f), itemLvUpReportPosition));
        }
        // The until-gone flag is one-shot: cleared after a forced run.
        if (GameSlot.dissolveUntilDisappear)
        {
            GameSlot.dissolveUntilDisappear = false;
        }
        else
        {
            if (thisItemLevel >=1)
            {
                GameSlot.newMsgBoxList.Add(new MsgBox("包裹能量已满", "继续分解直到消失", 4, "不分解了"));
            }
        }
        if (thisItemLevel < 1)
        {
            CloseInfoPanel();
            RemoveItem(GameSlot.dataBag.currentChoosedPositionId);
        }
        else
        {
            UpdateCurrentItemValue(0);
        }
        UpdateCurrentBagValue();

        GameSound.PlaySystemSound(10);
    }
    /// <summary>
    /// Starts the beat-timed forging loop, only from the info panel and after stopping either
    /// running loop.
    /// </summary>
    public void OpenPanelAutoForge()
    {
        if (GameStatus.CurrentSceneState == SceneState.playing_infopanel)
        {
            StopCoroutine("OpenPanelAutoForgeCR");
            StopCoroutine("OpenPanelAutoDissolveCR");
            StartCoroutine("OpenPanelAutoForgeCR");
        }
    }
    /// <summary>
    /// Slides the auto buttons into their forging pose for 0.5 s, then forges once per beat.
    /// Intervals come from getTempoList_4_4 and are fetched again when used up. It stops when
    /// TryForge returns non-zero (cap, energy shortage or removal) or the panel closes.
    /// </summary>
    private IEnumerator OpenPanelAutoForgeCR()
    {
        for (float t = 0.0f; t <= 0.5f; t += Time.deltaTime)
        {
            btnAutoForgePanelPic.transform.localPosition = Vector3.Lerp(btnAutoForgePanelPic.transform.localPosition, new Vector3(20.0f, 0f, 0f), info_panel_trans_speed1 * Time.deltaTime);
            btnAutoForgeToEndPanelPic.transform.localPosition = Vector3.Lerp(btnAutoForgeToEndPanelPic.transform.localPosition, new Vector3(-100.0f, 0f, 0f), info_panel_trans_speed1 * Time.deltaTime);
            btnAutoDissolvePanelPic.transform.localPosition = Vector3.Lerp(btnAutoDissolvePanelPic.transform.localPosition, new Vector3(0f, 0f, 0f), info_panel_trans_speed1 * Time.deltaTime);
            btnAutoDissolveToEndPanelPic.transform.localPosition = Vector3.Lerp(btnAutoDissolveToEndPanelPic.transform.localPosition, new Vector3(0f, 0f, 0f), info_panel_trans_speed1 * Time.deltaTime);
            yield return 0;
        }
        float t2 = 0.0f;
        
        int result = TryForge(false);
        int tempoId = 1;
        List<float> deltaTs = new List<float>();
        // deltaT starts at 0, so the first loop frame forges again right away before beat timing
        // begins.
        float deltaT = 0.0f;
        deltaTs = MyStrFunc.getTempoList_4_4();
        while (result == 0 && GameStatus.CurrentSceneState == SceneState.playing_infopanel)
        {
            t2 += Time.deltaTime;
            if(t2 > deltaT)
            {
                // Subtracting the interval rather than zeroing keeps beats evenly spaced across
                // uneven frames.
                t2 -= deltaT;
                if (tempoId <= deltaTs.Count)
                {
                    deltaT = deltaTs[tempoId-1];
                    tempoId++;
                }
                else
                {
                    deltaTs = MyStrFunc.getTempoList_4_4();
                    tempoId = 1;
                    deltaT = deltaTs[tempoId-1];
                    tempoId++;
                }
                result = TryForge(false);
            }
            yield return 0;
        }       
    }



    /// <summary>
    /// Starts the dissolve loop from the info panel with the until-gone flag cleared, so a full bag
    /// stops it.
    /// </summary>
    public void OpenPanelAutoDissolve()
    {
        if (GameStatus.CurrentSceneState == SceneState.playing_infopanel)
        {
            StopCoroutine("OpenPanelAutoForgeCR");
            StopCoroutine("OpenPanelAutoDissolveCR");
            GameSlot.dissolveUntilDisappear = false;
            StartCoroutine("OpenPanelAutoDissolveCR");
        }
    }
    /// <summary>
    /// Command 3: runs the dissolve loop with the until-gone flag set, so a full bag does not stop
    /// it.
    /// </summary>
    private void AutoDissolveUntilDisappear()
    {
        GameSlot.dissolveUntilDisappear = true;
        StopCoroutine("OpenPanelAutoForgeCR");
        StopCoroutine("OpenPanelAutoDissolveCR");
        StartCoroutine("OpenPanelAutoDissolveCR");
    }
    /// <summary>
    /// Dissolve counterpart of the forging loop: one 4/4 pattern, then 3/4 patterns. Without the
    /// until-gone flag it breaks out when the bag is full. If the panel is still open it then
    /// offers a confirm box with code 3 to continue until the item disappears.
    /// </summary>
    private IEnumerator OpenPanelAutoDissolveCR()
    {

        for (float t = 0.0f; t <= 0.5f; t += Time.deltaTime)
        {
            btnAutoForgePanelPic.transform.localPosition = Vector3.Lerp(btnAutoForgePanelPic.transform.localPosition, new Vector3(0f, 0f, 0f), info_panel_trans_speed1 * Time.deltaTime);
            btnAutoForgeToEndPanelPic.transform.localPosition = Vector3.Lerp(btnAutoForgeToEndPanelPic.transform.localPosition, new Vector3(0f, 0f, 0f), info_panel_trans_speed1 * Time.deltaTime);
            btnAutoDissolvePanelPic.transform.localPosition = Vector3.Lerp(btnAutoDissolvePanelPic.transform.localPosition, new Vector3(-20.0f, 0f, 0f), info_panel_trans_speed1 * Time.deltaTime);
            btnAutoDissolveToEndPanelPic.transform.localPosition = Vector3.Lerp(btnAutoDissolveToEndPanelPic.transform.localPosition, new Vector3(100.0f, 0f, 0f), info_panel_trans_speed1 * Time.deltaTime);


            yield return 0;
        }
        float t2 = 0.0f;
        int result = TryDissolve();
        int tempoId = 1;
        List<float> deltaTs = new List<float>();
        float deltaT = 0.0f;
        deltaTs = MyStrFunc.getTempoList_4_4();
        while (result == 0 && GameStatus.CurrentSceneState == SceneState.playing_infopanel)
        {
            if (!GameSlot.dissolveUntilDisappear && GameSlot.dataBag.BagEnergyIsFull)
            {
                break;
            }
            
            t2 += Time.deltaTime;
            if (t2 > deltaT)
            {
                t2 -= deltaT;
                if (tempoId <= deltaTs.Count)
                {
                    deltaT = deltaTs[tempoId-1];
                    tempoId++;
                }
                else
                {
                    deltaTs = MyStrFunc.getTempoList_3_4();
                    tempoId = 1;
                    deltaT = deltaTs[tempoId - 1];
                    tempoId++;
                }
                result = TryDissolve();
            }
            yield return 0;

        }
        if (GameSlot.dissolveUntilDisappear)
        {
            GameSlot.dissolveUntilDisappear = false;
        }
        else
        {
            if (GameStatus.CurrentSceneState == SceneState.playing_infopanel)
            {
                GameSlot.newMsgBoxList.Add(new MsgBox("包裹能量已满", "继续分解直到消失", 3, "不分解了"));
            }
        }
    }
    /// <summary>
    /// One forge hit for the auto loop. It returns 1 (stop) outside the panel, at level 300, or at
    /// the bag cap bagLevel·10, showing the reason for the last two. Otherwise it adds 1 + forge
    /// bonus progress and passes on ItemAddProgress's result.
    /// </summary>
    private int TryForge(bool isMute = false)
    {
        int choosedCellPosition = GameSlot.dataBag.currentChoosedPositionId;
        int choosedCellItemOrderId = GameSlot.dataBag.GetItemOrderId(choosedCellPosition);
        int choosedCellItemId = GameSlot.dataBag.GetItemId(choosedCellPosition);
        int itemLevel = GameSlot.dataBag.itemLv[choosedCellItemOrderId - 1];
        if (GameStatus.CurrentSceneState != SceneState.playing_infopanel) return 1;
        if (itemLevel >= 300)
        {
            GameStatus.superTextBulletList.Add(new SuperTextBullet(SentenceBank.pack.sentences["has_maxlv"].ToString(), 39, new Color(0.7f, 0.2f, 0.2f), forgeErrorPosition));
            return 1;
        }
        else if (itemLevel >= GameSlot.dataBag.bagLevel * 10)
        {
            GameStatus.superTextBulletList.Add(new SuperTextBullet(SentenceBank.pack.sentences["error_notenouphbaglevel"].ToString(), 30, new Color(0.7f, 0.2f, 0.2f), forgeErrorPosition));
            return 1;
        }
        else
        {
            int forgeAtk = 1 + GameSlot.dataBag.GetTotalForgeAtkPlus();
            return ItemAddProgress(choosedCellPosition, forgeAtk, false, isMute);
        }
    }
    /// <summary>
    /// Converts a screen point to local coordinates by subtracting (270, 480) and then each
    /// parent's local offset. E.g. (300, 500) with one parent at (0, -90) gives (30, 110).
    /// </summary>
    private Vector3 GetRelativePosition(Vector3 inputPosition, List<Vector3> fatherPositionList)
    {
        Vector3 result = inputPosition - new Vector3(270.0f, 480.0f);
        for (int i = 1; i <= fatherPositionList.Count; i++)
        {
            result -= fatherPositionList[i - 1];
        }
        return result;
    }
    /// <summary>
    /// Single forge button and command 11. It runs the same checks as TryForge without a return
    /// value and applies ItemAddProgress with full feedback.
    /// </summary>
    public void Forge()
    {
        int choosedCellPosition = GameSlot.dataBag.currentChoosedPositionId;
        int choosedCellItemOrderId = GameSlot.dataBag.GetItemOrderId(choosedCellPosition);
        int choosedCellItemId = GameSlot.dataBag.GetItemId(choosedCellPosition);
        int itemLevel = GameSlot.dataBag.itemLv[choosedCellItemOrderId - 1];
        if (GameStatus.CurrentSceneState != SceneState.playing_infopanel) return;
        // The hard cap is level 300, checked before the bag cap of bagLevel·10.
        if (itemLevel >= 300)//maxLv = 300, limitedLv = baglevel*10
        {
            GameStatus.superTextBulletList.Add(new SuperTextBullet(SentenceBank.pack.sentences["has_maxlv"].ToString(), 39, new Color(0.7f, 0.2f, 0.2f), forgeErrorPosition));
        }
        else if (itemLevel >= GameSlot.dataBag.bagLevel * 10)
        {
            GameStatus.superTextBulletList.Add(new SuperTextBullet(SentenceBank.pack.sentences["error_notenouphbaglevel"].ToString(), 30, new Color(0.7f, 0.2f, 0.2f), forgeErrorPosition));
        }
        else
        {
            int forgeAtk = 1 + GameSlot.dataBag.GetTotalForgeAtkPlus();
            ItemAddProgress(choosedCellPosition, forgeAtk);
        }
    }
    /// <summary>
    /// Core progress change for forge (positive forgeAtk) and dissolve (negative). GetNewItemData
    /// computes the new level, progress, energy and exp from the current values with the bag cap
    /// bagLevel·10. A level-up is refused with return 1, before anything changes, when energy is
    /// below the next level's cost. It also returns 1 when the item reaches level 0 and is removed,
    /// else 0; the auto loops stop on non-zero.
    /// </summary>
    private int ItemAddProgress(int addPositionId, int forgeAtk, bool isAuto = false, bool isMute = false)
    {
        int addPositionId1 = addPositionId;
        int addPositionOrderId = GameSlot.dataBag.GetItemOrderId(addPositionId1);
        int addPositionItemId = GameSlot.dataBag.GetItemId(addPositionId1);
        int lastItemLevel = GameSlot.dataBag.itemLv[addPositionOrderId - 1];
        int lastItemProgress = GameSlot.dataBag.itemProgress[addPositionOrderId - 1];
        ItemNewData newItemData = MapDataLib.mdItem.GetNewItemData(lastItemLevel, lastItemProgress, forgeAtk, GameSlot.dataBag.bagLevel * 10);
        if (newItemData.level > lastItemLevel)
        {
            if (GameSlot.dataBag.BagEnergy < MapDataLib.mdItem.GetEnergyNeedByLv(lastItemLevel + 1))
            {
                if (!isAuto)
                {
                    GameStatus.superTextBulletList.Add(new SuperTextBullet(SentenceBank.pack.sentences["error_notenouphenergy"].ToString(), 39, new Color(0.7f, 0.2f, 0.2f), forgeErrorPosition));
                }
                return 1;
            }
        }
        Vector3 randomPosition = new Vector3(UnityEngine.Random.Range(-150, 150), UnityEngine.Random.Range(-270, 270), 0f);
        GameSlot.dataBag.itemProgress[addPositionOrderId - 1] = newItemData.progress;
        // Only manual actions change energy, by the table's getEnergy; auto-forge progress leaves
        // energy untouched.
        if (!isAuto)
        {
            BagAddEnergy(newItemData.getEnergy);
            if (forgeAtk > 0)
            {
                if (!isMute)
                {
                    GameStatus.itemPanelEffectList.Add(new ItemPanelEffect(ParticleEffectsType.forge,1f, Vector3.zero));
                    GameSound.PlayForgeSoundByMode(1, 1);
                    GameStatus.superTextBulletList.Add(new SuperTextBullet("+" + forgeAtk, 39, new Color(0.2f, 0.5f, 0.2f), forgeResultPosition));
                }
            }
            else
            {
                GameStatus.itemPanelEffectList.Add(new ItemPanelEffect(ParticleEffectsType.dissolve,1f, randomPosition));
                GameSound.PlayForgeSoundByMode(1, 2);
                GameStatus.superTextBulletList.Add(new SuperTextBullet(SuperTextBulletType.drop, "-" + (-forgeAtk), 39, new Color(0.2f, 0.5f, 0.2f), forgeResultPosition));
            }
        }
        // Auto level-ups are reported over the cell; manual ones appear at the panel's report
        // position with a larger effect.
        if (newItemData.level > lastItemLevel)
        {
            if (isAuto)
            {

                GameStatus.superTextBulletList.Add(new SuperTextBullet(SentenceBank.pack.sentences["lv"] + "+" + (newItemData.level - lastItemLevel), 39, new Color(0.7f, 0.2f, 0.2f), cellCenterPosition[addPositionId1 - 1]));
            }
            else
            {
                GameStatus.superTextBulletList.Add(new SuperTextBullet(SentenceBank.pack.sentences["lv"] + "+" + (newItemData.level - lastItemLevel), 39, new Color(0.7f, 0.2f, 0.2f), itemLvUpReportPosition));
                GameStatus.itemPanelEffectList.Add(new ItemPanelEffect(ParticleEffectsType.forge, 2f, Vector3.zero));
            }
            GameSlot.dataBag.itemLv[addPositionOrderId - 1] = newItemData.level;
            BagAddExp(addPositionId1, Mathf.RoundToInt(newItemData.getExp * (100 + GameSlot.dataBag.GetTotalExpBonus()) / 100f), isAuto);
        }
        else if (newItemData.level < lastItemLevel)
        {
            GameStatus.itemPanelEffectList.Add(new ItemPanelEffect(ParticleEffectsType.dissolve, 2f, randomPosition));
            // Level 0 removes the item and closes the panel. Removal uses
            // currentChoosedPositionId, which is the cell every manual caller here passes in.
            if (newItemData.level == 0)
            {
                CloseInfoPanel();
                RemoveItem(GameSlot.dataBag.currentChoosedPositionId);
                return 1;
            }
            else
            {
                GameSlot.dataBag.itemLv[addPositionOrderId - 1] = newItemData.level;
                GameStatus.superTextBulletList.Add(new SuperTextBullet(SuperTextBulletType.drop, SentenceBank.pack.sentences["lv"] + "-" + (lastItemLevel - newItemData.level), 39, new Color(0.7f, 0.2f, 0.2f), itemLvUpReportPosition));
            }
        }
        // Auto calls refresh the cell, and the panel only if it is the selected cell. Muted calls
        // skip both the panel and the bag refresh.
        if (isAuto)
        {
            UpdateCurrentItemValue(addPositionId);
        }
        else
        {
            if (!isMute)
            {
                UpdateCurrentItemValue(0);
            }
        }
        if (!isMute)
        {
            UpdateCurrentBagValue();
        }
        return 0;
    }
    /// <summary>
    /// Bag exp stops growing at bag level 30. Exp particles start their path at the cell for auto
    /// gains and at the default point otherwise.
    /// </summary>
    private void BagAddExp(int pId, int expValue, bool isAuto)
    {
        if (GameSlot.dataBag.bagLevel < 30)
        {
            GameSlot.dataBag.BagExp += expValue;
            if (isAuto)
            {
                AddExpFlowEffect(pId);
            }
            else
            {
                AddExpFlowEffect(0);
            }
        }

    }
    /// <summary>
    /// Applies the change first, then shows a "+n" or drop bullet and queues a bar update. A zero
    /// change is applied without feedback.
    /// </summary>
    private void BagAddEnergy(int value)
    {
        GameSlot.dataBag.BagEnergy += value;
        if (value == 0)
        {
            return;
        }
        if (value > 0)
        {
            GameStatus.superTextBulletList.Add(new SuperTextBullet("+" + value, 32, new Color(0.7f, 0.7f, 0.3f), energyGotResultPosition));
        }
        else
        {
            GameStatus.superTextBulletList.Add(new SuperTextBullet(SuperTextBulletType.drop, "" + value, 26, new Color(0.7f, 0.2f, 0.2f), energyGotResultPosition));
        }
        UpdateCurrentBagValue();
    }
    /// <summary>
    /// Spawns four exp particles, one through each quadrant around flowPosition at an offset of
    /// 10–89 units per axis, since integer Random.Range excludes its maximum. All start at
    /// expGotFlowStartPosition and end at the exp readout.
    /// </summary>
    private void AddExpFlowEffect(int pId)
    {
        Vector3[] randomPositions = new Vector3[4];
        Vector3 flowPosition = expGotFlowStartPosition;
        if (pId > 0)
        {
            // For a cell, the midpoints are centred on the cell converted into the board's frame
            // by subtracting bagCellBoard's local position.
            flowPosition = cellCenterPosition[pId-1] - bagCellBoard.transform.localPosition;
        }
        randomPositions[0] = flowPosition + new Vector3(UnityEngine.Random.Range(10, 90), UnityEngine.Random.Range(10, 90), 0);
        randomPositions[1] = flowPosition + new Vector3(UnityEngine.Random.Range(10, 90), UnityEngine.Random.Range(10, 90) * (-1), 0);
        randomPositions[2] = flowPosition + new Vector3(UnityEngine.Random.Range(10, 90) * (-1), UnityEngine.Random.Range(10, 90) * (-1), 0);
        randomPositions[3] = flowPosition + new Vector3(UnityEngine.Random.Range(10, 90) * (-1), UnityEngine.Random.Range(10, 90), 0);
        for (int i = 1; i <= 4; i++)
        {            
            GameStatus.economyFlowEffectList.Add(new EconomyFlowEffect(expGotFlowStartPosition, randomPositions[i-1], expGotResultPosition, new Color(UnityEngine.Random.Range(0.3f, 0.5f), UnityEngine.Random.Range(0.3f, 0.5f), UnityEngine.Random.Range(0.3f, 0.5f))));
        }
    }
    /// <summary>
    /// One dissolve hit removes (1 + forge bonus)·5 progress, e.g. 15 with a bonus of 2. It returns
    /// 1 outside the panel or when ItemAddProgress stops.
    /// </summary>
    private int TryDissolve()
    {
        int choosedCellPosition = GameSlot.dataBag.currentChoosedPositionId;
        int choosedCellItemOrderId = GameSlot.dataBag.GetItemOrderId(choosedCellPosition);
        int choosedCellItemId = GameSlot.dataBag.GetItemId(choosedCellPosition);
        int itemLevel = GameSlot.dataBag.itemLv[choosedCellItemOrderId - 1];


        if (GameStatus.CurrentSceneState != SceneState.playing_infopanel) return 1;
        int dissolveNumber = (1 + GameSlot.dataBag.GetTotalForgeAtkPlus()) * 5;
        return ItemAddProgress(choosedCellPosition, -dissolveNumber);
    }
    /// <summary>
    /// Single dissolve button, with the same amount as TryDissolve.
    /// </summary>
    public void Dissolve()
    {
        int choosedCellPosition = GameSlot.dataBag.currentChoosedPositionId;
        int choosedCellItemOrderId = GameSlot.dataBag.GetItemOrderId(choosedCellPosition);
        int choosedCellItemId = GameSlot.dataBag.GetItemId(choosedCellPosition);
        int itemLevel = GameSlot.dataBag.itemLv[choosedCellItemOrderId - 1];
        if (GameStatus.CurrentSceneState != SceneState.playing_infopanel) return;
        int dissolveNumber = (1 + GameSlot.dataBag.GetTotalForgeAtkPlus()) * 5;
        ItemAddProgress(choosedCellPosition, -dissolveNumber);
    }
    /// <summary>
    /// autoPositionId 0 refreshes the selected cell's icon and the info panel. A non-zero id
    /// refreshes that icon, and the panel only when it is the selected cell. The panel gets the
    /// name, level, description, next-level energy cost (or the max text at 300) and a queued
    /// progress target of (progress, requirement).
    /// </summary>
    private void UpdateCurrentItemValue(int autoPositionId = 0)
    {
        int choosedCellPosition = 0;
        int choosedCellItemOrderId = 0;
        int choosedCellItemId = 0;
        int itemLevel = 0;

        if (autoPositionId == 0)
        {
            choosedCellPosition = GameSlot.dataBag.currentChoosedPositionId;            
            itemIconUnitList[choosedCellPosition - 1].ChangeValue(choosedCellPosition);
        }
        else
        {
            itemIconUnitList[autoPositionId - 1].ChangeValue(autoPositionId);
            if (autoPositionId == GameSlot.dataBag.currentChoosedPositionId)
            {
                choosedCellPosition = GameSlot.dataBag.currentChoosedPositionId;
            }           
        }
        if (choosedCellPosition == 0)//表示物品自动合成在未选择面板里发生
        {
            return;
        }
        choosedCellItemOrderId = GameSlot.dataBag.GetItemOrderId(choosedCellPosition);
        choosedCellItemId = GameSlot.dataBag.GetItemId(choosedCellPosition);
        itemLevel = GameSlot.dataBag.itemLv[choosedCellItemOrderId - 1];
        itemNameText.text = MapDataLib.mdItem.name[choosedCellItemId - 1];
        itemLevelText.text = SentenceBank.pack.sentences["lv"].ToString() + "\n" + itemLevel;
        // Every "n" character in the description is replaced by the item's value at this level
        // from GetValueByLv.
        itemDescText.text = MapDataLib.mdItem.desc[choosedCellItemId - 1].Replace("n", MapDataLib.mdItem.GetValueByLv(choosedCellItemId, itemLevel).ToString());

        if (itemLevel < 300)
        {
            itemEnergyText.text = SentenceBank.pack.sentences["need_lvupenergy"].ToString() + MapDataLib.mdItem.GetEnergyNeedByLv(itemLevel + 1);
        }
        else
        {
            itemEnergyText.text = SentenceBank.pack.sentences["has_maxlv"].ToString();
        }
        GameStatus.targetItemProgressList.Add(new Vector2Int(GameSlot.dataBag.itemProgress[choosedCellItemOrderId - 1], MapDataLib.mdItem.GetExpNeedByLv(itemLevel)));
    }
    /// <summary>
    /// Queues energy (current, max for this level) and exp (current, needed) targets for
    /// CheckNumAndBarChange and sets the level text. At level 30 the exp bar is hidden and shows
    /// the max text instead. Tables are indexed by bagLevel − 1, so levels run 1–30.
    /// </summary>
    private void UpdateCurrentBagValue()
    {
        int bagLevel = GameSlot.dataBag.bagLevel;
        int bagEnergy = GameSlot.dataBag.BagEnergy;
        int bagExp = GameSlot.dataBag.BagExp;
        GameStatus.targetBagEnergyList.Add(new Vector2Int(bagEnergy, MapDataLib.mdBag.maxEnergy[bagLevel - 1]));

        if (bagLevel == 30)
        {
            bagExpBar.transform.localScale = new Vector3(0f, 1f, 1f);
            bagExpText.text = SentenceBank.pack.sentences["has_maxlv"].ToString();
        }
        else
        {
            GameStatus.targetBagExpList.Add(new Vector2Int(bagExp, MapDataLib.mdBag.expNeed[bagLevel - 1]));
        }


        bagLvText.text = bagLevel.ToString();
    }
    /// <summary>
    /// Forces every one of the 16 icons to reload from bag data; used after loads, jumps and
    /// command 5.
    /// </summary>
    private void UpdateItemCell()
    {
        for (int i = 1; i <= 16; i++)
        {
            itemIconUnitList[i - 1].ForceUpdateItemId(1f);
        }
    }
    /// <summary>
    /// Drops the entry at this cell's order index from all four parallel lists together and
    /// refreshes the cell's icon. The cell must hold an item, since order id 0 would index −1.
    /// </summary>
    private void RemoveItem(int removePositionId1)
    {
        int removePositionId1OrderId = GameSlot.dataBag.GetItemOrderId(removePositionId1);
        GameSlot.dataBag.itemId.RemoveAt(removePositionId1OrderId - 1);
        GameSlot.dataBag.itemLv.RemoveAt(removePositionId1OrderId - 1);
        GameSlot.dataBag.itemProgress.RemoveAt(removePositionId1OrderId - 1);
        GameSlot.dataBag.itemPosition.RemoveAt(removePositionId1OrderId - 1);
        itemIconUnitList[removePositionId1 - 1].UpdateItemId(0.5f);
    }
    /// <summary>
    /// Inserts item id 10 at level potionCreateLv with zero progress into cell
    /// potionCreatePosition. It uses the order index from GetInsertOrderId so the four lists stay
    /// aligned.
    /// </summary>
    private void CreatePotion()
    {
        int addPositionId1 = potionCreatePosition;
        int addPositionOrderId = GameSlot.dataBag.GetInsertOrderId(addPositionId1);
        GameSlot.dataBag.itemId.Insert(addPositionOrderId - 1, 10);
        GameSlot.dataBag.itemLv.Insert(addPositionOrderId - 1, potionCreateLv);
        GameSlot.dataBag.itemProgress.Insert(addPositionOrderId - 1, 0);
        GameSlot.dataBag.itemPosition.Insert(addPositionOrderId - 1, addPositionId1);
        itemIconUnitList[addPositionId1 - 1].UpdateItemId(0.5f);
    }
    /// <summary>
    /// Pays the level-1 energy cost and inserts item id (default 1) at level 1 with zero progress
    /// into the selected cell. CheckBagCellClick checks energy before calling.
    /// </summary>
    private void CreateCrystal(int id=1)
    {
        BagAddEnergy(-MapDataLib.mdItem.GetEnergyNeedByLv(1));
        int addPositionId1 = GameSlot.dataBag.currentChoosedPositionId;
        int addPositionOrderId = GameSlot.dataBag.GetInsertOrderId(addPositionId1);
        GameSlot.dataBag.itemId.Insert(addPositionOrderId - 1, id);
        GameSlot.dataBag.itemLv.Insert(addPositionOrderId - 1, 1);
        GameSlot.dataBag.itemProgress.Insert(addPositionOrderId - 1, 0);
        GameSlot.dataBag.itemPosition.Insert(addPositionOrderId - 1, addPositionId1);
        itemIconUnitList[addPositionId1 - 1].UpdateItemId(0.5f);
    }
    /// <summary>
    /// Stops an opening animation midway so the close takes over from wherever the panel is.
    /// </summary>
    public void CloseInfoPanel()
    {
        StopCoroutine("OpenInfoPanelCR");      
        StopCoroutine("CloseInfoPanelCR");
        StartCoroutine("CloseInfoPanelCR");
    }
    /// <summary>
    /// Sets the state back to playing at once, so panel-only actions stop immediately. Over
    /// transTime it shrinks the panel back into the selected cell, sends forge and dissolve buttons
    /// out to x ±400, and sends auto buttons up to y 990.
    /// </summary>
    private IEnumerator CloseInfoPanelCR()
    {
        GameStatus.CurrentSceneState = SceneState.playing;
        Vector3 forgeTarget = new Vector3(-400f, 120f, 0f);
        Vector3 dissolveTarget = new Vector3(400f, 120f, 0f);
        Vector3 autoForgeTarget;
        Vector3 autoDissolveTarget;
        if (GameSlot.current_mss.IsOpenAutoDissolve)
        {
            autoForgeTarget = new Vector3(-90.0f, 990f, 0f);
            autoDissolveTarget = new Vector3(90.0f, 990f, 0f);
        }
        else
        {
            autoForgeTarget = new Vector3(-90.0f, 990f, 0f);
            autoDissolveTarget = new Vector3(90.0f, 990f, 0f);

        }
        
        Vector3 autoForgeStart = new Vector3(-90.0f, 270f, 0f);
        Vector3 autoDissolveStart = new Vector3(90.0f, 270f, 0f);
        btnAutoForgePanel.transform.localPosition = autoForgeStart;
        btnAutoDissolvePanel.transform.localPosition = autoDissolveStart;
        itemInfoPanelExitBtn.transform.localScale = new Vector3(0f, 1f, 1f);
        // Ids beyond 0–16 are reset to 1. The try/catch reports a failed cell lookup as an error
        // bullet instead of ending the coroutine.
        if (GameSlot.dataBag.currentChoosedPositionId < 0 || GameSlot.dataBag.currentChoosedPositionId > 16)
        {
            GameSlot.dataBag.currentChoosedPositionId = 1;
        }
        for (float t = 0.0f; t <= transTime; t += Time.deltaTime)
        {
            try
            {
                infoPanel.transform.localPosition = Vector3.Lerp(infoPanel.transform.localPosition, cellCenterPosition[GameSlot.dataBag.currentChoosedPositionId - 1], info_panel_trans_speed1 * Time.deltaTime);
            }
            catch
            {
                GameStatus.printErrorInfoBullet(GameSlot.dataBag.currentChoosedPositionId + ",");
            }
            infoPanel.transform.localScale = Vector3.Lerp(infoPanel.transform.localScale, new Vector3(0f, 0f, 0f), info_panel_trans_speed1 * Time.deltaTime);
            btnForgePanel.transform.localPosition = Vector3.Lerp(btnForgePanel.transform.localPosition, forgeTarget, info_panel_trans_speed1 * Time.deltaTime);
            btnDissolvePanel.transform.localPosition = Vector3.Lerp(btnDissolvePanel.transform.localPosition, dissolveTarget, info_panel_trans_speed1 * Time.deltaTime);
            btnAutoForgePanel.transform.localPosition = Vector3.Lerp(btnAutoForgePanel.transform.localPosition, autoForgeTarget, info_panel_trans_speed1 * Time.deltaTime);
            btnAutoDissolvePanel.transform.localPosition = Vector3.Lerp(btnAutoDissolvePanel.transform.localPosition, autoDissolveTarget, info_panel_trans_speed1 * Time.deltaTime);
            btnAutoForgePanelPic.transform.localPosition = Vector3.Lerp(btnAutoForgePanelPic.transform.localPosition, new Vector3(0f, 0f, 0f), info_panel_trans_speed1 * Time.deltaTime);
            btnAutoDissolvePanelPic.transform.localPosition = Vector3.Lerp(btnAutoDissolvePanelPic.transform.localPosition, new Vector3(0f, 0f, 0f), info_panel_trans_speed1 * Time.deltaTime);
            btnAutoForgeToEndPanelPic.transform.localPosition = Vector3.Lerp(btnAutoForgeToEndPanelPic.transform.localPosition, new Vector3(0f, 0f, 0f), info_panel_trans_speed1 * Time.deltaTime);
            btnAutoDissolveToEndPanelPic.transform.localPosition = Vector3.Lerp(btnAutoDissolveToEndPanelPic.transform.localPosition, new Vector3(0f, 0f, 0f), info_panel_trans_speed1 * Time.deltaTime);
         
            yield return 0;
        }
        infoPanel.transform.localPosition = cellCenterPosition[GameSlot.dataBag.currentChoosedPositionId - 1];
        infoPanel.transform.localScale = new Vector3(0f, 0f, 0f);
        btnForgePanel.transform.localPosition = forgeTarget;
        btnDissolvePanel.transform.localPosition = dissolveTarget;
        btnAutoForgePanel.transform.localPosition = autoForgeTarget;
        btnAutoDissolvePanel.transform.localPosition = autoDissolveTarget;
    }
    /// <summary>
    /// Opens the panel for the cell already stored in currentChoosedPositionId.
    /// </summary>
    private void OpenInfoPanel()
    {

        StopCoroutine("CloseInfoPanelCR");      
        StopCoroutine("OpenInfoPanelCR");
        StartCoroutine("OpenInfoPanelCR");
    }
    /// <summary>
    /// Sets the state first so Update switches to panel mode this frame, fills the panel, then
    /// grows it from the selected cell to (0, −90). The forge button centres at x 0 when dissolve
    /// is locked, otherwise at x −90 beside dissolve at 90. Auto buttons drop from y 990 to 270.
    /// </summary>
    private IEnumerator OpenInfoPanelCR()
    {
        GameStatus.CurrentSceneState = SceneState.playing_infopanel;
        UpdateCurrentItemValue();
        UpdateCurrentBagValue();
        Vector3 forgeTarget;
        if (GameSlot.current_mss.IsOpenDissolve)
        {
            forgeTarget = new Vector3(-90.0f, 120f, 0f);
        }
        else
        {
            forgeTarget = new Vector3(0.0f, 120f, 0f);
        }
        Vector3 dissolveTarget = new Vector3(90.0f, 120f, 0f);
        Vector3 autoForgeTarget;
        Vector3 autoForgeStart;
        if (GameSlot.current_mss.IsOpenAutoDissolve)
        {
            autoForgeTarget = new Vector3(-90.0f, 270f, 0f);
            autoForgeStart = new Vector3(-90.0f, 990f, 0f);
        }
        else
        {
            autoForgeTarget = new Vector3(-90.0f, 270f, 0f);
            autoForgeStart = new Vector3(-90.0f, 990f, 0f);
        }
        Vector3 autoDissolveTarget = new Vector3(90.0f, 270f, 0f);

        Vector3 autoDissolveStart = new Vector3(90.0f, 990f, 0f);
        btnAutoForgePanel.transform.localPosition = autoForgeStart;
        btnAutoDissolvePanel.transform.localPosition = autoDissolveStart;
        itemInfoPanelExitBtn.transform.localScale = new Vector3(1f, 1f, 1f);
        infoPanel.transform.localPosition = cellCenterPosition[GameSlot.dataBag.currentChoosedPositionId - 1];
        infoPanel.transform.localScale = new Vector3(0f, 0f, 0f);
        for (float t = 0.0f; t <= transTime; t += Time.deltaTime)
        {
            infoPanel.transform.localPosition = Vector3.Lerp(infoPanel.transform.localPosition, new Vector3(0f, -90f, 0f), info_panel_trans_speed1 * Time.deltaTime);
            infoPanel.transform.localScale = Vector3.Lerp(infoPanel.transform.localScale, new Vector3(1f, 1f, 1f), info_panel_trans_speed1 * Time.deltaTime);
            btnForgePanel.transform.localPosition = Vector3.Lerp(btnForgePanel.transform.localPosition, forgeTarget, info_panel_trans_speed1 * Time.deltaTime);
            btnDissolvePanel.transform.localPosition = Vector3.Lerp(btnDissolvePanel.transform.localPosition, dissolveTarget, info_panel_trans_speed1 * Time.deltaTime);
            btnAutoForgePanel.transform.localPosition = Vector3.Lerp(btnAutoForgePanel.transform.localPosition, autoForgeTarget, info_panel_trans_speed1 * Time.deltaTime);
            btnAutoDissolvePanel.transform.localPosition = Vector3.Lerp(btnAutoDissolvePanel.transform.localPosition, autoDissolveTarget, info_panel_trans_speed1 * Time.deltaTime);
           
            yield return 0;
        }
        infoPanel.transform.localPosition = new Vector3(0f, -90f, 0f);
        infoPanel.transform.localScale = new Vector3(1f, 1f, 1f);
        btnForgePanel.transform.localPosition = forgeTarget;
        btnDissolvePanel.transform.localPosition = dissolveTarget;
        btnAutoForgePanel.transform.localPosition = autoForgeTarget;
        btnAutoDissolvePanel.transform.localPosition = autoDissolveTarget;
    }
    /// <summary>
    /// Animates the item progress, bag energy and bag exp bars through queues of (value, max)
    /// targets. Each frame the head target's ratio is approached with factor min(1,
    /// bar_trans_speed·dt·queue length), and the readout shows the bar's current share of max.
    /// Within 0.001 the exact text is written and the target dequeued. E.g. (50, 100) eases to 0.5,
    /// then shows "50/100". Each max must be non-zero.
    /// </summary>
    private void CheckNumAndBarChange()
    {
        if (GameStatus.targetItemProgressList.Count > 0)
        {
            if (Mathf.Abs(itemProgressBar.transform.localScale.x - GameStatus.targetItemProgressList[0].x * 1f / GameStatus.targetItemProgressList[0].y) > 0.001f)
            {
                itemProgressBar.transform.localScale = Vector3.Lerp(itemProgressBar.transform.localScale, new Vector3(GameStatus.targetItemProgressList[0].x * 1f / GameStatus.targetItemProgressList[0].y, 1f, 1f), Mathf.Min(1.0f, bar_trans_speed * Time.deltaTime * GameStatus.targetItemProgressList.Count));
                int tmpInt1 = Mathf.RoundToInt(itemProgressBar.transform.localScale.x * GameStatus.targetItemProgressList[0].y);
                int tmpInt2 = GameStatus.targetItemProgressList[0].y;
                itemProgressValueText.text = tmpInt1 + "/" + tmpInt2;
            }
            else
            {
                itemProgressValueText.text = GameStatus.targetItemProgressList[0].x + "/" + GameStatus.targetItemProgressList[0].y;
                GameStatus.targetItemProgressList.RemoveAt(0);
            }
        }

        if (GameStatus.targetBagEnergyList.Count > 0)
        {
            if (Mathf.Abs(bagEnergyBar.transform.localScale.x - GameStatus.targetBagEnergyList[0].x * 1f / GameStatus.targetBagEnergyList[0].y) > 0.001f)
            {
                bagEnergyBar.transform.localScale = Vector3.Lerp(bagEnergyBar.transform.localScale, new Vector3(GameStatus.targetBagEnergyList[0].x * 1f / GameStatus.targetBagEnergyList[0].y, 1f, 1f), Mathf.Min(1.0f, bar_trans_speed * Time.deltaTime * GameStatus.targetBagEnergyList.Count));
                int tmpInt1 = Mathf.RoundToInt(bagEnergyBar.transform.localScale.x * GameStatus.targetBagEnergyList[0].y);
                int tmpInt2 = GameStatus.targetBagEnergyList[0].y;
                bagEnergyText.text =  tmpInt1 + "/" + tmpInt2;
            }
            else
            {
                bagEnergyBar.transform.localScale = new Vector3(GameStatus.targetBagEnergyList[0].x * 1f / GameStatus.targetBagEnergyList[0].y, 1f, 1f);
                bagEnergyText.text = GameStatus.targetBagEnergyList[0].x + "/" + GameStatus.targetBagEnergyList[0].y;
                GameStatus.targetBagEnergyList.RemoveAt(0);
            }
        }
        if (GameStatus.targetBagExpList.Count > 0)
        {
            if (Mathf.Abs(bagExpBar.transform.localScale.x - GameStatus.targetBagExpList[0].x * 1f / GameStatus.targetBagExpList[0].y) > 0.001f)
            {
                bagExpBar.transform.localScale = Vector3.Lerp(bagExpBar.transform.localScale, new Vector3(GameStatus.targetBagExpList[0].x * 1f / GameStatus.targetBagExpList[0].y, 1f, 1f), Mathf.Min(1.0f, bar_trans_speed * Time.deltaTime * GameStatus.targetBagExpList.Count));
                int tmpInt1= Mathf.RoundToInt(bagExpBar.transform.localScale.x * GameStatus.targetBagExpList[0].y);
                int tmpInt2= GameStatus.targetBagExpList[0].y;
                bagExpText.text = tmpInt1 + "/" + tmpInt2;
            }
            else
            {
                bagExpBar.transform.localScale = new Vector3(GameStatus.targetBagExpList[0].x * 1f / GameStatus.targetBagExpList[0].y, 1f, 1f);
                bagExpText.text = GameStatus.targetBagExpList[0].x + "/" + GameStatus.targetBagExpList[0].y;
                GameStatus.targetBagExpList.RemoveAt(0);
            }
        }
    }

    #endregion
    #region Item相关
    /// <summary>
    /// Iterates from the end so RemoveAt does not shift entries still to be visited; .x of each
    /// pair is the cell id.
    /// </summary>
    private void StartSystemItemOutAnimation()
    {
        for (int i = GameSlot.systemGetOutItemIdList.Count; i >= 1; i--)
        {
            Vector2Int tmpItemPositionPair = GameSlot.systemGetOutItemIdList[i - 1];
            itemIconUnitList[tmpItemPositionPair.x - 1].UpdateItemId(2.0f);
            itemIconUnitList[tmpItemPositionPair.x - 1].StartSystemItemOutAnimation();
          
            GameSlot.systemGetOutItemIdList.RemoveAt(i - 1);
        }
    }
    private void StartSystemItemInAnimation()
    {
        for (int i = GameSlot.systemPutInItemIdList.Count; i >= 1; i--)
        {
            Vector2Int tmpItemPositionPair = GameSlot.systemPutInItemIdList[i-1];
            itemIconUnitList[tmpItemPositionPair.x-1].UpdateItemId(2.0f);
            itemIconUnitList[tmpItemPositionPair.x - 1].StartSystemItemInAnimation();
            GameSlot.systemPutInItemIdList.RemoveAt(i-1);
        }
    }
    #endregion
    #region 标题画面/Title
    /// <summary>
    /// Only from the title: resets game data and starts the zoom-and-fade entry.
    /// </summary>
    public void FromTitleToPlaying_newgame()
    {
        if (GameStatus.CurrentSceneState == SceneState.title)
        {
            GameSlot.InitData();
            StopCoroutine("FromTitleToPlayingIn");
            StartCoroutine("FromTitleToPlayingIn",true);
        }
    }
    /// <summary>
    /// Loads slot 0, the slot AutoSave writes, then enters with the leaf slide.
    /// </summary>
    public void FromTitleToPlaying_continue()
    {
        if (GameStatus.CurrentSceneState == SceneState.title)
        {
            GameSlot.InitData();
            GameSlot.LoadSingleSlot(0);
            StopCoroutine("FromTitleToPlayingIn");
            StartCoroutine("FromTitleToPlayingIn",false);
        }
    }
    /// <summary>
    /// Fades to black over 1/speedScale seconds, holds 0.25 s, and fades back. Speed 2 gives 0.5 s
    /// + 0.25 s + 0.5 s. Other coroutines time their layer swaps to the fully black moment.
    /// </summary>
    private IEnumerator CurtainInOut(float speedScale=1.0f)
    {
        imageCurtain.color = new Color(0f, 0f, 0f, 0f);
        curtain.transform.localScale = new Vector3(1f, 1f, 1f);
        for (float t = 0f; t <= 1f; t += Time.deltaTime * speedScale)
        {            
            imageCurtain.color = new Color(0f, 0f, 0f, t);
            yield return 0;
        }
        imageCurtain.color = new Color(0f, 0f, 0f, 1f);
        for (float t = 0f; t <= 0.25f; t += Time.deltaTime)
        {
            yield return 0;
        }
        for (float t = 1f; t >= 0; t -= Time.deltaTime * speedScale)
        {
            imageCurtain.color = new Color(0f, 0f, 0f, t);
            yield return 0;
        }
        imageCurtain.color = new Color(0f, 0f, 0f, 0f);
        curtain.transform.localScale = new Vector3(0f, 1f, 1f);
    }
    /// <summary>
    /// Spawns a 10×17 grid of 170 leaves that turn and move right: columns 80 apart shifted 540
    /// left, rows 55 apart, ±20 jitter. Meanwhile playing slides from x −540 to 0 and title from 0
    /// to 540 over 1 s. Title is then hidden, both reset to the origin, and the curtain collapses 2
    /// s later.
    /// </summary>
    private IEnumerator CurtainLeafInOut()
    {
        imageCurtain.color = new Color(0f, 0f, 0f, 0f);
        curtain.transform.localScale = new Vector3(1f, 1f, 1f);
        for (int i = -6; i <= 3; i++)
        {
            for (int j = -8; j <= 8; j++)
            {
                leavesInTitle.Add(Instantiate(leaf[UnityEngine.Random.Range(0, 2)], curtain.transform));
                leavesInTitle[leavesInTitle.Count - 1].transform.localPosition = new Vector3(i * 80 + UnityEngine.Random.Range(-20, 20)-540, j * 55 + UnityEngine.Random.Range(-20, 20),0f);
                leavesInTitle[leavesInTitle.Count - 1].transform.localRotation = Quaternion.Euler(0f, 0f, UnityEngine.Random.Range(-30, 30));
                leavesInTitle[leavesInTitle.Count - 1].GetComponent<TurningLeafUnit>().startLeaf(UnityEngine.Random.Range(0,180), new Vector3(660f + UnityEngine.Random.Range(0, 300), 0f, 0f), 3.0f, LeafTurningType.moveToRight);
            }
        }

        for (float t = 0; t <= 1f; t += Time.deltaTime)
        {
            playing.transform.localPosition = new Vector3(-540f + 540 * t, 0f, 0f);
            title.transform.localPosition = new Vector3(+540 * t, 0f, 0f);
            yield return 0;
        }
        title.transform.localScale = new Vector3(0f, 1f, 1f);
        title.transform.localPosition = new Vector3(0f, 0f, 0f);
        playing.transform.localPosition = new Vector3(0f, 0f, 0f);
        for (float t = 0f; t <= 2f; t += Time.deltaTime)
        {
            yield return 0;
        }
        curtain.transform.localScale = new Vector3(0f, 1f, 1f);

    }

    /// <summary>
    /// The same 170 leaves clustered within ±50 of centre, swirling outward to distances 330–1130
    /// by row (330 + (j+8)·50). The curtain stays raised for 3 s while the slot loads beneath it.
    /// </summary>
    private IEnumerator CurtainLeafInOutInPlaying()
    {
        imageCurtain.color = new Color(0f, 0f, 0f, 0f);
        curtain.transform.localScale = new Vector3(1f, 1f, 1f);
        for (int i = -6; i <= 3; i++)
        {
            for (int j = -8; j <= 8; j++)
            {

                leavesInTitle.Add(Instantiate(leaf[UnityEngine.Random.Range(0, 2)], curtain.transform));
                leavesInTitle[leavesInTitle.Count - 1].transform.localPosition = new Vector3(UnityEngine.Random.Range(-50, 50), UnityEngine.Random.Range(-50, 50), 0f);
                leavesInTitle[leavesInTitle.Count - 1].transform.localRotation = Quaternion.Euler(0f, 0f, UnityEngine.Random.Range(-30, 30));
                leavesInTitle[leavesInTitle.Count - 1].GetComponent<TurningLeafUnit>().startLeaf(UnityEngine.Random.Range(0, 180), new Vector3(330 + (j + 8) * 50, 0f, 0f), 2.0f, LeafTurningType.swirlOutside);
            }
        }
        for (float t = 0f; t <= 3f; t += Time.deltaTime)
        {
            yield return 0;
        }
        curtain.transform.localScale = new Vector3(0f, 1f, 1f);

    }
    /// <summary>
    /// Zooms the title layer from 1 to 1.8 and moves it to (−213, 372) over 1/speedScale seconds.
    /// It then hides the title and restores the layer's pose for the next visit.
    /// </summary>
    private IEnumerator newGameBtnStartCR(float speedScale = 1.0f)
    {
        for (float t = 0f; t <= 1f; t += Time.deltaTime * speedScale)
        {
            title_total_layer.transform.localScale = new Vector3(1f + t * 0.8f, 1f + t * 0.8f, 1f);
            title_total_layer.transform.localPosition = new Vector3(-t * 213f, t * 372f, 1f);
            yield return 0;
        }
        title_total_layer.transform.localScale = new Vector3(1f, 1f, 1f);
        title_total_layer.transform.localPosition = new Vector3(0f, 0f, 0f);
        title.transform.localScale = new Vector3(0f, 1f, 1f);
    }
    /// <summary>
    /// State becomes playing at once so Update starts gameplay this frame, and canControl is
    /// re-enabled right away since nothing in between changes the state. New games zoom in behind
    /// the fade and show the playing layer after 1 s, at full black. Loads place playing off-screen
    /// left and let the leaf curtain slide it in.
    /// </summary>
    private IEnumerator FromTitleToPlayingIn(bool isNew=true)
    {
        GameStatus.canControl = false;
        GameStatus.CurrentSceneState = SceneState.playing;
        if (isStoryModeOn)
        {
            GameSlot.StartNewSentence();
        }
        UpdateItemCell();
        UpdateCurrentBagValue();
        float speedScale = 1.0f;
        if (GameStatus.CurrentSceneState == SceneState.playing)
        {
            GameStatus.canControl = true;
        }
        speedScale = 1.0f;
        if (isNew)
        {
            StopCoroutine("CurtainInOut");
            StartCoroutine("CurtainInOut",speedScale);
            StopCoroutine("newGameBtnStartCR");
            StartCoroutine("newGameBtnStartCR", speedScale);

            for (float t = 0f; t <= 1f; t += Time.deltaTime * speedScale)
            {
                yield return 0;
            }
            playing.transform.localPosition = new Vector3(0f, 0f, 0f);
            playing.transform.localScale = new Vector3(1f, 1f, 1f);
        }
        else
        {
            playing.transform.localPosition = new Vector3(-540f, 0f, 0f);
            playing.transform.localScale = new Vector3(1f, 1f, 1f);
            StopCoroutine("CurtainLeafInOut");
            StartCoroutine("CurtainLeafInOut");
        }
    }
    /// <summary>
    /// From pause only. It stops the story text coroutines, fades to the title and folds the pause
    /// menu.
    /// </summary>
    public void FromPlayingToTitle()
    {
        if (GameStatus.canControl && GameStatus.CurrentSceneState == SceneState.playing_pause)
        {
            ResetPauseBtnsPosition();
            StopCoroutine("StoryParagraphAnimationCRFull");
            StopCoroutine("StoryParagraphAnimationCR");
            StopCoroutine("FromPlayingToTitleIn");
            StartCoroutine(FromPlayingToTitleIn());
            StopCoroutine("PausePlayingCR");
            StopCoroutine("ExitPausePlayingCR");
            StartCoroutine("ExitPausePlayingCR");
        }
    }
    /// <summary>
    /// Swaps layers at full black after 1 s: story layers and playing hidden, title shown, ending
    /// list set visible. It then fades back over 1 s.
    /// </summary>
    private IEnumerator FromPlayingToTitleIn()
    {
        
        GameStatus.CurrentSceneState = SceneState.title;

        imageCurtain.color = new Color(0f, 0f, 0f, 0f);
        curtain.transform.localScale = new Vector3(1f, 1f, 1f);
        for (float t = 0f; t <= 1f; t += Time.deltaTime)
        {
            imageCurtain.color = new Color(0f, 0f, 0f, t);
            yield return 0;
        }
        imageCurtain.color = new Color(0f, 0f, 0f, 1f);
        storyParagraphBackLayer.transform.localScale = new Vector3(0.0f, 1.0f, 1.0f);
        storyParagraphBackBack.transform.localScale = new Vector3(0.0f, 1.0f, 1.0f);
        title.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        playing.transform.localScale = new Vector3(0.0f, 1.0f, 1.0f);
        endingList.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        for (float t = 1f; t >= 0; t -= Time.deltaTime)
        {
            imageCurtain.color = new Color(0f, 0f, 0f, t);
            yield return 0;
        }
        imageCurtain.color = new Color(0f, 0f, 0f, 0f);
        curtain.transform.localScale = new Vector3(0f, 1f, 1f);
    }
    /// <summary>
    /// Slot buttons call this with ids 0–7; the current state decides save or load, and other
    /// states ignore the click.
    /// </summary>
    public void TrySaveOrLoadInSlot(int id=0)
    {
        if (GameStatus.CurrentSceneState == SceneState.playing_savelist)
        {
            TrySaveInSlot(id);
        }
        else if (GameStatus.CurrentSceneState == SceneState.playing_loadlist || GameStatus.CurrentSceneState == SceneState.title_loadlist)
        {
            TryLoadInSlot(id);
        }
    }
    /// <summary>
    /// An existing key "ProgressSlotStr_" + id asks for confirmation with code 100 + id. An empty
    /// slot queues that code at once, so saving always runs through CheckSystemOrderList.
    /// </summary>
    private void TrySaveInSlot(int id = 0)
    {
        if (GameSlot.current_mss.CanSave)
        {
            if (PlayerPrefs.HasKey("ProgressSlotStr_" + id))
            {
                GameSlot.newMsgBoxList.Add(new MsgBox("警告", "此存档已存在，是否覆盖？", 100 + id));
            }
            else
            {
                GameSlot.systemOrderFunctionList.Add(100 + id);
            }
        }
        else
        {
            GameSlot.newMsgBoxList.Add(new MsgBox("错误", "当前位置无法存档" , 0));
        }
    }
    /// <summary>
    /// Empty slots do nothing. In game, loading goes through a confirm box with code 200 + id. From
    /// the title it loads straight away after InitData and uses the leaf slide.
    /// </summary>
    private void TryLoadInSlot(int id=0)
    {
        if (PlayerPrefs.HasKey("ProgressSlotStr_" + id))
        {
            if (GameStatus.CurrentSceneState == SceneState.playing_loadlist)
            {
                GameSlot.newMsgBoxList.Add(new MsgBox("警告", "是否读取此存档？将跳转至存档剧情处（不影响剧情网）。", 200 + id));
            }
            else if (GameStatus.CurrentSceneState == SceneState.title_loadlist)
            {
                StopCoroutine("CloseLoadListCR");
                StartCoroutine("CloseLoadListCR");
                GameSlot.InitData();
                GameSlot.LoadSingleSlot(id);

                StopCoroutine("FromTitleToPlayingIn");
                StartCoroutine("FromTitleToPlayingIn",false);
            }
        }
    }
    /// <summary>
    /// Only from pause, and only where the current sentence allows saving.
    /// </summary>
    public void OpenSaveMenuInPlaying()
    {
        if (GameStatus.CurrentSceneState == SceneState.playing_pause)
        {
            if (GameSlot.current_mss.CanSave)
            {
                GameStatus.CurrentSceneState = SceneState.playing_savelist;
                StopCoroutine("OpenSaveListCR");
                StopCoroutine("CloseSaveListCR");
                StartCoroutine("OpenSaveListCR");
            }
            else
            {
                GameSlot.newMsgBoxList.Add(new MsgBox("错误", "任务或道具正在变化中，无法存档", 0));
            }
        }
    }
    /// <summary>
    /// Loading from pause has no sentence restriction here; TryLoadInSlot asks for confirmation
    /// instead.
    /// </summary>
    public void OpenLoadMenuInPlaying()
    {
        if (GameStatus.CurrentSceneState == SceneState.playing_pause)
        {
            GameStatus.CurrentSceneState = SceneState.playing_loadlist;
            StopCoroutine("OpenLoadListCR");
            StopCoroutine("CloseLoadListCR");
            StartCoroutine("OpenLoadListCR");
        }
    }
    public void OpenLoadMenuInTitle()
    {
        if (GameStatus.CurrentSceneState == SceneState.title)
        {
            GameStatus.CurrentSceneState = SceneState.title_loadlist;
            StopCoroutine("OpenLoadListCR");
            StopCoroutine("CloseLoadListCR");
            StartCoroutine("OpenLoadListCR");
        }
    }
    /// <summary>
    /// Closes whichever list is open, as told by the scene state.
    /// </summary>
    public void CloseSaveOrLoadList()
    {
        print("click 1");
        if (GameStatus.CurrentSceneState == SceneState.playing_savelist)
        {
            CloseSaveList();
        }
        else if(GameStatus.CurrentSceneState == SceneState.playing_loadlist || GameStatus.CurrentSceneState == SceneState.title_loadlist)
        {
            print("click 2");
            CloseLoadList();
        }
    }
    /// <summary>
    /// Refreshes the summary text of all eight slots.
    /// </summary>
    private void UpdateSaveLoadSlotBriefText()
    {
        for (int i = 1; i <= 8; i++)
        {
            btnSaveLoadSlotBriefText[i - 1].text = GameSlot.GetSlotBriefStr(i - 1);
        }
    }
    /// <summary>
    /// Save mode animates slots 2–8 only (indices 1–7), on the path 50 units above the load path;
    /// slot index 0, which AutoSave writes, is not moved. Lerp factor is 15·dt, with an exact snap
    /// after 0.5 s.
    /// </summary>
    private IEnumerator OpenSaveListCR()
    {
        saveLoadExitBtn.transform.localScale = Vector3.zero;
        saveLoadTitle.transform.localPosition = saveLoadTitleStartPosition;
        saveLoadTitleStrText.text = "存档";
        UpdateSaveLoadSlotBriefText();
        for (int i = 2; i <= 8; i++)
        {
            btnSaveLoadSlot[i - 1].transform.localPosition = btnSaveSlotStartPosition[i-1];
        }
        for (float t = 0f; t <= 0.5f; t += Time.deltaTime)
        {
            saveLoadExitBtn.transform.localScale = Vector3.Lerp(saveLoadExitBtn.transform.localScale, Vector3.one, 15.0f * Time.deltaTime);
            saveLoadTitle.transform.localPosition = Vector3.Lerp(saveLoadTitle.transform.localPosition, saveLoadTitleEndPosition, 15.0f * Time.deltaTime);
            for (int i = 2; i <= 8; i++)
            {
                btnSaveLoadSlot[i - 1].transform.localPosition = Vector3.Lerp(btnSaveLoadSlot[i-1].transform.localPosition, btnSaveSlotEndPosition[i-1], 15.0f * Time.deltaTime);
            }
            yield return 0;
        }
        saveLoadExitBtn.transform.localScale = Vector3.one;
        saveLoadTitle.transform.localPosition = saveLoadTitleEndPosition;
        for (int i = 2; i <= 8; i++)
        {
            btnSaveLoadSlot[i - 1].transform.localPosition = btnSaveSlotEndPosition[i-1];
        }
    }
    /// <summary>
    /// Refused while a message box is open.
    /// </summary>
    private void CloseSaveList()
    {
        if (GameStatus.CurrentSceneState == SceneState.playing_savelist && !GameSlot.IsMsgBoxOn)
        {
            GameStatus.CurrentSceneState = SceneState.playing_pause;
            StopCoroutine("OpenSaveListCR");
            StopCoroutine("CloseSaveListCR");
            StartCoroutine("CloseSaveListCR");
        }
    }
    /// <summary>
    /// Reverse of OpenSaveListCR over the same slots, starting from their open positions.
    /// </summary>
    private IEnumerator CloseSaveListCR()
    {
        saveLoadExitBtn.transform.localScale = Vector3.one;
        saveLoadTitle.transform.localPosition = saveLoadTitleEndPosition;
        for (int i = 2; i <= 8; i++)
        {
            btnSaveLoadSlot[i - 1].transform.localPosition = btnSaveSlotEndPosition[i - 1];
        }
        for (float t = 0f; t <= 0.5f; t += Time.deltaTime)
        {
            saveLoadExitBtn.transform.localScale = Vector3.Lerp(saveLoadExitBtn.transform.localScale, Vector3.zero, 15.0f * Time.deltaTime);
            saveLoadTitle.transform.localPosition = Vector3.Lerp(saveLoadTitle.transform.localPosition, saveLoadTitleStartPosition, 15.0f * Time.deltaTime);
            for (int i = 2; i <= 8; i++)
            {
                btnSaveLoadSlot[i - 1].transform.localPosition = Vector3.Lerp(btnSaveLoadSlot[i - 1].transform.localPosition, btnSaveSlotStartPosition[i-1], 15.0f * Time.deltaTime);
            }
            yield return 0;
        }
        saveLoadExitBtn.transform.localScale = Vector3.zero;
        saveLoadTitle.transform.localPosition = saveLoadTitleStartPosition;
        for (int i = 2; i <= 8; i++)
        {
            btnSaveLoadSlot[i - 1].transform.localPosition = btnSaveSlotStartPosition[i - 1];
        }
    }

    /// <summary>
    /// Load mode animates all eight slots, slot 0 included.
    /// </summary>
    private IEnumerator OpenLoadListCR()
    {
        saveLoadExitBtn.transform.localScale = Vector3.zero;
        saveLoadTitle.transform.localPosition = saveLoadTitleStartPosition;
        saveLoadTitleStrText.text = "读档";
        UpdateSaveLoadSlotBriefText();
        for (int i = 1; i <= 8; i++)
        {
            btnSaveLoadSlot[i - 1].transform.localPosition = btnLoadSlotStartPosition[i - 1];
        }
        for (float t = 0f; t <= 0.5f; t += Time.deltaTime)
        {
            saveLoadExitBtn.transform.localScale = Vector3.Lerp(saveLoadExitBtn.transform.localScale, Vector3.one, 15.0f * Time.deltaTime);
            saveLoadTitle.transform.localPosition = Vector3.Lerp(saveLoadTitle.transform.localPosition, saveLoadTitleEndPosition, 15.0f * Time.deltaTime);
            for (int i = 1; i <= 8; i++)
            {
                btnSaveLoadSlot[i - 1].transform.localPosition = Vector3.Lerp(btnSaveLoadSlot[i - 1].transform.localPosition, btnLoadSlotEndPosition[i - 1], 15.0f * Time.deltaTime);
            }
            yield return 0;
        }
        saveLoadExitBtn.transform.localScale = Vector3.one;
        saveLoadTitle.transform.localPosition = saveLoadTitleEndPosition;
        for (int i = 1; i <= 8; i++)
        {
            btnSaveLoadSlot[i - 1].transform.localPosition = btnLoadSlotEndPosition[i - 1];
        }
    }
    /// <summary>
    /// Returns to pause or to the title depending on where the list was opened from; refused while
    /// a message box is open.
    /// </summary>
    private void CloseLoadList()
    {

        if (GameStatus.CurrentSceneState == SceneState.playing_loadlist && !GameSlot.IsMsgBoxOn)
        {
            GameStatus.CurrentSceneState = SceneState.playing_pause;
            StopCoroutine("OpenLoadListCR");
            StopCoroutine("CloseLoadListCR");
            StartCoroutine("CloseLoadListCR");
        }
        else if (GameStatus.CurrentSceneState == SceneState.title_loadlist && !GameSlot.IsMsgBoxOn)
        {
            GameStatus.CurrentSceneState = SceneState.title;
            StopCoroutine("OpenLoadListCR");
            StopCoroutine("CloseLoadListCR");
            StartCoroutine("CloseLoadListCR");
        }
    }
    /// <summary>
    /// Reverse of OpenLoadListCR; also started by code 200–207 and by title loads to clear the list
    /// away.
    /// </summary>
    private IEnumerator CloseLoadListCR()
    {
        saveLoadExitBtn.transform.localScale = Vector3.one;
        saveLoadTitle.transform.localPosition = saveLoadTitleEndPosition;
        for (int i = 1; i <= 8; i++)
        {
            btnSaveLoadSlot[i - 1].transform.localPosition = btnLoadSlotEndPosition[i - 1];
        }
        for (float t = 0f; t <= 0.5f; t += Time.deltaTime)
        {
            saveLoadExitBtn.transform.localScale = Vector3.Lerp(saveLoadExitBtn.transform.localScale, Vector3.zero, 15.0f * Time.deltaTime);
            saveLoadTitle.transform.localPosition = Vector3.Lerp(saveLoadTitle.transform.localPosition, saveLoadTitleStartPosition, 15.0f * Time.deltaTime);
            for (int i = 1; i <= 8; i++)
            {
                btnSaveLoadSlot[i - 1].transform.localPosition = Vector3.Lerp(btnSaveLoadSlot[i - 1].transform.localPosition, btnLoadSlotStartPosition[i - 1], 15.0f * Time.deltaTime);
            }
            yield return 0;
        }
        saveLoadExitBtn.transform.localScale = Vector3.zero;
        saveLoadTitle.transform.localPosition = saveLoadTitleStartPosition;
        for (int i = 1; i <= 8; i++)
        {
            btnSaveLoadSlot[i - 1].transform.localPosition = btnLoadSlotStartPosition[i - 1];
        }
    }
    /// <summary>
    /// Toggles: pauses when playing and the sentence allows it, refreshing the speed label, and
    /// resumes when paused.
    /// </summary>
    public void ClickPauseBtn()
    {
        if (GameStatus.CurrentSceneState == SceneState.playing && GameSlot.current_mss.CanPause)
        {
            PausePlaying();
            defaultReadSpeedStrText.text = GameSlot.DefaultReadSpeedStr;
        }
        else if(GameStatus.CurrentSceneState == SceneState.playing_pause)
        {
            ExitPausePlaying();
        }
    }
    private void PausePlaying()
    {
        if(GameStatus.CurrentSceneState == SceneState.playing && !GameSlot.IsMsgBoxOn)
        {
            GameStatus.CurrentSceneState = SceneState.playing_pause;
            StopCoroutine("PausePlayingCR");            
            StopCoroutine("ExitPausePlayingCR");
            StartCoroutine("PausePlayingCR");
        }
    }
    /// <summary>
    /// Type 0 folds buttons 2–6 onto button 1 at zero scale with a clear backdrop. Any other type
    /// places them at their recorded spots at full scale with an opaque backdrop.
    /// </summary>
    private void ResetPauseBtnsPosition(int type=0)
    {
        if (type == 0)
        {
            for (int i = 2; i <= 6; i++)
            {
                btnsPause[i - 1].transform.localPosition = btnsPausePosition[0];
                btnsPause[i - 1].transform.localScale = Vector3.zero;
            }
            pauseBackImage.color = new Color(0, 0, 0, 0f);
        }
        else
        {
            for (int i = 2; i <= 6; i++)
            {
                btnsPause[i - 1].transform.localPosition = btnsPausePosition[i - 1];
                btnsPause[i - 1].transform.localScale = Vector3.one;
            }
            pauseBackImage.color = new Color(0, 0, 0, 1f);
        }
        
    }
    /// <summary>
    /// Backdrop alpha rises as 2t to 1 over 0.5 s while the buttons move 40% of the remaining way
    /// each frame, then snap open.
    /// </summary>
    private IEnumerator PausePlayingCR()
    {
        ResetPauseBtnsPosition();
        pauseBack.transform.localScale = Vector3.one;
        
        for (float t = 0.0f; t <= 0.5f; t += Time.deltaTime)
        {
            pauseBackImage.color = new Color(0, 0, 0, t * 2);
            for (int i = 2; i <= 6; i++)
            {
                btnsPause[i - 1].transform.localPosition = Vector3.Lerp(btnsPause[i - 1].transform.localPosition, btnsPausePosition[i - 1],0.4f);
                btnsPause[i - 1].transform.localScale = Vector3.Lerp(btnsPause[i - 1].transform.localScale, Vector3.one, 0.4f);
            }
            yield return 0;            
        }
        ResetPauseBtnsPosition(1);
    }
    public void ExitPausePlaying()
    {
        if (GameStatus.CurrentSceneState == SceneState.playing_pause && !GameSlot.IsMsgBoxOn)
        {
            GameStatus.CurrentSceneState = SceneState.playing;
            StopCoroutine("PausePlayingCR");
            StopCoroutine("ExitPausePlayingCR");
            StartCoroutine("ExitPausePlayingCR");
        }
    }
    /// <summary>
    /// Reverse: starts fully open, alpha falls from 1, buttons fold 40% per frame, then the overlay
    /// collapses and resets.
    /// </summary>
    private IEnumerator ExitPausePlayingCR()
    {
        ResetPauseBtnsPosition(1);
        for (float t = 0.5f; t >= 0.0f; t -= Time.deltaTime)
        {
            pauseBackImage.color = new Color(0, 0, 0, t * 2);
            for (int i = 2; i <= 6; i++)
            {
                btnsPause[i - 1].transform.localPosition = Vector3.Lerp(btnsPause[i - 1].transform.localPosition, btnsPausePosition[0], 0.4f);
                btnsPause[i - 1].transform.localScale = Vector3.Lerp(btnsPause[i - 1].transform.localScale, Vector3.zero, 0.4f);
            }
            yield return 0;
        }
        pauseBack.transform.localScale = Vector3.zero;
        ResetPauseBtnsPosition(0);
    }
    /// <summary>
    /// Skip is allowed only from pause when the current large knot is marked 't' in
    /// hasCompleteStoryKnot (index currentStoryPartLarge − 1). No mission may be pending, and the
    /// sentence must allow saving and not be an end sentence. Each refusal is explained in a
    /// message box.
    /// </summary>
    public void ManualSkipInPlaying()
    {
        if (GameStatus.CurrentSceneState == SceneState.playing_pause)
        {
            if (GameSlot.hasCompleteStoryKnot[GameSlot.currentStoryPartLarge - 1] == 't')
            {
                if (GameSlot.MissionListCount > 0)
                {
                    GameSlot.newMsgBoxList.Add(new MsgBox("现在不行", "当前有任务未完成，无法跳转", 0));
                }
                else
                {
                    if (GameSlot.current_mss.CanSave)
                    {
                        if (GameSlot.current_mss.isEndSentence)
                        {
                            GameSlot.newMsgBoxList.Add(new MsgBox("现在不行", "当前句子包含转折，无法跳转", 0));
                        }
                        else
                        {
                            StopCoroutine("ExitPausePlayingCR");
                            StartCoroutine("ExitPausePlayingCR");
                            StopCoroutine("SkipInPlayingCR");
                            StartCoroutine("SkipInPlayingCR");
                        }
                    }
                    else
                    {
                        GameSlot.newMsgBoxList.Add(new MsgBox("现在不行", "当前句子包含动作事件，无法跳转", 0));
                    }
                }
            }
            else
            {
                GameSlot.newMsgBoxList.Add(new MsgBox("现在不行", "您未曾打穿当前剧情点，无法跳转", 0));
            }
        }
    }
    /// <summary>
    /// Waits 0.5 s for the pause menu to fold, then jumps from the next sentence to the current
    /// part's switch mission and rebuilds icons and bars.
    /// </summary>
    private IEnumerator SkipInPlayingCR()
    {
        for (float t = 0.0f; t <= 0.5f; t += Time.deltaTime)
        {
            yield return 0;
        }
        GameSlot.StoryJumpToAndSkipToSwitchMission(GameSlot.currentStoryPartLarge, GameSlot.currentStoryPartSmall, GameSlot.currentSentenceId +1);
        GameSlot.StartNewSentence();
        UpdateItemCell();
        UpdateCurrentBagValue();
    }
    /// <summary>
    /// Cycles the default read speed from pause and shows its new label.
    /// </summary>
    public void ChangeSpeedInPlaying()
    {
        if (GameStatus.CurrentSceneState == SceneState.playing_pause)
        {
            GameSlot.SwitchDefaultReadSpeed(); 
            defaultReadSpeedStrText.text = GameSlot.DefaultReadSpeedStr;
        }
    }
    /// <summary>
    /// Asks first; the box carries code 1, the clear command in CheckSystemOrderList.
    /// </summary>
    public void ClearStoryKnots()
    {      
        GameSlot.newMsgBoxList.Add(new MsgBox("警告", "是否清空剧情进度？", 1));
    }
    /// <summary>
    /// Offers two starts for knot n: code 10000 + n from its beginning, and 20000 + n at its switch
    /// mission. E.g. knot 3 gives 10003 and 20003.
    /// </summary>
    public void TryStartGameFromKnot(int largeKnotId)
    {
        if (GameStatus.CurrentSceneState == SceneState.endinglist)
        {
                GameSlot.newMsgBoxList.Add(new MsgBox(MapDataLib.storyKnot.knotTitle[largeKnotId -1], "本段剧情之初开始", 10000+largeKnotId, "剧情分支处继续", 20000 + largeKnotId));
        }            
        
    }
    /// <summary>
    /// Resets data, loads the official bag for the knot and jumps to small part 1 before the fade.
    /// </summary>
    public void StartGameFromKnot(int largeKnotId)
    {
        GameSlot.InitData();
        GameSlot.dataBag.LoadStoryOfficialSlot(largeKnotId);       
        GameSlot.StoryJumpTo(largeKnotId, 1, true);
        StopCoroutine("FromEndingListToPlayingIn");
        StartCoroutine("FromEndingListToPlayingIn");
    }

    public void StartGameFromKnotAtSwitchMission(int largeKnotId)
    {
        GameSlot.InitData();
        GameSlot.dataBag.LoadStoryOfficialSlot(largeKnotId);
        GameSlot.StoryJumpToAndSkipToSwitchMission(largeKnotId, 1, 1);
        StopCoroutine("FromEndingListToPlayingIn");
        StartCoroutine("FromEndingListToPlayingIn");
    }
    /// <summary>
    /// Gameplay starts before the fade, and layers swap at full black after 1 s. Clearing
    /// isSystemOrderFunctionOn at the end closes the command begun by codes 10001–29999.
    /// </summary>
    private IEnumerator FromEndingListToPlayingIn()
    {
        GameStatus.canControl = false;
        GameStatus.CurrentSceneState = SceneState.playing;
        if (isStoryModeOn)
        {
            GameSlot.StartNewSentence();
        }
        UpdateItemCell();
        UpdateCurrentBagValue();
        if (GameStatus.CurrentSceneState == SceneState.playing)
        {
            GameStatus.canControl = true;
        }

        imageCurtain.color = new Color(0f, 0f, 0f, 0f);
        curtain.transform.localScale = new Vector3(1f, 1f, 1f);
        for (float t = 0f; t <= 1f; t += Time.deltaTime)
        {
            imageCurtain.color = new Color(0f, 0f, 0f, t);
            yield return 0;
        }
        imageCurtain.color = new Color(0f, 0f, 0f, 1f);

        playing.transform.localPosition = new Vector3(0f, 0f, 0f);
        playing.transform.localScale = new Vector3(1f, 1f, 1f);
        endingList.transform.localPosition = new Vector3(0f, -960f, 0f);
        endingList.transform.localScale = new Vector3(0f, 1f, 1f);
        title.transform.localPosition = new Vector3(0f, 0f, 0f);
        title.transform.localScale = new Vector3(0f, 1f, 1f);
        for (float t = 1f; t >= 0; t -= Time.deltaTime)
        {
            imageCurtain.color = new Color(0f, 0f, 0f, t);
            yield return 0;
        }
        imageCurtain.color = new Color(0f, 0f, 0f, 0f);
        curtain.transform.localScale = new Vector3(0f, 1f, 1f);
        GameSlot.isSystemOrderFunctionOn = false;
    }
    public void FromPlayingToEndingList()
    {
        StopCoroutine("FromPlayingToEndingListCR");
        StartCoroutine("FromPlayingToEndingListCR");
    }
    /// <summary>
    /// Shrinks the story backdrop over 1 s while the curtain darkens. At black it shows the ending
    /// list, parks the title at y 960 for CloseEndingListCR, and enters the ending-list state.
    /// </summary>
    private IEnumerator FromPlayingToEndingListCR()
    {
        float speedScale = 1.0f;
        StopCoroutine("CurtainInOut");
        StartCoroutine("CurtainInOut", speedScale);
        for (float t = 0f; t <= 1f; t += Time.deltaTime)
        {          
            storyParagraphBackBack.transform.localScale = new Vector3(1.0f - t, 1.0f - t, 1.0f);
            yield return 0;
        }       
        storyParagraphBackBack.transform.localScale = new Vector3(0.0f,0.0f,1.0f);
        playing.transform.localPosition = new Vector3(0f, 0f, 0f);
        playing.transform.localScale = new Vector3(0f, 1f, 1f);
        endingList.transform.localPosition = new Vector3(0f, 0f, 0f);
        endingList.transform.localScale = new Vector3(1f, 1f, 1f);

        title.transform.localPosition = new Vector3(0f, 960.0f, 0f);
        title.transform.localScale = new Vector3(1f, 1f, 1f);
        endingListTitle.transform.localScale = new Vector3(1f, 1f, 1f);
        endingListExitBtn.transform.localScale = new Vector3(1f, 1f, 1f);
        GameStatus.CurrentSceneState = SceneState.endinglist;
    }
    #endregion
    #region 结局回廊/Ending List
    public void OpenEndingList()
    {
        if (GameStatus.CurrentSceneState == SceneState.title)
        {
            StopCoroutine("OpenEndingListCR");
            StopCoroutine("CloseEndingListCR");
            StartCoroutine("OpenEndingListCR");
        }
    }
    /// <summary>
    /// Phase one pushes title and list up by dt·2000·t per frame, an accelerating move of about
    /// ∫2000t dt = 1000 units over 1 s. Phase two eases them to title y 960 and list y 0 while the
    /// header and exit button grow.
    /// </summary>
    private IEnumerator OpenEndingListCR()
    {
        GameStatus.CurrentSceneState = SceneState.endinglist;
        endingList.GetComponent<COEndingList>().CreateALotOfBubble();
        endingListTitle.transform.localScale = new Vector3(0f, 0f, 1f);
        endingListExitBtn.transform.localScale = new Vector3(0f, 0f, 1f);
        for (float t = 0f; t <= 1f; t += Time.deltaTime)
        {
            title.transform.localPosition += new Vector3(0f, Time.deltaTime * 2000.0f * t, 0f);
            endingList.transform.localPosition += new Vector3(0f, Time.deltaTime * 2000.0f * t, 0f);
            yield return 0;
        }
        for (float t = 0f; t <= 1f; t += Time.deltaTime)
        {
            title.transform.localPosition = Vector3.Lerp(title.transform.localPosition, new Vector3(0f, 960f, 0f), Mathf.Min(1.0f, 5.0f * Time.deltaTime));
            endingList.transform.localPosition = Vector3.Lerp(endingList.transform.localPosition, new Vector3(0f, 0f, 0f), Mathf.Min(1.0f, 5.0f * Time.deltaTime));
            endingListTitle.transform.localScale = Vector3.Lerp(endingListTitle.transform.localScale, new Vector3(1f, 1f, 1f), Mathf.Min(1.0f, 10.0f * Time.deltaTime));
            endingListExitBtn.transform.localScale = Vector3.Lerp(endingListExitBtn.transform.localScale, new Vector3(1f, 1f, 1f), Mathf.Min(1.0f, 10.0f * Time.deltaTime));
            yield return 0;
        }
        title.transform.localPosition = new Vector3(0f, 960f, 0f);
        endingList.transform.localPosition = new Vector3(0f, 0f, 0f);
        endingListTitle.transform.localScale = new Vector3(1f, 1f, 1f);
        endingListExitBtn.transform.localScale = new Vector3(1f, 1f, 1f);
    }
    public void CloseEndingList()
    {
        if (GameStatus.CurrentSceneState == SceneState.endinglist)
        {
            StopCoroutine("OpenEndingListCR");
            StopCoroutine("CloseEndingListCR");
            StartCoroutine("CloseEndingListCR");
        }
    }
    /// <summary>
    /// State returns to title at once. A 0.5 s phase shrinks header and button while sliding back,
    /// and a 1 s phase finishes the slide to title y 0 and list y −960.
    /// </summary>
    private IEnumerator CloseEndingListCR()
    {
        GameStatus.CurrentSceneState = SceneState.title;
        endingListTitle.transform.localScale = new Vector3(1f, 1f, 1f);
        endingListExitBtn.transform.localScale = new Vector3(1f, 1f, 1f);
        for (float t = 0f; t <= 0.5f; t += Time.deltaTime)
        {
            endingListTitle.transform.localScale = Vector3.Lerp(endingListTitle.transform.localScale, new Vector3(0f, 0f, 1f), Mathf.Min(1.0f, 10.0f * Time.deltaTime));
            endingListExitBtn.transform.localScale = Vector3.Lerp(endingListExitBtn.transform.localScale, new Vector3(0f, 0f, 1f), Mathf.Min(1.0f, 10.0f * Time.deltaTime));
            title.transform.localPosition = Vector3.Lerp(title.transform.localPosition, new Vector3(0f, 0f, 0f), Mathf.Min(1.0f, 8.0f * Time.deltaTime));
            endingList.transform.localPosition = Vector3.Lerp(endingList.transform.localPosition, new Vector3(0f, -960f, 0f),Mathf.Min(1.0f,8.0f*Time.deltaTime));
            yield return 0;
        }
        for (float t = 0f; t <= 1f; t += Time.deltaTime)
        {
            title.transform.localPosition = Vector3.Lerp(title.transform.localPosition, new Vector3(0f, 0f, 0f), Mathf.Min(1.0f, 8.0f * Time.deltaTime));
            endingList.transform.localPosition = Vector3.Lerp(endingList.transform.localPosition, new Vector3(0f, -960f, 0f), Mathf.Min(1.0f, 8.0f * Time.deltaTime));
            yield return 0;
        }
        title.transform.localPosition = new Vector3(0f, 0f, 0f);        
        endingList.transform.localPosition = new Vector3(0f, -960f, 0f);
        endingListTitle.transform.localScale = new Vector3(0f, 0f, 1f);
        endingListExitBtn.transform.localScale = new Vector3(0f, 0f, 1f);
    }
    public void OpenEndingListMoreInfoPanel()
    {
        if (GameStatus.CurrentSceneState == SceneState.endinglist)
        {
            StopCoroutine("OpenEndingListMoreInfoPanelCR");
            StopCoroutine("CloseEndingListMoreInfoPanelCR");
            StartCoroutine("OpenEndingListMoreInfoPanelCR");
        }
    }
    /// <summary>
    /// Raises COEndingList.statisticsChanged, then grows the panel from (−185, 343) to (0, −100),
    /// moving 40% of the remaining way each frame.
    /// </summary>
    private IEnumerator OpenEndingListMoreInfoPanelCR()
    {
        GameStatus.CurrentSceneState = SceneState.endinglist_moreinfo;
        COEndingList.statisticsChanged = true;
        endingListMoreInfo.transform.localScale = new Vector3(0f, 0f, 1f);
        endingListMoreInfo.transform.localPosition = endingListMoreInfoStartPosition;
        for (float t = 0f; t <= 0.5f; t += Time.deltaTime)
        {
            endingListMoreInfo.transform.localPosition = Vector3.Lerp(endingListMoreInfo.transform.localPosition, new Vector3(0f, -100f, 0f), 0.4f);
            endingListMoreInfo.transform.localScale = Vector3.Lerp(endingListMoreInfo.transform.localScale, new Vector3(1f, 1f, 1f), 0.4f);
            yield return 0;
        }
        endingListMoreInfo.transform.localPosition = new Vector3(0f, -100f, 0f);
        endingListMoreInfo.transform.localScale = new Vector3(1f, 1f, 1f);
    }
    public void CloseEndingListMoreInfoPanel()
    {
        if (GameStatus.CurrentSceneState == SceneState.endinglist_moreinfo)
        {
            StopCoroutine("OpenEndingListMoreInfoPanelCR");
            StopCoroutine("CloseEndingListMoreInfoPanelCR");
            StartCoroutine("CloseEndingListMoreInfoPanelCR");
        }
    }
    /// <summary>
    /// Reverse of the open animation, with the ending-list state restored first.
    /// </summary>
    private IEnumerator CloseEndingListMoreInfoPanelCR()
    {
        GameStatus.CurrentSceneState = SceneState.endinglist;
        endingListMoreInfo.transform.localPosition = new Vector3(0f, -100f, 0f);
        endingListMoreInfo.transform.localScale = new Vector3(1f, 1f, 1f);
        for (float t = 0.5f; t >= 0f; t -= Time.deltaTime)
        {
            endingListMoreInfo.transform.localPosition = Vector3.Lerp(endingListMoreInfo.transform.localPosition, endingListMoreInfoStartPosition, 0.4f);
            endingListMoreInfo.transform.localScale = Vector3.Lerp(endingListMoreInfo.transform.localScale, new Vector3(0f, 0f, 1f), 0.4f);
            yield return 0;
        }
        endingListMoreInfo.transform.localPosition = endingListMoreInfoStartPosition;
        endingListMoreInfo.transform.localScale = new Vector3(0f, 0f, 1f);
    }
    #endregion
    #region 未完成/Working Now

    /// <summary>
    /// Placeholder button that only shows a not-unlocked message box.
    /// </summary>
    public void OpenUnlockEventPanel()
    {
        GameSlot.newMsgBoxList.Add(new MsgBox("404", "此功能尚未解锁", 0));
    }
    #endregion
    #region 制作团队 Author Information
    public void OpenAuthorList()
    {
        if (GameStatus.CurrentSceneState == SceneState.title)
        {
            StopCoroutine("OpenAuthorListCR");
            StartCoroutine("OpenAuthorListCR");
        }
    }
    /// <summary>
    /// Resets every piece to its start pose, then over 0.5 s slides the title, other credits and
    /// three main entries in and grows the close button. Rotations stay at their start values.
    /// </summary>
    private IEnumerator OpenAuthorListCR()
    {
        GameStatus.CurrentSceneState = SceneState.title_authorInfo;
        authorInfoTitle.transform.localPosition = authorInfoTitleStartPosition;
        otherAuthorInfo.transform.localPosition = otherAuthorInfoStartPosition;
        btn_closeAuthorInfo.transform.localScale = new Vector3(0.0f, 0.0f, 1.0f);
        for (int i = 1; i <= 3; i++)
        {
            mainAuthor[i-1].transform.localPosition = mainAuthorStartPosition[i-1];
            mainAuthor[i - 1].transform.localRotation = Quaternion.Euler(mainAuthorStartRotation[i-1]);
        }
        for (float t = 0.0f; t <= 0.5f; t += Time.deltaTime)
        {
            authorInfoTitle.transform.localPosition = Vector3.Lerp(authorInfoTitle.transform.localPosition, authorInfoTitleTargetPosition, Mathf.Min(1.0f, 15.0f * Time.deltaTime));
            otherAuthorInfo.transform.localPosition = Vector3.Lerp(otherAuthorInfo.transform.localPosition, otherAuthorInfoTargetPosition, Mathf.Min(1.0f, 15.0f * Time.deltaTime));
            btn_closeAuthorInfo.transform.localScale = Vector3.Lerp(btn_closeAuthorInfo.transform.localScale, new Vector3(1.0f, 1.0f, 1.0f), Mathf.Min(1.0f, 15.0f * Time.deltaTime));
            for (int i = 1; i <= 3; i++)
            {
                mainAuthor[i-1].transform.localPosition = Vector3.Lerp(mainAuthor[i-1].transform.localPosition, mainAuthorTargetPositionIn[i-1], Mathf.Min(1.0f, 15.0f * Time.deltaTime));
            }
            yield return 0;
        }
        authorInfoTitle.transform.localPosition = authorInfoTitleTargetPosition;
        otherAuthorInfo.transform.localPosition = otherAuthorInfoTargetPosition;
        btn_closeAuthorInfo.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        for (int i = 1; i <= 3; i++)
        {
            mainAuthor[i - 1].transform.localPosition = mainAuthorTargetPositionIn[i - 1];
        }
    }
    public void CloseAuthorList()
    {
        if (GameStatus.CurrentSceneState == SceneState.title_authorInfo)
        {
            StopCoroutine("CloseAuthorListCR");
            StartCoroutine("CloseAuthorListCR");
        }
    }
    /// <summary>
    /// Lerps positions and Euler angles toward the out poses. The state returns to title only after
    /// the animation, so title actions stay blocked until then.
    /// </summary>
    private IEnumerator CloseAuthorListCR()
    {
        for (float t = 0.0f; t <= 0.5f; t += Time.deltaTime)
        {
            authorInfoTitle.transform.localPosition = Vector3.Lerp(authorInfoTitle.transform.localPosition, authorInfoTitleStartPosition, Mathf.Min(1.0f, 15.0f * Time.deltaTime));
            otherAuthorInfo.transform.localPosition = Vector3.Lerp(otherAuthorInfo.transform.localPosition, otherAuthorInfoStartPosition, Mathf.Min(1.0f, 15.0f * Time.deltaTime));
            btn_closeAuthorInfo.transform.localScale = Vector3.Lerp(btn_closeAuthorInfo.transform.localScale, new Vector3(0.0f, 0.0f, 1.0f), Mathf.Min(1.0f, 15.0f * Time.deltaTime));
            for (int i = 1; i <= 3; i++)
            {
                mainAuthor[i - 1].transform.localPosition = Vector3.Lerp(mainAuthor[i - 1].transform.localPosition, mainAuthorTargetPositionOut[i - 1], Mathf.Min(1.0f, 15.0f * Time.deltaTime));
                mainAuthor[i - 1].transform.localRotation = Quaternion.Euler(Vector3.Lerp(mainAuthor[i - 1].transform.localRotation.eulerAngles, mainAuthorTargetRotationOut[i-1], Mathf.Min(1.0f, 15.0f * Time.deltaTime)));
            }
            yield return 0;
        }
        authorInfoTitle.transform.localPosition = authorInfoTitleStartPosition;
        otherAuthorInfo.transform.localPosition = otherAuthorInfoStartPosition;
        btn_closeAuthorInfo.transform.localScale = new Vector3(0.0f, 0.0f, 1.0f);
        for (int i = 1; i <= 3; i++)
        {
            mainAuthor[i - 1].transform.localPosition = mainAuthorTargetPositionOut[i - 1];
            mainAuthor[i - 1].transform.localRotation = Quaternion.Euler(mainAuthorTargetRotationOut[i - 1]);
        }
        GameStatus.CurrentSceneState = SceneState.title;
    }
   
    public void OpenAuthorThank()
    {
        if (GameStatus.CurrentSceneState == SceneState.title_authorInfo)
        {
            StopCoroutine("OpenAuthorThankCR");
            StartCoroutine("OpenAuthorThankCR");
        }
    }
    /// <summary>
    /// Grows the thanks panel to full scale over 0.5 s; state changes first so the credits buttons
    /// stop responding.
    /// </summary>
    private IEnumerator OpenAuthorThankCR()
    {
        GameStatus.CurrentSceneState = SceneState.title_thankAuthor;
        for (float t = 0.0f; t <= 0.5f; t += Time.deltaTime)
        {            
            thankAuthorPanel.transform.localScale = Vector3.Lerp(thankAuthorPanel.transform.localScale, new Vector3(1.0f, 1.0f, 1.0f), Mathf.Min(1.0f, 10.0f * Time.deltaTime));
            yield return 0;
        }       
        thankAuthorPanel.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
    }
    public void CloseAuthorThank()
    {
        if (GameStatus.CurrentSceneState == SceneState.title_thankAuthor)
        {
            StopCoroutine("CloseAuthorThankCR");
            StartCoroutine("CloseAuthorThankCR");
        }
    }
    /// <summary>
    /// Shrinks the thanks panel, then restores the credits state.
    /// </summary>
    private IEnumerator CloseAuthorThankCR()
    {
        for (float t = 0.0f; t <= 0.5f; t += Time.deltaTime)
        {
            thankAuthorPanel.transform.localScale = Vector3.Lerp(thankAuthorPanel.transform.localScale, new Vector3(0.0f,0.0f,1f), Mathf.Min(1.0f, 10.0f * Time.deltaTime));
            yield return 0;
        }
        thankAuthorPanel.transform.localScale = new Vector3(0.0f, 0.0f, 1f);
        GameStatus.CurrentSceneState = SceneState.title_authorInfo;
    }
    /// <summary>
    /// Opens an app link and then a web page through Application.OpenURL.
    /// </summary>
    public void OpenWeChatThankPage()
    {
        Application.OpenURL("weixin://");
        Application.OpenURL("https://community.example/thanks");
    }
    /// <summary>
    /// Ids 1–5 each open one community link; any other id does nothing.
    /// </summary>
    public void OpenQQGroup(int id)
    {
        switch (id)
        {
            default:
                break;
            case 1:
                Application.OpenURL("https://community.example/group1");
                break;
            case 2:
                Application.OpenURL("https://community.example/group2");
                break;
            case 3:
                Application.OpenURL("https://community.example/group3");
                break;
            case 4:
                Application.OpenURL("https://community.example/group4");
                break;
            case 5:
                Application.OpenURL("https://community.example/group5");
                break;
        }
    }
    #endregion
    #region 其他/Others功能

    /// <summary>
    /// Toggles manual reading, updates the label and cancels any active rush.
    /// </summary>
    public void ChangeReadMode()
    {
        GameSlot.isManualRead = !GameSlot.isManualRead;
        btnReadModeText.text = GameSlot.ReadModeStr;
        GameSlot.playerReadRushPower = 0f;
    }
    /// <summary>
    /// Any tap in playing or story mode sets rush power to 0.5 and marks the current sentence as
    /// acknowledged for manual reading. CheckUIHintDisplay then lets the power decay.
    /// </summary>
    public void RushReadStory()
    {
        if (GameStatus.CurrentSceneState == SceneState.playing || GameStatus.CurrentSceneState == SceneState.playing_story)
        {
            if (GameSlot.isManualRead)
            {
                GameSlot.playerReadRushPower = 0.5f;
            }
            else
            {
                GameSlot.playerReadRushPower = 0.5f;
            }
            GameSlot.hasClickManualComplete = true;
            GameSlot.toCompleteBubbleInManual = true;
        }
    }
    /// <summary>
    /// Opens only from playing or pause, the two states the window can return to.
    /// </summary>
    public void OpenHistorySentenceWindow()
    {
        if (GameStatus.CurrentSceneState == SceneState.playing || GameStatus.CurrentSceneState == SceneState.playing_pause)
        {

            StopCoroutine("OpenHistorySentenceWindowCR");
            StartCoroutine("OpenHistorySentenceWindowCR");
        }
    }
    /// <summary>
    /// Remembers the state to return to, fills the text, sizes the paragraph to its preferred
    /// height h and places it at y = max(−386.4, (h − 986)/2 − 280). A 2000-unit text gives 227,
    /// and a 500-unit text gives −523, clamped to −386.4. The window then grows from (0, 320) over
    /// 0.5 s.
    /// </summary>
    private IEnumerator OpenHistorySentenceWindowCR()
    {
        GameStatus.PreviousSceneState = GameStatus.CurrentSceneState;
        GameStatus.CurrentSceneState = SceneState.playing_historySentences;
        historySentenceParaText.text = GameSlot.HistorySentenceParagraph;
        appVersionInHistoryLayerText.text = Application.version;
        historySentencePara.GetComponent<RectTransform>().sizeDelta = new Vector2(466.0f, historySentenceParaText.preferredHeight);
        historySentencePara.transform.localPosition = new Vector3(272.0f, Mathf.Max(-386.4f, (historySentenceParaText.preferredHeight - 986.0f)/2 -280f), 0f);
        historySentenceLayer.transform.localPosition = targetHistorySentenceWindowsPosition;
        historySentenceLayer.transform.localScale = Vector3.zero;
        for (float t = 0.5f; t >= 0.0f; t -=Time.deltaTime)
        {
            historySentenceLayer.transform.localScale = Vector3.Lerp(historySentenceLayer.transform.localScale, new Vector3(1.0f, 1.0f, 1.0f), Mathf.Min(1.0f, Time.deltaTime * 10.0f));
            historySentenceLayer.transform.localPosition = Vector3.Lerp(historySentenceLayer.transform.localPosition, new Vector3(0f, 0f, 0f), Mathf.Min(1.0f, Time.deltaTime * 10.0f));
            yield return 0;
        }
        historySentenceLayer.transform.localPosition = Vector3.zero;
        historySentenceLayer.transform.localScale = Vector3.one;
    }
    /// <summary>
    /// Copies the full history text to the system clipboard and confirms with a message box.
    /// </summary>
    public void CopyHistoryTextToClipBoard()
    {
        GUIUtility.systemCopyBuffer = GameSlot.HistorySentenceParagraph;
        GameSlot.newMsgBoxList.Add(new MsgBox("复制成功", "历史文本已复制到剪贴板", 0));

    }
    public void CloseHistorySentenceWindow()
    {
        if (GameStatus.CurrentSceneState == SceneState.playing_historySentences)
        {
            StopCoroutine("CloseHistorySentenceWindowCR");
            StartCoroutine("CloseHistorySentenceWindowCR");

        }
    }
    /// <summary>
    /// State is restored only after the shrink, to whatever was saved on open.
    /// </summary>
    private IEnumerator CloseHistorySentenceWindowCR()
    {

        for (float t = 0.0f; t <= 0.5f; t += Time.deltaTime)
        {
            historySentenceLayer.transform.localScale = Vector3.Lerp(historySentenceLayer.transform.localScale, new Vector3(0f, 0f, 1.0f), Mathf.Min(1.0f, Time.deltaTime * 10.0f));
            historySentenceLayer.transform.localPosition = Vector3.Lerp(historySentenceLayer.transform.localPosition, targetHistorySentenceWindowsPosition, Mathf.Min(1.0f, Time.deltaTime * 10.0f));
            yield return 0;

        }
        historySentenceLayer.transform.localPosition = targetHistorySentenceWindowsPosition;
        historySentenceLayer.transform.localScale = new Vector3(0f, 0f, 1.0f);
        GameStatus.CurrentSceneState = GameStatus.PreviousSceneState;
    }
    #endregion
}
