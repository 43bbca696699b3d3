using UnityEngine;

namespace Sandbox.JALDEZA
{
    /// <summary>
    /// A ladder joins its own deck to the deck above it.
    /// </summary>
    public class Ladder : MonoBehaviour
    {
        private Rocket rocket;

        // Start is called before the first frame update
        void Start()
        {
            rocket = FindObjectOfType<Rocket>();
        }

        public int getLayer()
        {
            // Deck index from height, the same way BaseRepairObject.GetLayer finds a part's deck.
            return (int)((transform.position.y - rocket.firstLayerHeight) / rocket.layerHeight);
        }
    }
}
