/*
 * Parses bag level data from an XML fragment: one expNeed and one maxEnergy per level, plus
 * running totals of experience. Errors inside the try set errorId to 1 and put a message on
 * screen. Malformed XML fails in LoadXml, before the try, and so reaches the caller.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;


public class MapDataBag
{
    public int maxLevel;
    public List<int> expNeed = new List<int>();
    public List<int> maxEnergy = new List<int>();
    public List<int> expNeedSum = new List<int>();

    public int errorId;

    public MapDataBag()
    {
        expNeed.Clear();
        maxEnergy.Clear();
        expNeedSum.Clear();
    }

    public MapDataBag(string dataStr)
    {
        LoadFromStr(dataStr);
    }

    public void LoadFromStr(string dataStr)
    {
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(dataStr);
        expNeed.Clear();
        maxEnergy.Clear();
        expNeedSum.Clear();

        try
        {
            // The level count comes from the expNeed elements alone. If there are fewer maxEnergy
            // elements, the lookup yields null and the catch marks errorId.
            maxLevel = xmlDoc.GetElementsByTagName("expNeed").Count;
            Debug.Log("maxLevel=" + maxLevel);

            for (int i = 1; i <= maxLevel; i++)
            {
                expNeed.Add(int.Parse(xmlDoc.GetElementsByTagName("expNeed")[i - 1].InnerText));
                maxEnergy.Add(int.Parse(xmlDoc.GetElementsByTagName("maxEnergy")[i - 1].InnerText));

            }

            // expNeedSum[k] is the experience from level 1 up to level k + 1. With expNeed 10, 20,
            // 30 it holds 0, 10, 30: maxLevel entries, without the last level's own need.
            expNeedSum.Add(0);
            for (int i = 1; i <= maxLevel - 1; i++)
            {
                int temp = 0;
                for (int j = 1; j <= i; j++)
                {
                    temp += expNeed[j - 1];
                }
                expNeedSum.Add(temp);

            }
        }
        catch
        {
            errorId = 1;
            GameStatus.printErrorInfoBullet("bag data wrong.");
        }

    }



    public void Output()
    {
        string str = "";
        for (int i = 1; i <= maxLevel; i++)
        {
            str += expNeed[i - 1] + "," + maxEnergy[i - 1] + "," + expNeedSum[i - 1] + "\n";
        }
        Debug.Log(str);
    }



}
