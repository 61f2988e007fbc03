/*
 * Removes every rat, cat or cheese entering this trigger; other tags are ignored.
 */
using UnityEngine;

public class Destroyer : MonoBehaviour {

	void OnTriggerEnter2D (Collider2D col) 
	{
		switch (col.gameObject.tag) 
		{
		case "Rat":
			Destroy(col.gameObject);
			break;
		case "Cat":
			Destroy(col.gameObject);
			break;
		case "Cheese":
			Destroy(col.gameObject);
			break;
		}
	}
}
