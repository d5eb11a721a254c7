// Stands in for NGUI UIFont: a bitmap font a label can use (nothing is drawn).
using UnityEngine;

public class UIFont : MonoBehaviour
{
}
