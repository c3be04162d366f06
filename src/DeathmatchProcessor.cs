/*
 * Deathmatch rules processor that adds nothing to the shared GameRulesBase behaviour.
 */
using UnityEngine;

namespace CyreLor {
    public class DeathmatchProcessor : GameRulesBase {
        
    }
}
