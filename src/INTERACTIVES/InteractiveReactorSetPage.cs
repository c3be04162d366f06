/*
 * Performs the normal reactor use, then asks the UI channel to show the configured page, which
 * defaults to the global map.
 */
using CyreLor.UI;
using UnityEngine;

namespace CyreLor.INTERACTIVES
{
    public class InteractiveReactorSetPage : InteractiveReactor
    {
        [SerializeField] private Page page = Page.GlobalMap;

        public override void Use(int playerId)
        {
            base.Use(playerId);
            ExtensionsBase.Reaction(StaticType.UI, Message.RequestPage, page);
        }
    }
}
