/*
 * Drains GameStatus.economyFlowEffectList one entry per frame. For the first entry it spawns
 * eFlowPrefab under this object and sets its position and colour. It then gives both target
 * positions to the EconomyFlowUnit, starts the animation and removes the entry, so queued flows
 * appear on consecutive frames.
 */
using UnityEngine;
using UnityEngine.UI;

public class COEconomyFlowEffect : MonoBehaviour
{
    [SerializeField]
    private GameObject eFlowPrefab;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        CheckNewFlow();
    }

    void CheckNewFlow()
    {
        if(GameStatus.economyFlowEffectList.Count > 0)
        {
            GameObject temp = Instantiate(eFlowPrefab, transform);
            temp.transform.localPosition = GameStatus.economyFlowEffectList[0].startPosition;
            temp.GetComponent<Image>().color = GameStatus.economyFlowEffectList[0].color;
            EconomyFlowUnit t = temp.GetComponent<EconomyFlowUnit>();
            t.targetPosition1 = GameStatus.economyFlowEffectList[0].targetPosition1;
            t.targetPosition2 = GameStatus.economyFlowEffectList[0].targetPosition2;
            t.StartAnimation();
            // The entry is removed only after the spawn, so index 0 stays the same request for
            // every read above.
            GameStatus.economyFlowEffectList.RemoveAt(0);
        }
    }
}
