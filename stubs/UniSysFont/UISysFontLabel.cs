// Stand-in for UniSysFont's system-font label: it holds the text it shows.
using UnityEngine;

public class UISysFontLabel : MonoBehaviour
{
	public string Text = "";
}
