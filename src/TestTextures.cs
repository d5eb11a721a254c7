using System.Collections;

using UnityEngine;

public class TestTextures : MelnoBexMonoBehaviour
{
/// <summary>
    /// Позначка для визначення коли об'єкт буде заганений.
    /// </summary>
    IEnumerator Start()
    {
        // Waits one frame, so ready is true only after the first frame has passed.
        yield return null;
        ready = true;
    }

    void Awake()
    {
        ready = false;
    }
}
