/*
 * Drives one ambulance sprite over a graph of StreetPoint nodes. OnEnable puts it on
 * startingPoint, aims at initialSearchingPoint and runs Pathfinding, which builds m_path one node
 * per frame and then starts Move. Move walks m_path leg by leg and, at its end, branches on the
 * shared flags: begin searching toward finalSearchingPoint, head back, enter the emergency, or
 * hand over the person and report to AmbulanceController. While searching, SearchPerson runs
 * beside Move and halts the ambulance once it is near personToTake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Ambulance : MonoBehaviour {

	public StreetPoint startingPoint;
	public StreetPoint currentPoint;
	public StreetPoint nextPoint;
	public StreetPoint finalPoint;

	public StreetPoint initialSearchingPoint;
	public StreetPoint finalSearchingPoint;

	public Sprite NESprite;
	public Sprite SWSprite;

	public float speed;

	public bool isOut;

	public Transform emergencyServing;

	public Person personToTake;

	public Vector3 pointToDeliverPerson;

	public SidewalkPoint personExitPoint;

	/// <summary>
	/// Ordered nodes Move visits by index; Pathfinding fills it starting with currentPoint, while
	/// StartSearching and EnterEmergency replace it with a single node.
	/// </summary>
	public List<StreetPoint> m_path;

	private SpriteRenderer m_spriteRenderer;

	private Transform m_transform;

	private StreetPoint[] m_possibleDestinations;

	private Vector3 m_currentPosition;

	/// <summary>
	/// m_isReturning is set by MoveBackToEmergency and m_canEnterEmergency when that return path
	/// ends; together with m_isSearching they pick Move's end branch.
	/// </summary>
	private bool m_isReturning;
	private bool m_canEnterEmergency;

	private bool m_isSearching;

	/// <summary>
	/// Held in fields so StopCoroutine can stop these exact instances; Move() is re-created before
	/// each new run because a finished enumerator does not restart.
	/// </summary>
	private IEnumerator m_moveRoutine;
	private IEnumerator m_searchRoutine;

	/// <summary>
	/// In play mode only: green line from start to target, yellow segments along the planned path.
	/// </summary>
	private void OnDrawGizmos () {
		if (Application.isPlaying && startingPoint && finalPoint) {
			Gizmos.color = Color.green;
			Gizmos.DrawLine(startingPoint.transform.position, finalPoint.transform.position);

			if (m_path.Count > 0) {
				for (int i = m_path.Count - 1; i > 0; i--) {
					Gizmos.color = Color.yellow;
					Gizmos.DrawLine(m_path[i].transform.position, m_path[i - 1].transform.position);
				}
			}
		}
	}

	private void OnEnable () {

		// Without a startingPoint nothing is placed and no routine starts.
		if (startingPoint == null) {
			return;
		}

		m_transform = transform;

		m_transform.position = startingPoint.transform.position;
		currentPoint = startingPoint;
		m_isReturning = false;
		isOut = true;

		m_spriteRenderer = GetComponent<SpriteRenderer>();
		m_spriteRenderer.sortingLayerName = startingPoint.GetBlockLayerName();

		// SearchPerson is only created here; StartSearching is what runs it.
		m_searchRoutine = SearchPerson();
		m_moveRoutine = Move();

		finalPoint = initialSearchingPoint;

		StartCoroutine(Pathfinding());

	}

	public void StartMove () {
		if (currentPoint == null) {
			return;
		}
		StartCoroutine(m_moveRoutine);
	}

	/// <summary>
	/// Stops every coroutine on this component, so pathfinding and searching end too.
	/// </summary>
	public void StopMove () {
		StopAllCoroutines();
	}

	private IEnumerator Move () {

		int nextPointIndex = 0;

		// Index 0 is the node Pathfinding began from, so the first leg may be a zero-length move.
		while (nextPointIndex != m_path.Count) {

			nextPoint = m_path[nextPointIndex];

			m_spriteRenderer.sortingLayerName = nextPoint.GetBlockLayerName();

			m_currentPosition = m_transform.position;

			Vector3 tempScale = m_transform.localScale;

			// Example: next node lower and to the right gives SWSprite, scale.x -1 and the X
			// sorting order of the node just left.
			if (m_currentPosition.y > nextPoint.transform.position.y) {
				m_spriteRenderer.sprite = SWSprite;
				if (m_currentPosition.x < nextPoint.transform.position.x) {
					m_spriteRenderer.sortingOrder = currentPoint.GetOrderInLayerX();
					tempScale.x = -1;
				} else {
					m_spriteRenderer.sortingOrder = currentPoint.GetOrderInLayerY();
					tempScale.x = 1;
				}
			} else {
				m_spriteRenderer.sprite = NESprite;
				if (m_currentPosition.x > nextPoint.transform.position.x) {
					m_spriteRenderer.sortingOrder = currentPoint.GetOrderInLayerX();
					tempScale.x = 1;
				} else {
					m_spriteRenderer.sortingOrder = currentPoint.GetOrderInLayerY();
					tempScale.x = -1;
				}
			}

			m_transform.localScale = tempScale;

			// MoveTowards caps each step at speed times frame time, e.g. speed 2 at 60 fps moves
			// about 0.033 units a frame.
			while (Vector2.Distance(m_transform.position, nextPoint.transform.position) > 0.005f) {
				m_transform.position = Vector2.MoveTowards(m_transform.position, nextPoint.transform.position, speed * Time.deltaTime);
				yield return null;
			}

			currentPoint = nextPoint;

			nextPointIndex++;
		}

		currentPoint = finalPoint;

		// The search path ran out before SearchPerson came within reach, so the person is dropped
		// and the ambulance heads back.
		if (m_isSearching) {
			m_isSearching = false;
			StopCoroutine(m_searchRoutine);
			personToTake = null;
			MoveBackToEmergency();
		} else if (m_canEnterEmergency) {
			if (personToTake) {
				personToTake.AmbulanceDelivering(pointToDeliverPerson, personExitPoint, emergencyServing);
			}
			isOut = false;
			m_canEnterEmergency = false;
			nextPoint = null;
			finalPoint = null;
			StopAllCoroutines();
			AmbulanceController.instance.AmbulanceReturned(this);
		} else if (m_isReturning) {
			m_canEnterEmergency = true;
			m_isReturning = false;
			EnterEmergency();
		} else {
			StartSearching();
		}

	}

	private void StartSearching () {
		// The search leg is a single node, finalSearchingPoint, with SearchPerson polling while
		// Move drives.
		StopCoroutine(m_moveRoutine);
		m_path.Clear();
		m_path.Add(finalSearchingPoint);
		StartCoroutine(m_searchRoutine);
		m_moveRoutine = Move();
		StartCoroutine(m_moveRoutine);
	}

	/// <summary>
	/// Polls every frame and needs personToTake set, since it reads its position at once.
	/// </summary>
	private IEnumerator SearchPerson () {
		m_isSearching = true;
		while (Vector2.Distance(m_transform.position, personToTake.transform.position) > 0.9f) {
			yield return null;
		}
		m_isSearching = false;
		// Halts the ambulance where it stands before handing itself to the person.
		StopCoroutine(m_moveRoutine);
		personToTake.AmbulanceArrived(this);
	}

	public void MoveBackToEmergency () {
		StopAllCoroutines();
		// Movement was cut mid-leg, so the new path starts from the node it was heading to.
		finalPoint = startingPoint.lastPointBefore;
		currentPoint = nextPoint;
		m_isReturning = true;
		StartCoroutine(Pathfinding());
	}

	private void EnterEmergency () {
		StopAllCoroutines();
		m_path.Clear();
		m_path.Add(startingPoint);
		m_moveRoutine = Move();
		StartCoroutine(m_moveRoutine);
	}

	/// <summary>
	/// With personToTake cleared, the final arrival skips AmbulanceDelivering.
	/// </summary>
	public void PersonIsDead () {
		personToTake = null;
	}

	/// <summary>
	/// Greedy route builder: from each node it takes one next node by the rules below, adds one
	/// node per frame and stops at finalPoint or on a repeated node, then starts Move.
	/// </summary>
	private IEnumerator Pathfinding () {

		m_path.Clear();
		m_path.Add(currentPoint);

		int finalX = finalPoint.pointX;
		int finalY = finalPoint.pointY;

		StreetPoint tempPoint = currentPoint;

		bool pathCompleted = false;

		List<float> possibleWays = new List<float>();

		while (!pathCompleted) {

			// A node with only one outgoing link takes it.
			if (tempPoint.nextPointOnX == null) {
				m_path.Add(tempPoint.nextPointOnY);
				tempPoint = tempPoint.nextPointOnY;
			} else if (tempPoint.nextPointOnY == null) {
				m_path.Add(tempPoint.nextPointOnX);
				tempPoint = tempPoint.nextPointOnX;
			}else if (tempPoint.pointY == finalY && Vector2.Distance(tempPoint.nextPointOnX.transform.position, finalPoint.transform.position) < Vector2.Distance(tempPoint.transform.position, finalPoint.transform.position)) {
				m_path.Add(tempPoint.nextPointOnX);
				tempPoint = tempPoint.nextPointOnX;
			}else if (tempPoint.pointX == finalX && Vector2.Distance(tempPoint.nextPointOnY.transform.position, finalPoint.transform.position) < Vector2.Distance(tempPoint.transform.position, finalPoint.transform.position)) {
				m_path.Add(tempPoint.nextPointOnY);
				tempPoint = tempPoint.nextPointOnY;
			} else if (tempPoint.nextPointOnX.pointX == finalPoint.pointX && tempPoint.nextPointOnX.pointY < finalPoint.pointY && tempPoint.nextPointOnX.takesUp) {
				m_path.Add(tempPoint.nextPointOnX);
				tempPoint = tempPoint.nextPointOnX;
			} else if (tempPoint.nextPointOnX.pointX == finalPoint.pointX && tempPoint.nextPointOnX.pointY > finalPoint.pointY && !tempPoint.nextPointOnX.takesUp) {
				m_path.Add(tempPoint.nextPointOnX);
				tempPoint = tempPoint.nextPointOnX;
			} else if (tempPoint.nextPointOnY.pointY == finalPoint.pointY && tempPoint.nextPointOnY.pointX < finalPoint.pointX && tempPoint.nextPointOnY.takesRight) {
				m_path.Add(tempPoint.nextPointOnY);
				tempPoint = tempPoint.nextPointOnY;
			} else if (tempPoint.nextPointOnY.pointY == finalPoint.pointY && tempPoint.nextPointOnY.pointX > finalPoint.pointX && !tempPoint.nextPointOnY.takesRight) {
				m_path.Add(tempPoint.nextPointOnY);
				tempPoint = tempPoint.nextPointOnY;
			} else {

				// Two-step lookahead: entries 0–1 score the direct neighbours, 2–3 go through the
				// Y neighbour, 4–5 through the X neighbour, and 99 marks a missing one. IndexOf
				// takes the first minimum, so ties favour X at the first step.
				possibleWays.Clear();

				possibleWays.Add(GetDistanceToFinalPoint(tempPoint.nextPointOnX));
				possibleWays.Add(GetDistanceToFinalPoint(tempPoint.nextPointOnY));

				if (tempPoint.nextPointOnY.nextPointOnY) {
					possibleWays.Add(GetDistanceToFinalPoint(tempPoint.nextPointOnY.nextPointOnY));
				} else {
					possibleWays.Add(99);
				}

				if (tempPoint.nextPointOnY.nextPointOnX) {
					possibleWays.Add(GetDistanceToFinalPoint(tempPoint.nextPointOnY.nextPointOnX));
				} else {
					possibleWays.Add(99);
				}

				if (tempPoint.nextPointOnX.nextPointOnY) {
					possibleWays.Add(GetDistanceToFinalPoint(tempPoint.nextPointOnX.nextPointOnY));
				} else {
					possibleWays.Add(99);
				}

				if (tempPoint.nextPointOnX.nextPointOnX) {
					possibleWays.Add(GetDistanceToFinalPoint(tempPoint.nextPointOnX.nextPointOnX));
				} else {
					possibleWays.Add(99);
				}

				int chosenWay = possibleWays.IndexOf(Mathf.Min(possibleWays.ToArray()));

				switch (chosenWay) {
					case 0:
						m_path.Add(tempPoint.nextPointOnX);
						tempPoint = tempPoint.nextPointOnX;
					break;
					case 1:
						m_path.Add(tempPoint.nextPointOnY);
						tempPoint = tempPoint.nextPointOnY;
					break;
					case 2:
						m_path.Add(tempPoint.nextPointOnY);
						tempPoint = tempPoint.nextPointOnY;
					break;
					case 3:
						m_path.Add(tempPoint.nextPointOnY);
						tempPoint = tempPoint.nextPointOnY;
					break;
					case 4:
						m_path.Add(tempPoint.nextPointOnX);
						tempPoint = tempPoint.nextPointOnX;
					break;
					case 5:
						m_path.Add(tempPoint.nextPointOnX);
						tempPoint = tempPoint.nextPointOnX;
					break;
				}

			}

			// Back at a point already passed, the same choices would only go round again.
			if (tempPoint == finalPoint || m_path.IndexOf(tempPoint) < m_path.Count - 1) {
				pathCompleted = true;
			}

			yield return null;
		}

		m_moveRoutine = Move();
		StartCoroutine(m_moveRoutine);

	}

	/// <summary>
	/// Straight-line distance to finalPoint, except 99 for a node on the target's row or column
	/// whose takesUp or takesRight points away from the target and which has no link on the other
	/// axis.
	/// </summary>
	private float GetDistanceToFinalPoint (StreetPoint p_point) {

		if (p_point.pointX == finalPoint.pointX) {
			if (finalPoint.pointY < p_point.pointY) {
				if (p_point.takesUp && !p_point.nextPointOnX) {
					return 99f;
				}
			} else {
				if (!p_point.takesUp && !p_point.nextPointOnX) {
					return 99f;
				}
			}
		}

		if (p_point.pointY == finalPoint.pointY) {
			if (finalPoint.pointX < p_point.pointX) {
				if (p_point.takesRight && !p_point.nextPointOnY) {
					return 99f;
				}
			} else {
				if (!p_point.takesRight && !p_point.nextPointOnY) {
					return 99f;
				}
			}
		}

		return Vector2.Distance(p_point.transform.position, finalPoint.transform.position);

	}

}
