/*
 * Passes the bot's game object to the AI base unchanged and adds nothing else.
 */
using UnityEngine;

namespace CyreLor.BOTS
{
    public class AISniperDuel : AI
    {
        public AISniperDuel (GameObject gameObject) : base(gameObject)
        {

        }
    }

}
