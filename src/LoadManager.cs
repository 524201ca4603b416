/*
 * Runs game start-up as a chain of coroutines. Start sets the window, prepares save data and
 * begins loading the language pack. Each step starts the next only when it succeeds, so the order
 * is always language pack, then map data, then story. Each step reads a file named after the
 * current language from the streaming assets folder. Any failure puts a message on screen and sets
 * the scene to loadingFailed, which ends the chain. hasLoadMapData is raised only once the story
 * has also loaded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoadManager : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Windows runs in a 540x960 window; every other system gets the same size full screen.
        if (SystemInfo.operatingSystemFamily == OperatingSystemFamily.Windows)//如果是windows则执行此代码
           Screen.SetResolution(540, 960, false);//配置屏幕大小为540*960，窗口模式
        else
            Screen.SetResolution(540, 960, true);
        // Both save data calls finish before StartLoad, so whatever they set is in place when the
        // language-based file names are built.
        GameSlot.InitData();
        GameSlot.LoadGlobalSlot();
        StartLoad();


    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            Application.Quit();
        }
    }

    public void StartLoad()
    {
        // Stopping by name first makes a repeated call restart the load instead of running two
        // copies. StopCoroutine with a string only stops coroutines started with a string, which
        // is why StartCoroutine also uses the name.
        StopCoroutine("LoadLanguagePack");
        StartCoroutine("LoadLanguagePack");
    }

    public void StartLoadMap()
    {
        StopCoroutine("LoadMapData");
        StartCoroutine("LoadMapData");
    }

    public void StartLoadStory()
    {
        StopCoroutine("LoadStory");
        StartCoroutine("LoadStory");
    }

    IEnumerator LoadLanguagePack()
    {
        string url = "";
        if (SystemInfo.operatingSystemFamily == OperatingSystemFamily.Windows)//如果是windows则执行此代码
            url = "file://" + Application.dataPath + "/StreamingAssets/" + GameStatus.currentLanguageType.ToString() + "_pack.txt";
        else if (Application.platform == RuntimePlatform.Android)//如果是安卓则执行此代码
            url = Application.streamingAssetsPath + "/" + GameStatus.currentLanguageType.ToString() + "_pack.txt";

        WWW www = new WWW(url);
        
        // Yielding the WWW suspends the coroutine until the download finishes or fails.
        yield return www;

        if (www != null && string.IsNullOrEmpty(www.error))
        {
            SentenceBank.LoadData(www.text);
            // Only an errorId of 0 counts as success and moves on to the map load.
            if (SentenceBank.errorId == 0)
            {
                print("language pack 1st success");

                GameStatus.hasLoadLanguage = true;
                StartLoadMap();
            }
            else
            {
                print("analyze language pack failed");
                GameStatus.printErrorInfoBullet("analyze language pack failed");
                GameStatus.CurrentSceneState = SceneState.loadingFailed;
            }


        }
        else
        {
            print("load language pack outside failed");
            GameStatus.printErrorInfoBullet("load language pack outside failed");
            GameStatus.CurrentSceneState = SceneState.loadingFailed;
        }

    }


    IEnumerator LoadMapData()
    {
        string url = "";
        if (SystemInfo.operatingSystemFamily == OperatingSystemFamily.Windows)//如果是windows则执行此代码
            url = "file://" + Application.dataPath + "/StreamingAssets/" + GameStatus.currentLanguageType.ToString() + "_mapdata.xml";

        else if (Application.platform == RuntimePlatform.Android)//如果是安卓则执行此代码
            url = Application.streamingAssetsPath + "/" + GameStatus.currentLanguageType.ToString() + "_mapdata.xml";//StreamingAssets文件夹目录




        WWW www = new WWW(url);
        
        yield return www;

        if (www != null && string.IsNullOrEmpty(www.error))
        {
            string text = "";

            text = www.text;

            try
            {
                // Load can throw XmlException for malformed text. It also reports content problems
                // through MapDataLib.errorId, which is checked on its own.
                MapDataLib.Load(text);
                print("map 1st success");

                if (MapDataLib.errorId > 0)
                {
                    GameStatus.printErrorInfoBullet("map xml error");
                    GameStatus.CurrentSceneState = SceneState.loadingFailed;

                    // yield break ends the coroutine here, so the story load never starts.
                    yield break;
                }

                StartLoadStory();
            }
            catch (System.Xml.XmlException ex)
            {
                print(ex.Message);


                try
                {
                    // After an XML parse failure the first character is dropped and parsing is
                    // tried once more, so text with one unwanted leading character, such as a byte
                    // order mark, still loads. A second failure, or an empty file, shows the
                    // exception message on screen.
                    MapDataLib.Load(text.Remove(0, Mathf.Min(1, text.Length)));
                    print("map 2nd success");

                    if (MapDataLib.errorId > 0)
                    {
                        GameStatus.printErrorInfoBullet("map xml error");
                        GameStatus.CurrentSceneState = SceneState.loadingFailed;

                        yield break;
                    }

                    StartLoadStory();
                }
                catch (System.Xml.XmlException ex1)
                {
                    print(ex1.Message);

                    //文件失败，加载文件报错
                    GameStatus.printErrorInfoBullet(ex1.Message);
                    GameStatus.CurrentSceneState = SceneState.loadingFailed;
                    yield break;
                }

            }


        }
        else
        {
            print("load map outside failed");

            GameStatus.printErrorInfoBullet("load map outside failed");
            GameStatus.CurrentSceneState = SceneState.loadingFailed;
        }

        
    }



    IEnumerator LoadStory()
    {
        string url = "";
        if (SystemInfo.operatingSystemFamily == OperatingSystemFamily.Windows)//如果是windows则执行此代码
            url = "file://" + Application.dataPath + "/StreamingAssets/" + GameStatus.currentLanguageType.ToString() + "_story.txt";
        else if (Application.platform == RuntimePlatform.Android)//如果是安卓则执行此代码
            url = Application.streamingAssetsPath + "/" + GameStatus.currentLanguageType.ToString() + "_story.txt";//StreamingAssets文件夹目录



        WWW www = new WWW(url);
        
        yield return www;

        if (www != null && string.IsNullOrEmpty(www.error))
        {
            string text = "";

            text = www.text;

            try
            {
                // MapStory reports problems both by throwing and through errorId, and both lead to
                // the same failure state.
                MapStory.Load(text);
                if (MapStory.errorId > 0)
                {
                    GameStatus.printErrorInfoBullet("story txt error");
                    GameStatus.CurrentSceneState = SceneState.loadingFailed;

                    yield break;
                }

                // This flag is set only here, after both map data and story have succeeded, so it
                // marks the whole chain as done.
                GameStatus.hasLoadMapData = true;
            }
            catch
            {
                GameStatus.printErrorInfoBullet("story load error");
                GameStatus.CurrentSceneState = SceneState.loadingFailed;

                yield break;
            }


        }
        else
        {

            GameStatus.printErrorInfoBullet("load story outside failed");
            GameStatus.CurrentSceneState = SceneState.loadingFailed;
        }

        
    }

}
