/*
 * Reveals reached story knots on the endings tree. While the endings screen is active and the
 * static KnotChanged flag is raised, it clears the flag and sets knots 1–45 from
 * GameSlot.HasReachedStoryKnot.
 */
using UnityEngine;

public class COEndingTree : MonoBehaviour
{
    [SerializeField]
    private GameObject[] knots = new GameObject[46];
    public static bool KnotChanged = false;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if(GameStatus.CurrentSceneState == SceneState.endinglist || GameStatus.CurrentSceneState == SceneState.endinglist_moreinfo)
        {
            UpdateKnotShow();
        }
    }

    void UpdateKnotShow()
    {
        if (KnotChanged)
        {
            KnotChanged = false;
            for(int i = 1; i <= 45; i++)
            {
                // A reached knot ('t') gets x scale 1; any other character sets x scale 0, which
                // collapses the knot horizontally. Index 0 is never touched.
                if(GameSlot.HasReachedStoryKnot[i] == 't')
                {
                    knots[i].transform.localScale = new Vector3(1, 1, 1);
                }
                else
                {
                    knots[i].transform.localScale = new Vector3(0, 1, 1);
                }
            }
        }
    }
}
