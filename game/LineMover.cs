/*
 * Turns a one-finger drag between integer objects into drawn links and a running calculation,
 * driven by the Calculator on the same object. Each frame while the level isn't finished or
 * paused, the touch point is tested for colliders tagged as integers. The first hit anchors
 * pointA, and later frames stretch a guide line and two marker circles to either the finger or a
 * second integer. When the Calculator reports a hit triple, a lasting coloured segment is spawned
 * and its result is folded into the running value. Lifting the finger resets the Calculator and
 * hides the guide.
 */
using Boo.Lang;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityScript.Lang;
[Serializable]
public class LineMover : MonoBehaviour
{
	private Calculator calcScript;

	private LineRenderer lineGuide;

	public Material lineMaterial;

	private GameObject[] lineCircles;

	private bool isIntegerHit;

	private Vector3 pointA;

	private Vector3 pointB;

	public LayerMask operatorLayerMask;

	private int integersInLevelActive;

	public virtual void Start()
	{
		calcScript = GetComponent<Calculator>();
		lineCircles = new GameObject[2];
		lineCircles[0] = GameObject.Find("circle_one");
		lineCircles[1] = GameObject.Find("circle_two");
		lineGuide = GameObject.Find("line_guide").GetComponent<LineRenderer>();
		// A z of 999 marks pointA as unset; real anchors are placed at z = 1, so a placed point
		// can never equal the sentinel.
		pointA = new Vector3(0f, 0f, 999f);
		pointB = new Vector3(0f, 0f, 0f);
	}

	public virtual void Update()
	{
		if(!calcScript.AreAllIntegersActive() && !calcScript.GetPauseStatus()) 
		{
			if (Input.touchCount > 0)
			{
				Vector3 touchPos = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
				Vector2 point = new Vector2(touchPos.x, touchPos.y);
				Collider2D[] hitColliders = Physics2D.OverlapPointAll(point);
				// Stays at the unset sentinel when no integer is under the finger, which later
				// makes pointB follow the touch instead of snapping.
				Vector3 integerPos = new Vector3(0f, 0f, 999f);
				if (hitColliders.Length > 0)
				{
					for (int i = 0; i < hitColliders.Length; i++)
					{
						if (hitColliders[i].gameObject.tag == TagLibrary.integer)
						{
							integerPos = hitColliders[i].gameObject.transform.position;
							// isIntegerHit stays true across frames until the touch ends; only the
							// no-touch branch clears it.
							isIntegerHit = true;
						}
					}
				}
				if (isIntegerHit && calcScript.GetFirstInt() != null)
				{
					if (pointA == new Vector3(0f, 0f, 999f))
					{
						pointA = new Vector3(integerPos.x, integerPos.y, 1f);
					}
					else if (pointA != new Vector3(0f, 0f, 999f))
					{
						// Snap the end to the second integer only if an operator lies between the
						// two points and no other integer does; otherwise pointB keeps its
						// previous value.
						if (integerPos != new Vector3(0f, 0f, 999f) && calcScript.GetSecondInt() != null)
						{
							if (calcScript.CheckForInBetweenOperator(pointA, integerPos) && !calcScript.CheckForInBetweenInteger(calcScript.GetFirstInt(), calcScript.GetSecondInt()))
							{
								pointB = new Vector3(integerPos.x, integerPos.y, 1f);
							}
						}
						else
						{
							pointB = new Vector3(touchPos.x, touchPos.y, 1f);
						}
						lineGuide.SetPosition(0, pointA);
						lineGuide.SetPosition(1, pointB);
						lineCircles[0].transform.position = pointA;
						lineCircles[1].transform.position = pointB;
						if (!lineGuide.enabled)
						{
							lineGuide.enabled = true;
							lineCircles[0].SetActive(true);
							lineCircles[1].SetActive(true);
						}
						if (calcScript.CheckForInBetweenOperator(pointA, pointB))
						{
						}
					}
					GameObject[] hitObjects = calcScript.GetHitObjects();
					if (hitObjects != null)
					{
						// hitObjects is read as integer, operator, integer at indices 0, 1 and 2;
						// the new segment joins the two integers at z = 1.
						Vector3 firstPos = new Vector3(hitObjects[0].transform.position.x, hitObjects[0].transform.position.y, 1f);
						Vector3 secondPos = new Vector3(hitObjects[2].transform.position.x, hitObjects[2].transform.position.y, 1f);
						GameObject segment = new GameObject();
						segment.AddComponent<LinePositions>();
						LineRenderer lineRenderer = segment.AddComponent<LineRenderer>();
						lineRenderer.positionCount = 2;
						lineRenderer.startWidth = 0.1f;
						lineRenderer.endWidth = 0.1f;
						lineRenderer.SetPosition(0, firstPos);
						lineRenderer.SetPosition(1, secondPos);
						lineRenderer.material = lineMaterial;
						lineRenderer.startColor = hitObjects[0].GetComponent<ColorDecider>().planetColor;
						lineRenderer.endColor = hitObjects[2].GetComponent<ColorDecider>().planetColor;
						string text = hitObjects[1].GetComponentInChildren<Text>().text;
						// A Calculator result of -9999 means nothing is computed yet, so the first
						// link is computed from two integers and later links chain from the stored
						// result.
						if (Mathf.Approximately(calcScript.GetCalcResult(), -9999f))
						{
							calcScript.SetCalcResult(calcScript.PrepareCalculateResult(hitObjects[0], hitObjects[2], text));
						}
						else
						{
							calcScript.SetCalcResult(calcScript.PrepareCalculateResult(calcScript.GetCalcResult(), hitObjects[2], text));
						}
						calcScript.TrackActiveInteger(hitObjects[0]);
						calcScript.TrackActiveOperator(hitObjects[1]);
						calcScript.TrackActiveInteger(hitObjects[2]);
						calcScript.SetStartObject();
						// When an operator lies between the linked integers, the Calculator is
						// reset and pointA is cleared so the next touch anchors afresh.
						if (calcScript.CheckForInBetweenOperator(firstPos, secondPos))
						{
							calcScript.ResetCalculator();
							lineGuide.enabled = false;
							lineCircles[0].SetActive(false);
							lineCircles[1].SetActive(false);
							pointA = new Vector3(0f, 0f, 999f);
						}
					}
				}
			}
			else if (Input.touchCount == 0)
			{
				calcScript.ResetCalculator();
				lineGuide.enabled = false;
				isIntegerHit = false;
				lineCircles[0].SetActive(false);
				lineCircles[1].SetActive(false);
				pointA = new Vector3(0f, 0f, 999f);
			}
		}
	}

	public virtual int GetActiveIntegers()
	{
		return integersInLevelActive;
	}
}
