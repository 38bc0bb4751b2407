// Stand-in for NGUI's UILabel (the UI kit that draws the game's labels): only the text the scripts set.
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text;
}
