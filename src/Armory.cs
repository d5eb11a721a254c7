
/*
 * Declares Armory as a subclass of Env that adds no members.
 */
using UnityEngine;

public class Armory : Env
{

}
