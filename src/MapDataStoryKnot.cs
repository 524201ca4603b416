/*
 * Parses story-knot XML. Each officialSlot element becomes a MapDataOfficialSlot holding item
 * id/level pairs with a bag level and experience, and is paired by position with the document's
 * knotTitle and endingType entries. Failures set errorId instead of throwing: 1 for malformed XML
 * or missing values, and 11 in the knot when one of its slots failed.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;

public class MapDataOfficialSlot
{
    public int bagLv;
    public int bagExp;
    public int errorId;

    /// <summary>
    /// bagExp is not reset here; it stays 0 from its field default until the XML constructor sets
    /// it.
    /// </summary>
    private void Init()
    {
        itemId.Clear();
        itemLv.Clear();
        bagLv = 1;
        errorId = 0;
    }

    public List<int> itemId = new List<int>();
    public List<int> itemLv = new List<int>();

    public MapDataOfficialSlot()
    {
        Init();
    }

    public MapDataOfficialSlot(string dataStr)
    {
        Init();
        XmlDocument xdom = new XmlDocument();
        try
        {
            xdom.LoadXml(dataStr);

            int itemCount = xdom.GetElementsByTagName("id").Count;
            // The count of id tags drives the loop and lv tags are matched by position. Fewer lv
            // than id entries therefore throws, ending in errorId 1 with the pairs read so far
            // kept.
            for (int i = 1; i <= itemCount; i++)
            {
                itemId.Add(int.Parse(xdom.GetElementsByTagName("id")[i - 1].InnerText));
                itemLv.Add(int.Parse(xdom.GetElementsByTagName("lv")[i - 1].InnerText));
            }

            bagLv = int.Parse(xdom.GetElementsByTagName("bagLv")[0].InnerText);

            // bagExp is optional and falls back to 0, while bagLv is required.
            if(xdom.GetElementsByTagName("bagExp").Count>0)
            {
                bagExp = int.Parse(xdom.GetElementsByTagName("bagExp")[0].InnerText);
            }
            else
            {
                bagExp = 0;
            }

        }
        catch
        {
            Debug.Log("wrong official slot");
            errorId = 1;
        }
    }

}

public class MapDataStoryKnot
{

    

    public int errorId;

    public List<MapDataOfficialSlot> officialSlot = new List<MapDataOfficialSlot>();
    public List<string> knotTitle = new List<string>();
    public List<int> endingType = new List<int>();

    private void Init()
    {
        officialSlot.Clear();
        knotTitle.Clear();
        endingType.Clear();
        errorId = 0;
    }


    public MapDataStoryKnot()
    {
        Init();
    }

    public MapDataStoryKnot(string dataStr)
    {
        Init();
        XmlDocument xdom = new XmlDocument();
        try
        {
            xdom.LoadXml(dataStr);

            int slotCount = xdom.GetElementsByTagName("officialSlot").Count;
            for (int i = 1; i <= slotCount; i++)
            {
                officialSlot.Add(new MapDataOfficialSlot(xdom.GetElementsByTagName("officialSlot")[i - 1].OuterXml));
                // Titles and ending types are looked up across the whole document, so the i-th
                // knotTitle and endingType belong to the i-th officialSlot.
                knotTitle.Add(xdom.GetElementsByTagName("knotTitle")[i - 1].InnerText);
                endingType.Add(int.Parse(xdom.GetElementsByTagName("endingType")[i - 1].InnerText));
                // The failed slot is already in the list when this check runs, and loading stops
                // at the first such slot.
                if(officialSlot[i-1].errorId>0)
                {
                    errorId = 11;
                    Debug.Log("wrong official slot at #"+i);
                    break;
                }

                
            }
        }
        catch
        {
            Debug.Log("error at official slot xml;");
            errorId = 1;
        }
    }

}
