using System;
using UnityEngine;
using UnityEngine.SceneManagement;

[Serializable]
public class AddStars : MonoBehaviour {

  // Create a global static instance of this script accessible from anywhere
  [NonSerialized]
  private static AddStars addStars;

  public GameObject starPrefab;
  private GameObject thisStar;
  private static GameObject[] theseStars;

  /// <summary>
  /// The default field spans 6 by 10 world units, split into 2 by 4 cells. With 120 stars that is
  /// 15 stars per cell.
  /// </summary>
  float minX = -3;
  float maxX = 3;
  float minY = -5;
  float maxY = 5;

  public float maxLvlSelY = 77;

  // field of two columns by four rows
  float columns = 2;
  float rows = 4;
  float width;
  float height;
  float columnWidth;
  float rowHeight;

  int starAmount;
  int starsPerField;

  int activeColumn;
  int activeRow;

  float topX;
  float botX;
  float topY;
  float botY;

  public AddStars() {
    width = maxX - minX;
    height = maxY - minY;

    columnWidth = width / columns;
    rowHeight = height / rows;

    starAmount = 120;
    // Integer division across the cells, for example 60 / 8 gives 7. Any remainder falls past the
    // last row.
    starsPerField = (int) (starAmount / (columns * rows));

    activeColumn = 1;
    activeRow = 1;
    topX = maxX - ((activeColumn - 1) * columnWidth);
    botX = maxX - (activeColumn * columnWidth);
    topY = maxY - ((activeRow - 1) * rowHeight);
    botY = maxY - (activeRow * rowHeight);
  }

  public virtual void Awake() {
    // If the instance reference has not been set, yet, 
    // set it to this instance.
    if(addStars == null) {
      DontDestroyOnLoad(gameObject);
      addStars = this;
    }
    // If the instance has already been set, and this isn't it, 
    // then destroy this instance, because there can only be one instance.
    else if(addStars != this)
      Destroy(gameObject);
  }

  // Use this for initialization
  public virtual void Start() {
    CreateStars();
  }

  public virtual void OnEnable() {
    SceneManager.sceneLoaded += StartOfLevel;
  }

  public virtual void OnDisable() {
    SceneManager.sceneLoaded -= StartOfLevel;
  }

  public virtual void StartOfLevel(Scene scene, LoadSceneMode mode) {
    CreateStars();
  }

  public virtual void CreateStars() {
    // Create a seed for Random with the level index
    UnityEngine.Random.InitState(SceneManager.GetActiveScene().buildIndex);

    // Checks if the scene is the level_select scene and changes the boundaries
    if(SceneManager.GetActiveScene().name == "level_select") {
      SetMinY(0);
      SetMaxY(maxLvlSelY);
      SetStarAmount(120);
    } else {
      SetMinY(-5);
      SetMaxY(5);
      SetStarAmount(60);
    }

    // The stars of the last call persist through DontDestroyOnLoad and are moved again; a smaller
    // star amount destroys those past its end, and a larger one adds new stars.
    for(int k = starAmount; theseStars != null && k < theseStars.Length; k++)
      Destroy(theseStars[k]);
    Array.Resize(ref theseStars, starAmount);

    activeColumn = 1;
    activeRow = 1;
    topX = maxX - ((activeColumn - 1) * columnWidth);
    botX = maxX - (activeColumn * columnWidth);
    topY = maxY - ((activeRow - 1) * rowHeight);
    botY = maxY - (activeRow * rowHeight);

    // Create stars
    for(int j = 1; j <= starAmount; j++) {
      if(theseStars[j - 1] == null) {
        theseStars[j - 1] = Instantiate(starPrefab);
        DontDestroyOnLoad(theseStars[j - 1]);
        SetStarTransform(theseStars[j - 1], j);
      } else {
        SetStarTransform(theseStars[j - 1], j);
      }
    }
  }

  public virtual void SetStarTransform(GameObject aStar, int j) {
    var newY = UnityEngine.Random.Range(botY, topY);
    aStar.transform.position = new Vector3(aStar.transform.position.x, newY, aStar.transform.position.z);
    var newX = UnityEngine.Random.Range(botX, topX);
    aStar.transform.position = new Vector3(newX, aStar.transform.position.y, aStar.transform.position.z);
    var scale = UnityEngine.Random.Range(0.1f, 0.25f);
    aStar.transform.localScale = new Vector3(scale, scale, 1);

    // Set new Area in the scene to put a star 
    if(j % starsPerField == 0) {
      if(activeColumn < columns) {
        activeColumn++;
      } else {
        activeColumn = 1;
        activeRow++;
      }

      topX = maxX - ((activeColumn - 1) * columnWidth);
      botX = maxX - (activeColumn * columnWidth);
      topY = maxY - ((activeRow - 1) * rowHeight);
      botY = maxY - (activeRow * rowHeight);
    }
  }

  // Some Setters to change the game world of stars and rerender the stars
  public virtual void SetStarAmount(int starCount) {
    starAmount = starCount;
    starsPerField = (int) (starAmount / (columns * rows));
  }

  /// <summary>
  /// rowHeight must be recomputed whenever the height changes. For level_select it is (77 - 0) / 4
  /// = 19.25.
  /// </summary>
  public virtual void SetMaxY(float newMax) {
    maxY = newMax;
    height = maxY - minY;
    rowHeight = height / rows;
  }

  /// <summary>
  /// height is not recomputed here, so SetMinY has to be called before SetMaxY.
  /// </summary>
  public virtual void SetMinY(float newMin) {
    minY = newMin;
  }
}
