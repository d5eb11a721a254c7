using UnityEngine;

// Stands in for NGUI UIFont: a bitmap font a label can use (nothing is drawn).
public class UIFont : MonoBehaviour
{
}
