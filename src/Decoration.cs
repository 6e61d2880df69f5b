/*
 * Holds a decoration's type and a reference to its outline object.
 */
using UnityEngine;

public class Decoration : MonoBehaviour {
	[Header("Type")]
	public DecorationType decorationType;
	
	[Header("References")]
	public GameObject decorationOutline;
}
