/*
 * Holds a static helper that returns zero for every call.
 */
using UnityEngine;

public class Utils : MonoBehaviour
{
	public static int SomeFunction ()
	{ 
		return 0; 
	}
}
