/*
 * Declares a Window subclass that adds no members, so it behaves as the base Window.
 */
using CyreLor.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.CROWD
{
    public class WindowZShadow : Window
    {

    }
}
