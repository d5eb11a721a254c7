/*
 * Uses Env's step measuring and lightmap handling unchanged, and toggles no scene objects.
 */
using UnityEngine;

public class Catacombs : Env
{
}
