// Plain stand-in for NGUI (Tasharen Entertainment): UIWidgetContainer, the base of progress bars and grids.
using UnityEngine;

public class UIWidgetContainer : MonoBehaviour
{
}
