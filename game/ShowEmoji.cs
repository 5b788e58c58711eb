/*
 * Lays out a random emoji horoscope. A text asset maps hex code-point keys to image rectangles,
 * and each scene load finds the paragraph, the tagged emoji containers and the share button. After
 * GetReadyToGenerateHoroscope seeds the random generator and raises a flag, the next Update picks
 * one random emoji per container. The picks are joined with a five-space separator and split back
 * apart by SetUITextThatHasEmoji. Each emoji is then shown by setting a container's RawImage
 * uvRect to its rectangle, with the containers spread horizontally around the centre. The same
 * emoji go into a share caption, and the parse in Start must finish first, since every key comes
 * from emojiRects.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;
using System.Text;
using System.Globalization;
using System.IO;

public class ShowEmoji : MonoBehaviour
{
    public TextAsset textAsset;
    private Text emojiText;

    /// <summary>
    /// Keyed by the emoji string built from hex code points; each value is assigned directly as a
    /// container's RawImage uvRect.
    /// </summary>
    private Dictionary<string, Rect> emojiRects = new Dictionary<string, Rect>();
    private struct PosStringTuple
    {
        public int pos;
        public string emoji;

        public PosStringTuple(int p, string s)
        {
            pos = p;
            emoji = s;
        }
    }

    private static char zeroWidthJoiner = (char) 0x200D;
    private static char varSelector = (char) 0xFE0F;

    /// <summary>
    /// Joins the picks in Update; SetUITextThatHasEmoji splits on exactly this string, so both must
    /// agree.
    /// </summary>
    string emoSep = "     ";

    public RawImage rawImageToClone;

    private GameObject[] emojiContainers;
    private string[] emojiCodes;

    private bool isHoroscopeGenerated;
    private bool shouldGenerateHoroscope;
    private bool canGenerateNewHoroscope;
    public static ShowEmoji showEmoji;

    void Awake()
    {
        // Keeps the first instance alive across scenes; any later copy destroys its own
        // GameObject.
        if(showEmoji == null)
        {
            DontDestroyOnLoad(gameObject);
            showEmoji = this;
        } else if(showEmoji != this)
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        ParseEmojiInfo(textAsset.text);
    }

    void OnEnable()
    {
        // Runs StartHoroscopes after every scene load so the scene objects are found again in the
        // new scene.
        SceneManager.sceneLoaded += StartHoroscopes;
    }

    void OnDisable()
    {
        SceneManager.sceneLoaded -= StartHoroscopes;
    }

    void StartHoroscopes(Scene scene, LoadSceneMode mode)
    {
        // Cleared so each loaded scene can produce one new horoscope.
        isHoroscopeGenerated = false;
        shouldGenerateHoroscope = false;
        if (GameObject.Find("horoscope_paragraph") != null)
        {
            emojiText = GameObject.Find("horoscope_paragraph").GetComponent<Text>();
            canGenerateNewHoroscope = true;
        }

        emojiContainers = GameObject.FindGameObjectsWithTag("EmojiContainer");
        if(GameObject.Find("horoscope_menu_parent") != null)
        {
            shareScript = GameObject.Find("horoscope_menu_parent/share_button").GetComponent<NativeShare>();
        }
    }

    private NativeShare shareScript;

    void Update()
    {
        // Runs once per request: isHoroscopeGenerated blocks repeats until the next scene load
        // clears it.
        if (!isHoroscopeGenerated && shouldGenerateHoroscope && canGenerateNewHoroscope)
        {
            string textToWrite = string.Empty;
            string shareString = "I balanced the planets, and they told me that my future was: ";
            for(int i = 0; i < emojiContainers.Length; i++)
            {
                if (i != 0) { textToWrite += emoSep; }
                string keyToGrab = GetRandomKey();
                textToWrite += keyToGrab;
                shareString += keyToGrab;
            }
            shareString += "\n#ApolloNull";

            SetUITextThatHasEmoji(emojiText, textToWrite);
            shareScript.SetScreenshotText(shareString);
            isHoroscopeGenerated = true;
            shouldGenerateHoroscope = false;
        }
    }

    public void GetReadyToGenerateHoroscope(string playerMoves)
    {
        if (!isHoroscopeGenerated)
        {
            // Seeds Unity's generator from whole seconds since start plus the hash of the moves,
            // so the same moves at a different second give a different draw; the int addition can
            // wrap, and any int is accepted as a seed.
            int phase = (int)Time.time + playerMoves.GetHashCode();
            UnityEngine.Random.seed = phase;
            shouldGenerateHoroscope = true;
        }
    }

    string GetRandomKey()
    {
        // Copies the keys on every call; Range(0, Count) excludes Count, so every index is valid,
        // but an empty map leaves nothing to pick and the indexer throws.
        List<string> keyList = new List<string>(emojiRects.Keys);
        string randomKey = keyList[UnityEngine.Random.Range(0, keyList.Count)];

        return randomKey;
    }
    
    static string GetConvertedString(string inputString)
    {
        // Turns dash-separated hex code points into one string, e.g. "41-42" becomes "AB"; code
        // points above U+FFFF become two UTF-16 chars, and a non-hex piece makes Convert.ToInt32
        // throw.
        var split = inputString.Split('-');
        for(int i = 0; i < split.Length; i++)
        {
            split[i] = char.ConvertFromUtf32(Convert.ToInt32(split[i], 16));
        }
        return string.Join(string.Empty, split);
    }

    void ParseEmojiInfo(string inputString)
    {
        using (StringReader reader = new StringReader(inputString))
        {
            string line = reader.ReadLine();
            // Parsing stops at the end of the text or at the first line one char long or shorter,
            // so a blank line ends the list.
            while (line != null && line.Length > 1)
            {
                // Each line holds key, x, y, width and height separated by single spaces; a later
                // duplicate of a key overwrites the earlier one.
                string[] split = line.Split(' ');
                float x = float.Parse(split[1], CultureInfo.InvariantCulture.NumberFormat);
                float y = float.Parse(split[2], CultureInfo.InvariantCulture.NumberFormat);
                float w = float.Parse(split[3], CultureInfo.InvariantCulture.NumberFormat);
                float h = float.Parse(split[4], CultureInfo.InvariantCulture.NumberFormat);
                emojiRects[GetConvertedString(split[0])] = new Rect(x, y, w, h);
                line = reader.ReadLine();
            }
        }
    }

    public void SetUITextThatHasEmoji(Text textToEdit, string inputString)
    {
        var posStringTupleArr = new List<PosStringTuple>();
        StringBuilder outputStringBuilder = new StringBuilder();
        string[] emojiArr = inputString.Split(new string[] { emoSep }, StringSplitOptions.None);
        
        for(int j = 0; j < emojiArr.Length; j++)
        {
            string currentEmojiString = string.Empty;

            int i = 0;
            // Greedily matches the longest known key at i: four UTF-16 chars, then two (one
            // surrogate pair), then one; joiners and variation selectors are kept, and all other
            // chars are dropped.
            while (i < emojiArr[j].Length)
            {
                string charString = emojiArr[j].Substring(i, 1);
                string doubleCharString = string.Empty;
                string doubleBackCharString = string.Empty;
                if (i < emojiArr[j].Length - 1)
                {
                    doubleCharString = emojiArr[j].Substring(i, 2);
                }

                // A four-char window fits only when i is at most Length minus 4, e.g. a length of
                // 5 allows i of 0 or 1.
                if( i < emojiArr[j].Length - (4 - 1))
                {
                    doubleBackCharString = emojiArr[j].Substring(i, 4);
                }

                if (emojiRects.ContainsKey(doubleBackCharString))
                {
                    currentEmojiString += doubleBackCharString;
                    i += 4;
                }
                else if (emojiRects.ContainsKey(doubleCharString))
                {
                    currentEmojiString += doubleCharString;
                    i += 2;
                }
                else if (emojiRects.ContainsKey(charString))
                {
                    currentEmojiString += charString;
                    i++;
                }
                else if (char.Parse(charString) == zeroWidthJoiner)
                {
                    currentEmojiString += zeroWidthJoiner;
                    i++;
                }
                else if (char.Parse(charString) == varSelector)
                {
                    //'var selector'. Just pad.
                    currentEmojiString += varSelector;
                    i++;
                }
                else
                {
                    i++;
                }
            }

            // The built string must be a key of emojiRects, or the uvRect lookup below throws.
            outputStringBuilder.Append(currentEmojiString);
            posStringTupleArr.Add(new PosStringTuple(j, currentEmojiString));
        }
        textToEdit.text = outputStringBuilder.ToString();
        textToEdit.text = string.Empty;
        
        Vector2 v = new Vector2(0, 0);
        // Needs at least as many containers as pieces; Update makes the two counts equal.
        for (int j = 0; j < posStringTupleArr.Count; j++)
        {
            // Centres the row: with three pieces, xPos is -1, 0 and 1, giving x of -65, 0 and 65,
            // all 75 units below the origin.
            float xPos = j - (posStringTupleArr.Count - 1f) / 2;
            v.x = 65f * xPos;
            Vector3 newPos = new Vector3(v.x, v.y - 75f, 0);
            emojiContainers[j].transform.localPosition = newPos;
            emojiContainers[j].transform.localScale = new Vector3(1, 1, 1);

            RawImage containerRawImg = emojiContainers[j].GetComponent<RawImage>();
            containerRawImg.uvRect = emojiRects[posStringTupleArr[j].emoji];
        }
    }
}
