/*
 * Spawns one queued speech bubble per frame from GameSlot.toShowSpeakList. Type-1 lines use
 * bubblePrefab[0] and type-5 lines bubblePrefab[1]; the bubble's SpeakBubbleUnit starts its
 * animation from the sentence, and is destroyed once it reports hasDead. A manual-read click
 * (GameSlot.toCompleteBubbleInManual) is passed to every living bubble and then cleared.
 */
using System.Collections.Generic;
using UnityEngine;

public class COSpeakBubbles : MonoBehaviour
{
    [SerializeField]
    private GameObject[] bubblePrefab = new GameObject[2];
    private List<SpeakBubbleUnit> bubbles = new List<SpeakBubbleUnit>();

    // Update is called once per frame
    void Update()
    {
        CheckNewBubble();
        CheckManualClick();
        CheckDeadBubble();
    }

    void CheckNewBubble()
    {
        if (GameSlot.toShowSpeakList.Count > 0)
        {
            GameObject temp = Instantiate(bubblePrefab[GameSlot.toShowSpeakList[0].sentenceType == 5 ? 1 : 0], transform);
            SpeakBubbleUnit t = temp.GetComponent<SpeakBubbleUnit>();
            t.StartAnimation(GameSlot.toShowSpeakList[0]);
            bubbles.Add(t);
            GameSlot.toShowSpeakList.RemoveAt(0);
        }
    }

    void CheckManualClick()
    {
        if (GameSlot.toCompleteBubbleInManual)
        {
            for (int i = 1; i <= bubbles.Count; i++)
                bubbles[i - 1].CheckManualClick();
            GameSlot.toCompleteBubbleInManual = false;
        }
    }

    void CheckDeadBubble()
    {
        for (int i = bubbles.Count; i >= 1; i--)
        {
            if (bubbles[i - 1].hasDead)
            {
                Destroy(bubbles[i - 1].gameObject);
                bubbles.RemoveAt(i - 1);
            }
        }
    }
}
