/*
 * Sets up text styles at start. On each GUI pass it draws the scrolling messages in
 * GameStatus.textBulletList, moves each one left by its speed, and drops it once it is fully off
 * the left edge. The flickering colour is shared by every message drawn in the same frame. decode
 * logs a string shifted through every letter offset, using decodep for each shift.
 */
using System.Collections.Generic;
using UnityEngine;

public class MainGame : MonoBehaviour
{
    private GUIStyle fontBullet = new GUIStyle();
    private GUIStyle fontstyleSystem = new GUIStyle();
    private GUIStyle fontstyleExp = new GUIStyle();
    private GUIStyle fontstyleLightCheck = new GUIStyle();
    private GUIStyle fontstyleBalance = new GUIStyle();

    Texture2D texTotal;

    // Start is called before the first frame update
    void Start()
    {



        fontstyleSystem.normal.background = null;    //设置背景填充
        fontstyleSystem.normal.textColor = new Color(0.3f, 0.1f, 0.1f, 0.8f);   //设置字体颜色
        fontstyleSystem.fontSize = 23;

        fontBullet.normal.background = null;    //设置背景填充
        fontBullet.normal.textColor = new Color(0.25f, 0.25f, 0.25f);   //设置字体颜色
        fontBullet.fontSize = 24;




        fontstyleExp.normal.background = null;    //设置背景填充
        fontstyleExp.normal.textColor = new Color(0.25f, 0.25f, 0.25f);   //设置字体颜色
        fontstyleExp.fontSize = 24;

        fontstyleLightCheck.normal.background = null;    //设置背景填充
        fontstyleLightCheck.normal.textColor = new Color(0.9f, 0.7f, 0.7f);   //设置字体颜色
        fontstyleLightCheck.fontSize = 24;

        fontstyleBalance.normal.background = null;    //设置背景填充
        fontstyleBalance.normal.textColor = new Color(0.9f, 0.7f, 0.7f);   //设置字体颜色
        fontstyleBalance.fontSize = 24;
    }

    /// <summary>
    /// Logs the string once for each shift from 1 to 26.
    /// </summary>
    private void decode()
    {
        string t = "dpohsbuvmbujpo";
        for (int i = 1; i <= 26; i++)
        {
            Debug.Log(decodep(t, i));

        }
    }

    private string decodep(string str, int n)
    {

        List<char> charList = new List<char>();
        string output = "";
        for (int i = 1; i <= str.Length; i++)
        {
            // Each character moves forward n code points and wraps back 26 if it passes 'z'. For
            // example, 'y' shifted by 3 is 124, which wraps to 98, 'b'.
            int ic = str[i - 1] + n;
            if (ic > (int)'z')
            {
                ic -= 26;
            }
            charList.Add((char)ic);
            output += ((char)ic).ToString();

        }

        return output;
    }

    // Update is called once per frame
    void Update()
    {


    }


    private void OnGUI()
    {

        ShowBullet();
    }

    private void ShowBullet()
    {
        if (GameStatus.textBulletList.Count > 0)
        {
            // Each channel is 0.2 plus 0.8 times a cosine of time at 32 radians per second, each
            // with its own phase, so every channel swings between -0.6 and 1.0 while alpha stays
            // 0.8.
            fontBullet.normal.textColor = new Color(0.2f + Mathf.Cos(Time.time * 32 + 1.56f) * 0.8f, 0.2f + Mathf.Cos(Time.time * 32 + 2.34f) * 0.8f, 0.2f + Mathf.Cos(Time.time * 32) * 0.8f, 0.8f);


            // Walking from the end lets RemoveAt drop an entry without skipping the one after it.
            for (int i = GameStatus.textBulletList.Count; i >= 1; i--)
            {
                GUI.Label(GameStatus.textBulletList[i - 1].position, GameStatus.textBulletList[i - 1].text, fontBullet);
                // Assigning to position.x compiles only because TextBullet is a reference type
                // with a position field, so the stored entry itself moves.
                GameStatus.textBulletList[i - 1].position.x -= GameStatus.textBulletList[i - 1].speed * Time.deltaTime;

                // A message goes once its right end, estimated at 24 pixels per character, reaches
                // x 0. For example, 10 characters at x -240 are removed.
                if (GameStatus.textBulletList[i - 1].position.x + GameStatus.textBulletList[i - 1].text.Length * 24 <= 0)
                {
                    GameStatus.textBulletList.RemoveAt(i - 1);
                }
            }

        }
    }
}
