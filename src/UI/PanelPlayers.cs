/*
 * UIBase subclass with no members of its own.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class PanelPlayers : UIBase
    {
    }
}
