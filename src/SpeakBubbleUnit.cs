/*
 * Drives one speech bubble through a timed life. StartAnimation copies colors and text from a
 * MapStorySentence and resets the clock t. Each Update then advances t, and CheckAnimation turns
 * it into scale, position and a growing substring of the text. Type 1 pops in, types out, may hold
 * for a manual click, then shrinks. Type 5 slides in, types speaker and sentence together, holds
 * for waitMS, then slides out. Both end by setting hasDead, which CheckClear also sets when the
 * scene leaves the playing states.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpeakBubbleUnit : MonoBehaviour
{
    public  GameObject speaker;
    public  GameObject sentence;
    public  GameObject hint;
    [SerializeField]
    private GameObject fix1;
    [SerializeField]
    private GameObject fix2;
    private Image backgroundImage;
    private Text speakerText;
    private Text sentenceText;
    private string fullSpeakerStr;
    private string fullStr;
    /// <summary>
    /// Milliseconds per sentence character; speed2 and waitMS are also milliseconds, and all three
    /// are scaled by 0.001 to compare with t in seconds.
    /// </summary>
    private int speed;
    private int speed2;
    private int waitMS;
    private int sentenceType;
    public float textFlowTime;
    public float t;
    private bool isAnimationStart;
    private bool isManualSentence;
    public bool hasClickManualComplete;
    public bool hasDead;


    void Awake() {
        speakerText = speaker.GetComponent<Text>();
        sentenceText = sentence.GetComponent<Text>();
        backgroundImage = GetComponent<Image>();
    }

    void Update()
    {
        if (isAnimationStart)
        {
            // Other playing_ states such as pause or panels freeze t, while CheckClear below still
            // runs every frame.
            if (GameStatus.CurrentSceneState == SceneState.playing || GameStatus.CurrentSceneState == SceneState.playing_story)
            {
                 CheckAnimation();

            }
        }

        CheckClear();
    }

    public void CheckManualClick() {

        if (GameSlot.toCompleteBubbleInManual && !hasClickManualComplete) {
            hasClickManualComplete = true;//这个变量在CheckAnimation中检测
        }
    
    }

    public void StartAnimation(MapStorySentence mss)
    {
        backgroundImage.color = mss.diaBoxColor;
        speakerText.color = mss.speakerFontColor;
        sentenceText.color = mss.sentenceFontColor;
        speakerText.text = mss.speaker;
        fullSpeakerStr = mss.speaker;
        fullStr = GameSlot.ReplaceSentence(mss.sentence);
        sentenceText.text = "";
        speed = mss.speed;
        waitMS = mss.msAfterSpeed;
        sentenceType = mss.sentenceType;
        // Total typing time in seconds, e.g. speed 50 and 20 characters give 1 s.
        textFlowTime = speed * 0.001f * fullStr.Length;
        t = -0.5f;
        if (sentenceType == 5)
        {
            speakerText.text = "";
            t = -1.5f;
            // Chooses a per-character delay for the speaker name so it finishes with the sentence,
            // e.g. 1 s over a 4-character name gives 250 ms.
            speed2 = Mathf.RoundToInt(textFlowTime * 1000f / fullSpeakerStr.Length);
        }

        // A pending delta above 0.01 moves this bubble's clock forward by that amount, then is
        // reset so it applies once.
        if (GameSlot.waitSentenceCDDelta > 0.01f) {
            t += GameSlot.waitSentenceCDDelta;
            GameSlot.waitSentenceCDDelta = 0.01f;

        }
        // Captured once, so a bubble started in auto mode keeps auto timing if manual mode is
        // switched on mid-line; manual timing needs both flags.
        isManualSentence = GameSlot.IsRealManualRead;
        isAnimationStart = true;
    }

    public bool isWaitForManualClick {
        get {
            if (t >= (textFlowTime + 1f)) //t 的起始值是-0.5，意味着结尾是End 的时候返回true 。
                return true;

            return false;
        }
    }

    void CheckAnimation()
    {
        if (sentenceType == 1) {
            if (GameSlot.IsRealManualRead && isManualSentence)
            {
             
                if (t >= (textFlowTime + 1f))//t 的起始值是-0.5，意味着结尾是End 的时候返回true 。
                {
                    // At the end of the full-text hold the clock stops until the click flag is
                    // set; the rush bonus adds RealReadRushPower × 0.1 s on every frame.
                    if (hasClickManualComplete)
                        t += Time.deltaTime + GameSlot.RealReadRushPower * 0.1f;
                    else 
                        return;

                }
                else {
                    t += Time.deltaTime + GameSlot.RealReadRushPower * 0.1f;
                    // Clamps just past the threshold, so the next frame lands in the waiting
                    // branch above.
                    if (t > (textFlowTime + 1f))
                        t = (textFlowTime + 1.01f);
                }
            }
            else
            {
                t += Time.deltaTime;
                t += GameSlot.RealReadRushPower * 0.1f;
            }

            if (t < 0)
            {
                // Entry pop: scale grows from 0 at t = -0.5 to 1 at t = 0.
                transform.localScale = new Vector3((0.5f + t) * 2, (0.5f + t) * 2, 1);
            }
            else if (t < textFlowTime)
            {
                transform.localScale = new Vector3(1, 1, 1);
                // Character count rounds up, e.g. speed 50 at t = 0.12 gives ceil(2.4) = 3
                // characters.
                sentenceText.text = fullStr.Substring(0, Mathf.CeilToInt(t / (speed * 0.001f)));

            }
            else if (t < textFlowTime + 1f)
            {       
                sentenceText.text = fullStr;
            }
            else if(t < textFlowTime + 1f + 1f)
            {

                // Shrinks linearly from 1 to 0 during the second after the one-second full-text
                // hold.
                transform.localScale = new Vector3(textFlowTime + 1f + 1f - t, textFlowTime + 1f + 1f - t, 1);
            }
            else
            {
                transform.localScale = new Vector3(0, 0, 0);
                hasDead = true;
            }
        }
        else if(sentenceType == 5)
        {
            t += Time.deltaTime;
            t += GameSlot.RealReadRushPower * 0.1f;
            if (t < 0)
            {
                // Before typing starts both ornaments are hidden, and fix2 is set to 90 degrees so
                // it can turn back to 0 during the first second.
                fix1.transform.localScale = new Vector3(0, 0, 1);
                fix2.transform.localScale = new Vector3(0, 0, 1);
                fix1.transform.localRotation = Quaternion.Euler(0, 0, 0);
                fix2.transform.localRotation = Quaternion.Euler(0, 0, 90f);
                
            }
            else if (t >= 0 && t <= 1)
            {
                fix1.transform.localScale = new Vector3(Mathf.Min(1, t / textFlowTime), Mathf.Min(1, t / textFlowTime), 1);
                fix2.transform.localScale = new Vector3(Mathf.Min(1, t / textFlowTime), Mathf.Min(1, t / textFlowTime), 1);
                fix2.transform.localRotation = Quaternion.Euler(0,0,90f-t*90f);
            }
            else if (t > 1)
            {
                // After the first second, fix1 keeps spinning at 90 degrees per second.
                fix1.transform.localRotation = Quaternion.Euler(0, 0, t * 90f);
            }
            if (t < 0)
            {
                // Slides in from x = -1500 at t = -1.5 to the origin at t = 0, moving 1000 units
                // per second.
                transform.localPosition = new Vector3(t * 1000f, 0, 0);
            }
            else if (t < textFlowTime)
            {
                transform.localPosition = new Vector3(0, 0, 0);
                // Min keeps each count within its string, since the rounded speed2 can reach past
                // the name's length before textFlowTime.
                speakerText.text = fullSpeakerStr.Substring(0, Mathf.Min(fullSpeakerStr.Length,Mathf.CeilToInt(t / (speed2 * 0.001f))));
                sentenceText.text = fullStr.Substring(0, Mathf.Min(fullStr.Length, Mathf.CeilToInt(t / (speed * 0.001f))));
            }
            else if (t < textFlowTime + waitMS*0.001f)
            {
            }
            else if (t < textFlowTime + (waitMS * 0.001f) + 1f)
            {
                // After the waitMS hold, slides out to the right at the same 1000 units per
                // second.
                transform.localPosition = new Vector3((t - (textFlowTime +  (waitMS * 0.001f))) *1000f, 0, 0);
            }
            else
            {
                transform.localScale = new Vector3(0, 0, 0);
                hasDead = true;
            }
        
        }

    }

    void CheckClear() {
        // Any state outside the playing group, such as title or loading, marks the bubble dead
        // even if it never started.
        if (GameStatus.CurrentSceneState != SceneState.playing &&
                GameStatus.CurrentSceneState != SceneState.playing_infopanel &&
                GameStatus.CurrentSceneState != SceneState.playing_chapter &&
                GameStatus.CurrentSceneState != SceneState.playing_historySentences &&
                GameStatus.CurrentSceneState != SceneState.playing_loadlist &&
                GameStatus.CurrentSceneState != SceneState.playing_pause &&
                GameStatus.CurrentSceneState != SceneState.playing_savelist &&
                GameStatus.CurrentSceneState != SceneState.playing_story)

        {
            hasDead = true;
        }
    }
}
