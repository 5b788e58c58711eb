/*
 * Builds random puzzle levels in scenes whose name contains "generative". One persistent instance
 * hears each scene load, waits for that scene's SolutionAlgo to report ready, then picks how many
 * numbers and operators to use and which values and symbols they get. The values are redrawn until
 * SolutionAlgo accepts them. The previous level's objects are then destroyed, and prefabs are
 * spawned and labelled. Positions are shuffled on a grid, with operators placed between numbers,
 * until the solver finds a solution or 50 layouts have been tried. The seed is kept between runs
 * until shouldSetSeed is set again, so a regeneration replays the same random draws.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GeneratorManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance's Awake; any later copy destroys itself.
    /// </summary>
    public static GeneratorManager genManager;
    private SolutionAlgo solAlgo;
    public GameObject posNum;
    public GameObject negNum;
    public GameObject zeroNum;
    public GameObject fracNum;
    public GameObject minusOpe;
    public GameObject plusOpe;
    public GameObject multiOpe;
    public GameObject diviOpe;
    public GameObject powOpe;
    public GameObject rootOpe;

    [HideInInspector] public bool justStartedInfinityMode = true;
    /// <summary>
    /// True while a level is being built; cleared when generation finishes or when a scene without
    /// "generative" in its name loads.
    /// </summary>
    [HideInInspector] public bool isGenerating = true;
    /// <summary>
    /// When true, the next SetSeed takes a fresh seed from the clock and clears this flag.
    /// </summary>
    [HideInInspector] public bool shouldSetSeed = true;

    private int randomSeed;

    /// <summary>
    /// Inclusive bounds on the count of numbers; DecideObjectAmounts adds one to the max because
    /// integer Random.Range excludes its upper end.
    /// </summary>
    private readonly int minAmountNumbers = 3;
    private readonly int maxAmountNumbers = 5;

    /// <summary>
    /// Placement area in world units; rounded to a step of 1 this gives x from -2 to 2 and y from
    /// -4 to 3, which is 40 spots.
    /// </summary>
    private readonly float minX = -2.5f;
    private readonly float maxX = 2.5f;
    private readonly float minY = -4f;
    private readonly float maxY = 3f;

    private int amountNumbers;
    private int amountOperators;
    private GameObject[] numbers;
    private GameObject[] operators;

    private List<string> numbersList = new List<string>();
    private List<string> operatorsList = new List<string>();

    /// <summary>
    /// Spots used by numbers and operators during one layout attempt. They are matched by IndexOf,
    /// which compares Vector3 values exactly.
    /// </summary>
    private List<Vector3> occupiedNumPositions = new List<Vector3>();
    private List<Vector3> occupiedOperPositions = new List<Vector3>();

    public void Awake()
    {
        if (genManager == null)
        {
            DontDestroyOnLoad(gameObject);
            genManager = this;
        }
        else if (genManager != this)
        {
            Destroy(gameObject);
        }

        // One-slot arrays mean no level objects exist yet: DestroyObjects skips them, and
        // ContinueLevelGeneration finds their null slot already clear.
        numbers = new GameObject[1];
        operators = new GameObject[1];
    }

    public void OnEnable()
    {
        UnityEngine.SceneManagement.SceneManager.sceneLoaded += LevelWasLoaded;
    }

    public void OnDisable()
    {
        UnityEngine.SceneManagement.SceneManager.sceneLoaded -= LevelWasLoaded;
    }

    public void LevelWasLoaded(UnityEngine.SceneManagement.Scene scene, UnityEngine.SceneManagement.LoadSceneMode sceneMode)
    {
        if (scene.name.Contains("generative"))
        {
            isGenerating = true;
            StartCoroutine(StartWaitingCoroutine());
        }
        else
            isGenerating = false;
    }

    public IEnumerator StartWaitingCoroutine()
    {
        yield return StartCoroutine(WaitForSolutionAlgoToBeReady());
    }

    public IEnumerator WaitForSolutionAlgoToBeReady()
    {
        // Polls every 0.1 s for the scene's GameManager. A component from a destroyed scene
        // compares equal to null in Unity, so it is looked up again.
        while (solAlgo == null)
        {
            if (GameObject.Find("GameManager") != null)
                solAlgo = GameObject.Find("GameManager").GetComponent<SolutionAlgo>();
            yield return new WaitForSeconds(0.1f);
        }

        while (!solAlgo.isAlgoReady)
        {
            yield return new WaitForSeconds(0.1f);
        }

        StartCoroutine(GenerateLevel());
    }

    public IEnumerator GenerateLevel()
    {
        SetSeed();
        DecideObjectAmounts();
        GenerateNumbers();

        // Only the values and symbols are redrawn; the counts picked above stay fixed until
        // SolutionAlgo accepts a sequence.
        while (!solAlgo.CalculateStringSequence(numbersList, operatorsList))
            GenerateNumbers();

        // Destroy takes effect only at the end of the frame, which is why ContinueLevelGeneration
        // waits before spawning.
        DestroyObjects();
        yield return StartCoroutine(ContinueLevelGeneration());
    }

    public IEnumerator ContinueLevelGeneration()
    {
        Debug.Log("numberslength: " + numbers.Length);

        // Waits frame by frame until the last old number reads as null, meaning Unity has finished
        // removing the previous level.
        while (numbers[numbers.Length - 1] != null)
        {
            Debug.Log("Numbers #" + (numbers.Length - 1) + " is not null");
            yield return null;
        }

        InstantiateObjects();

        SetNumbers();

        // Each attempt lays out positions anew and runs the solver. The loop stops at the first
        // layout with a solution or after 50 tries, and the last layout is kept either way.
        solAlgo.solutionCount = 0;
        int iterations = 0;
        while (solAlgo.solutionCount == 0 && iterations < 50)
        {
            SetPositions();
            solAlgo.StartAlgorithm();
            iterations++;
        }

        isGenerating = false;

        LevelTransitioner.transitioner.FadeIn();
    }

    public void SetSeed()
    {
        if (shouldSetSeed)
        {
            // Ticks is a long, so the cast keeps only its low 32 bits and may give a negative
            // seed.
            randomSeed = (int)System.DateTime.Now.Ticks;
            Debug.Log("New seed: " + randomSeed);
            shouldSetSeed = false;
        }
        else
        {
            Debug.Log("No seed set. Back to basics: " + randomSeed);
        }

        // Reseeding with the stored seed replays the same sequence of random draws.
        Random.InitState(randomSeed);
    }

    public void DecideObjectAmounts()
    {
        amountNumbers = Random.Range(minAmountNumbers, maxAmountNumbers + 1);
        // Operators range from the number count up to AddFactorial(count - 1): 3 numbers give
        // exactly 3 operators, 4 give 4 to 6, and 5 give 5 to 10.
        amountOperators = Random.Range(amountNumbers, AddFactorial(amountNumbers - 1) + 1);
    }

    /// <summary>
    /// Returns 1 + 2 + ... + n by recursion, so 4 gives 10; for n of 0 or below it logs an error
    /// and returns -1.
    /// </summary>
    public int AddFactorial(int n)
    {
        if (n > 0)
        {
            return (n > 1) ? n + AddFactorial(n - 1) : 1;
        }
        else
        {
            Debug.LogError("AddFactorial Error: n must be more than 0. It was " + n + ".");
            return -1;
        }
    }

    public void GenerateNumbers()
    {
        numbersList.Clear();
        operatorsList.Clear();

        float value = 0;

        for (int i = 0; i < amountNumbers; i++)
        {
            // With Random.value in 0 to 1, a number is 0 with 10% chance, 1 to 9 with 45% and -9
            // to -1 with 45%.
            value = Random.value;

            if (value <= 0.1f)
            {
                numbersList.Add("0");
            }
            else if (value > 0.55f)
            {
                numbersList.Add(Random.Range(1, 10).ToString());
            }
            else
            {
                numbersList.Add(Random.Range(-9, 0).ToString());
            }

            Debug.Log("Number[" + i + "]: " + numbersList[i]);
        }

        for (int j = 0; j < amountOperators; j++)
        {
            value = Random.value;

            // Operators come out as × 10%, + 30%, ÷ 30% and - 30% of the time.
            if (value <= 0.1f)
            {
                operatorsList.Add("×");
            }
            else if (value <= 0.4f)
            {
                operatorsList.Add("+");
            }
            else if (value <= 0.7f)
            {
                operatorsList.Add("÷");
            }
            else
            {
                operatorsList.Add("-");
            }

            Debug.Log("Operator[" + j + "]: " + operatorsList[j]);
        }
    }

    public void DestroyObjects()
    {
        // Skips destruction while the arrays are still the one-slot placeholders from Awake.
        if (numbers.Length != 1 && operators.Length != 1)
        {
            for (int i = 0; i < numbers.Length; i++)
            {
                Debug.Log("Destroying number " + i);
                Destroy(numbers[i]);
            }

            for (int j = 0; j < operators.Length; j++)
            {
                Destroy(operators[j]);
            }
        }
    }

    public void InstantiateObjects()
    {
        Debug.Log("amNumbers: " + GameObject.FindGameObjectsWithTag("Integer").Length);

        // The new arrays are sized to this level's counts, and their entries match the string
        // lists by index.
        numbers = new GameObject[amountNumbers];
        operators = new GameObject[amountOperators];

        for (int i = 0; i < amountNumbers; i++)
        {
            // The prefab is chosen by the sign of the parsed value: positive, negative or zero.
            float temp = solAlgo.calc.ParseNumber(numbersList[i]);
            if (temp > 0)
                numbers[i] = Instantiate(posNum);
            else if (temp < 0)
                numbers[i] = Instantiate(negNum);
            else
                numbers[i] = Instantiate(zeroNum);
        }

        for (int j = 0; j < amountOperators; j++)
        {
            if (operatorsList[j] == "+")
            {
                operators[j] = Instantiate(plusOpe);
            }
            else if (operatorsList[j] == "-")
            {
                operators[j] = Instantiate(minusOpe);
            }
            else if (operatorsList[j] == "×")
            {
                operators[j] = Instantiate(multiOpe);
            }
            else if (operatorsList[j] == "÷")
            {
                operators[j] = Instantiate(diviOpe);
            }
        }
    }

    public void SetNumbers()
    {
        for (int i = 0; i < numbers.Length; i++)
        {
            if (numbers[i].transform.Find("number_01/canvas_01/number") != null)
                numbers[i].transform.Find("number_01/canvas_01/number").GetComponent<UnityEngine.UI.Text>().text = numbersList[i];
        }
    }

    public void SetPositions()
    {
        // Both lists start empty, so spots from the previous attempt do not block this one.
        occupiedNumPositions.Clear();
        occupiedOperPositions.Clear();

        RandomizeArrayPositions(numbers, 1f);
        PositionOperatorsBetweenNumbers();
    }

    // divisibleBy refers to the distance between each possible position and is somewhere between 0 f and 1 f inclusive
    public void RandomizeArrayPositions(GameObject[] array, float divisibleBy)
    {
        // Each object first tries the current newX and newY. After the first object these hold the
        // previous object's spot, which is taken, so they are redrawn.
        float newX = RoundNumberToNearest(Random.Range(minX, maxX), divisibleBy);
        float newY = RoundNumberToNearest(Random.Range(minY, maxY), divisibleBy);

        bool distanceCorrect = false;

        // Repeats the whole layout until every pair is at least 1.5 apart. distanceCorrect only
        // forces the first pass, since the check otherwise tests positions from before it. On a
        // step of 1 this rules out even diagonal neighbours, which are about 1.41 apart.
        while (!IsDistanceLongEnough(array, 1.5f) || !distanceCorrect)
        {
            occupiedNumPositions.Clear();

            distanceCorrect = true;

            for (int i = 0; i < array.Length; i++)
            {
                bool isPositionOccupied = true;
                Vector3 testPosition = new Vector3(newX, newY, 0);

                while (isPositionOccupied)
                {
                    if (occupiedNumPositions.IndexOf(testPosition) == -1 && occupiedOperPositions.IndexOf(testPosition) == -1)
                        isPositionOccupied = false;

                    if (isPositionOccupied)
                    {
                        newX = RoundNumberToNearest(Random.Range(minX, maxX), divisibleBy);
                        newY = RoundNumberToNearest(Random.Range(minY, maxY), divisibleBy);
                        testPosition = new Vector3(newX, newY);
                    }
                }

                occupiedNumPositions.Add(testPosition);

                Vector3 numberPosition = array[i].transform.position;
                numberPosition.x = newX;
                numberPosition.y = newY;
                array[i].transform.position = numberPosition;
            }
        }
    }

    public void PositionOperatorsBetweenNumbers()
    {
        float divisibleBy = 0.2f;
        // t is a multiple of 0.2, so the first try can be 0 or 1 and land on a number; the retry
        // loop then draws again.
        float t = RoundNumberToNearest(Random.value, divisibleBy);
        Vector3 position = Vector3.Lerp(numbers[0].transform.position, numbers[1].transform.position, t);

        // Operator i goes between numbers i and i+1 while such a pair exists, and the rest go
        // between a random non-adjacent pair. For example, with 3 numbers the third operator sits
        // between numbers 0 and 2.
        for (int i = 0; i < operators.Length; i++)
        {
            while (occupiedNumPositions.IndexOf(position) != -1 || occupiedOperPositions.IndexOf(position) != -1)
            {
                // Each retry draws a new t strictly inside the segment, 0.2 to 0.8, so an operator
                // never lands on a number and a taken spot is not tried again and again.
                do
                {
                    t = RoundNumberToNearest(Random.value, divisibleBy);
                } while (t > 1 - divisibleBy || t < divisibleBy);

                if (numbers.Length - 1 > i)
                    position = Vector3.Lerp(numbers[i].transform.position, numbers[i + 1].transform.position, t);
                else
                {
                    int i1 = Random.Range(0, numbers.Length);
                    int i2 = Random.Range(0, numbers.Length);
                    int tries = 0;

                    // Every non-adjacent pair may already have an operator in between, so after 100
                    // draws any non-adjacent pair is taken.
                    while (i1 == i2 || Mathf.Abs(i1 - i2) == 1 || (tries++ < 100 && solAlgo.calc.CheckForInBetweenOperator(numbers[i1].transform.position, numbers[i2].transform.position)))
                    {
                        i1 = Random.Range(0, numbers.Length);
                        i2 = Random.Range(0, numbers.Length);
                    }

                    position = Vector3.Lerp(numbers[i1].transform.position, numbers[i2].transform.position, t);
                }
            }

            occupiedOperPositions.Add(position);

            Vector3 operatorPosition = operators[i].transform.position;
            operatorPosition.x = position.x;
            operatorPosition.y = position.y;
            operators[i].transform.position = operatorPosition;
        }
    }

    /// <summary>
    /// Compares every ordered pair of distinct objects and returns false if any two are closer than
    /// requiredDistance; an empty or one-element array passes.
    /// </summary>
    public bool IsDistanceLongEnough(GameObject[] array, float requiredDistance)
    {
        bool isLongEnough = true;

        for (int i = 0; i < array.Length; i++)
        {
            for (int j = 0; j < array.Length; j++)
            {
                if (array[i] != array[j])
                {
                    Vector3 posDistVector = array[i].transform.position - array[j].transform.position;
                    float posDist = posDistVector.magnitude;

                    if (posDist < requiredDistance)
                        isLongEnough = false;
                }
            }
        }

        return isLongEnough;
    }

    /// <summary>
    /// Snaps input to the nearest multiple of nearest by scaling up, rounding and scaling back. For
    /// example, 0.37 with 0.2 scales by 5 to 1.85, rounds to 2 and returns 0.4. Outside 0 to 1 it
    /// logs an error and returns 0.
    /// </summary>
    public float RoundNumberToNearest(float input, float nearest)
    {
        float number = 0;

        if (nearest <= 1 && nearest >= 0)
        {
            float div = 1f / nearest;
            number = Mathf.Round(input * div) / div;
        }
        else
        {
            Debug.LogError("nearest needs to be between 0 and 1(inclusive)");
        }

        return number;
    }
}
