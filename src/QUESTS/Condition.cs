/*
 * Declares an empty quest condition class with no fields or behaviour.
 */
using UnityEngine;

namespace CyreLor.QUESTS
{
    public class Condition
    {
    }
}
