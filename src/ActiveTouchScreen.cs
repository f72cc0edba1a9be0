/*
 * Shows its object at a point for showTime seconds; Update then hides it with its children once
 * Time.time reaches the hide time.
 */
using UnityEngine;

public class ActiveTouchScreen : MonoBehaviour
{
	public float showTime = 0.5f;
	private float hideTime;

	public void SetActive(Vector3 point)
	{
		transform.position = point;
		hideTime = Time.time + showTime;
		gameObject.SetActiveRecursively(true);
	}

	void Update()
	{
		if (Time.time >= hideTime) {
			gameObject.SetActiveRecursively(false);
		}
	}
}
