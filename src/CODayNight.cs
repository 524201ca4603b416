/*
 * Animates a day/night sky from a world clock t measured in hours. While the scene state is
 * playing, each frame places the sun and moon on arcs, tints the sky, foreground and clouds,
 * scrolls the clouds, and checks GameSlot for a requested new time. GameSlot.newDayNightTime holds
 * that request in thousandths of an hour, and 99999 means no request. A request either sets t at
 * once or starts the ChangeT coroutine, which runs t forward to the target. Start must cache the
 * Image components before Update can colour them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CODayNight : MonoBehaviour
{
    [SerializeField]
    private GameObject sky;
    [SerializeField]
    private GameObject star;
    [SerializeField]
    private GameObject front;
    [SerializeField]
    private GameObject sun;
    [SerializeField]
    private GameObject moon;

    [SerializeField]
    private GameObject[] cloud = new GameObject[2];
    [SerializeField]
    private float cloudSpeed = 50;

    private Image skyImage;
    private Image starImage;
    private Image frontImage;

    /// <summary>
    /// Filled in Start so it lines up index by index with cloud; every loop over both arrays uses
    /// indices 0 and 1 only.
    /// </summary>
    private Image[] cloudImage = new Image[2];

    //世界时间，24小时为1个天文周期
    float t = 18;

    //处理T， 可以让当前时间为负数，形成24-30小时这种，保证时间突然发生变化的时候，天空不会突然跳变。正常游戏时间的走时间一幕是24点到0点
    public float T
    {
        // ChangeT can push t below zero to cross midnight, and this maps it back into the 0–24
        // range, so t = -3 reads as 21.
        get
        {
            if (t < 0)
            {
                return t + 24;
            }
            return t;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        skyImage = sky.GetComponent<Image>();
        starImage = star.GetComponent<Image>();
        frontImage = front.GetComponent<Image>();
        for (int i = 1; i <= 2; i++)
            cloudImage[i - 1] = cloud[i - 1].GetComponent<Image>();
    }

    // Update is called once per frame
    void Update()
    {
        if (GameStatus.CurrentSceneState == SceneState.playing)
        {
            ChangeBright();
            MoveCloud();
            CheckNewDayNightTime();
        }
    }

    void CheckNewDayNightTime()
    {
        // The instant path replaces t directly, so the sky jumps instead of sweeping through the
        // hours between. A ramp still running is stopped, so it does not carry t on to its old
        // target.
        if (GameSlot.instantTimeChange)
        {
            GameSlot.instantTimeChange = false;
            StopCoroutine("ChangeT");
            // For example, a request of 6500 becomes t = 6.5.
            t = GameSlot.newDayNightTime * 0.001f;
            GameSlot.newDayNightTime = 99999;
            // Update already coloured the sky this frame from the old time, so this second call
            // makes the jump show on the same frame.
            ChangeBright();
            return;
        }
        // A pending request restarts the ramp; stopping the named coroutine first keeps a single
        // ramp advancing t.
        if(GameSlot.newDayNightTime != 99999)
        {
            StopCoroutine("ChangeT");
            StartCoroutine("ChangeT");
        }
    }

    IEnumerator ChangeT()
    {
        int newTime = GameSlot.newDayNightTime;
        // The request is cleared at once, so CheckNewDayNightTime does not restart the coroutine
        // on the next frame.
        GameSlot.newDayNightTime = 99999;
        // An earlier target is reached by going forward through midnight. With t = 22 and a target
        // of 6, t becomes -2 and then climbs to 6, so T passes 22, 23, 0 and on to 6.
        if(newTime * 0.001f < t)
        {
            t -= 24;
        }
        while(t < newTime * 0.001f)
        {
            // Each frame adds deltaTime plus a tenth of the rush power, counted in hours. The loop
            // ends on the first step past the target, so t can overshoot it slightly.
            t += Time.deltaTime + GameSlot.RealReadRushPower * 0.1f;
            yield return 0;
        }
    }

    /// <summary>
    /// The sun rides a half-ellipse from T 4 to 20, with angle (T-4)/16·π, x = 400·cos and y = -400
    /// + 800·sin; at T = 12 it stands at (0, 400). At other hours it is parked at (300, -400).
    /// </summary>
    void ChangeBright()
    {
        if (T < 4)
        {
            sun.transform.localPosition = new Vector3(300, -400, 0);
        }
        else if (T < 20)
        {
            float y = Mathf.Sin((T - 4) / 16 * Mathf.PI) * 800;
            float x = Mathf.Cos((T - 4) / 16 * Mathf.PI) * 400;
            sun.transform.localPosition = new Vector3(x, -400 + y, 0);
        }
        else
        {
            sun.transform.localPosition = new Vector3(300, -400, 0);
        }

        // The moon covers 16 through 24 to 8. For T below 8 the angle uses T+8, so it carries on
        // from the evening branch, and at T = 0 the angle is π/2, the top of the arc.
        if (T < 8)
        {
            float y = Mathf.Sin((T + 8) / 16 * Mathf.PI) * 800;
            float x = Mathf.Cos((T + 8) / 16 * Mathf.PI) * 400;
            moon.transform.localPosition = new Vector3(x, -400 + y, 0);
        }
        else if (T < 16)
        {
            moon.transform.localPosition = new Vector3(300, -400, 0);
        }
        else
        {
            float y = Mathf.Sin((T - 16) / 16 * Mathf.PI) * 800;
            float x = Mathf.Cos((T - 16) / 16 * Mathf.PI) * 400;
            moon.transform.localPosition = new Vector3(x, -400 + y, 0);
        }

        // Night (T below 4 or 20 and up) is 0.2 grey with stars fully shown. Dawn (4–8) ramps
        // linearly to white, so at T = 6 the grey is 0.6 and star alpha is 0.5. Dusk (16–20) runs
        // the same ramp in reverse.
        if (T < 4)
        {
            skyImage.color = new Color(0.2f, 0.2f, 0.2f);
            starImage.color = new Color(1, 1, 1, 1);
            frontImage.color = new Color(0.2f, 0.2f, 0.2f);
            for (int i = 1; i <= 2; i++)
                cloudImage[i - 1].color = new Color(0.2f, 0.2f, 0.2f);
        }
        else if (T < 8)
        {
            skyImage.color = new Color(0.2f + (T - 4) / 4 * 0.8f, 0.2f + (T - 4) / 4 * 0.8f, 0.2f + (T - 4) / 4 * 0.8f);
            starImage.color = new Color(1, 1, 1, 1 - (T - 4) / 4);
            frontImage.color = new Color(0.2f + (T - 4) / 4 * 0.8f, 0.2f + (T - 4) / 4 * 0.8f, 0.2f + (T - 4) / 4 * 0.8f);
            for (int i = 1; i <= 2; i++)
                cloudImage[i - 1].color = new Color(0.2f + (T - 4) / 4 * 0.8f, 0.2f + (T - 4) / 4 * 0.8f, 0.2f + (T - 4) / 4 * 0.8f);
        }
        else if (T < 16)
        {
            skyImage.color = new Color(1, 1, 1);
            starImage.color = new Color(1, 1, 1, 0);
            frontImage.color = new Color(1, 1, 1);
            for (int i = 1; i <= 2; i++)
                cloudImage[i - 1].color = new Color(1, 1, 1);
        }
        else if (T < 20)
        {
            skyImage.color = new Color(1 - (T - 16) / 4 * 0.8f, 1 - (T - 16) / 4 * 0.8f, 1 - (T - 16) / 4 * 0.8f);
            starImage.color = new Color(1, 1, 1, (T - 16) / 4);
            frontImage.color = new Color(1 - (T - 16) / 4 * 0.8f, 1 - (T - 16) / 4 * 0.8f, 1 - (T - 16) / 4 * 0.8f);
            for (int i = 1; i <= 2; i++)
                cloudImage[i - 1].color = new Color(1 - (T - 16) / 4 * 0.8f, 1 - (T - 16) / 4 * 0.8f, 1 - (T - 16) / 4 * 0.8f);
        }
        else
        {
            skyImage.color = new Color(0.2f, 0.2f, 0.2f);
            starImage.color = new Color(1, 1, 1, 1);
            frontImage.color = new Color(0.2f, 0.2f, 0.2f);
            for (int i = 1; i <= 2; i++)
                cloudImage[i - 1].color = new Color(0.2f, 0.2f, 0.2f);
        }
    }

    /// <summary>
    /// Clouds drift left at cloudSpeed units per second. Past x = -405 a cloud jumps 810 to the
    /// right, so it wraps within an 810-wide band.
    /// </summary>
    void MoveCloud()
    {
        for(int i = 1; i <= 2; i++)
        {
            cloud[i - 1].transform.localPosition -= new Vector3(cloudSpeed * Time.deltaTime, 0, 0);
            if(cloud[i - 1].transform.localPosition.x < -405)
            {
                cloud[i - 1].transform.localPosition += new Vector3(810, 0, 0);
            }
        }
    }
}
