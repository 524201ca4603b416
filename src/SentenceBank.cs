/*
 * Loads a language pack of "key,value" lines into a static Hashtable. It uses the same line-ending
 * rule as MapStory.Load: every line loses its final character except an unterminated last line.
 */
using System.Collections;
using UnityEngine;

public class SentenceBank
{

    public static int errorId = 0;
    public static SentencePack pack = new SentencePack();

    public static void init()
    {
    }

    public static void LoadData(string dataStr)
    {
        bool blank = false;




        string[] items = dataStr.Split('\n');
        int len1 = items.Length;

        if (items[len1 - 1] == "" || items[len1 - 1] == "\r")
        {
            Debug.Log("last is blank line");
            blank = true;
            len1--;
        }

        Debug.Log("pack len = " + len1);

        for (int i = 1; i <= len1; i++)
        {
            try
            {
                int length1 = items[i - 1].Length;
                string line;
                if (blank == false && i == len1)
                {
                    line = items[i - 1].Substring(0, length1);
                }
                else
                {
                    line = items[i - 1].Substring(0, length1 - 1);
                }

                // Only the text up to the second comma becomes the value. A line without a comma,
                // a repeated key, or a key already present from an earlier load throws, which
                // stops loading with errorId 1 and keeps the entries already added.
                string[] thisSentence = line.Split(',');
                pack.sentences.Add(thisSentence[0], thisSentence[1]);
            }
            catch
            {
                Debug.Log("语言包解析错误 wrong language pack");
                GameStatus.printErrorInfoBullet("语言包解析错误 wrong language pack");
                errorId = 1;
                break;
            }

        }
    }
}

public class SentencePack
{
    public Hashtable sentences = new Hashtable();
}
