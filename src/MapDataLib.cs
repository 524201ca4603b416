/*
 * Parses the whole map data XML into four shared tables, built from the first item, bag,
 * musicManager and storyKnot elements. Failures are folded into one decimal errorId: item sets the
 * ones digit and bag, music and story knot add 10, 100 and 1000 times their codes. For example,
 * item and story knot each failing with code 1 gives 1001. A nonzero total is shown on screen.
 */
using System.Xml;
using UnityEngine;
using UnityEngine.UI;


public class MapDataLib
{
    public static MapDataItem mdItem;
    public static MapDataBag mdBag;
    public static MapDataMusic musicBox;
    public static MapDataStoryKnot storyKnot;

    public static int errorId;

    public static void Load(string dataStr)
    {
        errorId = 0;
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(dataStr);

        // OuterXml hands each section to its own parser as a separate document.
        mdItem = new MapDataItem(xmlDoc.GetElementsByTagName("item")[0].OuterXml);
        if (mdItem.errorId > 0)
        {
            Debug.Log("error at mdItem");
            errorId = mdItem.errorId;
        }
        else
        {
            // Output only logs the parsed table for inspection.
            mdItem.Output();
        }


        mdBag = new MapDataBag(xmlDoc.GetElementsByTagName("bag")[0].OuterXml);
        if (mdBag.errorId > 0)
        {
            Debug.Log("error at mdBag");
            errorId += mdBag.errorId * 10;
        }
        else
        {
            mdBag.Output();
        }


        musicBox = new MapDataMusic(xmlDoc.GetElementsByTagName("musicManager")[0].OuterXml);
        if (musicBox.errorId > 0)
        {
            Debug.Log("error at musicBox= " + musicBox.errorId);
            errorId += musicBox.errorId * 100;
        }

        storyKnot = new MapDataStoryKnot(xmlDoc.GetElementsByTagName("storyKnot")[0].OuterXml);
        if (storyKnot.errorId > 0)
        {
            Debug.Log("error at storyKnot #" + storyKnot.errorId);
            errorId += storyKnot.errorId * 1000;
        }

        if (errorId > 0)
        {
            Debug.Log(errorId);
            GameStatus.printErrorInfoBullet("load errorId#" + errorId);
        }
    }

}
