// Stand-in for NGUI's UILabel: a component that shows a text in a colour.
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text = "";
    public Color color = Color.white;
}
