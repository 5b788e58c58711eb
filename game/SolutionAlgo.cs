using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Enumerates every ordering of the "Integer" objects that visits each one once along sight lines
/// through an operator, then evaluates each ordering to count zero results, keep the largest
/// absolute result and mark one hint.
/// </summary>
[Serializable]
public class SolutionAlgo : MonoBehaviour {

  private List<GameObject> AllInts = new List<GameObject>();
  private List<GameObject> TempSequence = new List<GameObject>();
  private List<string> TempSequenceOperators = new List<string>();
  /// <summary>
  /// Adjacency list indexed like AllInts: PathNodes[i] holds the integers reachable from
  /// AllInts[i], and PathNodesOperators[i] is meant to hold the matching operator text at the same
  /// index.
  /// </summary>
  private List<List<GameObject>> PathNodes = new List<List<GameObject>>();
  private List<List<string>> PathNodesOperators = new List<List<string>>();
  /// <summary>
  /// Each entry is a complete ordering covering all integers, and SequencesOperators holds its
  /// operators at the same index.
  /// </summary>
  private List<List<GameObject>> Sequences = new List<List<GameObject>>();
  private List<List<string>> SequencesOperators = new List<List<string>>();

  private bool isHintSet = false;

  // LEVEL RELATED
  private int lvlId;
  private Scene lvl;
  [HideInInspector]
  public int solutionCount = 0;
  private string highestScore;

  [HideInInspector]
  public Calculator calc; // Gets assigned in Start()

  [HideInInspector]
  public bool isAlgoReady;


  public virtual void Start() {
    // SETUP SCENE
    lvl = SceneManager.GetActiveScene();
    lvlId = lvl.buildIndex;
    // Assumes a "GameManager" object with a Calculator exists; without one this line throws and
    // isAlgoReady stays false.
    calc = GameObject.Find("GameManager").GetComponent<Calculator>();

    isAlgoReady = true;

    // START ALGORITHM
    // This can be deactivated depending on our game design
    if(!lvl.name.Contains("generative")) StartAlgorithm();
  }

  // STARTUP THE ALGORITHM TO IDENTIFY POSSIBLE SOLUTIONS
  public virtual void StartAlgorithm() {
    // Must clear all the stuff
    ClearArrays();

    // Now find all paths variety
    CheckPossiblePaths();

    // Now find all sequences DFS
    StartFindingSequences();
    
    // Now calculate each sequence and target 0 and find the highest
    CalculateSequences();

    // Update Control part
    if(lvl.name.Contains("scene_"))
      UpdateMainGameControl();
      
  }

  // CLEAR THE ARRAYS
  public virtual void ClearArrays() {
    AllInts.Clear();
    TempSequence.Clear();
    TempSequenceOperators.Clear();
    PathNodes.Clear();
    PathNodesOperators.Clear();
    Sequences.Clear();
    SequencesOperators.Clear();

    isHintSet = false;

    solutionCount = 0;
    highestScore = string.Empty;
  }

  /// <summary>
  /// Builds the adjacency lists. A pair is linked only when an operator lies between the two
  /// integers and no other integer blocks the line.
  /// </summary>
  public virtual void CheckPossiblePaths() {
    // A list of the all the int objects 
    AllInts = new List<GameObject>(GameObject.FindGameObjectsWithTag("Integer"));

    // Now for each AllInts element save all the other integers that are in clear sight
    for(int i = 0; i < AllInts.Count; i++) {
      // We need 2 lists cause we need both integer and operator for finding all sequences
      List<GameObject> tempList = new List<GameObject>();
      List<string> tempStringList = new List<string>();
      
      // k pairs AllInts[i] with AllInts[k + 1], wrapping the last k to index 0, so every integer
      // is tried as a target exactly once.
      for(int k = 0; k < AllInts.Count; k++) {
        GameObject hit0 = AllInts[i];
        GameObject hit1 = null;

        // Determine next hit point
        if(k == AllInts.Count - 1) {
          hit1 = AllInts[0];
        } else {
          hit1 = AllInts[k + 1];
        }

        // Check if there is something in between
        if(calc.CheckForInBetweenOperator(hit0.transform.position, hit1.transform.position) 
          && !calc.CheckForInBetweenInteger(hit0, hit1) 
          && hit0.GetInstanceID() != hit1.GetInstanceID()) {
          // Cast ray look for potential collisions
          var theHit0Point = new Vector2(hit0.transform.position.x, hit0.transform.position.y);
          var theHit1Point = new Vector2(hit1.transform.position.x, hit1.transform.position.y);

          var az = theHit0Point - theHit1Point;
          float magnitude = az.magnitude;
          // Dividing by the negated magnitude flips az, so dir is the unit vector pointing from
          // hit0 towards hit1. Two integers at the same spot give a zero magnitude, but the
          // instance-ID check above keeps an object from being paired with itself.
          var dir = az / (magnitude * -1);
          var hits = Physics2D.RaycastAll(theHit0Point, dir, magnitude, calc.integerLayerMask);
          
          if(hits.Length > 0) {
            for(int m = 0; m < hits.Length; m++) {
              var hit = hits[m];
              // hit1 is added once, however many colliders other than hit0 the ray meets, so
              // tempList keeps one entry per linked pair.
              if((hit.collider != null) && (hit.collider.gameObject != hit0)) {
                tempList.Add(hit1);
                break;
              }
            }
          }

          var getNextOperator = Physics2D.Raycast(theHit0Point, dir, magnitude, calc.operatorLayerMask);
          if(getNextOperator.collider != null) {
            // Only one operator string is added per linked pair. If the ray misses an operator,
            // tempStringList ends up shorter than tempList, and the lookup by index in
            // StartFindingSequences depends on the two lists having equal length.
            tempStringList.Add(getNextOperator.collider.gameObject.GetComponentInChildren<Text>().text);
          }
        }
      }

      // Add to path
      PathNodes.Add(tempList);
      PathNodesOperators.Add(tempStringList);
    }
  }

  /// <summary>
  /// Starts a depth-first search from every edge. Each search is seeded with the start integer
  /// AllInts[i] and then walks to its neighbour.
  /// </summary>
  public virtual void StartFindingSequences() {
    // First begin with PathNodes, and then go deep with DFS
    for(int i = 0; i < PathNodes.Count; i++) {
      List<GameObject> currPath = PathNodes[i];
      List<string> currPathOper = PathNodesOperators[i];
      for(int j = 0; j < currPath.Count; j++) {
        GameObject currInt = currPath[j];
        string currOp = currPathOper[j];
        // The temporary path is reset for each starting edge, so the IndexOf check below always
        // finds an empty list and adds the start integer.
        TempSequence.Clear();
        TempSequenceOperators.Clear();
        if(TempSequence.IndexOf(AllInts[i]) == -1)
          TempSequence.Add(AllInts[i]);
        FindAllSequences(currInt, currOp);
      }
    }
  }

  /// <summary>
  /// Recursive depth-first search. An integer is appended only if it is not already on the path,
  /// and the path is copied into Sequences once it contains every integer.
  /// </summary>
  public virtual void FindAllSequences(GameObject integer, string @operator) {
    // if templist isnt full then start adding
    if(TempSequence.Count < AllInts.Count && TempSequence.IndexOf(integer) == -1) {
      TempSequence.Add(integer);
      TempSequenceOperators.Add(@operator);
      if(TempSequence.Count == AllInts.Count) {
        List<GameObject> tempTempSequence = new List<GameObject>(TempSequence);
        List<string> tempTempSequenceOp = new List<string>(TempSequenceOperators);
        Sequences.Add(tempTempSequence);
        SequencesOperators.Add(tempTempSequenceOp);
      }

      // Also deep DFS
      for(int i = 0; i < PathNodes[AllInts.IndexOf(integer)].Count; i++) {
        FindAllSequences(PathNodes[AllInts.IndexOf(integer)][i], PathNodesOperators[AllInts.IndexOf(integer)][i]);
      }
      // The step is undone once every neighbour has been tried, also for a node with none.
      TempSequence.RemoveAt(TempSequence.Count - 1);
      TempSequenceOperators.RemoveAt(TempSequenceOperators.Count - 1);
    }
  }

  /// <summary>
  /// Evaluates each sequence from left to right. For example, 3, 5, 2 with "+" and "-" gives (3 +
  /// 5) - 2.
  /// </summary>
  public virtual void CalculateSequences() {
    float currLowestDiff = 0;
    for(int s = 0; s < Sequences.Count; s++) {
      // -9999 is a sentinel meaning "no result yet". The first pair starts the running value, and
      // every later step reuses it.
      float testVal = -9999;
      string printit = String.Empty;
      string solutionString = String.Empty;

      for(int j = 1; j < Sequences[s].Count; j++) {
        string lastNextOper = null;
        printit = printit + "(" + calc.CreateFloatString(Sequences[s][j - 1]) + ")";
        // Positions are joined with spaces removed, so the key can be compared with the strings
        // returned by GetSolutionsFound.
        solutionString = solutionString + Sequences[s][j - 1].transform.position.ToString().Replace(" ", String.Empty);
        if(j != Sequences[s].Count - 1) {
          lastNextOper = SequencesOperators[s][j - 1];
          printit = printit + SequencesOperators[s][j - 1];
        } else {
          lastNextOper = SequencesOperators[s][j - 1];
          printit = printit + SequencesOperators[s][j - 1];

          printit = printit + "(" + calc.CreateFloatString(Sequences[s][j]) + ")";
          solutionString = solutionString + Sequences[s][j].transform.position.ToString().Replace(" ", String.Empty);
        }

        if(Mathf.Approximately(testVal, -9999)) {
          testVal = calc.PrepareCalculateResult(Sequences[s][j - 1], Sequences[s][j], lastNextOper);
        } else {
          testVal = calc.PrepareCalculateResult(testVal, Sequences[s][j], lastNextOper);
        }
      }
        
      if(calc.isZeroReached(testVal)) {
        solutionCount++;

        // Check if the solution was already found. This is used for the solutionsFound counter.
        string[] arrayOfFoundSolutions = MainGameControl.control.GetSolutionsFound();
        bool isFound = false;
        for(int i = 0, iEnd = arrayOfFoundSolutions.Length; i < iEnd; i++) {
          if(arrayOfFoundSolutions[i] == solutionString)
            isFound = true;
        }

        // Determine hint object
        if(!isFound && !isHintSet) {
          Sequences[s][0].GetComponent<PlanetAnimator>().isHint = true;
          isHintSet = true;
        }
      }

      // Keep track of the highest score
      if(Math.Abs(testVal) > currLowestDiff && !Mathf.Approximately(testVal, -9999)) {
        currLowestDiff = Math.Abs(testVal);
        highestScore = String.Empty + testVal;
      }
    }
  }

  // RETURNS TRUE WHEN SEQUENCE EQUALS 0
  public virtual bool CalculateStringSequence(List<string> numberSequence, List<string> operSequence) {
    // Returns the same left-to-right result as CalculateSequences, working on number strings
    // instead of objects. It logs an error only when both lists are empty.
    if(numberSequence.Count > 0 || operSequence.Count > 0) {
      float testVal = -9999;
      string printit = String.Empty;

      for(int j = 1; j < numberSequence.Count; j++) {
        string lastNextOper = null;
        printit = printit + "(" + numberSequence[j - 1] + ")";
        if(j != numberSequence.Count - 1) {
          lastNextOper = operSequence[j - 1];
          printit = printit + operSequence[j - 1];
        } else {
          lastNextOper = operSequence[j - 1];
          printit = printit + operSequence[j - 1];

          printit = printit + "(" + numberSequence[j] + ")";
        }

        if(Mathf.Approximately(testVal, -9999)) {
          testVal = calc.PrepareCalculateResult(numberSequence[j - 1], numberSequence[j], lastNextOper);
        } else {
          testVal = calc.PrepareCalculateResult(testVal, numberSequence[j], lastNextOper);
        }
      }

      return calc.isZeroReached(testVal);
    } else {
      Debug.LogError("numberSequence and operSequence were empty");
      return false;
    }
  }

  // This is called after the all solutions are found.
  // It updates the solution hints on: 
  // - solutionCount/possibleSolutionsAmount 
  // - highestScore
  public virtual void UpdateMainGameControl() {
    MainGameControl.control.solutionCount = solutionCount;

    // [1] Update highest score 
    var highestScoreUpdate = lvlId + ", " + highestScore;
    // Index gets invalidated everytime when scene_01 or scene_02 is replayed so check 
    // if the current highest score is new  
    if(
        highestScoreUpdate != 
        MainGameControl.control.thisPlayerData.highestScores[lvlId]
    ) {
      // First reset entry
      MainGameControl.control.thisPlayerData.highScores[lvlId] = String.Empty;
      // and assign new one
      MainGameControl.control.thisPlayerData.highestScores[lvlId] = highestScoreUpdate;
    }


    // [2] Update possible solutions amounts
    var solutionCountUpdate = lvlId + ", " + solutionCount;
    // Index gets invalidated everytime when scene_01 or scene_02 is replayed so check 
    // if the current solution count is new  
    if(
      solutionCountUpdate !=
      MainGameControl.control.thisPlayerData.possibleSolutionsAmount[lvlId]
    ) {
      // Solution Counter Delete Update String
      MainGameControl.control.thisPlayerData.solutionsFound[lvlId] = String.Empty;
      MainGameControl.control.thisPlayerData.solutionsFoundAmount[lvlId] = String.Empty;

      // Update the Possible Solution Amounts
      MainGameControl.control.thisPlayerData.possibleSolutionsAmount[lvlId] = solutionCountUpdate;
    }
  }
}
