/*
 * Loads localized text tables from resource files into one static dictionary keyed by text ID and
 * returns the string for the current language. Init must run before GetText.
 */
using UnityEngine;
using System.Collections.Generic;

public class TextManager : MonoBehaviour
{
    // config
    public static string currentLang="EN";

 	// data
    private static string[] textFiles={"Interface","DialogTutorial","DialogStoreAcc","DialogDaily","DialogStory","DialogItemDetail","Social"};
    private static Dictionary<string,Text> allText=new Dictionary<string, Text>();

 	// initialize functions
    public static void Init()
    {
        // Each file is loaded from Resources under Text/ and parsed by LocalizeData, and its
        // entries join one shared key space.
        foreach(string file in textFiles)
        {
            LocalizeData data=new LocalizeData();
            TextAsset text=Resources.Load("Text/"+file) as TextAsset;
            data.Init(text.text);
            foreach(Text line in data.textList)
            {
                // for checking duplicate key in dictionary
                try
                {
                    allText.Add(line.ID,line);
                }
                catch(System.Exception)
                {
                    // On a duplicate ID the first loaded entry is kept and the later one skipped,
                    // so calling Init twice keeps all earlier entries.
                    Debug.Log("TextManager: Init: Duplicate key");
                }
            }
        }
    }

    // getter
    public static string GetText(string id)
    {
        string result=string.Empty;
        // A language other than EN or TH returns an empty string, and an ID not in the dictionary
        // throws from the indexer.
        switch (currentLang)
        {
            case "EN": result = allText[id].EN; break;
            case "TH": result = allText[id].TH; break;
        }
        return result;
    }
    public static void PrintAllKey()
    {
        Debug.Log("=== Start printing all key in TextManager");
        foreach (KeyValuePair<string, Text> pair in allText)
        {
           Debug.Log(pair.Key);
        }
        Debug.Log("=== End printing all key in TextManager");
    }


}
