/*
 * Spawns one queued item-panel effect per frame from GameStatus.itemPanelEffectList. It picks the
 * prefab by casting the entry's type to an index into effectPrefab, then positions it, tints it,
 * passes the intensity to ItemPanelEffectUnit, starts its animation and dequeues the entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class COItemPanelEffects : MonoBehaviour
{
    [SerializeField]
    private GameObject[] effectPrefab = new GameObject[2];

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        CheckNewEffects();
    }

    void CheckNewEffects()
    {
        if(GameStatus.itemPanelEffectList.Count > 0)
        {
            GameObject temp = Instantiate(effectPrefab[(int)GameStatus.itemPanelEffectList[0].type], transform);
            temp.transform.localPosition = GameStatus.itemPanelEffectList[0].position;
            // Each colour channel is chosen at random between 0.5 and 1, and alpha is fixed at
            // 0.8, so no two effects need share a tint.
            temp.GetComponent<Image>().color = new Color(Random.Range(0.5f, 1), Random.Range(0.5f, 1), Random.Range(0.5f, 1), 0.8f);
            ItemPanelEffectUnit t = temp.GetComponent<ItemPanelEffectUnit>();
            t.intensity = GameStatus.itemPanelEffectList[0].intensity;
            t.StartAnimation();
            GameStatus.itemPanelEffectList.RemoveAt(0);
        }
    }
}
