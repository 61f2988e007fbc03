using UnityEngine;

public class Destroyer : MonoBehaviour {

	void OnTriggerEnter2D (Collider2D col) 
	{
		switch (col.gameObject.tag) 
		{
		case "Rat":
			break;
		case "Cat":
			break;
		case "Cheese":
			break;
		}
	}
}
