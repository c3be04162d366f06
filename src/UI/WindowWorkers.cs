/*
 * Window subclass with no members of its own; all its behaviour comes from Window.
 */
using UnityEngine;

namespace CyreLor.UI
{
    public class WindowWorkers : Window
    {
        
    }
}
