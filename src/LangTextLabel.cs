/*
 * Marks a Text component with a language label key and a label flag.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class LangTextLabel : MonoBehaviour {
	public bool isLabel;
	public string langLabel;
}
