/*
 * Animates a floating text label for 1.5 seconds and then destroys it. StartAnimation resets the
 * clock and the starting scale, and Update plays the motion chosen by bType. rise moves the label
 * relative to where it already is. drop recomputes its position each frame from startPosition, so
 * that field must be set before starting.
 */
using UnityEngine;
using UnityEngine.UI;
public enum SuperTextBulletType { 
    rise,//     1             |
         //     |
         //_____1_______ -->
    drop,//                    |    
         //               |
         //        |
         //___1________________
}
public class SuperTextBulletUnit : MonoBehaviour
{
    public SuperTextBulletType bType;
    bool isStart;
    float t;
    float speed = 80;
    Text text;


    public Color basicColor;
    public Vector3 startPosition;


    void Start()
    {
        text = GetComponent<Text>();
    }

    void Update()
    {
        if (isStart) { 
            t += Time.deltaTime;
            if (bType == SuperTextBulletType.rise) {
                if (t < 0.5f)
                {
                    // In the first half second the label stretches vertically from 0 to 1.
                    // Throughout, it moves up 80 units per second, 120 units in all by 1.5 s.
                    transform.localScale = new Vector3(1, t * 2f, 1);
                    transform.localPosition += new Vector3(0, speed * Time.deltaTime, 0);
                }
                else if (t < 1f)
                {
                    transform.localPosition += new Vector3(0, speed * Time.deltaTime, 0);
                }
                else if (t < 1.5f)
                {
                    transform.localPosition += new Vector3(0, speed * Time.deltaTime, 0);
                    transform.localScale = new Vector3((1.5f - t) * 2, (1.5f - t) * 2, 1);
                }
                else
                {
                    Destroy(gameObject);
                }
            }

            else if (bType == SuperTextBulletType.drop) {
                if (t < 1.5f)
                {
                    // Follows y = 200t - 200t²: the label peaks 50 units up at t = 0.5, is level
                    // again at t = 1 and ends 150 below at t = 1.5, while drifting right 100 units
                    // per second.
                    transform.localPosition = startPosition + new Vector3(t*100f, -0.02f*(t*t*10000f) + 200*t, 0);
                    if (t < 0.25f)
                    {
                        // Fades in over 0.25 s and out over the last 0.5 s, keeping basicColor's
                        // RGB.
                        text.color = new Color(basicColor.r, basicColor.g, basicColor.b, t * 4f);
                    }
                    else if (t < 1f)
                    {

                    }
                    else {
                        text.color = new Color(basicColor.r, basicColor.g, basicColor.b, (1.5f - t) * 2f);
                    }
                }
                 else 
                {
                    Destroy(gameObject);
                } 
            }
        }
    }

    public void StartAnimation()
    {
        isStart = true;
        t = 0;
        if (bType == SuperTextBulletType.rise) {
            transform.localScale = new Vector3(1, 0, 1);
        }
        else if (bType == SuperTextBulletType.drop)
        {
            transform.localScale = new Vector3(1, 1, 1);
        }

    }
}
