// Stand-in for NGUI's UILabel: a script that holds the text a label shows.
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text;
}
