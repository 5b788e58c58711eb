using System;
using UnityEngine;

[Serializable]
public class TagLibrary: MonoBehaviour {
  // Create a global static instance of this script accessible from anywhere
  [NonSerialized]
  public static TagLibrary tags;

  // TAGS CONTAIN ALL THE TAGS USED IN THE GAME
  [NonSerialized]
  public static string integer = "Integer";
  [NonSerialized]
  public static string @operator = "Operator";
  [NonSerialized] 
  public static string arithmenaught = "Arithmenaught";
  [NonSerialized]
  public static string levelBtn = "Level Button";
  [NonSerialized]
  public static string activeRing = "Active Ring";
  [NonSerialized]
  public static string emojiContainer = "EmojiContainer";
  [NonSerialized]
  public static string scoreUI = "ScoreUI";

  /// <summary>
  /// Keeps a single persistent TagLibrary across scene loads. Any later copy destroys its own
  /// GameObject.
  /// </summary>
  public virtual void Awake() {
    // If the instance reference has not been set, yet, 
    // set it to this instance.
    if(tags == null) {
      DontDestroyOnLoad(gameObject);
      tags = this;
    }
    // If the instance has already been set, and this isn't it, 
    // then destroy this instance, because there can only be one instance.
    else if(tags != this)
      Destroy(gameObject);
  }
}
